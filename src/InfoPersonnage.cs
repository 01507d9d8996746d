/*
 * Tracks the character last clicked, shows its details in a sliding info frame, and tells
 * GameState when no entry in the personnage array has isMalaise set. DeplacerPerso calls
 * GetPersonnageSelected on each click and ifNoMalaise after each drop that did not lose; selection
 * is ignored once GameState.stop is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoPersonnage : MonoBehaviour
{

    public GameObject[] personnage;
    public TextMeshProUGUI prenom;
    public TextMeshProUGUI nom;
    public TextMeshProUGUI age;
    public Image jaugeStress;

    public GameObject ptc;
    public GameObject cadre;

    [HideInInspector]
    public GameObject personnageTouche;

    private GameState gameState;


    public Sprite barre0;
    public Sprite barre1;
    public Sprite barre2;
    public Sprite barre3;
    public Sprite barre4;

    private void Awake()
    {
        gameState = GetComponent<GameState>();
    }

    public void GetPersonnageSelected(GameObject personnage)
    {
        if(!gameState.stop)
        {
            personnageTouche = personnage;
            updateCadre();
        }
    }

    private void updateCadre()
    {
        prenom.text = personnageTouche.GetComponent<Personnage>().prenom;
        nom.text = personnageTouche.GetComponent<Personnage>().nom;
        age.text = personnageTouche.GetComponent<Personnage>().age;
        jaugeStress.gameObject.SetActive(true);

        // anxiete picks one of five sprites; any value outside 0 to 4 matches no branch and leaves
        // the previous sprite in place.
        if(personnageTouche.GetComponent<Personnage>().anxiete == 0)
        {
            jaugeStress.overrideSprite = barre0;
        }
        else if(personnageTouche.GetComponent<Personnage>().anxiete == 1)
        {
            jaugeStress.overrideSprite = barre1;
        }
        else if(personnageTouche.GetComponent<Personnage>().anxiete == 2)
        {
            jaugeStress.overrideSprite = barre2;
        }
        else if(personnageTouche.GetComponent<Personnage>().anxiete == 3)
        {
            jaugeStress.overrideSprite = barre3;
        }
        else if(personnageTouche.GetComponent<Personnage>().anxiete == 4)
        {
            jaugeStress.overrideSprite = barre4;
        }

        // Slides the frame to x 250 over one second to show it.
        LeanTween.moveX(cadre, 250, 1);

    }

    private void initCadre()
    {
        prenom.text = "";
        nom.text = "";
        age.text = "";
        jaugeStress.gameObject.SetActive(false);

        LeanTween.moveX(cadre, -167, 1);
    }

    public void ifNoMalaise()
    {
        bool isMalaise = false;

        // Scans every entry without stopping early; an empty array leaves isMalaise false, so
        // victory is set at once.
        for (int i = 0; i < personnage.Length;i++)
        {
            if(personnage[i].GetComponent<Personnage>().isMalaise)
            {
                isMalaise = true;    
            }
        }

        if (isMalaise == false)
        {
            gameState.SetVictoire();
        }
    }
}
