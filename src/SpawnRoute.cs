/*
 * Instantiates the route prefab at this object's position on start and again every seven seconds,
 * each coroutine starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnRoute : MonoBehaviour
{
    public GameObject route;

    private void Start()
    {
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        Instantiate(route, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(7);

        StartCoroutine(Spawn());
    }
}
