using UnityEngine;

/// <summary>
/// The tank's gun: which weapon of GameControl.WeaponList is chosen, and the shot's charge.
/// </summary>
public class Shooting : MonoBehaviour
{
    public int weapon;

    // The charge is kept on the tank, where the HUD's power bars read it.
    public float power
    {
        get { return GetComponent<Initialization>().power; }
        set { GetComponent<Initialization>().power = value; }
    }
}
