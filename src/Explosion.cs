/*
 * Grows an explosion mesh to full size in about a tenth of a second, since each frame adds size *
 * 10 * deltaTime to its scale. It spins randomly every frame and is destroyed size / 100 seconds
 * after reaching full size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour 
{
    public float size;

    Vector3 tSize;

    void Start() 
    {
        tSize = new Vector3(size, size, size);
    }

    void Update() 
    {
        if (transform.localScale.x < size)
        {
            transform.localScale += tSize * (Time.deltaTime * 10);
        }
        else
        {
            transform.localScale = tSize;
            StartCoroutine(DestroySelf());
        }
        transform.rotation = Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(size / 100);
        Destroy(gameObject);
    }
}
