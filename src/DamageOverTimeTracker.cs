/*
 * Deals damage to the root object's Deaths component delayHits times, damageDelay seconds apart,
 * and then destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamageOverTimeTracker : MonoBehaviour
{
    public int delayHits, damageRate;
    public float damageDelay;
    public bool ignoreArmor;
    public int damageRange;

    void Start()
    {
        StartCoroutine(Damage());
    }

    IEnumerator Damage()
    {
        for (int i = 0; i < delayHits; i++)
        {
            if (ignoreArmor)
            {
                transform.root.GetComponent<Deaths>().DamageTank(damageRate, true, true);
            }
            else
            {
                // Integer Random.Range excludes its upper bound, so each hit adds 0 to damageRange
                // - 1; the armor-ignoring path adds nothing.
                transform.root.GetComponent<Deaths>().DamageTank(damageRate + Random.Range(0, damageRange), true);
            }
            yield return new WaitForSeconds(damageDelay);
        }
        Destroy(this.gameObject);
    }
}
