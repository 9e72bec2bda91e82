/*
 * Holds one quest's settings and its saved active and completed flags and driver list. Init loads
 * that state and hands the quest identifier to its triggers, items and pickups. Activate shows the
 * items, Solve marks the quest completed and pays its rewards, and Save writes the state back
 * under the identifier plus "QuestData". Every state getter reads questData, so Init must run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValvoVia
{
	public class Quest : MonoBehaviour
	{
		public string questIdentifier;
		public string questFriendlyName;

		public string questDescription;
		public string solvedDescription;

		public Trigger[] systemTriggers;
		public QuestItemTrigger[] manualTriggers;

		public QuestItem[] questItems;
		public QuestPickup[] questPickups;
			
		public QuestReward[] questRewards;

		/// <summary>
		/// Serializable so DataManager can store it; activatedDriverNames holds the names of
		/// quest-driver items already used.
		/// </summary>
		[System.Serializable]
		private class QuestData {
			public bool IsActive {
				get;
				set;
			}

			public bool IsCompleted {
				get;
				set;
			}

			public List<string> activatedDriverNames;
		}

		private QuestData questData;
		private bool isInitialized;

		/*
		 * 		PUBLIC METHODS
		 */ 

		// run all initializers
		public void Init() {
			// The flag turns repeated Init calls into no-ops, so saved data is loaded only once.
			if (!isInitialized) {
				questData = Load ();
				InitAllManualTriggers ();
				InitAllQuestObjects ();
				isInitialized = true;
			}
		}

		private void InitAllManualTriggers () {
			foreach (QuestItemTrigger qIT in manualTriggers) {
				qIT.Init (questIdentifier);
			}
		}

		private void InitAllQuestObjects() {
			foreach (QuestItem qI in questItems) {
				qI.Init (questIdentifier);
			}
			foreach (QuestPickup qP in questPickups) {
				qP.Init (questIdentifier);
			}
		}

		// return true / false for active
		public bool IsActive() {
			return questData.IsActive;
		}

		// return true / false for completion
		public bool IsCompleted() {
			return questData.IsCompleted;
		}


		public List<string> GetActivatedDriverNames() {
			return questData.activatedDriverNames;
		}

		public void AddActivatedDriver(string activatedDriverName) {
			questData.activatedDriverNames.Add(activatedDriverName);
		}

		// return true/false for completion of trigger conditions
		public bool IsTriggerConditionsMet() {
			// A quest with no triggers of either kind counts as met, and an already active quest
			// stays met; otherwise every system trigger must report its condition met.
			if (systemTriggers.Length <= 0 && manualTriggers.Length <= 0) {
				return true;
			}
				
			if (questData.IsActive) {
				return true;
			}

			foreach (Trigger t in systemTriggers) {
				if (!t.IsTriggerConditionMet()) {
					return false;
				}
			}
				
			return true;
		}

		// activate quest if not yet completed
		public void Activate () {
			if (!questData.IsCompleted) {
				questData.IsActive = true;

				// make accessible the first set of quest items of the objective
				foreach (QuestItem qI in questItems) {
					qI.Activate();
				}
				foreach (QuestPickup qP in questPickups) {
					qP.Display();
				}
			}
		}

		// solve the objective
		public void Solve() {
			Debug.Log (questIdentifier + "quest solved!");
			// State is updated before rewards are paid, so the quest is already completed when
			// DispenseRewards runs.
			DeActivate (true);
			DispenseRewards ();
		}
			
		public void DeActivate (bool isSolved) {
				questData.IsCompleted = isSolved;
				questData.IsActive = false;
			// Manual triggers are QuestItems too, so they are locked the same way as the quest
			// items.
			foreach (QuestItem qI in manualTriggers) {
				qI.SetCompleted();
			}

			foreach (QuestItem qI in questItems) {
				qI.SetCompleted();
			}
		}

		public void DispenseRewards() {
			if (questRewards.Length <= 0) {
				return;
			}

			foreach (QuestReward qR in questRewards) {
				qR.Dispense ();
			}
		}

		// given quest condition is already met during this level, set the quest to be complete
		public void SetCompleted() {
			foreach (QuestItem qI in questItems) {
				qI.SetCompleted ();
			}
		}

		/*
		 * 		SERIALIZATION
		 */ 

		private QuestData Load () {
			QuestData tempData = (QuestData) DataManager.Load(questIdentifier + "QuestData");
			// With nothing saved, a fresh state is used: inactive, uncompleted and with an empty
			// driver list.
			if (tempData == null) {
				tempData = new QuestData();
				tempData.IsActive = false;
				tempData.IsCompleted = false;
				tempData.activatedDriverNames = new List<string>();
			}
			return tempData;
		}

		private void Serialize () {
			// Nothing is written if Init has not loaded data yet.
			if (questData != null) {
				DataManager.Save (questIdentifier + "QuestData", questData);
			}
		}

		public void Save () {
			Serialize ();
		}
	}
}
