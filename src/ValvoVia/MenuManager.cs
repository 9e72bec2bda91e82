/*
 * Shows a context menu for one Item. Show stores the item and turns on one button per action, each
 * only when the item implements the matching interface and has its own enable flag set. The action
 * methods, called from those buttons, cast the stored item to the interface and invoke it. The
 * generic int actions receive repairPoints, receivePoints or fillPoints as their amount. Hide only
 * deactivates the panel and keeps the item.
 */
using UnityEngine;

namespace ValvoVia
{
    public class MenuManager : MonoBehaviour
    {
        public GameObject panelMenu;

        public GameObject buttonExaminable;
        public GameObject buttonUsable;
        public GameObject buttonRepairable;
        public GameObject buttonReceivable;
        public GameObject buttonFillable;

        /// <summary>
        /// Last item given to Show. It stays set after Hide, and the action methods act on it until
        /// Show is called again.
        /// </summary>
        private Item currentItem;

        /// <summary>
        /// Amounts passed to Repair, Receive and Fill respectively.
        /// </summary>
        public int repairPoints = 100;
        public int receivePoints = 50;
        public int fillPoints = 50;

        /// <summary>
        /// The item is stored before the menu-enabled check; with its menu disabled the panel is
        /// hidden, so no button left from another item acts on it.
        /// </summary>
        public void Show(Item item)
        {
            currentItem = item;
            if (!currentItem.IsMenuEnabled) { Hide(); return; }

            // Each check needs both the interface and the item's flag. Failing either hides that
            // button, so no button stays visible from a previous item.
            if (currentItem is IExaminable && currentItem.IsExamineEnabled)
            {
                ShowExamineButton();
            }
            else
            {
                HideExamineButton();
            }

            if (currentItem is IUsable && currentItem.IsUseEnabled)
            {
                ShowUseButton();
            }
            else
            {
                HideUseButton();
            }

            if (currentItem is IRepairable<int> && currentItem.IsRepairEnabled)
            {
                ShowRepairButton();
            }
            else
            {
                HideRepairButton();
            }

            if (currentItem is IReceivable<int> && currentItem.IsReceiveEnabled)
            {
                ShowReceiveButton();
            }
            else
            {
                HideReceiveButton();
            }

            if (currentItem is IFillable<int> && currentItem.IsFillEnabled)
            {
                ShowFillButton();
            }
            else
            {
                HideFillButton();
            }

            panelMenu.SetActive(true);
        }

        public void Hide()
        {
            // The null check lets Hide run without error when no panel is assigned.
            if (panelMenu != null)
            {
                panelMenu.SetActive(false);
            }
        }

        public void Examine()
        {
            // Only null is checked here. The cast relies on Show having shown this button only for
            // items that implement IExaminable, and the other actions below rely on their
            // interfaces the same way.
            if (currentItem != null)
            {
                ((IExaminable)currentItem).Examine();
            }
        }

        public void ShowExamineButton()
        {
            buttonExaminable.SetActive(true);
        }

        public void HideExamineButton()
        {
            buttonExaminable.SetActive(false);
        }

        public void Use()
        {
            if(currentItem != null)
            {
                ((IUsable)currentItem).Use();
            }
        }

        public void ShowUseButton()
        {
            buttonUsable.SetActive(true);
        }

        public void HideUseButton()
        {
            buttonUsable.SetActive(false);
        }

        public void Repair()
        {
            // Example: with the defaults, the item receives Repair(100), while Receive and Fill
            // below pass 50 each.
            if(currentItem != null)
            {
                ((IRepairable<int>)currentItem).Repair(repairPoints);
            }
        }

        public void ShowRepairButton()
        {
            buttonRepairable.SetActive(true);
        }

        public void HideRepairButton()
        {
            buttonRepairable.SetActive(false);
        }

        public void Receive()
        {
            if(currentItem != null)
            {
                ((IReceivable<int>)currentItem).Receive(receivePoints);
            }
        }

        public void ShowReceiveButton()
        {
            buttonReceivable.SetActive(true);
        }

        public void HideReceiveButton()
        {
            buttonReceivable.SetActive(false);
        }

        public void Fill()
        {
            if(currentItem != null)
            {
                ((IFillable<int>)currentItem).Fill(fillPoints);
            }
        }

        public void ShowFillButton()
        {
            buttonFillable.SetActive(true);
        }

        public void HideFillButton()
        {
            buttonFillable.SetActive(false);
        }
    }
}
