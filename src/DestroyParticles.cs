using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyParticles : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Destruct());
    }
    IEnumerator Destruct()
    {
        // The spawned effect is removed after a fixed 5 seconds, whatever its own length.
        yield return new WaitForSeconds(5f);
        Destroy(this.gameObject);
    }
}
