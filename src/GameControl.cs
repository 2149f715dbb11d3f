using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds what the whole match shares: the side and dead materials, the weapon prefabs and the
/// tanks still in play.
/// </summary>
public class GameControl : MonoBehaviour
{
    public static GameControl gc;
    public static Material blueLight, blueMid, blueDark, redLight, redMid, redDark;
    public static List<Initialization> tankList;
    public static List<GameObject> WeaponList;

    public Material deadC;
    // Statics cannot be set in the inspector, so the scene assigns these and Awake copies them.
    public Material blueLightMaterial, blueMidMaterial, blueDarkMaterial, redLightMaterial, redMidMaterial, redDarkMaterial;
    public List<GameObject> weapons;

    void Awake()
    {
        gc = this;
        blueLight = blueLightMaterial;
        blueMid = blueMidMaterial;
        blueDark = blueDarkMaterial;
        redLight = redLightMaterial;
        redMid = redMidMaterial;
        redDark = redDarkMaterial;
        WeaponList = weapons;
        tankList = new List<Initialization>();
    }
}
