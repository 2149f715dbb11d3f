/*
 * Floating damage label, sized and timed by the hit's share of the tank's maximum health. It turns
 * to face the main camera each frame, gets a collider after 0.2 seconds, and is destroyed one to
 * two seconds later or once it falls below y -100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DamageNumber : MonoBehaviour
{
    public float damage;
    public Initialization tank;
    float damageScale;
    float timeScale;

    void Start()
    {
        // Example: 20 damage on healthMax 100 gives font size 20 and a lifetime of 2; 2 damage
        // gives font size 5 and a lifetime of 1.
        damageScale = Mathf.Clamp(damage / tank.healthMax * 100, 5, 25);
        GetComponent<TextMeshPro>().fontSize = damageScale;
        timeScale = Mathf.Clamp(damage / tank.healthMax * 10, 1, 2);
        GetComponent<TextMeshPro>().text = damage.ToString();
        StartCoroutine(ActivatePhysics());
    }

    void Update()
    {
        transform.LookAt(Camera.main.transform);
        transform.Rotate(0, 180, 0);
        if (transform.position.y <= -100)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator ActivatePhysics()
    {
        yield return new WaitForSeconds(0.2f);
        GetComponent<SphereCollider>().enabled = true;
        yield return new WaitForSeconds(timeScale);
        Destroy(gameObject);
    }
}
