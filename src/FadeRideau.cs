using UnityEngine;

public class FadeRideau : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // The curtain fades out when the scene starts; ClicEnd fades it back in before leaving.
        FadeToMin();
    }

    public void FadeToMax()
    {
        LeanTween.alpha(this.gameObject.GetComponent<RectTransform>(), 1, 2f);
    }

    public void FadeToMin()
    {
        LeanTween.alpha(this.gameObject.GetComponent<RectTransform>(), 0, 2f);
    }
}
