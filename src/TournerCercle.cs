/*
 * Spins the object about the world Z axis by 0.25 degrees every frame.
 */
using UnityEngine;

public class TournerCercle : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 0, 0.25f, Space.World);
    }
}
