using UnityEngine;

/// <summary>
/// A practice target, which is removed once its health runs out.
/// </summary>
public class RangeTarget : MonoBehaviour
{
    public void CheckDeath()
    {
        if (GetComponent<Initialization>().healthCurrent <= 0)
        {
            Destroy(gameObject);
        }
    }
}
