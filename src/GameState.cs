/*
 * Decides and shows the end of a round. Other scripts set isDefaite or isVictoire, and Update also
 * treats arretWin reaching x 457 or less as victory; the first outcome seen sets stop, which
 * blocks the other outcome and, through InfoPersonnage, further selections. Each outcome moves its
 * banner to (400, 200), grows it, destroys the info frame, moves the end object to x 400 and plays
 * its clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameState : MonoBehaviour
{

    public GameObject arretWin;
    public GameObject defaite;
    public GameObject victoire;
    public GameObject cadre;
    public GameObject end;
    [HideInInspector]
    public bool isDefaite;
    [HideInInspector]
    public bool isVictoire;
    [HideInInspector]
    public bool stop;

    private AudioSource audioData;

    [Header("-----Clips-----")]
    public AudioClip svictoire;
    public AudioClip sdefaite;

    private void Awake()
    {
        audioData = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Victory is checked before loss, so if both hold in the same frame, victory is shown.
        if(arretWin.transform.position.x <=457 || isVictoire)
        {
            if(!stop)
            {
                stop = true;
                victoire.transform.position = new Vector2(400f, 200f);
                StartCoroutine(GrowVictoire());
                Destroy(cadre);
                end.transform.position = new Vector2(400f, end.transform.position.y);

                audioData.clip = svictoire;
                audioData.Play();
            }
            
        }

        if(isDefaite && !stop)
        {
            stop = true;
            defaite.transform.position = new Vector2(400f, 200f);
            StartCoroutine(GrowDefaite());
            Destroy(cadre);
            end.transform.position = new Vector2(400f, end.transform.position.y);
            audioData.clip = sdefaite;
            audioData.Play();
        }
    }

    public void SetDefaite()
    {
        isDefaite = true;
    }

    public void SetVictoire()
    {
        isVictoire = true;
    }

    IEnumerator GrowDefaite()
    {
        // Each pass adds 1 to the scale and starts a fresh coroutine after waiting 0.01 seconds,
        // so growth stops at 75; from scale 1 that takes 74 steps.
        if (defaite.transform.localScale.x < 75)
        {
            defaite.transform.localScale = new Vector2(defaite.transform.localScale.x + 1, defaite.transform.localScale.y + 1);
            yield return new WaitForSeconds(0.01f);
            StartCoroutine(GrowDefaite());
        }
           
    }

    IEnumerator GrowVictoire()
    {
        if (victoire.transform.localScale.x < 20)
        {
            victoire.transform.localScale = new Vector2(victoire.transform.localScale.x + 1, victoire.transform.localScale.y + 1);
            yield return new WaitForSeconds(0.01f);
            StartCoroutine(GrowVictoire());
        }

    }
}
