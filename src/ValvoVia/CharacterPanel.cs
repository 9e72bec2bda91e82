/*
 * Fills a character sheet from several singleton managers: reputation and its title, a dehydration
 * status, cash, carried weapons, ammo names with counts, and active and completed quests. Display
 * is the entry point and runs each private writer in turn. Each writer reads fresh values and
 * overwrites its Text field, so repeated calls never pile up text. After the texts are set, every
 * ScrollRect in scrollRects is moved back to the top, so the panel opens on its first lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class CharacterPanel : MonoBehaviour
    {
        public Text textReputation;
        public Text textStatus;
        public Text textCash;
        public Text textWeapons;
        public Text textAmmo;
        public Text textAmmoAmt;
        public Text textQuestsActive;
        public Text textQuestsCompleted;

        /// <summary>
        /// Scroll views reset by ScrollWindowsUp; an empty array simply skips the reset.
        /// </summary>
        public ScrollRect[] scrollRects;

        public void Display()
        {
            DisplayTitle();
            DisplayStatus();
            DisplayCash();
            DisplayWeapons();
            DisplayAmmo();
            DisplayActiveQuests();
            DisplayCompletedQuests();
            // Runs after all texts are replaced, so the reset applies to the new content.
            ScrollWindowsUp();
        }

        private void DisplayTitle()
        {
            int playerReputation = Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation();
            string playerReputationTitle = Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputationTitle();
            // Example: reputation 3 with title T shows "Reputation: 3 (T)".
            textReputation.text = "Reputation: " + playerReputation + " (" + playerReputationTitle + ")";
        }

        private void DisplayStatus()
        {
            string status = string.Empty;
            // Only water is checked. Zero or below shows DEHYDRATED, and any positive amount
            // leaves the status line blank.
            if (Singleton<PlayerManager>.Instance.GetBackpack().GetWater() <= 0)
            {
                status = "DEHYDRATED";
            }
            textStatus.text = status;
        }

        private void DisplayCash()
        {
            int cash = Singleton<PlayerManager>.Instance.GetWallet().GetCash();
            textCash.text = cash.ToString();
        }

        private void DisplayWeapons()
        {
            // The machete is always listed first. The sidearm and then the primary weapon are
            // added on new lines, by productId, only when the WeaponManager returns them.
            string weaponsText = "Machete";

            Weapon weaponSidearm = Singleton<WeaponManager>.Instance.GetSidearm();
            if (weaponSidearm != null)
            {
                weaponsText = weaponsText + "\n" + weaponSidearm.productId;
            }
            
            Weapon weaponPrimary = Singleton<WeaponManager>.Instance.GetPrimaryWeapon();
            if (weaponPrimary != null)
            {
                weaponsText = weaponsText + "\n" + weaponPrimary.productId;
            }

            textWeapons.text = weaponsText;
        }

        private void DisplayAmmo()
        {
            string ammoText = string.Empty;
            string amountText = string.Empty;

            Dictionary<string, int> ammoProdIdItemIdTable = Singleton<ArmsManifest>.Instance.GetAmmoProdIdItemIdTable();
            foreach (KeyValuePair<string, int> kvp in ammoProdIdItemIdTable)
            {
                int ammoItemId = kvp.Value;
                // Example: an id of 99799 is listed, while 99800 and above are skipped.
                if (ammoItemId < 99800) // do not list backpack items
                {
                    string ammoProdId = kvp.Key;
                    ammoText = ammoText + Singleton<ArmsManifest>.Instance.GetNameOfAmmoProdId(ammoProdId) + "\n";
                    // Names and amounts go into two Text fields in the same loop order, so line n
                    // of one matches line n of the other.
                    amountText = amountText + Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId) + "\n";
                }
            }
            textAmmo.text = ammoText;
            textAmmoAmt.text = amountText;
        }

        private void DisplayActiveQuests()
        {
            List<Quest> activeQuests = Singleton<QuestManager>.Instance.GetActiveQuests();

            string questsActive = string.Empty;
            foreach (Quest quest in activeQuests)
            {
                // Active quests show their questDescription, while completed ones below use
                // solvedDescription instead.
                questsActive = questsActive + quest.questFriendlyName + ": " + quest.questDescription + "\n";
            }
            textQuestsActive.text = questsActive;
        }

        private void DisplayCompletedQuests()
        {
            List<Quest> completedQuests = Singleton<QuestManager>.Instance.GetCompletedQuests();

            string questsCompleted = string.Empty;
            foreach (Quest quest in completedQuests)
            {
                questsCompleted = questsCompleted + quest.questFriendlyName + ": " + quest.solvedDescription + "\n";
            }
            textQuestsCompleted.text = questsCompleted;
        }

        private void ScrollWindowsUp()
        {
            foreach(ScrollRect sr in scrollRects)
            {
                // In a ScrollRect, 1 is the top of the vertical range and 0 the bottom.
                sr.verticalNormalizedPosition = 1f;
            }

        }

    }
}
