/*
 * Recolors a tank's body and its part meshes with one of two three-shade material sets held on
 * GameControl: blue when the caller passes true, red otherwise. ChangeColor fetches the
 * Initialization component and stores it in a field, then ColorSwap reads that component's armor,
 * barrel, girder, turret and track choices to decide which named child objects to recolor and with
 * which shade. The body takes the light shade; plates, barrels, skirts and track belts take the
 * dark shade; girders, turrets and wheels take the mid shade. ChangeColor must run before
 * ColorSwap, since ColorSwap relies on the field it sets.
 */
using UnityEngine;

public class TankColorSwap : MonoBehaviour {
    /// <summary>
    /// Set by ChangeColor and read only in ColorSwap, so it stays null until ChangeColor has run.
    /// </summary>
    Initialization tank;
    public void ChangeColor(bool isFriendly) {
        // Looked up on every call, so ColorSwap reads the part choices current at the time of the
        // call.
        tank = GetComponent<Initialization>();
        if (isFriendly) {
            ColorSwap(GameControl.blueLight, GameControl.blueMid, GameControl.blueDark);
        } else {
            ColorSwap(GameControl.redLight, GameControl.redMid, GameControl.redDark);
        }
    }

    // Swaps tank object colors according to faction
    void ColorSwap(Material matLight, Material matMid, Material matDark) {
        // The root object's own renderer takes the light shade, and every child part below gets
        // the mid or dark shade.
        GetComponent<Renderer>().material = matLight;
        // Heavy armor includes the medium plates: a heavy tank passes this check and the next one,
        // so it recolors four medium plates plus nine heavy pieces, thirteen in all.
        // Transform.Find returns null for a missing child, so the chained GetComponent call would
        // then throw.
        if(tank.armorLevel == Initialization.ArmorParts.medium || tank.armorLevel == Initialization.ArmorParts.heavy) {
            // Find is chained, first to the group object and then to the plate inside it, so each
            // plate name is searched only among that group's direct children.
            transform.Find("Armor - Medium").Find("Armor - Back").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Medium").Find("Armor - Front").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Medium").Find("Armor - Left").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Medium").Find("Armor - Right").GetComponent<Renderer>().material = matDark;
        }
        if (tank.armorLevel == Initialization.ArmorParts.heavy) {
            transform.Find("Armor - Heavy").Find("Armor - Front Corner L").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Front Corner R").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Lower Glacis Back").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Lower Glacis Front").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Top B").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Top Corner L").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Top Corner R").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Top F").GetComponent<Renderer>().material = matDark;
            transform.Find("Armor - Heavy").Find("Armor - Top Full").GetComponent<Renderer>().material = matDark;
        }
        // Exactly one barrel is recolored; any barrel value other than suppressed falls through to
        // the standard barrel.
        if (tank.barrel == Initialization.BarrelParts.suppressed) {
            transform.Find("Barrel - Suppressed").GetComponent<Renderer>().material = matDark;
        } else {
            transform.Find("Barrel - Standard").GetComponent<Renderer>().material = matDark;
        }
        // Side skirts keep the standard girders. A sideSkirts tank gets two mid-shade girders here
        // and two dark skirts in the next block, and any other girder value gets neither.
        if (tank.girders == Initialization.GirderParts.standard || tank.girders == Initialization.GirderParts.sideSkirts) {
            transform.Find("Girder - L").GetComponent<Renderer>().material = matMid;
            transform.Find("Girder - R").GetComponent<Renderer>().material = matMid;
        }
        if (tank.girders == Initialization.GirderParts.sideSkirts) {
            transform.Find("Girder - Side Skirt L").GetComponent<Renderer>().material = matDark;
            transform.Find("Girder - Side Skirt R").GetComponent<Renderer>().material = matDark;
        }
        // Any turret value other than closed or open falls through to the object named "Turret -
        // None", which still takes the mid shade.
        if (tank.turret == Initialization.TurretParts.closed) {
            transform.Find("Turret - Closed").GetComponent<Renderer>().material = matMid;
        } else if (tank.turret == Initialization.TurretParts.open) {
            transform.Find("Turret - Open").GetComponent<Renderer>().material = matMid;
        } else {
            transform.Find("Turret - None").GetComponent<Renderer>().material = matMid;
        }
        // The bare-wheel set has ten wheels, five per side, all in the mid shade.
        if (tank.tracks == Initialization.TrackParts.wheels) {
            transform.Find("Wheels - Bare").Find("Wheels - Bare L1").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare L2").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare L3").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare L4").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare L5").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare R1").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare R2").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare R3").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare R4").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Bare").Find("Wheels - Bare R5").GetComponent<Renderer>().material = matMid;
        } else {
            // Any track value other than wheels uses the tracked set. It has fourteen wheels in
            // the mid shade, then the two track belts in the dark shade.
            transform.Find("Wheels - Tracked").Find("Wheels - L1").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - L2").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - L3").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - L4").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - L5").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - LB").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - LF").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - R1").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - R2").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - R3").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - R4").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - R5").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - RB").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - RF").GetComponent<Renderer>().material = matMid;
            transform.Find("Wheels - Tracked").Find("Wheels - Tracks L").GetComponent<Renderer>().material = matDark;
            transform.Find("Wheels - Tracked").Find("Wheels - Tracks R").GetComponent<Renderer>().material = matDark;
        }
    }
}
