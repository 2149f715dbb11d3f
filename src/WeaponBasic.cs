using UnityEngine;

/// <summary>
/// What a weapon prefab shows on the HUD.
/// </summary>
public class WeaponBasic : MonoBehaviour
{
    public Sprite image;
    public string weaponName;
}
