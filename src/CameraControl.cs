/*
 * Drives the player tank's aiming. Mouse movement builds a yaw and a pitch that turn a phantom
 * camera, a phantom target eases toward what that camera looks at, and the barrel (or the turret
 * and barrel) copies the target's clamped local angles. Right-click switches between the
 * third-person camera with the general HUD and a scoped aim camera with its own HUD. Scrolling
 * while scoped steps the field of view and the mouse sensitivity together. Start must cache the
 * Initialization component before Update reads it, and tanks that are not the player get both HUDs
 * hidden and no per-frame work.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// True from ScopeIn until ScopeOut; it selects the scoped clamps, drives the HUD direction
    /// indicators and stops the raycast from steering the target.
    /// </summary>
    public bool isAiming;
    /// <summary>
    /// Scope zoom step, raised and lowered together with the aim camera's field of view and kept
    /// across ScopeOut; each step moves sensitivity a fifth of the way from normal toward scoped.
    /// </summary>
    public int zoomLevel = 1;

    /// <summary>
    /// Accumulated view angles in degrees: x holds yaw and y holds pitch, as fed to
    /// Quaternion.Euler(y, x, 0) further down.
    /// </summary>
    Vector3 mouseRotation = Vector3.zero;
    Initialization tank;
    RaycastHit aimInfo;

    void Start()
    {
        tank = GetComponent<Initialization>();
        if (!tank.isPlayer)
        {
            SetAimHUD(false);
            SetGeneralHUD(false);
        }
    }

    public void SetAimHUD(bool isActive)
    {
        tank.aimCornerTL.SetActive(isActive);
        tank.aimCornerTR.SetActive(isActive);
        tank.aimCornerBL.SetActive(isActive);
        tank.aimCornerBR.SetActive(isActive);
        tank.aimWallT.SetActive(isActive);
        tank.aimWallB.SetActive(isActive);
        tank.aimWallL.SetActive(isActive);
        tank.aimWallR.SetActive(isActive);
        tank.aimGuidelineL.SetActive(isActive);
        tank.aimGuidelineR.SetActive(isActive);
        tank.aimPowerHUD.SetActive(isActive);
        tank.aimPowerBar.SetActive(isActive);
        tank.aimReloadHUD.SetActive(isActive);
        tank.aimReloadBar.SetActive(isActive);
        tank.aimDot.SetActive(isActive);
        tank.aimChasseDirection.SetActive(isActive);
        tank.aimTurretDirection.SetActive(isActive);
        tank.aimCameraDirection.SetActive(isActive);
    }

    public void SetGeneralHUD(bool isActive)
    {
        // Looks the component up again instead of using the cached field, so this method works
        // even if Start has not run yet.
        tank = GetComponent<Initialization>();
        tank.healthHUD.SetActive(isActive);
        tank.healthBar.SetActive(isActive);
        tank.healthText.SetActive(isActive);
        tank.armorHUD.SetActive(isActive);
        tank.armorBar.SetActive(isActive);
        tank.armorText.SetActive(isActive);
        tank.powerHUD.SetActive(isActive);
        tank.powerBar.SetActive(isActive);
        tank.weaponName.SetActive(isActive);
        tank.weaponImage.SetActive(isActive);
        tank.speedHUD.SetActive(isActive);
        tank.speedText.SetActive(isActive);
        tank.speedometerHUD.SetActive(isActive);
        tank.speedometerBar.SetActive(isActive);
        tank.speedometerLimit.SetActive(isActive);
        tank.reloadHUD.SetActive(isActive);
        tank.reloadBar.SetActive(isActive);
    }

    public void ScopeIn()
    {
        SetAimHUD(true);
        SetGeneralHUD(false);
        isAiming = true;
        tank.cameraThirdPerson.SetActive(false);
        tank.cameraAim.SetActive(true);
        // Example: sensitivity 10, scoped 5 and zoomLevel 1 give 10 - 5 * 0.2 = 9; zoomLevel 5
        // would reach the scoped value 5.
        tank.sensitivityCurrent = tank.sensitivity - ((tank.sensitivity - tank.sensitivityScoped) * (0.2f * zoomLevel));
    }

    public void ScopeOut()
    {
        SetAimHUD(false);
        SetGeneralHUD(true);
        isAiming = false;
        tank.cameraThirdPerson.SetActive(true);
        tank.cameraAim.SetActive(false);
        // Only sensitivity is reset here; zoomLevel and the aim camera's field of view stay as
        // they were for the next ScopeIn.
        tank.sensitivityCurrent = tank.sensitivity;
    }

    /// <summary>
    /// Takes an angle in the -360 to 360 range and keeps it inside a band that wraps through 0.
    /// Angles above 180 count as below zero and are held at or above Circlify(minAngle); the rest
    /// are held at or below Circlify(maxAngle). Example: 350 with minAngle -20 becomes max(350,
    /// 340) = 350, and 20 with maxAngle 10 becomes 10.
    /// </summary>
    float ClampAngle(float angle, float minAngle, float maxAngle)
    {
        if (angle < 0)
        {
            angle += 360;
        }
        if (angle > 180)
        {
            return Mathf.Max(angle, Circlify(minAngle));
        }
        else
        {
            return Mathf.Min(angle, Circlify(maxAngle));
        }
    }

    float Circlify(float number)
    {
        // Adds or removes whole turns until the value lies from 0 up to but not including 360, so
        // -30 becomes 330 and 725 becomes 5.
        while (number < 0 || number >= 360)
        {
            if (number >= 360)
            {
                number -= 360;
            }
            else if (number < 0)
            {
                number += 360;
            }
        }
        return number;
    }

    void Update()
    {
        if (tank.isPlayer)
        {
            if (!tank.paused && !tank.inventoryOpen)
            {
                // Mouse deltas are scaled by the current sensitivity, so zooming in slows the
                // view; input is ignored while paused or in the inventory.
                mouseRotation += new Vector3(Input.GetAxis("Mouse X") * tank.sensitivityCurrent, Input.GetAxis("Mouse Y") * tank.sensitivityCurrent);
                // Pitch is wrapped and then held in the band 270..360 or 0..90: 100 becomes
                // min(100, 90) = 90, and 200 becomes max(200, 270) = 270.
                mouseRotation = new Vector3(Circlify(mouseRotation.x), ClampAngle(Circlify(mouseRotation.y), -90f, 90f));
            }

            if (isAiming)
            {
                // A tank with no turret can only swing its barrel within horizontalClamp of the
                // hull, so the scoped camera yaw is limited to that range around the hull's yaw.
                // A turreted tank keeps free yaw and gets only a pitch limit.
                if (tank.turret == Initialization.TurretParts.none)
                {
                    // The indicator rolls by the gap between camera yaw and barrel yaw, showing
                    // where the gun points relative to the view.
                    tank.aimTurretDirection.transform.eulerAngles = new Vector3(0, 0, tank.phantomCamera.transform.eulerAngles.y - tank.barrelObject.transform.eulerAngles.y);
                    // Yaw is clamped relative to the hull: hull yaw 90, mouse yaw 130 and
                    // horizontalClamp 20 give an offset of 40, which is clamped to 20 and shifted
                    // back to 110.
                    mouseRotation.x = ClampAngle(mouseRotation.x - transform.eulerAngles.y, -tank.horizontalClamp, tank.horizontalClamp) + transform.eulerAngles.y;
                    mouseRotation.y = ClampAngle(mouseRotation.y, tank.verticalClampTopNoTurret, tank.verticalClampBottomNoTurret);
                }
                else
                {
                    tank.aimTurretDirection.transform.eulerAngles = new Vector3(0, 0, tank.phantomCamera.transform.eulerAngles.y - tank.turretObject.transform.eulerAngles.y);
                    mouseRotation.y = ClampAngle(mouseRotation.y, tank.verticalClampTopTurret, tank.verticalClampBottomTurret);
                }
                // The same idea for the hull: this indicator rolls by the gap between camera yaw
                // and hull root yaw, and the camera indicator copies its rotation.
                tank.aimChasseDirection.transform.eulerAngles = new Vector3(0, 0, tank.phantomCamera.transform.eulerAngles.y - transform.root.eulerAngles.y);
                tank.aimCameraDirection.transform.rotation = tank.aimChasseDirection.transform.rotation;
            }

            // Moving the mouse to the right turns the view to the right.
            tank.phantomCamera.transform.rotation = Quaternion.Euler(mouseRotation.y, mouseRotation.x, 0);
            // Out of scope, the target chases the point hit by a 1000-unit ray from the
            // third-person camera, so the gun converges on what the crosshair covers; when scoped,
            // or with no hit, it chases the phantom camera's rotation instead. RotateTowards caps
            // the turn at turretRotationRate degrees per second.
            if (Physics.Raycast(tank.cameraThirdPerson.transform.position, tank.cameraThirdPerson.transform.forward, out aimInfo, 1000) && !isAiming)
            {
                // Debug rays only; a yellow camera ray marks a hit.
                Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * 1000, Color.yellow, Time.deltaTime);
                Debug.DrawRay(tank.phantomTarget.transform.position, tank.phantomTarget.transform.forward * 1000, Color.red, Time.deltaTime);
                tank.phantomAim.transform.LookAt(aimInfo.point);
                tank.phantomTarget.transform.localRotation = Quaternion.RotateTowards(tank.phantomTarget.transform.localRotation, tank.phantomAim.transform.localRotation, tank.turretRotationRate * Time.deltaTime);
            }
            else
            {
                Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * 1000, Color.red, Time.deltaTime);
                Debug.DrawRay(tank.phantomTarget.transform.position, tank.phantomTarget.transform.forward * 1000, Color.red, Time.deltaTime);
                tank.phantomTarget.transform.localRotation = Quaternion.RotateTowards(tank.phantomTarget.transform.localRotation, tank.phantomCamera.transform.localRotation, tank.turretRotationRate * Time.deltaTime);
            }

            // Clamping in the hull's local space keeps the barrel limits relative to the hull. This
            // holds when the hull is turned or tilted.
            if (tank.turret == Initialization.TurretParts.none)
            {
                // localEulerAngles come back in 0..360, which ClampAngle handles by treating
                // values above 180 as below zero.
                tank.phantomTarget.transform.localRotation = Quaternion.Euler(
                    ClampAngle(tank.phantomTarget.transform.localEulerAngles.x, tank.verticalClampTopNoTurret, tank.verticalClampBottomNoTurret),
                    ClampAngle(tank.phantomTarget.transform.localEulerAngles.y, -tank.horizontalClamp, tank.horizontalClamp),
                    tank.phantomTarget.transform.localEulerAngles.z);
            }
            else
            {
                tank.phantomTarget.transform.localRotation = Quaternion.Euler(
                    ClampAngle(tank.phantomTarget.transform.localEulerAngles.x, tank.verticalClampTopTurret, tank.verticalClampBottomTurret),
                    tank.phantomTarget.transform.localEulerAngles.y,
                    tank.phantomTarget.transform.localEulerAngles.z);
            }

            // A dead tank stops copying the target onto its parts.
            if (!tank.isDead)
            {
                if (tank.turret == Initialization.TurretParts.none)
                {
                    // Without a turret, the barrel takes both the pitch and the yaw.
                    tank.barrelObject.transform.localRotation = Quaternion.Euler(
                        tank.phantomTarget.transform.localEulerAngles.x, 
                        tank.phantomTarget.transform.localEulerAngles.y, 
                        0); 
                }
                else
                {
                    // With a turret, the yaw goes to the turret and only the pitch goes to the
                    // barrel.
                    tank.turretObject.transform.localRotation = Quaternion.Euler(0, tank.phantomTarget.transform.localEulerAngles.y, 0);
                    tank.barrelObject.transform.localRotation = Quaternion.Euler(tank.phantomTarget.transform.localEulerAngles.x, 0, 0);
                }
            }

            if (!tank.isDead && !tank.paused && !tank.inventoryOpen)
            {
                // The right mouse button toggles the scope.
                if (Input.GetMouseButtonDown(1) && !isAiming)
                {
                    ScopeIn();
                }
                else if (Input.GetMouseButtonDown(1) && isAiming)
                {
                    ScopeOut();
                }

                // Field of view moves in 15-degree steps between 15 and 90, and zoomLevel follows
                // it; scrolling down widens the view and scrolling up narrows it. For example,
                // scrolling up from 60 gives 45 and raises zoomLevel by one.
                if (Input.mouseScrollDelta.y < 0 && tank.cameraAim.GetComponent<Camera>().fieldOfView < 90 && isAiming)
                {
                    tank.cameraAim.GetComponent<Camera>().fieldOfView += 15;
                    zoomLevel--;
                    tank.sensitivityCurrent = tank.sensitivity - ((tank.sensitivity - tank.sensitivityScoped) * (0.2f * zoomLevel));
                }
                else if (Input.mouseScrollDelta.y > 0 && tank.cameraAim.GetComponent<Camera>().fieldOfView > 15 && isAiming)
                {
                    tank.cameraAim.GetComponent<Camera>().fieldOfView -= 15;
                    zoomLevel++;
                    tank.sensitivityCurrent = tank.sensitivity - ((tank.sensitivity - tank.sensitivityScoped) * (0.2f * zoomLevel));
                }
            }
            else
            {
                // Being dead, paused or in the inventory forces ScopeOut every frame, which
                // restores the third-person camera and the general HUD.
                ScopeOut();
            }

            // Logs angles every frame; the last two values are the turret pitch limits minus the
            // hull's pitch, wrapped into 0..360.
            Debug.Log(
                "Tank: " + transform.eulerAngles + " | "
                + "Mouse: " + mouseRotation + " | "
                + "Camera (Local): " + tank.phantomCamera.transform.localEulerAngles + " | "
                + "Target: " + tank.phantomTarget.transform.eulerAngles + " | "
                + "Barrel: " + tank.barrelObject.transform.eulerAngles + " | "
                + "Clamps: " + (Circlify(tank.verticalClampTopTurret - transform.localEulerAngles.x)) + ", " + (Circlify(tank.verticalClampBottomTurret - transform.localEulerAngles.x)));
        }
    }
}
