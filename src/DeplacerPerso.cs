/*
 * Lets the player drag a character with the mouse and judges the drop. A press over the object
 * selects it and reports it to InfoPersonnage; while selected, Update keeps it under the cursor,
 * and on release it plays the click clip, runs the one test matching the character's flags, spawns
 * particles, then lets GameState and InfoPersonnage settle loss or victory.
 */
using UnityEngine;

public class DeplacerPerso : MonoBehaviour
{

    public GameObject ptc;
    private Personnage personnage;
    private InfoPersonnage info;
    private AudioSource audioData;
    private GameState gameState;

    [Header("-----Clips-----")]
    public AudioClip clic;

   
    private bool isSelected;

    private void Awake()
    {
        info = GameObject.Find("GameController").GetComponent<InfoPersonnage>();
        gameState = GameObject.Find("GameController").GetComponent<GameState>();
        personnage = GetComponent<Personnage>();
        audioData = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if(isSelected)
        {
            // Only x and y of the converted point are kept; assigning a Vector2 to position sets z
            // to 0.
            Vector2 screenPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector2(screenPos.x, screenPos.y);

            if(Input.GetMouseButtonUp(0))
            {
                isSelected = false;
                audioData.clip = clic;
                audioData.Play();
                // Flags are checked in this order, so a character that is both driver and
                // handicapped only gets the driver test.
                if(personnage.isChauffeur)
                {
                    personnage.TestChauffeur();
                }
                else if (personnage.isHandicape)
                {
                    personnage.TestHandicape();
                }
                else if (personnage.isEnceinte || personnage.isVieux)
                {
                    personnage.TestPlaceAssise();
                }
                
                Instantiate(ptc, this.transform.position, this.transform.rotation);
                // Any drop outside x 210 to 700 or y 115 to 320 counts as a loss; for example a
                // drop at x 705 calls SetDefaite.
                if (this.transform.position.x < 210 || this.transform.position.x > 700 || this.transform.position.y < 115 || this.transform.position.y > 320)
                {
                    
                    gameState.SetDefaite();
                }
                // The victory check runs only after a drop that set no loss.
                if (!gameState.isDefaite)
                {
                    info.ifNoMalaise();
                }
            }
        }

       
    }

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0)==true)
        {
            isSelected = true;
            info.GetPersonnageSelected(this.gameObject);
        }
    }



}
