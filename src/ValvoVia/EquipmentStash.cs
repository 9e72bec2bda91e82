/*
 * Shows a fixed message for the configured duration when examined, and opens the stockpile store
 * after hiding the menu when used.
 */
using ValvoVia;
using UnityEngine;

namespace ValvoVia
{
	public class EquipmentStash : Item, IExaminable, IUsable
	{
		public float defaultMessageDuration = 2.5f;

		public void Examine()
		{
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You see a shack that stores your equipment stash", defaultMessageDuration);
		}

		public void Use()
		{
			Singleton<UIManager>.Instance.HideMenu();

			Singleton<StockpileManager>.Instance.ShowStore();
		}
	}
}
