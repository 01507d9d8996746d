/*
 * When clicked, spawns a particle effect, moves the three level buttons to y 100, grows them to
 * full scale over two seconds, then destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClicGo : MonoBehaviour
{
    public GameObject btnLvl1;
    public GameObject btnLvl2;
    public GameObject btnLvl3;
    public GameObject ptc;
    private void Start()
    {
        StartCoroutine(SetSiblings());
    }
    public void Clic()
    {
        Instantiate(ptc, this.transform.position, this.transform.rotation);
        btnLvl1.transform.position = new Vector2(btnLvl1.transform.position.x, 100f);
        btnLvl2.transform.position = new Vector2(btnLvl2.transform.position.x, 100f);
        btnLvl3.transform.position = new Vector2(btnLvl3.transform.position.x, 100f);
        LeanTween.scale(btnLvl1, new Vector3(1f, 1f, 1f), 2f);
        LeanTween.scale(btnLvl2, new Vector3(1f, 1f, 1f), 2f);
        LeanTween.scale(btnLvl3, new Vector3(1f, 1f, 1f), 2f);

        Destroy(this.gameObject);
        

    }

    IEnumerator SetSiblings()
    {
        yield return new WaitForSeconds(1f);
        // Start waits one second before making this object the last sibling, so in a UI hierarchy
        // it draws above the others.
        transform.SetAsLastSibling();
    }
}
