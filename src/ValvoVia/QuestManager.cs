/*
 * Singleton registry of the Quest components under its object. Init collects and initializes them,
 * then activates each uncompleted quest whose triggers are met. Items, pickups and triggers query
 * and change quest state through identifier lookups here, which scan the list in order and use the
 * first match. questList is set only in Init, so every other method needs Init to have run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValvoVia
{
	public class QuestManager : Singleton<QuestManager>
	{
		public GameObject[] questObjectsToMove; // this is an array of currently questItems that must change position to a nested transform

		private Quest[] questList;

		private bool isInitialized;

		/*
		 *		PUBLIC METHODS
		 */

		public void Init () {
			if (!isInitialized) {
				questList = GetComponentsInChildren<Quest> ();
				InitQuests ();
				ActivateActiveQuests ();
				isInitialized = true;
			}
		}
			
		private void InitQuests () {
			foreach (Quest quest in questList) {
				quest.Init ();
			}
		}

		private void ActivateActiveQuests () {
			foreach (Quest quest in questList) {
				// Completed quests are left as they are. An uncompleted quest whose triggers are
				// not yet met gets SetCompleted, which only locks its quest items' menu options
				// and does not mark the quest completed.
				if (!quest.IsCompleted() && quest.IsTriggerConditionsMet()) {
					quest.Activate ();
				} else if (!quest.IsCompleted ()) {
					quest.SetCompleted ();
				}
			}
		}

		public bool IsProperMap(string mapName) {
			// The match against the current level name is exact and case-sensitive.
			return Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals(mapName);
		}

		// true / false for if queested or not
		public bool IsQuestActive (string questIdentifier) {
			foreach (Quest quest in questList) {
				if (quest.questIdentifier.Equals (questIdentifier)) {
					return quest.IsActive ();
				}
			}

			// An unknown identifier reads as neither active nor completed.
			return false;
		}

		// true / false for if completed or not
		public bool IsQuestCompleted (string questIdentifier) {
			foreach (Quest quest in questList) {
				if (quest.questIdentifier.Equals (questIdentifier)) {
					return quest.IsCompleted ();
				}
			}

			return false;
		}

		public List<string> GetActivatedDriverNames(string questIdentifier) {
			foreach (Quest quest in questList) {
				if (quest.questIdentifier.Equals (questIdentifier)) {
					return quest.GetActivatedDriverNames ();
				}
			}

			// An unknown identifier yields null, not an empty list.
			return null;
		}

		public void ActivateDriver(string questIdentifier, string name) {
			foreach (Quest quest in questList) {
				if (quest.questIdentifier.Equals (questIdentifier)) {
					quest.AddActivatedDriver (name);
					// Only the first quest with a matching identifier receives the driver name.
					break;
				}
			}
		}

		// activate a quest (such as after examining a trigger item)
		public void TriggerQuest (string questIdentifier) {
			foreach (Quest quest in questList) {
				if (quest.questIdentifier.Equals(questIdentifier)) { // found the token quest item
					// Completed quests are not reactivated; for an already active quest, Activate
					// runs again and re-shows its items.
					if (!quest.IsCompleted()) {
						quest.Activate ();
					} 
					break;
				}
			}
		}

		// set quest items' transform to that of parameter
		public void MoveQuestObjectsToTransform (Transform newTransform) {
			foreach (GameObject g in questObjectsToMove) {
				// Each object is placed 0.15 units above the target position.
				g.transform.position = newTransform.position + new Vector3 (0, 0.15f, 0);
			}
		}

		// solve the quest
		public void SolveQuest(string questIdentifier) {
			Quest quest = LookupQuest(questIdentifier);
			if (quest != null) {
				quest.Solve ();
			}
		}
 
		// find a quest by identifier
		public Quest LookupQuest (string identifier) {
			foreach (Quest quest in questList) {
				if (quest.questIdentifier.Equals (identifier)) {
					return quest;
				}
			}

			return null;
		}

		// get the ongoing quest status
		public void QuestReport () {
			foreach (Quest quest in questList) {
				Debug.Log ("*** " + quest.questIdentifier + " active? " + quest.IsActive () + ", completed? " + quest.IsCompleted ());
			}
		}

		public List <Quest> GetActiveQuests () {
			// A new list is built on each call by filtering questList.
			List<Quest> quests = new List<Quest> ();

			foreach (Quest quest in questList) {
				if (quest.IsActive ()) {
					quests.Add (quest);
				}
			}

			return quests;
		}

		public List <Quest> GetCompletedQuests () {
			List<Quest> quests = new List<Quest> ();

			foreach (Quest quest in questList) {
				if (quest.IsCompleted ()) {
					quests.Add (quest);
				}
			}

			return quests;
		}
			
		public void SaveAllQuests() {
			foreach (Quest quest in questList) {
				// Each quest's Save writes nothing if its data was never loaded.
				quest.Save ();
			}
		}
	}
}
