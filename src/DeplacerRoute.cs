using UnityEngine;

public class DeplacerRoute : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Scrolls left at 50 units per second whatever the frame rate, and is removed once past x
        // = -260.
        transform.Translate(-Vector3.right * Time.deltaTime*50);

        if(this.transform.position.x < -260)
        {
            Destroy(this.gameObject);
        }
    }
}
