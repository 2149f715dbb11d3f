/*
 * Applies damage to a tank or a range target and plays out its death. DamageTank lets armor absorb
 * part of a hit and spawns floating damage numbers, then hands off to DeathCheck for objects named
 * "Tonk" or to RangeTarget for objects named "Target". DeathCheck runs once per tank, picks one of
 * three death styles from the cause and size of the final hit, and disables driving and shooting.
 * Update keeps engine smoke and fire in step with health, and an inspector flag lets a test hit be
 * applied by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Deaths : MonoBehaviour
{
    /// <summary>
    /// Fraction of healthMax that a killing hit must reach for the exploding death; with healthMax
    /// 200, that is 50.
    /// </summary>
    public float deathExtremeThreshold = 0.25f;
    public GameObject damageNumber;
    [Header("Debug Damage")]
    public bool dealDamage;
    public bool isTankDamage;
    public float damageToDeal;

    Initialization tank;
    GameObject dmgNum;
    /// <summary>
    /// These flags track what is playing, so Play and Stop are called only when health crosses a
    /// threshold, not every frame.
    /// </summary>
    bool smokeEnginePlaying, fireEnginePlaying;

    void Start()
    {
        tank = GetComponent<Initialization>();
    }

    void Update()
    {
        if (name == "Tonk")
        {
            // World rotation is reset every frame so the effects stay upright while the hull
            // turns.
            tank.smokeEngine.transform.rotation = Quaternion.identity;
            tank.fireEngine.transform.rotation = Quaternion.identity;

            // Smoke starts at or below 25% health and fire at or below 10%; with healthMax 100
            // that is 25 and 10. Healing back above a threshold stops that effect.
            if (tank.healthCurrent <= tank.healthMax * 0.25f && !smokeEnginePlaying)
            {
                tank.smokeEngine.Play();
                smokeEnginePlaying = true;
            }
            else if (smokeEnginePlaying && tank.healthCurrent > tank.healthMax * 0.25f)
            {
                tank.smokeEngine.Stop();
                smokeEnginePlaying = false;
            }

            if (tank.healthCurrent <= tank.healthMax * 0.1f && !fireEnginePlaying)
            {
                tank.fireEngine.Play();
                fireEnginePlaying = true;
            }
            else if (fireEnginePlaying && tank.healthCurrent > tank.healthMax * 0.1f)
            {
                tank.fireEngine.Stop();
                fireEnginePlaying = false;
            }
        }

        if (dealDamage)
        {
            dealDamage = false;
            DamageTank(damageToDeal, isTankDamage);
        }
    }

    public void DamageTank(float damageDealt, bool dealtByTank = true, bool ignoreArmor = false)
    {
        // Hits on a dead tank are ignored.
        if (!tank.isDead)
        {
            int trueDamageDealt;

            // Armor applies only when it has block and points left, is not bypassed and the damage
            // is positive, so heals pass through unchanged.
            if (tank.armorBlock > 0 && tank.armor > 0 && !ignoreArmor && damageDealt > 0)
            {
                // Example: 40 damage with armorBlock 0.25 takes 30 from health and the full 40
                // from armor, which is floored at 0.
                trueDamageDealt = Mathf.RoundToInt(damageDealt * (1 - tank.armorBlock));
                tank.armor -= Mathf.RoundToInt(damageDealt);
                if (tank.armor < 0)
                {
                    tank.armor = 0;
                }

                // The blue number shows the full incoming hit, while the later number shows the
                // health loss.
                dmgNum = Instantiate(damageNumber);
                dmgNum.GetComponent<TextMeshPro>().color = Color.blue;
                dmgNum.transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
                dmgNum.SetActive(true);
                dmgNum.GetComponent<DamageNumber>().tank = tank;
                dmgNum.GetComponent<DamageNumber>().damage = Mathf.RoundToInt(damageDealt);
                // Integer Random.Range excludes its upper bound, so sideways launch speeds run
                // from -4 to 3 and upward speeds from 2 to 3.
                dmgNum.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(Random.Range(-6, 2) + 2, Random.Range(2, 4), Random.Range(-6, 2) + 2), ForceMode.VelocityChange);
            }
            else
            {
                trueDamageDealt = Mathf.RoundToInt(damageDealt);
            }

            // Negative damage heals the tank.
            tank.healthCurrent -= trueDamageDealt;

            // Dispatches by object name: tanks run their own death check and range targets run
            // theirs.
            if (transform.name == "Tonk")
            {
                DeathCheck(trueDamageDealt, dealtByTank);
            }
            else if (transform.name == "Target")
            {
                tank.GetComponent<RangeTarget>().CheckDeath();
            }

            dmgNum = Instantiate(damageNumber);
            dmgNum.transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
            dmgNum.SetActive(true);
            dmgNum.GetComponent<DamageNumber>().tank = tank;
            // Heals are shown as a positive green number.
            if (trueDamageDealt >= 0)
            {
                dmgNum.GetComponent<DamageNumber>().damage = trueDamageDealt;
            }
            else
            {
                dmgNum.GetComponent<DamageNumber>().damage = -trueDamageDealt;
                dmgNum.GetComponent<TextMeshPro>().color = Color.green;
            }
            dmgNum.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(Random.Range(-6, 2) + 2, Random.Range(2, 4), Random.Range(-6, 2) + 2), ForceMode.VelocityChange);
        }
    }

    public void DeathCheck(int damageDealt, bool dealtByTank = true)
    {
        // The isDead check makes the death sequence run only once.
        if (tank.healthCurrent <= 0 && !tank.isDead)
        {
            GameControl.tankList.Remove(GetComponent<Initialization>());
            tank.fireball.Emit(50);
            tank.explosionShrapnel.Emit(10);
            // Damage not dealt by a tank only darkens the wreck. A tank hit of at least healthMax
            // * deathExtremeThreshold blows every part off, and a smaller one throws the turret or
            // barrel. With healthMax 200, a final hit of 60 is extreme and 30 is a kill.
            if (!dealtByTank)
            {
                DeathImpact();
            }
            else if (damageDealt >= tank.healthMax * deathExtremeThreshold)
            {
                DeathExtreme();
            }
            else
            {
                DeathKill();
            }
            // The wreck gets a heavier body and loses its wheels, and its driving and shooting
            // scripts are switched off.
            tank.GetComponent<Rigidbody>().mass = 750f;
            tank.isDead = true;
            tank.GetComponent<Movement>().DestoryWheels();
            transform.GetComponent<Movement>().enabled = false;
            transform.GetComponent<Shooting>().enabled = false;
            // The player leaves the scope; other tanks lose their floating health and armor bars
            // and have their name label moved down to 1.75.
            if (tank.isPlayer)
            {
                tank.GetComponent<CameraControl>().ScopeOut();
            }
            else
            {
                Destroy(tank.healthDisplayBorder);
                Destroy(tank.healthDisplayBackground);
                Destroy(tank.healthDisplayBar);
                Destroy(tank.healthDisplayText);
                Destroy(tank.armorDisplayBorder);
                Destroy(tank.armorDisplayBackground);
                Destroy(tank.armorDisplayBar);
                Destroy(tank.armorDisplayText);
                tank.usernameDisplay.transform.localPosition = new Vector3(0, 1.75f, 0);
            }
        }
    }

    public void DeathImpact()
    {
        SetDeadMaterial();
    }

    public void DeathKill()
    {
        SetDeadMaterial();
        if (tank.turret == Initialization.TurretParts.none)
        {
            // The barrel is freed with a Rigidbody and launched along the hull's forward
            // direction, converted into barrel space, at 15 to 24 units per second.
            tank.barrelObject.AddComponent<Rigidbody>();
            tank.barrelObject.GetComponent<Rigidbody>().AddRelativeForce(tank.barrelObject.transform.worldToLocalMatrix.MultiplyVector(transform.forward) * Random.Range(15, 25), ForceMode.VelocityChange);
            tank.barrelObject.GetComponent<Rigidbody>().mass = 100f;
            Instantiate(tank.smokeTrail, tank.barrelObject.transform, false).GetComponent<ParticleSystem>().Play();
        }
        else
        {
            Instantiate(tank.smokeTrail, tank.turretObject.transform, false).GetComponent<ParticleSystem>().Play();
            tank.turretObject.AddComponent<Rigidbody>();
            // The turret gets a random tilt of -5 to 4 degrees per axis, an upward launch of 10 to
            // 19 and a random spin; standard turrets weigh 300 and others 250.
            tank.turretObject.transform.localEulerAngles = new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5));
            tank.turretObject.GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * Random.Range(10, 20), ForceMode.VelocityChange);
            tank.turretObject.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.up * Random.Range(-15, 15), ForceMode.VelocityChange);
            tank.turretObject.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * Random.Range(-15, 15), ForceMode.VelocityChange);
            if (tank.turret == Initialization.TurretParts.standard)
            {
                tank.turretObject.GetComponent<Rigidbody>().mass = 300f;
            }
            else
            {
                tank.turretObject.GetComponent<Rigidbody>().mass = 250f;
            }
        }
    }

    public void DeathExtreme()
    {
        SetDeadMaterial();
        // Every remaining part is reparented to this object, tagged Projectile and given a smoke
        // trail, its collider and a Rigidbody before being scattered.
        foreach (GameObject part in tank.partList)
        {
            if (part != null)
            {
                part.transform.parent = transform;
                part.tag = "Projectile";
                Instantiate(tank.smokeTrail, part.transform, false).GetComponent<ParticleSystem>().Play();
                part.GetComponent<MeshCollider>().enabled = true;
                part.AddComponent<Rigidbody>();
                // Mass is chosen by part name; names not listed keep Unity's default Rigidbody
                // mass of 1.
                if (part.name == "Armor - Back")
                {
                    part.GetComponent<Rigidbody>().mass = 75f;
                }
                else if (part.name == "Armor - Front")
                {
                    part.GetComponent<Rigidbody>().mass = 75f;
                }
                else if (part.name == "Armor - Left")
                {
                    part.GetComponent<Rigidbody>().mass = 25f;
                }
                else if (part.name == "Armor - Right")
                {
                    part.GetComponent<Rigidbody>().mass = 25f;
                }
                else if (part.name == "Armor - Front Corner L")
                {
                    part.GetComponent<Rigidbody>().mass = 20f;
                }
                else if (part.name == "Armor - Front Corner R")
                {
                    part.GetComponent<Rigidbody>().mass = 20f;
                }
                else if (part.name == "Armor - Lower Glacis Back")
                {
                    part.GetComponent<Rigidbody>().mass = 75f;
                }
                else if (part.name == "Armor - Lower Glacis Front")
                {
                    part.GetComponent<Rigidbody>().mass = 75f;
                }
                else if (part.name == "Armor - Top B")
                {
                    part.GetComponent<Rigidbody>().mass = 80f;
                }
                else if (part.name == "Armor - Top F")
                {
                    part.GetComponent<Rigidbody>().mass = 30f;
                }
                else if (part.name == "Armor - Top Corner L")
                {
                    part.GetComponent<Rigidbody>().mass = 25f;
                }
                else if (part.name == "Armor - Top Corner R")
                {
                    part.GetComponent<Rigidbody>().mass = 25f;
                }
                else if (part.name == "Armor - Top Full")
                {
                    part.GetComponent<Rigidbody>().mass = 150f;
                }
                else if (part.name == "Barrel - Standard")
                {
                    part.GetComponent<Rigidbody>().mass = 100f;
                }
                else if (part.name == "Barrel - Suppressed")
                {
                    part.GetComponent<Rigidbody>().mass = 100f;
                }
                else if (part.name == "Girder - L" || part.name == "Girder - R" || part.name == "Girder - Side Skirt L" || part.name == "Girder - Side Skirt R")
                {
                    part.GetComponent<Rigidbody>().mass = 40f;
                }
                else if (part.name == "Turret - Closed")
                {
                    part.GetComponent<Rigidbody>().mass = 200f;
                }
                else if (part.name == "Turret - None")
                {
                    part.GetComponent<Rigidbody>().mass = 40f;
                }
                else if (part.name == "Turret - Open")
                {
                    part.GetComponent<Rigidbody>().mass = 150f;
                }
                else if (part.name == "Wheels - Bare L1" || part.name == "Wheels - Bare L2" || part.name == "Wheels - Bare L3" || part.name == "Wheels - Bare L4" || part.name == "Wheels - Bare L5"
                    || part.name == "Wheels - Bare R1" || part.name == "Wheels - Bare R2" || part.name == "Wheels - Bare R3" || part.name == "Wheels - Bare R4" || part.name == "Wheels - Bare R5")
                {
                    part.GetComponent<Rigidbody>().mass = 10f;
                }
                else if (part.name == "Wheels - L1" || part.name == "Wheels - L2" || part.name == "Wheels - L3" || part.name == "Wheels - L4" || part.name == "Wheels - L5" || part.name == "Wheels - LB" || part.name == "Wheels - LF"
                    || part.name == "Wheels - R1" || part.name == "Wheels - R2" || part.name == "Wheels - R3" || part.name == "Wheels - R4" || part.name == "Wheels - R5" || part.name == "Wheels - RB" || part.name == "Wheels - RF")
                {
                    part.GetComponent<Rigidbody>().mass = 5f;
                }
                // Each part gets a random velocity change of 10 to 24 pushing away from the tank's
                // position, with a radius of 3.
                part.GetComponent<Rigidbody>().AddExplosionForce(Random.Range(10, 25), tank.transform.position, 3, 0, ForceMode.VelocityChange);
            }
        }
    }

    public void SetDeadMaterial()
    {
        // The hull's own renderer and every non-null part switch to the shared dead material.
        GetComponent<Renderer>().material = GameControl.gc.deadC;
        foreach (GameObject part in tank.partList)
        {
            if (part != null)
            {
                part.GetComponent<Renderer>().material = GameControl.gc.deadC;
            }
        }
    }
}
