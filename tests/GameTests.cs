using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game, through the example's scene, the engine stand-in's frames and its input.
/// </summary>
public class GameTests
{
    Scene scene;
    Initialization player, enemy;

    public GameTests() => Build();

    /// <summary>
    /// With no arguments the tanks get their default fittings; "none" gives the player a tank with
    /// no turret. One frame runs before the Initialization components are read.
    /// </summary>
    void Build(params string[] playerParts)
    {
        scene = Scene.Build(playerParts);
        Scene.Frames(1);
        player = scene.player.GetComponent<Initialization>();
        enemy = scene.enemy.GetComponent<Initialization>();
    }

    /// <summary>
    /// Host.Frame clears input at the end of each frame, so each call is one movement, not a held
    /// one.
    /// </summary>
    static void Mouse(float x, float y)
    {
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
        Scene.Frames(1);
    }

    static void RightClick()
    {
        Input.PressMouseButton(1);
        Scene.Frames(1);
    }

    /// <summary>
    /// Each call is one wheel notch, positive to zoom in.
    /// </summary>
    static void Scroll(float steps)
    {
        Input.mouseScrollDelta = new Vector2(0, steps);
        Scene.Frames(1);
    }

    /// <summary>
    /// C#'s % keeps the dividend's sign, so the +540 makes the value positive before the second %,
    /// giving the difference folded into -180..180. For example, actual 270 and expected -90 give
    /// 360, then 0, then 540, then 180, then 0, which passes. Actual 10 and expected 350 give -340,
    /// then 200, then 20, which fails.
    /// </summary>
    static void Angle(float expected, float actual) =>
        Assert.True(System.Math.Abs(((actual - expected) % 360 + 540) % 360 - 180) < 0.1f, $"{actual} is not {expected}");

    static string Text(GameObject hud) => hud.GetComponent<TMP_Text>().text;

    /// <summary>
    /// Uses the first part with that exact name; a name that isn't fitted gives null and the test
    /// throws.
    /// </summary>
    static string Material(Initialization tank, string part) => tank.partList.Find(p => p.name == part).GetComponent<Renderer>().material.name;

    /// <summary>
    /// FindObjectsOfType only returns labels on objects that are active in the hierarchy.
    /// </summary>
    static TextMeshPro[] Labels() => Object.FindObjectsOfType<DamageNumber>().Select(l => l.GetComponent<TextMeshPro>()).ToArray();

    /// <summary>
    /// Passing false for byTank marks the hit as not from a tank; the death-style test shows the
    /// difference this makes.
    /// </summary>
    static void Damage(Initialization tank, float amount, bool byTank = true) => tank.GetComponent<Deaths>().DamageTank(amount, byTank);

    [Fact]
    public void MouseLookTurnsTheCameraAndTheTurretTakesYawAndTheBarrelClampedPitch()
    {
        // At the unscoped sensitivity of 4, Mouse(5, 5) moves the camera 20 in yaw and in pitch.
        // The next sixty frames let the turret take all 20 of yaw while the barrel's pitch stops
        // at 10.
        Mouse(5, 5);
        Scene.Frames(60);
        Angle(20, player.phantomCamera.transform.eulerAngles.x);
        Angle(20, player.phantomCamera.transform.eulerAngles.y);
        Assert.True(player.phantomCamera.transform.forward.x > 0);
        Angle(20, player.turretObject.transform.localEulerAngles.y);
        Angle(10, player.barrelObject.transform.localEulerAngles.x);
        // Tilting the hull by -10 must leave the barrel's local pitch at its clamp.
        scene.player.transform.rotation = Quaternion.Euler(-10, 0, 0);
        Scene.Frames(60);
        Angle(10, player.barrelObject.transform.localEulerAngles.x);
    }

    [Fact]
    public void MouseLookWithoutTurretSwingsTheBarrelWithinItsClamps()
    {
        // Without a turret the barrel takes yaw too: 15 × 4 = 60 stops at 30, and 2 × 4 = 8 stops
        // at 5.
        Build("none");
        Mouse(15, 2);
        Scene.Frames(60);
        Angle(30, player.barrelObject.transform.localEulerAngles.y);
        Angle(5, player.barrelObject.transform.localEulerAngles.x);
        scene.player.transform.rotation = Quaternion.Euler(-10, 0, 0);
        Scene.Frames(60);
        Angle(5, player.barrelObject.transform.localEulerAngles.x);
        // The hull now faces 90. Scoped in at 3.4, Mouse(10, 0) adds 34, taking the camera from 60
        // to 94. That is only 4 off the hull, inside the 30 clamp, so the barrel lines up with the
        // camera.
        scene.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        RightClick();
        Mouse(10, 0);
        Scene.Frames(60);
        Angle(94, player.phantomCamera.transform.eulerAngles.y);
        Angle(94, player.barrelObject.transform.eulerAngles.y);
    }

    [Fact]
    public void PitchWrapsAndStopsAtStraightUpAndDown()
    {
        // A yaw of 100 × 4 = 400 wraps to 40. A pitch of 30 × 4 = 120 stops at 90; from there -60
        // × 4 = -240 would reach -150, so it stops at -90.
        Mouse(100, 0);
        Angle(40, player.phantomCamera.transform.eulerAngles.y);
        Mouse(0, 30);
        Angle(90, player.phantomCamera.transform.eulerAngles.x);
        Mouse(0, -60);
        Angle(-90, player.phantomCamera.transform.eulerAngles.x);
    }

    [Fact]
    public void RightClickScopesInAndOut()
    {
        // Scoping in shows the aim dot and aim camera, hides the health HUD and third-person
        // camera, and lowers sensitivity from 4 to 3.4. Scoping out undoes all of it.
        RightClick();
        Assert.True(player.aimDot.activeSelf && player.cameraAim.activeSelf);
        Assert.False(player.healthHUD.activeSelf || player.cameraThirdPerson.activeSelf);
        Assert.Equal(3.4f, player.sensitivityCurrent, 3);
        RightClick();
        Assert.False(player.aimDot.activeSelf || player.cameraAim.activeSelf);
        Assert.True(player.healthHUD.activeSelf && player.cameraThirdPerson.activeSelf);
        Assert.Equal(4, player.sensitivityCurrent);
    }

    [Fact]
    public void ScrollZoomsTheScopeAndSlowsTheAim()
    {
        RightClick();
        // One notch in from level 1 narrows the view from 90 to 75 and lowers sensitivity from 3.4
        // to 2.8.
        Scroll(1);
        Assert.Equal(75, player.cameraAim.GetComponent<Camera>().fieldOfView);
        Assert.Equal(2, player.GetComponent<CameraControl>().zoomLevel);
        Assert.Equal(2.8f, player.sensitivityCurrent, 3);
    }

    [Fact]
    public void ZoomStopsAtFifteenAndNinety()
    {
        RightClick();
        // Scrolling out at level 1 keeps 90. Six notches in would pass level 7, but the zoom stops
        // at level 6, which is 90 minus five steps of 15, or 15.
        Scroll(-1);
        Assert.Equal(90, player.cameraAim.GetComponent<Camera>().fieldOfView);
        for (int i = 0; i < 6; i++)
        {
            Scroll(1);
        }
        Assert.Equal(15, player.cameraAim.GetComponent<Camera>().fieldOfView);
        Assert.Equal(6, player.GetComponent<CameraControl>().zoomLevel);
    }

    [Fact]
    public void OpenInventoryForcesScopeOutAndOtherTanksHideTheirHuds()
    {
        RightClick();
        // The inventory is opened through the field directly. Within one frame the player is
        // forced out of the scope, and the enemy's HUD and aim dot are hidden.
        player.inventoryOpen = true;
        Scene.Frames(1);
        Assert.False(player.GetComponent<CameraControl>().isAiming);
        Assert.True(player.cameraThirdPerson.activeSelf && player.healthHUD.activeSelf);
        Assert.False(enemy.healthHUD.activeSelf || enemy.aimDot.activeSelf);
    }

    [Fact]
    public void DamageLabelShowsTheHitFacesTheCameraAndGoes()
    {
        // A 40 hit makes two labels: 40 for the armour lost and 30 for the health lost. The 30
        // label has font size 15, faces yaw 0 and has its collider off, which comes on 15 frames
        // later. Moving the 40 label down to y -150 removes it on the next frame, and the last
        // label is gone within 90 frames.
        Damage(enemy, 40);
        Scene.Frames(1);
        TextMeshPro label = Labels().Single(l => l.text == "30");
        Assert.Equal(15, label.fontSize, 3);
        Angle(0, label.transform.eulerAngles.y);
        Assert.False(label.GetComponent<SphereCollider>().enabled);
        Scene.Frames(15);
        Assert.True(label.GetComponent<SphereCollider>().enabled);
        Labels().Single(l => l.text == "40").transform.position = new Vector3(0, -150, 0);
        Scene.Frames(1);
        Assert.Single(Labels());
        Scene.Frames(90);
        Assert.Empty(Labels());
    }

    [Fact]
    public void DamageOverTimeHitsTheRootTankThenGoes()
    {
        // The command with ignore takes 30 from the enemy's health and leaves its armour at 100.
        // The target's health only has to end within 8 to 20, and no DamageOverTimeTracker may
        // remain.
        Program.Run(scene, "dot enemy 3 0.5 10 5 ignore", System.IO.TextWriter.Null);
        Program.Run(scene, "dot target 3 0.5 10 5", System.IO.TextWriter.Null);
        Scene.Frames(120);
        Assert.Equal(170, enemy.healthCurrent);
        Assert.Equal(100, enemy.armor);
        Assert.InRange(scene.target.GetComponent<Initialization>().healthCurrent, 8, 20);
        Assert.Empty(Object.FindObjectsOfType<DamageOverTimeTracker>());
    }

    [Fact]
    public void ArmourAbsorbsItsShareAndHealingSkipsIt()
    {
        // From 200 health and 100 armour, a 40 hit takes three quarters of it, 30, from health and
        // all 40 from armour. A negative amount heals 20 and leaves armour as it is.
        Damage(enemy, 40);
        Assert.Equal(170, enemy.healthCurrent);
        Assert.Equal(60, enemy.armor);
        Damage(enemy, -20);
        Assert.Equal(190, enemy.healthCurrent);
        Assert.Equal(60, enemy.armor);
        Scene.Frames(1);
        // Sorted by descending text, the labels are 40 blue, 30 white and 20 green, and each must
        // be moving vertically.
        Assert.Equal(new[] { "40 " + Color.blue, "30 " + new Color(1, 1, 1), "20 " + Color.green },
            Labels().Select(l => l.text + " " + l.color).OrderByDescending(s => s));
        Assert.All(Labels(), l => Assert.NotEqual(0, l.GetComponent<Rigidbody>().velocity.y));
        // A 100 hit against 60 armour stops armour at 0 rather than taking it below.
        Damage(enemy, 100);
        Assert.Equal(0, enemy.armor);
    }

    [Fact]
    public void EngineSmokesAtAQuarterAndBurnsAtATenthUntilHealed()
    {
        // 50 of 200 is a quarter, which gives smoke only; 20 is a tenth, which adds fire; healing
        // back to 200 stops both.
        enemy.healthCurrent = 50;
        Scene.Frames(1);
        Assert.True(enemy.smokeEngine.isPlaying);
        Assert.False(enemy.fireEngine.isPlaying);
        enemy.healthCurrent = 20;
        Scene.Frames(1);
        Assert.True(enemy.fireEngine.isPlaying);
        enemy.healthCurrent = 200;
        Scene.Frames(1);
        Assert.False(enemy.smokeEngine.isPlaying || enemy.fireEngine.isPlaying);
    }

    [Fact]
    public void BigHitBlowsTheEnemyApartAndWrecksIt()
    {
        // Three quarters of 400 is 300, which takes 200 health to -100. The dead tank leaves
        // tankList, bursts 50 fireball and 10 shrapnel particles, turns deadC throughout, and
        // throws its back armour up at mass 75.
        Damage(enemy, 400);
        Scene.Frames(1);
        Assert.True(enemy.isDead);
        Assert.DoesNotContain(enemy, GameControl.tankList);
        Assert.Equal((50, 10), (enemy.fireball.particleCount, enemy.explosionShrapnel.particleCount));
        Assert.All(enemy.partList.Append(scene.enemy), p => Assert.Equal("deadC", p.GetComponent<Renderer>().material.name));
        Rigidbody armour = enemy.partList.Find(p => p.name == "Armor - Back").GetComponent<Rigidbody>();
        Assert.Equal(75, armour.mass);
        Assert.True(armour.velocity.y > 0);
        Assert.Equal(40, enemy.turretObject.GetComponent<Rigidbody>().mass);
        // Loose parts stay parented to the hull. The hull weighs 750, loses its wheel colliders
        // and its Movement and Shooting, and has its bar and text destroyed, which is why they
        // convert to false.
        Assert.Equal(scene.enemy.transform, enemy.partList[0].transform.parent);
        Assert.Equal(750, enemy.GetComponent<Rigidbody>().mass);
        Assert.Empty(scene.enemy.GetComponentsInChildren<WheelCollider>());
        Assert.False(enemy.GetComponent<Movement>().enabled || enemy.GetComponent<Shooting>().enabled);
        Assert.False(enemy.healthDisplayBar || enemy.armorDisplayText);
        Assert.Equal(1.75f, enemy.usernameDisplay.transform.localPosition.y);
        // A later 50 hit leaves health at -100, so a dead tank takes no more damage.
        Damage(enemy, 50);
        Assert.Equal(-100, enemy.healthCurrent);
    }

    [Fact]
    public void DeathStyleFollowsTheCauseAndTheSizeOfTheLastHit()
    {
        // With no armour, the player's 49 hit lands in full. The turret gets mass 250, the first
        // part gets no Rigidbody, and dying forces the scope out.
        RightClick();
        player.healthCurrent = 1;
        player.armor = 0;
        Damage(player, 49);
        Assert.Equal(250, player.turretObject.GetComponent<Rigidbody>().mass);
        Assert.Null(player.partList[0].GetComponent<Rigidbody>());
        Assert.False(player.GetComponent<CameraControl>().isAiming);
        enemy.healthCurrent = 1;
        enemy.armor = 0;
        // The enemy's 50 hit does give its first part a Rigidbody.
        Damage(enemy, 50);
        Assert.NotNull(enemy.partList[0].GetComponent<Rigidbody>());
        Build();
        enemy.healthCurrent = 1;
        // After a rebuild, a 500 hit that is not from a tank still kills and gives the hull deadC,
        // but the barrel gets no Rigidbody.
        Damage(enemy, 500, false);
        Assert.True(enemy.isDead);
        Assert.Equal("deadC", enemy.GetComponent<Renderer>().material.name);
        Assert.Null(enemy.barrelObject.GetComponent<Rigidbody>());
    }

    [Fact]
    public void TargetIsRemovedWhenItsHealthRunsOut()
    {
        Initialization target = scene.target.GetComponent<Initialization>();
        // The first 30 hit leaves the target standing; the second removes it by the next frame,
        // after which the destroyed object converts to false.
        Damage(target, 30);
        Scene.Frames(1);
        Assert.True(scene.target);
        Damage(target, 30);
        Scene.Frames(1);
        Assert.False(scene.target);
    }

    [Fact]
    public void DebugDamageIsDealtOnceWhenTicked()
    {
        Deaths deaths = scene.target.GetComponent<Deaths>();
        // Ticking dealDamage with 20 leaves the target at 30 after two frames and clears the flag,
        // so the hit is dealt once.
        deaths.damageToDeal = 20;
        deaths.dealDamage = true;
        Scene.Frames(2);
        Assert.Equal(30, scene.target.GetComponent<Initialization>().healthCurrent);
        Assert.False(deaths.dealDamage);
    }

    [Fact]
    public void ExplosionGrowsToItsSizeJittersAndGoes()
    {
        // Size 10 is reached after 10 frames. Rotation then changes from frame to frame (compared
        // as text), and the object is gone 10 frames later.
        Program.Run(scene, "explosion 10", System.IO.TextWriter.Null);
        Explosion blast = Object.FindObjectsOfType<Explosion>().Single();
        Scene.Frames(10);
        Assert.Equal(10, blast.transform.localScale.x);
        Quaternion before = blast.transform.rotation;
        Scene.Frames(1);
        Assert.NotEqual(before.eulerAngles.ToString(), blast.transform.rotation.eulerAngles.ToString());
        Scene.Frames(10);
        Assert.False(blast.gameObject);
    }

    [Fact]
    public void EachSideIsColouredOnTheHullAndEveryFittedPart()
    {
        // The hull takes the light shade. Armour, tracks and side skirts take the dark one, and
        // turret and wheels take the middle one.
        Assert.Equal("blueLight", player.GetComponent<Renderer>().material.name);
        Assert.Equal("blueDark", Material(player, "Armor - Back"));
        Assert.Equal("blueMid", Material(player, "Turret - Closed"));
        Assert.Equal("blueMid", Material(player, "Wheels - LB"));
        Assert.Equal("blueDark", Material(player, "Wheels - Tracks L"));
        Assert.Equal("redLight", enemy.GetComponent<Renderer>().material.name);
        Assert.Equal("redDark", Material(enemy, "Armor - Back"));
        Assert.Equal("redDark", Material(enemy, "Armor - Top Full"));
        Assert.Equal("redDark", Material(enemy, "Girder - Side Skirt L"));
        Assert.Equal("redMid", Material(enemy, "Wheels - Bare R5"));
    }

    [Fact]
    public void EscapePausesAndResumeButtonResumes()
    {
        RightClick();
        player.inventoryOpen = true;
        player.power = 0.5f;
        // The pause takes two frames here. It closes the inventory, leaves the scope, empties the
        // power bar and frees the cursor. ResumeGame, called directly with no frame, hides the
        // menu and relocks the cursor.
        Input.PressKey(KeyCode.Escape);
        Scene.Frames(2);
        Assert.True(player.paused && scene.player.transform.Find("Escape Menu").gameObject.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(player.inventoryOpen || player.GetComponent<CameraControl>().isAiming);
        Assert.Equal(0, player.powerBar.GetComponent<Image>().fillAmount);
        player.GetComponent<UIController>().ResumeGame();
        Assert.False(player.paused || scene.player.transform.Find("Escape Menu").gameObject.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void PlayerHudShowsHealthArmourSpeedPowerWeaponAndReload()
    {
        // With health at 100, the text reads 100/200 and the bar sits at x -142.25. Zero armour
        // shows "0 ~ 25%" with its bar hidden.
        player.healthCurrent = 100;
        player.armor = 0;
        scene.player.GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
        player.power = 0.5f;
        player.reloadTime = 1;
        scene.player.GetComponent<Shooting>().weapon = 1;
        // A speed of 10 reads against a limit of 20tm. Weapon 1 is the Machine Gun with x5. The
        // reload bar reads 0.75 after two frames with reloadTime 1.
        Scene.Frames(2);
        Assert.Equal("100/200", Text(player.healthText));
        Assert.Equal(-142.25f, player.healthBar.transform.localPosition.x);
        Assert.Equal("0 ~ 25%", Text(player.armorText));
        Assert.False(player.armorBar.GetComponent<Image>().enabled);
        Assert.Equal("10 / 20tm", Text(player.speedText));
        Assert.Equal((-190.5f, 190.5f), (player.speedometerBar.transform.localPosition.y, player.speedometerLimit.transform.localPosition.y));
        Assert.Equal(0.5f, player.aimPowerBar.GetComponent<Image>().fillAmount);
        Assert.Equal("Machine Gun icon", player.weaponImage.GetComponent<Image>().sprite.name);
        Assert.Equal(("Machine Gun", "x5"), (Text(player.weaponName), Text(player.weaponAmount)));
        Assert.Equal(0.75f, player.reloadBar.GetComponent<Image>().fillAmount);
        // Weapon 0 shows a single space for its amount.
        scene.player.GetComponent<Shooting>().weapon = 0;
        Scene.Frames(1);
        Assert.Equal(" ", Text(player.weaponAmount));
    }

    [Fact]
    public void EnemyDisplayFacesTheCameraAndShowsHealthAndArmour()
    {
        // The enemy's display turns to yaw 180 to face the camera and shows 170/200 and "60 ~
        // 25%", with the armour sprite on. The player's own display and name are hidden.
        Damage(enemy, 40);
        Scene.Frames(1);
        Angle(180, enemy.displayParent.transform.eulerAngles.y);
        Assert.Equal("170/200", Text(enemy.healthDisplayText));
        Assert.Equal(0.75f, enemy.healthDisplayBar.transform.localPosition.x, 3);
        Assert.Equal("60 ~ 25%", Text(enemy.armorDisplayText));
        Assert.True(enemy.armorDisplayBar.GetComponent<SpriteRenderer>().enabled);
        Assert.False(player.healthDisplayText.activeSelf || player.usernameDisplay.activeSelf);
    }
}
