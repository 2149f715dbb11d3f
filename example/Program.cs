/*
 * Reads text commands one line at a time and turns each into engine input, an inspector edit, a
 * placed object, a run of frames or a printed report on the scene that Scene.Build makes. Main
 * builds the scene from the command-line arguments, then hands every input line to Run, with the
 * console as output. Mouse, scroll and key commands set the Input statics and then run exactly one
 * frame, so that frame is the one that sees them. Show prints the player, enemy and target, then
 * every damage label and explosion it can find. A command that cannot be read prints the help text
 * instead.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the scene: reads one command a line, standing for the mouse, the keys,
/// the Escape Menu's button and the inspector, runs the frames and prints what the player sees.
/// </summary>
public static class Program
{
    const string Help = @"commands (WHO is player, enemy or target):
  mouse DX DY                          move the mouse, for one frame
  right                                click the right mouse button, for one frame
  scroll N                             turn the scroll wheel, for one frame
  escape                               press Escape, for one frame
  resume                               press the Escape Menu's Resume button
  set WHO COMPONENT FIELD VALUE        set a component's public field, as in the inspector
  damage WHO AMOUNT [tank|other]       tick Deaths' debug damage, dealt by a tank or by something else
  dot WHO HITS DELAY RATE RANGE [ignore]  place a DamageOverTimeTracker on a tank
  explosion SIZE                       place an Explosion 10 units ahead of the player
  frames N                             run N frames of 1/60 s
  seconds S                            run S seconds of frames
  show                                 print what the player sees";

    public static void Main(string[] args)
    {
        // Interpolated floats in Show are formatted with the current culture, so fixing it here
        // keeps dots as decimal separators on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The arguments are the player's parts in the order turret, armour, barrel, girders,
        // tracks, and missing ones take Build's defaults. An unknown name makes Enum.Parse throw
        // before any line is read.
        Scene scene = Scene.Build(args);
        string line;
        // The loop ends at end of input, when ReadLine gives null.
        while ((line = Console.ReadLine()) != null)
        {
            Run(scene, line, Console.Out);
        }
    }

    public static void Run(Scene scene, string line, TextWriter output)
    {
        // Dropping empty entries lets repeated spaces pass. A blank line gives no words, so
        // FirstOrDefault is null and the null case does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing word throws IndexOutOfRangeException and a non-number throws FormatException.
        // The catch below turns both into the help text.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        // Any name other than the three throws ArgumentException, which also ends in the help
        // text.
        GameObject Who(int i) => words[i] == "player" ? scene.player : words[i] == "enemy" ? scene.enemy
            : words[i] == "target" ? scene.target : throw new ArgumentException(words[i]);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "mouse":
                    // For example, "mouse 2 -1" sets Mouse X to 2 and Mouse Y to -1 for the one
                    // frame that follows.
                    Input.SetAxis("Mouse X", Number(1));
                    Input.SetAxis("Mouse Y", Number(2));
                    Scene.Frames(1);
                    break;
                case "right":
                    // Button 1 is the right button in Unity's numbering.
                    Input.PressMouseButton(1);
                    Scene.Frames(1);
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, Number(1));
                    Scene.Frames(1);
                    break;
                case "escape":
                    Input.PressKey(KeyCode.Escape);
                    Scene.Frames(1);
                    break;
                case "resume":
                    // Calls the button's handler directly and runs no frame, as a UI click would.
                    scene.player.GetComponent<UIController>().ResumeGame();
                    break;
                case "set":
                    // The component is looked up by its type name. If there is no such component,
                    // the ?. gives null, and so does GetField for a name that is not a public
                    // field, and either way it ends in ArgumentException.
                    Component component = Who(1).GetComponent(words[2]);
                    FieldInfo field = component?.GetType().GetField(words[3]) ?? throw new ArgumentException(words[3]);
                    // Enum fields take a member name, and Enum.Parse rejects unknown names with
                    // ArgumentException. Other fields are converted from the text with the
                    // invariant culture, as in "set player Initialization armor 40".
                    field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, words[4])
                        : Convert.ChangeType(words[4], field.FieldType, CultureInfo.InvariantCulture));
                    break;
                case "damage":
                    Deaths deaths = Who(1).GetComponent<Deaths>();
                    deaths.damageToDeal = Number(2);
                    // A missing fourth word counts as tank damage. "damage enemy 30 other" sets
                    // isTankDamage to false.
                    deaths.isTankDamage = words.Length < 4 || words[3] == "tank";
                    // Only the flags are set here; no frame runs until a later frames or seconds
                    // command.
                    deaths.dealDamage = true;
                    break;
                case "dot":
                    // The tracker is a child of the chosen object. The cast to int truncates, so a
                    // rate of 2.9 becomes 2.
                    DamageOverTimeTracker dot = new GameObject("Damage Over Time").AddComponent<DamageOverTimeTracker>();
                    dot.transform.parent = Who(1).transform;
                    dot.delayHits = (int)Number(2);
                    dot.damageDelay = Number(3);
                    dot.damageRate = (int)Number(4);
                    dot.damageRange = (int)Number(5);
                    // The armour is ignored only when a seventh word is present and is exactly
                    // "ignore".
                    dot.ignoreArmor = words.Length > 6 && words[6] == "ignore";
                    break;
                case "explosion":
                    Explosion blast = new GameObject("Explosion").AddComponent<Explosion>();
                    // Ten units along the player's forward. For a player at the origin facing +Z,
                    // this gives (0, 0, 10).
                    blast.transform.position = scene.player.transform.position + scene.player.transform.forward * 10;
                    // The blast starts at zero scale; the explosion command sets size as the only
                    // other field.
                    blast.transform.localScale = new Vector3(0, 0, 0);
                    blast.size = Number(1);
                    break;
                case "frames":
                    Scene.Frames((int)Number(1));
                    break;
                case "seconds":
                    // Seconds are rounded to whole frames: 0.5 gives 30 frames and 0.01 gives
                    // round(0.6) = 1 frame.
                    Scene.Frames((int)Math.Round(Number(1) * 60));
                    break;
                case "show":
                    Show(scene, output);
                    break;
                default:
                    output.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Only the three listed exception types are caught; any other ends Main.
            output.WriteLine(Help);
        }
    }

    /// <summary>
    /// The quotes make empty text visible as "".
    /// </summary>
    static string Text(GameObject hud) => "\"" + hud.GetComponent<TMP_Text>().text + "\"";

    static float Fill(GameObject hud) => hud.GetComponent<Image>().fillAmount;

    /// <summary>
    /// An unset material prints as "none" rather than failing.
    /// </summary>
    static string Material(GameObject part) => part.GetComponent<Renderer>().material?.name ?? "none";

    static void Show(Scene scene, TextWriter output)
    {
        foreach ((string who, GameObject go) in new[] { ("player", scene.player), ("enemy", scene.enemy), ("target", scene.target) })
        {
            Initialization tank = go.GetComponent<Initialization>();
            // Unity's bool conversion of a GameObject is false once the object is destroyed, which
            // prints "gone".
            output.WriteLine($"{who}: {(go ? "" : "gone, ")}health {tank.healthCurrent}/{tank.healthMax} armor {tank.armor} dead {tank.isDead}");
            // Only objects named Tonk are tanks, so the target prints its health line alone.
            if (go.name != "Tonk")
            {
                continue;
            }
            output.WriteLine($"  smoke {tank.smokeEngine.isPlaying} fire {tank.fireEngine.isPlaying} fireball {tank.fireball.particleCount} shrapnel {tank.explosionShrapnel.particleCount}"
                + $" mass {go.GetComponent<Rigidbody>().mass} wheels {go.GetComponentsInChildren<WheelCollider>().Length}"
                + $" moving {go.GetComponent<Movement>().enabled} shooting {go.GetComponent<Shooting>().enabled} listed {GameControl.tankList.Contains(tank)}");
            output.WriteLine($"  materials: hull {Material(go)}, " + string.Join(", ", tank.partList.Select(part => part.name + " " + Material(part))));
            if (tank.isPlayer)
            {
                CameraControl view = go.GetComponent<CameraControl>();
                // The HUD word joins "aim" and "general", so if both HUDs are active it prints
                // "aimgeneral HUD", and "aim" with "third person" can appear together only if both
                // cameras are active.
                output.WriteLine($"  view: {(tank.cameraAim.activeSelf ? "aim" : "third person")} camera, {(tank.aimDot.activeSelf ? "aim" : "")}"
                    + $"{(tank.healthHUD.activeSelf ? "general" : "")} HUD, aiming {view.isAiming} fov {tank.cameraAim.GetComponent<Camera>().fieldOfView}"
                    + $" zoom {view.zoomLevel} sensitivity {tank.sensitivityCurrent}");
                output.WriteLine($"  health {Text(tank.healthText)} bar {tank.healthBar.transform.localPosition.x} armor {Text(tank.armorText)}"
                    + $" bar {(tank.armorBar.GetComponent<Image>().enabled ? "shown" : "hidden")} speed {Text(tank.speedText)}"
                    + $" bar {tank.speedometerBar.transform.localPosition.y} limit {tank.speedometerLimit.transform.localPosition.y}");
                output.WriteLine($"  power {Fill(tank.powerBar)}/{Fill(tank.aimPowerBar)} weapon {Text(tank.weaponName)} {tank.weaponImage.GetComponent<Image>().sprite?.name}"
                    + $" {Text(tank.weaponAmount)} reload {Fill(tank.reloadBar)}/{Fill(tank.aimReloadBar)}");
                output.WriteLine($"  camera {tank.phantomCamera.transform.eulerAngles} turret {tank.turretObject.transform.localEulerAngles}"
                    + $" barrel {tank.barrelObject.transform.localEulerAngles}");
                // The Escape Menu is found by the child name that Scene.Tank gives it.
                output.WriteLine($"  paused {tank.paused} menu {go.transform.Find("Escape Menu").gameObject.activeSelf} cursor {Cursor.lockState}");
            }
            else if (tank.healthDisplayText)
            {
                output.WriteLine($"  floating: health {Text(tank.healthDisplayText)} bar {tank.healthDisplayBar.transform.localPosition.x}"
                    + $" armor {Text(tank.armorDisplayText)} bar {(tank.armorDisplayBar.GetComponent<SpriteRenderer>().enabled ? "shown" : "hidden")}");
            }
        }
        // Damage labels are looked up across the whole scene rather than per tank, so every label
        // of every tank prints here.
        foreach (DamageNumber label in UnityEngine.Object.FindObjectsOfType<DamageNumber>())
        {
            TextMeshPro text = label.GetComponent<TextMeshPro>();
            output.WriteLine($"label \"{text.text}\" {text.color} size {text.fontSize} at {label.transform.position}");
        }
        foreach (Explosion blast in UnityEngine.Object.FindObjectsOfType<Explosion>())
        {
            output.WriteLine($"explosion scale {blast.transform.localScale}");
        }
    }
}
