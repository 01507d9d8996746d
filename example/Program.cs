// Plays the Unity player's part: builds the scenes from the game's classes, runs the frames at 50 a second,
// takes the mouse from typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.LWRP;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Seconds per frame, so 50 frames a second; wait turns its seconds into frames with it, e.g.
    /// wait 4.1 gives Math.Round(4.1 / 0.02) = 205 frames.
    /// </summary>
    public const float Frame = 0.02f;

    // What each UI button of the scene is wired to.
    static readonly Dictionary<string, Action> boutons = new Dictionary<string, Action>();
    /// <summary>
    /// The last line printed for each object, so that Afficher prints only what changed; emptied
    /// when a new scene is announced, so every object of that scene is printed in full.
    /// </summary>
    static readonly Dictionary<GameObject, string> ecran = new Dictionary<GameObject, string>();
    /// <summary>
    /// Name of the scene just built, set by its builder at the end of a frame and read and reset by
    /// the next Afficher; null while nothing new was loaded.
    /// </summary>
    static string sceneChargee;

    public static void Main()
    {
        // Makes the :0.## formats in Etat print with a dot whatever the machine's culture,
        // matching the invariant parsing in Nombre.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes();
        // LoadScene only records the name; the menu is built at the end of the next Engine.Frame,
        // so that frame must run before anything can be printed.
        SceneManager.LoadScene("Menu");
        Engine.Frame(Frame);
        Afficher();
        string ligne;
        // Reads commands until the input ends; an unknown command prints its message and skips the
        // redraw.
        while ((ligne = Console.ReadLine()) != null)
        {
            if (Commande(ligne))
            {
                Afficher();
            }
        }
    }

    public static void Scenes()
    {
        Scene("Menu", Menu);
        for (int n = 1; n <= 3; n++)
        {
            // A copy made inside the loop: the lambdas run later, and capturing n itself would
            // give every scene the value 4 that ends the loop.
            int niveau = n;
            Scene("Niveau" + n, () => Niveau(niveau));
        }
    }

    static void Scene(string nom, Action construire)
    {
        // The builder runs when the engine loads the scene: the old scene's button actions are
        // dropped before the new ones are wired, and the name is kept for Afficher to announce.
        SceneManager.scenes[nom] = () =>
        {
            boutons.Clear();
            sceneChargee = nom;
            construire();
        };
    }

    // Runs one command and its frames; false when the command is unknown.
    public static bool Commande(string ligne)
    {
        // Runs of spaces give no empty words; a blank line gives no words at all, so
        // FirstOrDefault is null and falls to the default case.
        string[] mots = ligne.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (mots.FirstOrDefault())
            {
                case "press":
                    // The engine clears buttonDown at the end of each frame, so the press lasts
                    // only for the one frame run at the end of this method.
                    Input.mousePosition = new Vector3(Nombre(mots[1]), Nombre(mots[2]));
                    Input.buttonDown = true;
                    break;
                case "move":
                    Input.mousePosition = new Vector3(Nombre(mots[1]), Nombre(mots[2]));
                    break;
                case "release":
                    // Release leaves the mouse where the last press or move put it.
                    Input.buttonUp = true;
                    break;
                case "wait":
                    // The seconds become whole frames, rounded; a wait of 0 or less runs none.
                    for (int i = (int)Math.Round(Nombre(mots[1]) / Frame); i > 0; i--)
                    {
                        Engine.Frame(Frame);
                    }
                    // Returns here so a wait runs only its own frames, not the extra one below.
                    return true;
                case "clic":
                    Clic(mots[1]);
                    break;
                default:
                    // An unknown word takes the same path as a bad number (FormatException from
                    // float.Parse) or a missing argument (IndexOutOfRangeException from mots[1]).
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine($"unknown command: {ligne}");
            return false;
        }
        // Every command but wait advances exactly one frame, so the mouse state just set is seen
        // by the scripts.
        Engine.Frame(Frame);
        return true;
    }

    static float Nombre(string mot) => float.Parse(mot, CultureInfo.InvariantCulture);

    static void Clic(string nom)
    {
        // Clicks by name without the mouse: the action runs only if the object is active in the
        // scene, is wired in boutons, has a positive x scale and stands inside the 800 by 450
        // screen. A level button at scale 0, or Fin at x -300, is refused with a message, and the
        // command still counts as known.
        GameObject bouton = GameObject.Find(nom);
        Vector3 p = bouton == null ? default : bouton.transform.position;
        if (bouton != null && boutons.ContainsKey(nom) && bouton.transform.localScale.x > 0
            && p.x >= 0 && p.x <= 800 && p.y >= 0 && p.y <= 450)
        {
            boutons[nom]();
        }
        else
        {
            Console.WriteLine($"{nom} is not on screen");
        }
    }

    // Prints the scene loaded, the sounds started and each object whose drawn state changed.
    static void Afficher()
    {
        // A new scene is announced first, and the screen memory is emptied so each of its objects
        // counts as new.
        if (sceneChargee != null)
        {
            Console.WriteLine($"scene {sceneChargee}");
            ecran.Clear();
            sceneChargee = null;
        }
        AudioSource.played.ForEach(clip => Console.WriteLine($"sound {clip.name}"));
        // Emptied after printing so each started sound is shown once.
        AudioSource.played.Clear();
        List<GameObject> objets = Engine.Objects();
        foreach (GameObject o in objets)
        {
            string etat = Etat(o);
            // Printed when the object is new or its line differs from the one printed last.
            if (!ecran.TryGetValue(o, out string avant) || avant != etat)
            {
                Console.WriteLine(etat);
            }
            ecran[o] = etat;
        }
        // Objects printed before that are no longer drawn, destroyed or made inactive, are
        // reported once and forgotten; ToList copies the keys because ecran is changed inside the
        // loop.
        foreach (GameObject o in ecran.Keys.Except(objets).ToList())
        {
            Console.WriteLine($"{o.name} gone");
            ecran.Remove(o);
        }
    }

    static string Etat(GameObject o)
    {
        Transform t = o.transform;
        // Values print with at most two decimals and no trailing zeros, e.g. 12.75 or 400.
        string etat = $"{o.name} at ({t.position.x:0.##}, {t.position.y:0.##}) scale ({t.localScale.x:0.##}, {t.localScale.y:0.##}) rotation {t.rotation.eulerAngles.z:0.##}";
        if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI texte)
        {
            etat += $" text '{texte.text}'";
        }
        if (o.GetComponent<Image>() is Image image)
        {
            // An image with no override sprite prints none.
            etat += $" sprite {image.overrideSprite?.name ?? "none"} alpha {image.color.a:0.##}";
        }
        if (o.GetComponent<Light2D>() is Light2D lumiere)
        {
            etat += $" light {lumiere.intensity:0.##}";
        }
        return etat;
    }

    static GameObject Objet(string nom, float x, float y, Transform parent = null)
    {
        // A child is a UI element, so it gets a RectTransform; a root object keeps a plain
        // Transform. The position set here stays the drawn place after parenting, since a parent
        // does not carry its children.
        GameObject o = parent == null ? new GameObject(nom) : new GameObject(nom, typeof(RectTransform));
        o.transform.position = new Vector2(x, y);
        if (parent != null)
        {
            o.transform.SetParent(parent);
        }
        return o;
    }

    // A prefab, outside the scene, with its one behaviour.
    static GameObject Prefab<T>(string nom) where T : Component, new()
    {
        // Taken out of the scene's roots, so the prefab itself is never drawn, updated or found by
        // name; only its copies are.
        GameObject prefab = Engine.Prefab(new GameObject(nom));
        prefab.AddComponent<T>();
        return prefab;
    }

    static GameObject Rideau(Transform canvas)
    {
        // Centred on the 800 by 450 screen, with the fading behaviour that both the menu and the
        // levels use.
        GameObject rideau = Objet("Rideau", 400, 225, canvas);
        rideau.AddComponent<Image>();
        rideau.AddComponent<FadeRideau>();
        return rideau;
    }

    static void Menu()
    {
        new GameObject("Main Camera");
        Objet("Cercle", 400, 400).AddComponent<TournerCercle>();
        SelectLevel menu = new GameObject("Menu").AddComponent<SelectLevel>();
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        ClicGo go = Objet("Go", 400, 200, canvas).AddComponent<ClicGo>();
        // A clic on Go goes straight to ClicGo.Clic, without the mouse.
        boutons["Go"] = go.Clic;
        GameObject[] niveaux = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string nom = "Niveau" + (i + 1);
            // Three buttons at x 250, 400 and 550, y 300, hidden by a zero scale, so Clic refuses
            // them until something scales them up.
            niveaux[i] = Objet(nom, 250 + 150 * i, 300, canvas);
            niveaux[i].transform.localScale = new Vector3(0, 0, 0);
            // nom is declared inside the loop, so each lambda keeps its own level name.
            boutons[nom] = () => menu.SelectionnerLevel(nom);
        }
        go.btnLvl1 = niveaux[0];
        go.btnLvl2 = niveaux[1];
        go.btnLvl3 = niveaux[2];
        go.ptc = Prefab<DestroyParticles>("Particules");
        menu.rideau = Rideau(canvas);
    }

    // The riders in order: Niveau1 has the first three, Niveau2 five, Niveau3 all seven.
    static readonly (string nom, string genre, int anxiete, float x, float y, string prenom, string famille, string age)[] passagers =
    {
        ("Chauffeur", "isChauffeur", 0, 660, 280, "Marcel", "Dupont", "52"),
        ("Vieux", "isVieux", 1, 400, 215, "Lucien", "Martin", "84"),
        ("Enfant", "isEnfant", 0, 430, 215, "Leo", "Bernard", "7"),
        ("Handicape", "isHandicape", 2, 300, 215, "Sophie", "Petit", "35"),
        ("Enceinte", "isEnceinte", 3, 460, 215, "Julie", "Moreau", "29"),
        ("Chien", "hasAnimal", 4, 560, 215, "Paul", "Garnier", "41"),
        ("Anxieux", null, 2, 590, 215, "Hugo", "Roux", "23"),
    };

    /// <summary>
    /// Every level builds the same bus, road and panels; only the number of riders depends on n.
    /// </summary>
    static void Niveau(int n)
    {
        GameObject controleur = new GameObject("GameController");
        controleur.AddComponent<AudioSource>();
        GameState etat = controleur.AddComponent<GameState>();
        InfoPersonnage info = controleur.AddComponent<InfoPersonnage>();
        etat.svictoire = new AudioClip { name = "victoire" };
        etat.sdefaite = new AudioClip { name = "defaite" };

        // Seats are bare named objects: the driver's seat, the wheelchair spot and eight passenger
        // seats (three Fond, two Haut, three Bas).
        Objet("chaise_Chauffeur", 660, 280);
        Objet("bus_Handicape", 600, 150);
        Objet("chaise_Fond1", 240, 280);
        Objet("chaise_Fond2", 240, 220);
        Objet("chaise_Fond3", 240, 160);
        Objet("chaise_Haut1", 360, 290);
        Objet("chaise_Haut2", 460, 290);
        Objet("chaise_Bas1", 360, 140);
        Objet("chaise_Bas2", 460, 140);
        Objet("chaise_Bas3", 530, 140);

        // The stop starts far right at x 4457 and carries the same DeplacerRoute behaviour as the
        // road pieces.
        etat.arretWin = Objet("ArretBus", 4457, 380);
        etat.arretWin.AddComponent<DeplacerRoute>();
        SpawnRoute route = Objet("Route", 800, 60).AddComponent<SpawnRoute>();
        route.route = Prefab<DeplacerRoute>("RoutePiece");

        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        // The rider panel starts off screen at x -167, with its three texts and the stress gauge
        // placed on the same spot.
        GameObject cadre = Objet("Cadre", -167, 225, canvas);
        info.prenom = Objet("Prenom", -167, 225, cadre.transform).AddComponent<TextMeshProUGUI>();
        info.nom = Objet("Nom", -167, 225, cadre.transform).AddComponent<TextMeshProUGUI>();
        info.age = Objet("Age", -167, 225, cadre.transform).AddComponent<TextMeshProUGUI>();
        info.jaugeStress = Objet("Jauge", -167, 225, cadre.transform).AddComponent<Image>();
        // Inactive, so the gauge is neither drawn nor printed until something activates it.
        info.jaugeStress.gameObject.SetActive(false);
        info.cadre = etat.cadre = cadre;
        // One sprite for each anxiete value found in passagers, 0 to 4; Chien's 4 shows barre4.
        info.barre0 = new Sprite { name = "barre0" };
        info.barre1 = new Sprite { name = "barre1" };
        info.barre2 = new Sprite { name = "barre2" };
        info.barre3 = new Sprite { name = "barre3" };
        info.barre4 = new Sprite { name = "barre4" };
        // Both end banners wait below the screen at y -300 with a zero scale.
        etat.victoire = Objet("Victoire", 400, -300, canvas);
        etat.defaite = Objet("Defaite", 400, -300, canvas);
        etat.victoire.transform.localScale = etat.defaite.transform.localScale = new Vector3(0, 0, 0);
        // Fin starts off screen at x -300, so a clic on it is refused until it is moved in.
        ClicEnd fin = Objet("Fin", -300, 60, canvas).AddComponent<ClicEnd>();
        boutons["Fin"] = fin.GoEnd;
        etat.end = fin.gameObject;
        fin.rideau = Rideau(canvas);

        GameObject particules = Prefab<DestroyParticles>("Particules");
        GameObject smiley = Prefab<DestroyParticles>("Smiley");
        AudioClip gene = new AudioClip { name = "gene" };
        AudioClip clic = new AudioClip { name = "clic" };
        // 1 + 2n riders taken from the start of passagers, e.g. n = 2 gives Chauffeur, Vieux,
        // Enfant, Handicape and Enceinte.
        info.personnage = new GameObject[1 + 2 * n];
        for (int i = 0; i < info.personnage.Length; i++)
        {
            var d = passagers[i];
            GameObject o = info.personnage[i] = Objet(d.nom, d.x, d.y);
            o.tag = "Personnage";
            // Radius 20: two riders touch when their centres are under 40 apart, and the mouse
            // picks a rider within 20 of its centre.
            o.AddComponent<CircleCollider2D>().radius = 20;
            o.AddComponent<AudioSource>();
            Personnage p = o.AddComponent<Personnage>();
            p.prenom = d.prenom;
            p.nom = d.famille;
            p.age = d.age;
            if (d.genre != null)
            {
                // The genre names a public bool field of Personnage, set to true by reflection;
                // Anxieux has none. A name that is no such field makes GetField return null and
                // SetValue throw.
                typeof(Personnage).GetField(d.genre).SetValue(p, true);
            }
            p.anxiete = d.anxiete;
            // Eight empty slots, as many as the passenger seats built above.
            p.place = new Transform[8];
            p.ptc_Smiley = smiley;
            p.gene = gene;
            DeplacerPerso deplacer = o.AddComponent<DeplacerPerso>();
            deplacer.ptc = particules;
            deplacer.clic = clic;
            // The rider's light is its first child, the one the tests read through GetChild(0).
            Objet("Lumiere", d.x, d.y, o.transform).AddComponent<Light2D>();
        }
    }
}
