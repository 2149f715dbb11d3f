/*
 * Builds in code the objects a loaded scene would hold and steps frames for the host. Build first
 * resets Host, then makes the game control, the inactive templates, two tanks and the target, in
 * that order. Objects are kept inactive while their fields are filled and only then activated, so
 * that the game's Awake and Start see finished objects. Tank fits the parts that the chosen enums
 * call for. It fills every still-empty GameObject field of Initialization with a new child through
 * reflection, then sorts those children by name into display, camera, text and bar objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Initialization;

/// <summary>
/// Builds in code the scene that the engine would load: the game control, the templates, the
/// player's tank, an enemy tank and a practice target.
/// </summary>
public class Scene
{
    public GameObject player, enemy, target, damageNumber, smokeTrail;

    /// <summary>Takes the player's turret, armour, barrel, girders and tracks by their enum names.</summary>
    public static Scene Build(params string[] playerParts)
    {
        Host.Reset();
        Scene scene = new Scene();
        GameObject control = new GameObject("Game Control");
        // In Unity, a component added to an inactive object gets its Awake only on activation.
        // GameControl.Awake copies the materials and weapons into statics, so without this it
        // would copy nulls.
        control.SetActive(false);
        GameControl gc = control.AddComponent<GameControl>();
        foreach (FieldInfo field in typeof(GameControl).GetFields())
        {
            if (field.FieldType == typeof(Material))
            {
                // Each public Material field gets a material named after the field minus
                // "Material": blueLightMaterial becomes "blueLight", and deadC stays "deadC".
                field.SetValue(gc, new Material { name = field.Name.Replace("Material", "") });
            }
        }
        // Goes with the player's WeaponCount of { -1, 5 }: the cannon has no count and the machine
        // gun has 5.
        gc.weapons = new List<GameObject> { Weapon("Cannon"), Weapon("Machine Gun") };
        control.SetActive(true);

        scene.damageNumber = new GameObject("Damage Number");
        // Templates stay inactive so that their own components never run.
        scene.damageNumber.SetActive(false);
        scene.damageNumber.AddComponent<TextMeshPro>();
        scene.damageNumber.AddComponent<DamageNumber>();
        scene.damageNumber.AddComponent<Rigidbody>();
        // Physics.Raycast tests only enabled spheres, so disabling this keeps labels from being
        // hit.
        scene.damageNumber.AddComponent<SphereCollider>().enabled = false;
        scene.smokeTrail = new GameObject("Smoke Trail");
        scene.smokeTrail.SetActive(false);
        scene.smokeTrail.AddComponent<ParticleSystem>();

        // Missing parts fall back by position. For example, the arguments "open light" give an
        // open turret and light armour, and the rest take the defaults.
        string Part(int i, string fallback) => i < playerParts.Length ? playerParts[i] : fallback;
        scene.player = scene.Tank(true, new Vector3(0, 0, 0), Enum.Parse<TurretParts>(Part(0, "closed")), Enum.Parse<ArmorParts>(Part(1, "medium")),
            Enum.Parse<BarrelParts>(Part(2, "standard")), Enum.Parse<GirderParts>(Part(3, "standard")), Enum.Parse<TrackParts>(Part(4, "tracked")));
        scene.enemy = scene.Tank(false, new Vector3(0, 0, 30), TurretParts.none, ArmorParts.heavy, BarrelParts.suppressed, GirderParts.sideSkirts, TrackParts.wheels);
        // The radius-3 sphere is what rays hit on the enemy.
        scene.enemy.AddComponent<SphereCollider>().radius = 3;

        scene.target = new GameObject("Target");
        scene.target.transform.position = new Vector3(20, 0, 30);
        // The target is not named Tonk, so Initialization.Start neither lists nor colours it,
        // which is why it needs no TankColorSwap. Its healthMax of 50 becomes its current health
        // at Start.
        scene.target.AddComponent<Initialization>().healthMax = 50;
        scene.target.AddComponent<Deaths>().damageNumber = scene.damageNumber;
        scene.target.AddComponent<RangeTarget>();
        scene.target.AddComponent<SphereCollider>().radius = 2;
        return scene;
    }

    /// <summary>Runs frames of 1/60 s, as the engine would.</summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Sixty frames make one second of game time.
            Host.Frame(1 / 60f);
        }
    }

    static GameObject Weapon(string name)
    {
        GameObject weapon = new GameObject(name);
        WeaponBasic basic = weapon.AddComponent<WeaponBasic>();
        basic.weaponName = name;
        // The sprite name, such as "Cannon icon", is what Show prints for the weapon image.
        basic.image = new Sprite { name = name + " icon" };
        return weapon;
    }

    /// <summary>The tank prefab: its parts, HUD, display, cameras, effects and components.</summary>
    GameObject Tank(bool isPlayer, Vector3 position, TurretParts turret, ArmorParts armor, BarrelParts barrel, GirderParts girders, TrackParts tracks)
    {
        GameObject root = new GameObject("Tonk");
        // The root stays inactive until the end of Tank, so no component starts before the parts,
        // HUD objects and other components exist.
        root.SetActive(false);
        root.transform.position = position;
        Initialization tank = root.AddComponent<Initialization>();
        tank.isPlayer = isPlayer;
        tank.turret = turret;
        tank.armorLevel = armor;
        tank.barrel = barrel;
        tank.girders = girders;
        tank.tracks = tracks;
        tank.healthMax = 200;
        tank.armor = 100;
        tank.armorBlock = 0.25f;
        tank.sensitivity = 4;
        tank.sensitivityScoped = 1;
        tank.turretRotationRate = 90;
        tank.horizontalClamp = 30;
        tank.verticalClampTopTurret = -20;
        tank.verticalClampBottomTurret = 10;
        tank.verticalClampTopNoTurret = -15;
        tank.verticalClampBottomNoTurret = 5;
        tank.maxSpeed = 20;
        tank.reloadSpeed = 4;
        tank.smokeTrail = smokeTrail;
        tank.partList = new List<GameObject>();

        Transform Child(string name, Transform parent)
        {
            Transform child = new GameObject(name).transform;
            // Passing false keeps the local coordinates, so each child starts at its parent's
            // origin.
            child.SetParent(parent, false);
            return child;
        }
        GameObject Fit(string name, Transform parent)
        {
            GameObject part = Child(name, parent).gameObject;
            part.transform.localPosition = new Vector3(0, 1, 0);
            part.AddComponent<Renderer>();
            part.AddComponent<MeshCollider>().enabled = false;
            // Every fitted part joins partList, whose materials Show prints.
            tank.partList.Add(part);
            return part;
        }
        void FitAll(string group, string prefix, string names)
        {
            // A null group puts the parts directly under the root, as the girders are.
            Transform parent = group == null ? root.transform : Child(group, root.transform);
            foreach (string name in names.Split(','))
            {
                Fit(prefix + name, parent);
            }
        }
        // Medium and heavy armour both get the four medium plates, heavy adds nine more pieces,
        // and light gets none.
        if (armor != ArmorParts.light)
        {
            FitAll("Armor - Medium", "Armor - ", "Back,Front,Left,Right");
        }
        if (armor == ArmorParts.heavy)
        {
            FitAll("Armor - Heavy", "Armor - ", "Front Corner L,Front Corner R,Lower Glacis Back,Lower Glacis Front,Top B,Top Corner L,Top Corner R,Top F,Top Full");
        }
        tank.barrelObject = Fit(barrel == BarrelParts.suppressed ? "Barrel - Suppressed" : "Barrel - Standard", root.transform);
        FitAll(null, "Girder - ", girders == GirderParts.sideSkirts ? "L,R,Side Skirt L,Side Skirt R" : "L,R");
        // Any turret other than closed or open, standard included, gets the "Turret - None" part.
        tank.turretObject = Fit(turret == TurretParts.closed ? "Turret - Closed" : turret == TurretParts.open ? "Turret - Open" : "Turret - None", root.transform);
        if (tracks == TrackParts.wheels)
        {
            // Wheels give ten bare wheel parts; tracks give sixteen parts, tracks included.
            FitAll("Wheels - Bare", "Wheels - Bare ", "L1,L2,L3,L4,L5,R1,R2,R3,R4,R5");
        }
        else
        {
            FitAll("Wheels - Tracked", "Wheels - ", "L1,L2,L3,L4,L5,LB,LF,R1,R2,R3,R4,R5,RB,RF,Tracks L,Tracks R");
        }
        // Four wheel colliders are added whatever the tracks are; Show counts them.
        for (int i = 0; i < 4; i++)
        {
            Child("Wheel Collider", root.transform).gameObject.AddComponent<WheelCollider>();
        }

        // Every object field of Initialization that is still empty is a HUD, display, camera or
        // phantom object: the aim HUD and aim camera start hidden.
        List<GameObject> huds = new List<GameObject>();
        foreach (FieldInfo field in typeof(Initialization).GetFields())
        {
            // The turret, barrel and smoke trail are already set at this point, so they are
            // skipped. Every other GameObject field becomes a child named after it, such as
            // "healthBar".
            if (field.FieldType == typeof(GameObject) && field.GetValue(tank) == null)
            {
                huds.Add(Child(field.Name, root.transform).gameObject);
                field.SetValue(tank, huds[huds.Count - 1]);
            }
        }
        // This second loop runs only after every field is set, because displayParent and
        // phantomCamera must exist before other children are moved under them.
        foreach (GameObject hud in huds)
        {
            string name = hud.name;
            if (name.Contains("Display"))
            {
                hud.transform.SetParent(tank.displayParent.transform, false);
                // "healthDisplayText" gets a TextMeshPro and "healthDisplayBar" gets a
                // SpriteRenderer, while borders and backgrounds get neither.
                if (name.EndsWith("Text")) hud.AddComponent<TextMeshPro>();
                if (name.EndsWith("Bar")) hud.AddComponent<SpriteRenderer>();
            }
            else if (name.StartsWith("camera"))
            {
                hud.transform.SetParent(tank.phantomCamera.transform, false);
                hud.AddComponent<Camera>();
                // Only the player's cameras carry the MainCamera tag, so Camera.main can find only
                // the player's.
                hud.tag = isPlayer ? "MainCamera" : "Untagged";
            }
            else if (name.EndsWith("Text") || name == "weaponName" || name == "weaponAmount")
            {
                hud.AddComponent<TextMeshProUGUI>();
            }
            else if (name.EndsWith("Bar") || name == "weaponImage")
            {
                hud.AddComponent<Image>();
            }
            // Hides every object whose name starts with "aim". cameraAim starts with "camera" and
            // stays active here, which is why it is hidden separately below.
            hud.SetActive(!name.StartsWith("aim"));
        }
        tank.phantomCamera.transform.localPosition = new Vector3(0, 1.5f, 0);
        tank.cameraThirdPerson.transform.localPosition = new Vector3(0, 1, -8);
        tank.cameraAim.GetComponent<Camera>().fieldOfView = 90;
        tank.cameraAim.SetActive(false);
        tank.displayParent.transform.localPosition = new Vector3(0, 3, 0);
        tank.usernameDisplay.transform.localPosition = new Vector3(0, 2.25f, 0);
        Child("Escape Menu", root.transform).gameObject.SetActive(false);
        ParticleSystem Effect(string name) => Child(name, root.transform).gameObject.AddComponent<ParticleSystem>();
        tank.smokeEngine = Effect("Smoke Engine");
        tank.fireEngine = Effect("Fire Engine");
        tank.fireball = Effect("Fireball");
        tank.explosionShrapnel = Effect("Explosion Shrapnel");

        root.AddComponent<Rigidbody>().mass = 2000;
        root.AddComponent<Renderer>();
        root.AddComponent<CameraControl>();
        root.AddComponent<Deaths>().damageNumber = damageNumber;
        root.AddComponent<TankColorSwap>();
        root.AddComponent<UIController>();
        root.AddComponent<Movement>();
        root.AddComponent<Shooting>();
        root.AddComponent<Inventory>().WeaponCount = new List<int> { -1, 5 };
        // Activation lets all the added components start, now that the tank is complete.
        root.SetActive(true);
        return root;
    }
}
