/*
 * Shrinks its own object to zero over two seconds, then fades the curtain's FadeRideau to full
 * alpha, waits two more seconds and loads the Menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClicEnd : MonoBehaviour
{
    public GameObject rideau;
    
    public void GoEnd()
    {
        StartCoroutine(Clic());
    }
    
    IEnumerator Clic()
    {
        LeanTween.scale(this.gameObject, new Vector3(0f, 0f, 1f), 2f);

        yield return new WaitForSeconds(2f);

        rideau.GetComponent<FadeRideau>().FadeToMax();

        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("Menu");


        
    } 
}
