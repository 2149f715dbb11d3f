using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a tank's fitted parts, its HUD and display objects and its inspector values, which the
/// other tank components read, and sets up at start what nothing else does.
/// </summary>
public class Initialization : MonoBehaviour
{
    public enum TurretParts { none, standard, closed, open }
    public enum ArmorParts { light, medium, heavy }
    public enum BarrelParts { standard, suppressed }
    public enum GirderParts { standard, sideSkirts }
    public enum TrackParts { tracked, wheels }

    [Header("Parts")]
    public TurretParts turret;
    public ArmorParts armorLevel;
    public BarrelParts barrel;
    public GirderParts girders;
    public TrackParts tracks;
    public GameObject turretObject, barrelObject, smokeTrail;
    public List<GameObject> partList;
    public ParticleSystem smokeEngine, fireEngine, fireball, explosionShrapnel;

    [Header("State")]
    public bool isPlayer;
    public bool paused, inventoryOpen, isDead, isCurrentlyShooting;
    public int healthCurrent, healthMax, armor;
    public float armorBlock;
    public float velocity, maxSpeed, power, reloadTime, reloadSpeed;

    [Header("Aim")]
    public float sensitivity;
    public float sensitivityScoped, sensitivityCurrent, turretRotationRate;
    public float horizontalClamp, verticalClampTopTurret, verticalClampBottomTurret, verticalClampTopNoTurret, verticalClampBottomNoTurret;
    public GameObject cameraThirdPerson, cameraAim, phantomCamera, phantomTarget, phantomAim;

    [Header("HUD")]
    public GameObject healthHUD;
    public GameObject healthBar, healthText, armorHUD, armorBar, armorText, powerHUD, powerBar, weaponName, weaponImage, weaponAmount;
    public GameObject speedHUD, speedText, speedometerHUD, speedometerBar, speedometerLimit, reloadHUD, reloadBar;
    public GameObject aimCornerTL, aimCornerTR, aimCornerBL, aimCornerBR, aimWallT, aimWallB, aimWallL, aimWallR, aimGuidelineL, aimGuidelineR;
    public GameObject aimPowerHUD, aimPowerBar, aimReloadHUD, aimReloadBar, aimDot, aimChasseDirection, aimTurretDirection, aimCameraDirection;

    [Header("Floating Display")]
    public GameObject displayParent;
    public GameObject usernameDisplay, healthDisplayBorder, healthDisplayBackground, healthDisplayBar, healthDisplayText;
    public GameObject armorDisplayBorder, armorDisplayBackground, armorDisplayBar, armorDisplayText;

    void Start()
    {
        healthCurrent = healthMax;
        // Mouse look reads the current sensitivity, which scoping sets only once it changes.
        sensitivityCurrent = sensitivity;
        // Only objects named Tonk are tanks; a practice target takes no side.
        if (name == "Tonk")
        {
            GameControl.tankList.Add(this);
            // The player's side is the friendly one.
            GetComponent<TankColorSwap>().ChangeColor(isPlayer);
        }
    }
}
