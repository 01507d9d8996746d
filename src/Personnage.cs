using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Personnage : MonoBehaviour
{
    #region Attributs

    //-----Informations-----
    public string prenom, nom, age;
    public bool isChauffeur, isEnceinte, isVieux, isEnfant, isHandicape;
    public bool hasAnimal;
    //0:gene tolérable, 1:Pas à l'aide, 2:Encore pire, 3:On n'en peut plus, 4:Impossible à vivre
    public int anxiete;

    [HideInInspector]
    public bool isMalaise;

    //-----Places-----
    public Transform placeChauffeur;
    public Transform placeHandicape;
    public Transform[] place;

    //-----Particules-----
    public GameObject ptc_Smiley;

    //-----Audio-----
    private AudioSource audioData;
    [Header("-----Clips-----")]
    public AudioClip gene;

    //-----Anxiété & Malaise------
    private int nContact; //Nbr de personnes en contact
    private int cptMalaise; //Compteur (IEnumerator Malalise)

    //-----GameState-----
    private GameState gameState;

    #endregion

    #region INIT

    private void Awake()
    {
        gameState = GameObject.Find("GameController").GetComponent<GameState>();

        audioData = GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        placeChauffeur = GameObject.Find("chaise_Chauffeur").transform;
        placeHandicape = GameObject.Find("bus_Handicape").transform;

        // place must already hold at least eight slots; Start fills indexes 0 to 7 by name and
        // would throw on a shorter array.
        place[0] = GameObject.Find("chaise_Fond1").transform;
        place[1] = GameObject.Find("chaise_Fond2").transform;
        place[2] = GameObject.Find("chaise_Fond3").transform;
        place[3] = GameObject.Find("chaise_Bas1").transform;
        place[4] = GameObject.Find("chaise_Bas2").transform;
        place[5] = GameObject.Find("chaise_Bas3").transform;
        place[6] = GameObject.Find("chaise_Haut1").transform;
        place[7] = GameObject.Find("chaise_Haut2").transform;

        StartCoroutine(TimerTest());
    }

    #endregion

    #region Test Place

    //IEnumerator toutes les 2 secondes
    IEnumerator TimerTest()
    {
        // Only one test runs per character, in this priority: driver, then wheelchair user, then
        // pregnant or elderly; others are judged only by contact.
        if (isChauffeur)
        {
            TestChauffeur();
        }
        else if (isHandicape)
        {
            TestHandicape();
        }
        else if (isEnceinte || isVieux)
        {
            TestPlaceAssise();
        }
                       
        // Each pass starts a fresh coroutine after 2 seconds rather than looping, so the check
        // repeats for the object's whole life.
        yield return new WaitForSeconds(2);
        StartCoroutine(TimerTest());
    }

    //Si le chauffeur n'est pas à sa place
    public void TestChauffeur()
    {
        // The driver counts as seated within 15 units horizontally and 10 vertically of the seat;
        // anywhere else is an immediate loss.
        if (transform.position.x < placeChauffeur.position.x + 15 && transform.position.x > placeChauffeur.position.x - 15
            && transform.position.y < placeChauffeur.position.y + 10 && transform.position.y > placeChauffeur.position.y - 10)
        {
            
        }
        else
        {
            gameState.SetDefaite();
        }
    }

    //Si la personne handicapée n'est pas à sa place
    public void TestHandicape()
    {
        // The wheelchair spot allows a wider square, 25 units on each side.
        if (transform.position.x < placeHandicape.position.x + 25 && transform.position.x > placeHandicape.position.x - 25
            && transform.position.y < placeHandicape.position.y + 25 && transform.position.y > placeHandicape.position.y - 25)
        {
            isMalaise = false;
        }
        else
        {
            SetMalaise();
        }
    }

    //Si la personne doit être assise et qu'elle est debout
    public void TestPlaceAssise()
    {
        bool isAssis = false;
        for (int i = 0; i < place.Length; i++)
        {
            if (transform.position.x < place[i].position.x + 15 && transform.position.x > place[i].position.x - 15 
                && transform.position.y < place[i].position.y + 10 && transform.position.y > place[i].position.y - 10)
            {
                isAssis = true;
            }
        }

        if (isAssis)
        {
            isMalaise = false;
        }
        else
        {
            SetMalaise();
        }
    }

    #endregion

    #region Anxiété

    //Trigger qui prend note des personnes à côté
    private void OnCollisionEnter2D(Collision2D other)
    {
        //Si proche d'une personne
        if (other.gameObject.tag == "Personnage")
        {
            //Et que cette personne est un enfant ou a un animal, double d'anxiété
            if (other.gameObject.GetComponent<Personnage>().hasAnimal || other.gameObject.GetComponent<Personnage>().isEnfant)
            {
                // A child or an animal weighs 2 contacts; exit subtracts the same weight, keeping
                // nContact balanced.
                nContact += 2;
            }
            else
            {
                nContact += 1;
            }

            TestAnxiete();
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Personnage")
        {
            if (other.gameObject.GetComponent<Personnage>().hasAnimal || other.gameObject.GetComponent<Personnage>().isEnfant)
            {
                nContact -= 2;
            }
            else
            {
                nContact -= 1;
            }
            TestAnxiete();
        }
    }

    //Test des niveaux d'anxiété
    public void TestAnxiete()
    {
        // Tolerance thresholds: level 4 fails on any contact, level 3 on two, levels 1 and 2 only
        // from three contacts with a 25% or 50% chance each time.
        if (anxiete == 4 && nContact >= 1)
        {
            SetMalaise();
            audioData.clip = gene;
            audioData.Play(0);
        }
        else if (anxiete == 3 && nContact >= 2)
        {
            SetMalaise();
            audioData.clip = gene;
            audioData.Play(0);
        }
        else if(nContact >= 3)
        {            
            float randomAnxiete = Random.Range(0.0f, 10.0f);
            if (anxiete == 1 && randomAnxiete <= 2.5f)
            {
                SetMalaise();
                audioData.clip = gene;
                audioData.Play(0);
            }
            else if(anxiete == 2 && randomAnxiete <= 5f)
            {
                SetMalaise();
                audioData.clip = gene;
                audioData.Play(0);
            }
        }
        // Below two contacts the crowding ends, unless anxiety 4 is touched; a rider with a seat test
        // is left to that test.
        else if (nContact < 2 && (isChauffeur || !(isHandicape || isEnceinte || isVieux)))
        {
            isMalaise = false;
        }
    }

    //Rend la personne mal à l'aise; une chaîne de Malaise ne démarre que si aucune ne tourne déjà
    private void SetMalaise()
    {
        if (!isMalaise)
        {
            StartCoroutine(Malaise());
        }
        isMalaise = true;
    }

    //Fait l'effet d'un malaise
    IEnumerator Malaise()
    {
        // The smiley appears after each 4-second wait, even if distress has already ended.
        yield return new WaitForSeconds(4f);
        Instantiate(ptc_Smiley, transform.position, transform.rotation);
        if (isMalaise)
        {
            StartCoroutine(Malaise());
            cptMalaise++;
            // After 15 repeated ticks, about a minute of unbroken distress, the danger light
            // starts.
            if(cptMalaise == 15)
            {
                StartCoroutine(Danger());
            }
        }
        else
        {
            cptMalaise = 0;
        }
    }

    //Le player est en danger (son visuel obvie)
    IEnumerator Danger()
    {
        // The light gains 0.2 each second; starting from 0 it would need five steps to reach 1.
        transform.GetChild(0).GetComponent<UnityEngine.Experimental.Rendering.LWRP.Light2D>().intensity += 0.2f;

        yield return new WaitForSeconds(1f);
        // Exact float comparison: the loss triggers only if repeated additions land precisely on
        // 1.
        if(transform.GetChild(0).GetComponent<UnityEngine.Experimental.Rendering.LWRP.Light2D>().intensity == 1)
        {           
            gameState.SetDefaite();
        }
        // The danger ends with the distress, and the count of ticks starts again.
        else if (isMalaise)
        {
            StartCoroutine(Danger());
        }
        else
        {
            cptMalaise = 0;
        }

    }

    #endregion
}
