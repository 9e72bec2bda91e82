/*
 * Holds the in-game HUD widgets and gives one setter per value, which callers use to push weapon,
 * ammo, supplies, time, cash and life into Text, Image and Slider components. There are two
 * independent timed messages, a main one and a secondary one. Each pairs a countdown field with a
 * coroutine and a running flag, so repeated calls share one coroutine and only reset its
 * countdown. The weapon swap, reload and medkit buttons and the ammo bandolier image are toggled
 * by show and hide pairs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class HUDPanel : MonoBehaviour
    {
        public Text textZombieCount;
        public Text textWeaponName;
        public GameObject buttonSwapWeapon;
        public GameObject buttonReload;
        public Text textAmmoName;
        public Text textAmmo;
        public Text textInvAmmo;

        public Text textWaterAmt, textFoodAmt, textWoodAmt, textGasolineAmt, textBatteriesAmt, textCashAmt;
        public Text textDays, textTime;

        public Text textMessage;
        public Text textSecondaryMessage;

        public Image imageWeapon;
        public Image imageAmmoBandolier;
        /// <summary>
        /// Searched by sprite name in GetSprite, so a weapon product id must equal a sprite's name
        /// to be found.
        /// </summary>
        public Sprite[] weaponSprites;

        public Slider lifeBar;
        public GameObject buttonMedkit;

        /// <summary>
        /// Seconds left before the main message is erased. CoDelayedErase counts it down, and
        /// DisplayMessage may reset it while the coroutine runs.
        /// </summary>
        private float timer;
        private float secondaryTimer;
        private IEnumerator coDelayedErase;
        /// <summary>
        /// True while CoDelayedErase is counting, so DisplayMessage can tell whether a new
        /// coroutine is needed.
        /// </summary>
        private bool isRunning_CoDelayedErase = false;
        private IEnumerator coSecondaryDelayedErase;
        private bool isRunning_CoSecondaryDelayedErase = false;

        /// <summary>
        /// Deactivating the object stops its coroutines, so both messages are cleared and both
        /// flags reset here. Otherwise a later call would see a stale true flag and start no
        /// countdown.
        /// </summary>
        private void OnDisable()
        {
            textMessage.text = string.Empty;
            isRunning_CoDelayedErase = false;
            textSecondaryMessage.text = string.Empty;
            isRunning_CoSecondaryDelayedErase = false;
        }

        public void SetAmmoAmount(int ammoAmount, int magCapacity)
        {
            // ammoAmount is cast so the division is done in float. The two factors cancel to
            // ammoAmount / 100: 15 rounds in a 30-round magazine give 15/30 * 0.3 = 0.15.
            float capacityScale = magCapacity / 100f;
            imageAmmoBandolier.fillAmount = (float)ammoAmount / magCapacity * capacityScale;
        }

        public void SetAmmoAmount(int ammoAmount)
        {
            textAmmo.text = ammoAmount.ToString();
        }

        public void SetInvAmmoAmount(int ammoAmount)
        {
            textInvAmmo.text = ammoAmount.ToString();
        }

        /// <summary>
        /// The string overloads let a caller put text other than a number into the same fields the
        /// int overloads fill.
        /// </summary>
        public void SetAmmoAmount(string ammoAmountStr)
        {
            textAmmo.text = ammoAmountStr;
        }

        public void SetInvAmmoAmount(string ammoAmountStr)
        {
            textInvAmmo.text = ammoAmountStr;
        }

        public void SetInvAmmoName(string ammoName)
        {
            textAmmoName.text = ammoName;
        }

        public void SetWeaponName(string weaponName)
        {
            textWeaponName.text = weaponName;
        }

        public void SetSpriteWeapon(string weaponProdId)
        {
            imageWeapon.sprite = GetSprite(weaponProdId);
        }

        public void SetDaysElapsed(int newDays)
        {
            textDays.text = newDays.ToString();
        }

        public void SetCurrentTime(string newTime)
        {
            textTime.text = newTime;
        }

        public void SetWaterAmount(int waterAmount)
        {
            textWaterAmt.text = waterAmount.ToString();
        }

        public void SetWaterAmount(string waterMessage)
        {
            textWaterAmt.text = waterMessage;
        }

        public void SetFoodAmount(int foodAmount)
        {
            textFoodAmt.text = foodAmount.ToString();
        }

        public void SetFoodAmount(string foodMessage)
        {
            textFoodAmt.text = foodMessage;
        }

        public void SetWoodAmount(int woodAmount)
        {
            textWoodAmt.text = woodAmount.ToString();
        }

        public void SetGasolineAmount(int gasolineAmount)
        {
            textGasolineAmt.text = gasolineAmount.ToString();
        }

        public void SetBatteriesAmount(int batteriesAmount)
        {
            textBatteriesAmt.text = batteriesAmount.ToString();
        }

        public void SetCashAmount(int cashAmount)
        {
            textCashAmt.text = "$" + cashAmount.ToString();
        }

        public void SetLifeAmount(float percentage)
        {
            lifeBar.value = percentage;
        }

        public void ShowSwapButton()
        {
            buttonSwapWeapon.SetActive(true);
        }

        public void HideSwapButton(){
            buttonSwapWeapon.SetActive(false);
            Debug.Log("buttonSwapActive? " + buttonSwapWeapon.activeSelf);
        }

        public void ShowReloadButton()
        {
            buttonReload.SetActive(true);
        }

        public void HideReloadButton()
        {
            buttonReload.SetActive(false);
        }

        public void ShowBandolier()
        {
            imageAmmoBandolier.enabled = true;
        }

        public void HideBandolier()
        {
            imageAmmoBandolier.enabled = false;
        }

        public void ShowMedkitButton()
        {
            // The medkit button appears only when the "no_ads" product is recorded as purchased.
            // Otherwise the call does nothing.
            if (SIS.DBManager.isPurchased("no_ads"))
            {
                buttonMedkit.SetActive(true);
            }
        }

        public void HideMedkitButton()
        {
            buttonMedkit.SetActive(false);
        }

        private void ShowLifeBars()
        {
            
        }

        private void HideLifeBars()
        {
        
        }

        private Sprite GetSprite(string key)
        {
            // Falls back to the sprite already shown, so an unknown id leaves the image unchanged.
            // The first sprite whose name matches wins.
            Sprite result = imageWeapon.sprite;
            for (int i=0; i<weaponSprites.Length; i++)
            {
                Sprite sprite = weaponSprites[i];
                if (sprite.name.Equals(key))
                {
                    result = sprite;
                    break;
                }
            }
            return result;
        }

        public void DisplayMessage(string displayMessage, float displayTime = 2.5f)
        {
            textMessage.text = displayMessage;
            // The countdown is reset on every call, so a new message arriving while another is
            // shown gets the full displayTime.
            timer = displayTime;
            if (displayTime > 0)
            {
                // If the coroutine is already counting, it picks up the new timer value and no
                // second coroutine is started.
                if (!isRunning_CoDelayedErase)
                {
                    coDelayedErase = CoDelayedErase();
                    StartCoroutine(coDelayedErase);
                }
            }
            else
            {
                // A displayTime of zero or less stops any countdown, so the message stays until it
                // is replaced or the panel is disabled.
                if (coDelayedErase != null) StopCoroutine(coDelayedErase);
                isRunning_CoDelayedErase = false;
            }
        }

        private IEnumerator CoDelayedErase()
        {
            isRunning_CoDelayedErase = true;
            while (timer > 0)
            {
                // Time.deltaTime is subtracted once per frame. Example: at 2.5 s and 50 frames per
                // second, about 125 frames pass before the text is cleared.
                timer -= Time.deltaTime;
                yield return null;
            }
            textMessage.text = string.Empty;
            isRunning_CoDelayedErase = false;
        }

        /// <summary>
        /// Works like DisplayMessage but with its own timer, flag and coroutine, so the two
        /// messages expire independently.
        /// </summary>
        public void DisplaySecondaryMessage(string displayMessage, float displayTime = 2.5f)
        {
            textSecondaryMessage.text = displayMessage;
            secondaryTimer = displayTime;
            if (displayTime > 0)
            {
                if (!isRunning_CoSecondaryDelayedErase)
                {
                    coSecondaryDelayedErase = CoSecondaryDelayedErase();
                    StartCoroutine(coSecondaryDelayedErase);
                }
            }
            else
            {
                if (coSecondaryDelayedErase != null) StopCoroutine(coSecondaryDelayedErase);
                isRunning_CoSecondaryDelayedErase = false;
            }
        }

        private IEnumerator CoSecondaryDelayedErase()
        {
            isRunning_CoSecondaryDelayedErase = true;
            while (secondaryTimer > 0)
            {
                secondaryTimer -= Time.deltaTime;
                yield return null;
            }
            textSecondaryMessage.text = string.Empty;
            isRunning_CoSecondaryDelayedErase = false;
        }
    }
}
