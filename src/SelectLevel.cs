/*
 * Fades a curtain, waits two seconds, then loads the scene whose name SelectionnerLevel stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectLevel : MonoBehaviour
{
    private string levelRoom;

    public GameObject rideau;

    public void SelectionnerLevel(string nameRoom)
    {
        levelRoom = nameRoom;
        StartCoroutine(GoRoom());       
    }

    private IEnumerator GoRoom()
    {
        // The last sibling draws on top in the UI, so the curtain covers everything during the
        // fade.
        rideau.transform.SetAsLastSibling();
        rideau.GetComponent<FadeRideau>().FadeToMax();
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene(levelRoom);
    }
}
