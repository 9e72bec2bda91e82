/*
 * Quest reward that adds a fixed cashAmount to the wallet, reports it, then refreshes the HUD cash
 * total from the wallet.
 */
using UnityEngine;

namespace ValvoVia
{
	public class CashReward : QuestReward
	{
		public int cashAmount;

		public override void Dispense () {
			Singleton<PlayerManager>.Instance.GetWallet().IncrementCash(cashAmount);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You got " + cashAmount + " cash", defaultMessageDuration);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());
		}
	}
}
