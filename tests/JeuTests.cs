/*
 * Plays the game through Program.Commande and Engine.Frame as the example host does, then checks
 * objects found by name, their components and the clip names gathered in AudioSource.played. Each
 * test begins with Charger, which registers the scene builders, runs the one frame that builds the
 * scene and empties the sound list. Scenes, input and sounds live in static state shared by all
 * tests, so parallel runs are turned off. Times are counted in 0.02 s frames, and each command
 * other than wait adds one frame.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.LWRP;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through the example's scenes and commands, then the rules that the jobs rest on.
public class JeuTests
{
    /// <summary>
    /// Lookups by name among the active objects of the scene: O gives null when none is found, and
    /// C and Pos then throw.
    /// </summary>
    static GameObject O(string nom) => GameObject.Find(nom);
    static T C<T>(string nom) => O(nom).GetComponent<T>();
    static Vector3 Pos(string nom) => O(nom).transform.position;
    /// <summary>
    /// Clips started since Charger emptied the list, in order.
    /// </summary>
    static string[] Sons() => AudioSource.played.Select(clip => clip.name).ToArray();

    static void Jouer(params string[] commandes)
    {
        foreach (string commande in commandes)
        {
            // A typo or a missing argument fails the test here rather than being skipped.
            Assert.True(Program.Commande(commande));
        }
    }

    static void Charger(string scene)
    {
        // Registering again only overwrites the same keys, so each test can call it.
        Program.Scenes();
        SceneManager.LoadScene(scene);
        Engine.Frame(Program.Frame);
        // Sounds of the load frame are dropped so Sons shows only what the test caused.
        AudioSource.played.Clear();
    }

    [Fact]
    public void Rideau_SEfface_PuisRevient()
    {
        Charger("Menu");
        Image rideau = C<Image>("Rideau");
        Jouer("wait 1");
        Assert.InRange(rideau.color.a, 0.4f, 0.6f);
        Jouer("wait 1");
        Assert.Equal(0, rideau.color.a);
        rideau.GetComponent<FadeRideau>().FadeToMax();
        Jouer("wait 2");
        Assert.Equal(1, rideau.color.a);
    }

    [Fact]
    public void Go_MontreLesNiveaux_EtDisparait()
    {
        Charger("Menu");
        Jouer("wait 1.1");
        // Canvas children start as Go, Niveau1, Niveau2, Niveau3, Rideau; Go at index 4 means it
        // was moved after the curtain.
        Assert.Equal("Go", O("Canvas").transform.GetChild(4).gameObject.name);
        Jouer("clic Go", "wait 2");
        Assert.Null(O("Go"));
        Assert.NotNull(O("Particules(Clone)"));
        foreach (string niveau in new[] { "Niveau1", "Niveau2", "Niveau3" })
        {
            Assert.Equal(100, Pos(niveau).y);
            Assert.Equal(1, O(niveau).transform.localScale.x);
        }
    }

    [Fact]
    public void ChoixDuNiveau_FermeLeRideau_PuisCharge()
    {
        Charger("Menu");
        // After 1 s the curtain is half closed and the menu remains; 1.1 s later Niveau2's riders
        // exist.
        Jouer("clic Go", "wait 2", "clic Niveau2", "wait 1");
        Assert.InRange(C<Image>("Rideau").color.a, 0.4f, 0.6f);
        Assert.Null(O("Handicape"));
        Jouer("wait 1.1");
        Assert.NotNull(O("Handicape"));
    }

    [Fact]
    public void GlisserDeposer_AssoitLeVieux_EtGagne()
    {
        Charger("Niveau1");
        // Vieux stands at (400, 215); the drag ends on chaise_Fond1 at (240, 280).
        Jouer("wait 1", "press 400 215", "move 240 280");
        Assert.Equal(240, Pos("Vieux").x);
        Jouer("release", "wait 0.1");
        Assert.Equal(new[] { "clic", "victoire" }, Sons());
        Assert.Equal(240, Pos("Particules(Clone)").x);
        Assert.Equal(200, Pos("Victoire").y);
    }

    [Fact]
    public void Panneau_MontreLePassagerChoisi()
    {
        Charger("Niveau3");
        // Chien stands at (560, 215) with anxiete 4, and the panel slides from x -167 to 250.
        Jouer("press 560 215", "wait 1");
        Assert.Equal("Paul", C<TextMeshProUGUI>("Prenom").text);
        Assert.Equal("Garnier", C<TextMeshProUGUI>("Nom").text);
        Assert.Equal("41", C<TextMeshProUGUI>("Age").text);
        Assert.Equal("barre4", C<Image>("Jauge").overrideSprite.name);
        Assert.Equal(250, Pos("Cadre").x);
    }

    [Fact]
    public void VieuxDebout_Malaise_LumiereDeDanger_PuisDefaite()
    {
        Charger("Niveau1");
        Light2D lumiere = O("Vieux").transform.GetChild(0).GetComponent<Light2D>();
        Jouer("wait 4.1");
        Assert.NotNull(O("Smiley(Clone)"));
        // One smiley every 4 s, however many seat tests have failed.
        Jouer("wait 4");
        Assert.Equal(2, Engine.Objects().Count(o => o.name == "Smiley(Clone)"));
        // Totals so far: 4.1 + 4 + 51.8 = 59.9 s with the light still off, 60.9 s with it on, and
        // the defeat shown at 65.1 s.
        Jouer("wait 51.8");
        Assert.Equal(0, lumiere.intensity);
        Jouer("wait 1");
        Assert.Equal(0.2f, lumiere.intensity);
        Jouer("wait 4.2");
        Assert.Equal(200, Pos("Defaite").y);

        // Held on a seat in the danger stage, he is well again: the light stops and nothing is lost.
        Charger("Niveau1");
        lumiere = O("Vieux").transform.GetChild(0).GetComponent<Light2D>();
        // Picked up at 61 s, after the light came on, and held over chaise_Fond1 with no release.
        Jouer("wait 61", "press 400 215", "move 240 280", "wait 10");
        Assert.InRange(lumiere.intensity, 0.2f, 0.8f);
        Assert.Equal(-300, Pos("Defaite").y);
    }

    [Fact]
    public void Foule_GeneLeChien_DesUnContact()
    {
        Charger("Niveau3");
        Personnage chien = C<Personnage>("Chien");
        // Anxieux at (590, 215) is 30 from Chien at (560, 215), under the 40 of two radii, so the
        // dog starts in contact.
        Jouer("wait 0.1");
        Assert.Contains("gene", Sons());
        Assert.True(chien.isMalaise);
        Jouer("press 430 215", "move 545 230", "release", "press 545 230", "move 300 300", "release");
        Assert.True(chien.isMalaise);
        // At (600, 300) Anxieux is about 94 from the dog, so the dog's last contact ends.
        Jouer("press 590 215", "move 600 300", "release");
        Assert.False(chien.isMalaise);

        // The child leaves the standing pregnant rider: fewer contacts don't make her well.
        Charger("Niveau2");
        // The child at (430, 215) touches Vieux at 400 and Enceinte at 460; at (300, 260) it
        // touches neither.
        Jouer("press 430 215", "move 300 260", "release");
        Assert.True(C<Personnage>("Enceinte").isMalaise);
    }

    [Fact]
    public void ArretAtteint_Victoire()
    {
        Charger("Niveau1");
        O("ArretBus").transform.position = new Vector2(458, 380);
        Jouer("wait 0.1");
        Assert.Equal(new[] { "victoire" }, Sons());
        Assert.Equal(new Vector2(400, 200), (Vector2)Pos("Victoire"));
        Assert.Equal(400, Pos("Fin").x);
        Assert.Null(O("Cadre"));
        Jouer("wait 1");
        Assert.Equal(20, O("Victoire").transform.localScale.x);
    }

    [Fact]
    public void Fin_RetourAuMenu()
    {
        Charger("Niveau1");
        C<GameState>("GameController").SetDefaite();
        Jouer("wait 0.1", "clic Fin", "wait 2");
        Assert.Equal(0, O("Fin").transform.localScale.x);
        Jouer("wait 1.9");
        Assert.InRange(C<Image>("Rideau").color.a, 0.9f, 1);
        Jouer("wait 0.2");
        Assert.NotNull(O("Go"));
    }

    [Fact]
    public void Route_DefileEtDisparait()
    {
        Charger("Niveau1");
        Jouer("wait 7.1");
        GameObject[] pieces = Engine.Objects().Where(o => o.name == "RoutePiece(Clone)").ToArray();
        Assert.Equal(2, pieces.Length);
        Assert.InRange(pieces[0].transform.position.x, 440, 450);
        pieces[0].transform.position = new Vector2(-259, 60);
        Jouer("wait 0.1");
        Assert.Single(Engine.Objects(), o => o.name == "RoutePiece(Clone)");
    }

    [Fact]
    public void Decor_CercleTourne_ParticulesDetruites()
    {
        Charger("Menu");
        Jouer("wait 1", "clic Go");
        // Frames run so far: 50 for wait 1 and 1 for clic, and 51 × 0.25 = 12.75 degrees; the load
        // frame builds the circle at its end, so it does not turn then.
        Assert.Equal(12.75f, O("Cercle").transform.rotation.eulerAngles.z);
        Jouer("wait 4.9");
        Assert.NotNull(O("Particules(Clone)"));
        Jouer("wait 0.2");
        // The particles from the Go click are still there after about 5 s and gone 0.2 s later.
        Assert.Null(O("Particules(Clone)"));
    }

    [Fact]
    public void Places_CarresDesSieges_EtPremierGenreSeulement()
    {
        Charger("Niveau2");
        Jouer("wait 0.1");
        Personnage chauffeur = C<Personnage>("Chauffeur");
        Personnage handicape = C<Personnage>("Handicape");
        Personnage enceinte = C<Personnage>("Enceinte");
        // Offsets from the seats: the driver at (14, 9) from (660, 280) passes and at (16, 0)
        // fails; the wheelchair rider at (24, -24) from (600, 150) passes and at (26, 0) fails.
        chauffeur.transform.position = new Vector2(674, 289);
        chauffeur.TestChauffeur();
        Assert.False(C<GameState>("GameController").isDefaite);
        handicape.transform.position = new Vector2(624, 126);
        handicape.TestHandicape();
        Assert.False(handicape.isMalaise);
        handicape.transform.position = new Vector2(626, 150);
        handicape.TestHandicape();
        Assert.True(handicape.isMalaise);
        // chaise_Haut2, the last of the eight seats.
        enceinte.transform.position = new Vector2(474, 281);
        enceinte.TestPlaceAssise();
        Assert.False(enceinte.isMalaise);
        // (14, -9) from chaise_Haut2 at (460, 290) passes; (0, 11) fails.
        enceinte.transform.position = new Vector2(460, 301);
        enceinte.TestPlaceAssise();
        Assert.True(enceinte.isMalaise);

        // A wheelchair user who is also old, dropped on a seat, is judged by the wheelchair spot.
        handicape.isVieux = true;
        // Dragged from the wheelchair spot to chaise_Fond2 at (240, 220).
        Jouer("press 626 150", "move 240 220", "release");
        Assert.True(handicape.isMalaise);
        chauffeur.transform.position = new Vector2(676, 280);
        chauffeur.TestChauffeur();
        Jouer("wait 0.1");
        // The driver's failed seat test shows the defeat by the next frame.
        Assert.Equal(200, Pos("Defaite").y);
    }

    [Fact]
    public void Contacts_EnfantOuAnimalPesentDeux_LaSortieRendCeQueLEntreeADonne()
    {
        Charger("Niveau3");
        Personnage anxieux = C<Personnage>("Anxieux");
        // Anxiete raised to 3; Anxieux at x 590 touches only Chien at x 560.
        anxieux.anxiete = 3;
        Jouer("wait 0.1");
        Assert.True(anxieux.isMalaise);
        // The dog leaves and the old man, who weighs 1, comes: one contact is left.
        O("Chien").transform.position = new Vector2(560, 400);
        // Vieux at (620, 215) is 30 from Anxieux, while Chien at y 400 is far off.
        O("Vieux").transform.position = new Vector2(620, 215);
        Jouer("wait 0.1");
        Assert.False(anxieux.isMalaise);
    }

    [Fact]
    public void FinDePartie_DeposeHorsDuBus_UneSeuleFois_VictoireDAbord()
    {
        // All are well once the rider dropped outside leaves the dog, yet that drop loses.
        Charger("Niveau3");
        // Drags: Handicape to the wheelchair spot (600, 150), Vieux to chaise_Fond1, Enceinte to
        // chaise_Bas2 at (460, 140), and Anxieux out to x 705.
        Jouer("press 300 215", "move 600 150", "release", "press 400 215", "move 240 280", "release",
            "press 460 215", "move 460 140", "release", "press 590 215", "move 705 215", "release", "wait 2");
        Assert.Single(Sons(), "defaite");
        Assert.Equal(75, O("Defaite").transform.localScale.x);

        Charger("Niveau1");
        GameState etat = C<GameState>("GameController");
        etat.SetDefaite();
        etat.SetVictoire();
        // Both calls come before any frame runs.
        Jouer("wait 0.1");
        Assert.Equal(-300, Pos("Defaite").y);
        Assert.Equal(new[] { "victoire" }, Sons());
    }
}
