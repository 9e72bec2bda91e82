/*
 * Quest item that starts its quest when examined. It stays visible while its quest is uncompleted
 * and its optional Trigger reports its condition met; with no Trigger assigned, the condition
 * always counts as met.
 */
using UnityEngine;

namespace ValvoVia
{
	// Items being Triggers now, reserve for rather complex quests with multiple triggers.
	// This class below only considers one trigger for each quest item
	public class QuestItemTrigger : QuestItem, ITrigger
	{
		public Trigger triggerTrigger;

		public string questTriggerMessage;

		public override void Init(string identifier) {
			if (!isInitialized) {
				SetQuestIdentifier (identifier);
				// Unlike QuestItem.Init, this never calls the base initializer; it only sets
				// defaultAmount to 1 and checks visibility.
				defaultAmount = 1;
				CheckVisibility();
				isInitialized = true;
			}
		}

		public virtual bool IsTriggerConditionMet() {
			if (triggerTrigger != null) {
				return triggerTrigger.IsTriggerConditionMet ();
			} else {
				return true;
			}
		}

		public override void Display (bool status = true) {
			// The requested status is used only when the quest is completed or the trigger
			// condition fails; otherwise the item is forced on, though the base Display still
			// hides it on the wrong map.
			if (!Singleton<QuestManager>.Instance.IsQuestCompleted(questIdentifier) && IsTriggerConditionMet()) {
				base.Display (true);
			} else {
				base.Display (status);
			}
		}

		public override void Examine() {
			if (Singleton<QuestManager>.Instance.IsQuestCompleted (questIdentifier)) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("This quest has been completed", defaultMessageDuration);
			} else {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage(questTriggerMessage, defaultMessageDuration);
				if (!Singleton<QuestManager>.Instance.IsQuestActive (questIdentifier)) {
					Singleton<QuestManager>.Instance.TriggerQuest (questIdentifier);
				}
			}
		}
	}
}
