/*
 * Drives a tank's readouts each frame from values held on its Initialization component, and
 * handles the pause menu. For the player, Update writes health, armor, speed, shot power, weapon
 * and reload state into screen-space HUD elements and opens the pause menu on Escape. For any
 * other tank, Update turns a floating display toward the main camera and fills in health and armor
 * while the tank is alive. PauseGame and ResumeGame toggle the shared paused flag, the menu object
 * and the cursor lock. Pausing also scopes the camera out, closes the inventory and zeroes shot
 * power.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Although public, this field is overwritten in Start with the Initialization component on
    /// this object.
    /// </summary>
    public Initialization tank;

    // Public function enables Player to leave pause menu
    public void ResumeGame() {
        tank.paused = false;
        // The menu is looked up as a direct child of this object.
        transform.Find("Escape Menu").gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Public function enables Player to open pause menu
    public void PauseGame() {
        tank.paused = true;
        tank.GetComponent<CameraControl>().ScopeOut();
        transform.Find("Escape Menu").gameObject.SetActive(true);
        GetComponent<Inventory>().CloseInventory();
        Cursor.lockState = CursorLockMode.None;
        // Any shot power charged before pausing is discarded.
        GetComponent<Shooting>().power = 0;
    }

    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // Update reads this field every frame; Start runs before the first Update, so the field is
        // set in time.
        tank = GetComponent<Initialization>();
        // The player's own floating bars are hidden, because the player is shown the screen HUD
        // instead.
        if (tank.isPlayer) {
            tank.healthDisplayBorder.SetActive(false);
            tank.healthDisplayBackground.SetActive(false);
            tank.healthDisplayBar.SetActive(false);
            tank.healthDisplayText.SetActive(false);
            tank.armorDisplayBorder.SetActive(false);
            tank.armorDisplayBackground.SetActive(false);
            tank.armorDisplayBar.SetActive(false);
            tank.armorDisplayText.SetActive(false);
            tank.usernameDisplay.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // UI for Player
        if (tank.isPlayer) {
            // Health, armor, speed, and aim crosshair UI
            // Health
            tank.healthText.GetComponent<TextMeshProUGUI>().text = tank.healthCurrent + "/" + tank.healthMax;
            // The bar slides left by its missing share: at full health x is 0, at half health
            // -142.25, and at zero or below -284.5. The clamp stops health above the maximum from
            // pushing the bar right.
            tank.healthBar.transform.localPosition = new Vector3((-284.5f + Mathf.Clamp(284.5f * ((float) tank.healthCurrent / tank.healthMax), 0, 284.5f)), 0, 0);

            // Armor
            tank.armorText.GetComponent<TextMeshProUGUI>().text = tank.armor + " ~ " + (tank.armorBlock * 100) + "%";
            // The bar is hidden when either the armor points or the block fraction is zero.
            if (tank.armor == 0 || tank.armorBlock == 0) {
                tank.armorBar.GetComponent<Image>().enabled = false;
            } else {
                tank.armorBar.GetComponent<Image>().enabled = true;
            }

            // Speed
            tank.speedText.GetComponent<TextMeshProUGUI>().text = Math.Round(tank.velocity) + " / " + Math.Ceiling(tank.maxSpeed) + "tm";
            // The bar moves up from -381 at standstill to 0 at max speed; at half speed it sits at
            // -190.5. The clamp keeps negative or excess velocity inside the track.
            tank.speedometerBar.transform.localPosition = new Vector3(0, Mathf.Clamp(-381 + 381 * tank.velocity / tank.maxSpeed, -381, 0), 0);
            // The limit marker mirrors the bar, moving down from 381 to 0 as velocity rises; at
            // half speed it sits at 190.5.
            tank.speedometerLimit.transform.localPosition = new Vector3(0, Mathf.Clamp(381 + -381 * tank.velocity / tank.maxSpeed, 0, 381), 0);

            // Aim crosshair
            if (!tank.isCurrentlyShooting) {
                tank.powerBar.GetComponent<Image>().fillAmount = tank.power;
                tank.aimPowerBar.GetComponent<Image>().fillAmount = tank.power;
            }
            tank.weaponImage.GetComponent<Image>().sprite = GameControl.WeaponList[GetComponent<Shooting>().weapon].GetComponent<WeaponBasic>().image;
            tank.weaponName.GetComponent<TextMeshProUGUI>().text = GameControl.WeaponList[GetComponent<Shooting>().weapon].GetComponent<WeaponBasic>().weaponName;
            // A count of -1 or lower shows a blank instead of a count; a count of 3 shows "x3".
            if (GetComponent<Inventory>().WeaponCount[GetComponent<Shooting>().weapon] > -1) {
                tank.weaponAmount.GetComponent<TextMeshProUGUI>().text = "x" + GetComponent<Inventory>().WeaponCount[GetComponent<Shooting>().weapon];
            } else {
                tank.weaponAmount.GetComponent<TextMeshProUGUI>().text = " ";
            }
            if (tank.reloadTime > 0f) {
                // The fill rises as reloadTime falls toward zero. With reloadSpeed 2 and 0.5
                // remaining, the fill is 1 - 0.25 = 0.75.
                float fillAmount = 1 - (tank.reloadTime / tank.reloadSpeed);
                tank.reloadBar.GetComponent<Image>().fillAmount = fillAmount;
                tank.aimReloadBar.GetComponent<Image>().fillAmount = fillAmount;
            } else {
                tank.reloadBar.GetComponent<Image>().fillAmount = 1;
                tank.aimReloadBar.GetComponent<Image>().fillAmount = 1;
            }

            // Pause Menu
            if (Input.GetKeyDown(KeyCode.Escape) && !tank.paused) {
                PauseGame();
            }
        

        // UI for enemies
        } else {
            // The floating display is turned every frame to face the main camera.
            tank.displayParent.transform.rotation = Quaternion.identity;
            tank.displayParent.transform.LookAt(Camera.main.transform);

            // Once the tank is dead, the texts and bars keep their last values.
            if (!tank.isDead) { // Only display if not dead
                // Health
                tank.healthDisplayText.GetComponent<TextMeshPro>().text = tank.healthCurrent + "/" + tank.healthMax;
                // This is the world-space form of the player bar: x goes from 0 at full health to
                // 2.5 at half health and 5 at zero.
                tank.healthDisplayBar.transform.localPosition = new Vector3(5 - Mathf.Clamp(5 * ((float) tank.healthCurrent / tank.healthMax), 0, 5), 0, 0);
                
                // Armor
                tank.armorDisplayText.GetComponent<TextMeshPro>().text = tank.armor + " ~ " + (tank.armorBlock * 100) + "%";
                if (tank.armor == 0 || tank.armorBlock == 0) {
                    tank.armorDisplayBar.GetComponent<SpriteRenderer>().enabled = false;
                } else {
                    tank.armorDisplayBar.GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }

    }
}
