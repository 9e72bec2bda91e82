using UnityEngine;

namespace ValvoVia
{
	// Pickups that a related to a quest. They serve a purporse to solve a quest and/or complete quest objective
	// and/or unlock other things or to take care of somebody
	public class QuestPickup : Pickup
	{
		public string pickupName;
		public string mapName;

		public bool isSolveByPickup;

		private string questIdentifier;
		private bool isInitialized;

		/// <summary>
		/// Called by Quest.Init to set the quest identifier and the initial visibility.
		/// </summary>
		public virtual void Init(string identifier) { // not inherited or not an override
			if (!isInitialized) {
				SetQuestIdentifier (identifier);

				CheckVisibility(); // show/hide this item during start of level

				isInitialized = true;
			}
		}

		public void SetQuestIdentifier(string identifier) {
			this.questIdentifier = identifier;
		}

		protected void CheckVisibility() {
			if (Singleton<QuestManager>.Instance.IsQuestActive (questIdentifier)) {
				Display (true);
			} else {
				Display (false);
			}
		}

		// show or hide this item
		public virtual void Display (bool status = true) {
			if (!status || !Singleton<QuestManager>.Instance.IsProperMap(mapName)) {
				gameObject.SetActive (false);
			} else if (Singleton<QuestManager>.Instance.IsProperMap(mapName)) {
				gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Hides the object rather than despawning it through the pool, and does not call
		/// base.Obtain.
		/// </summary>
		protected override void Obtain ()
		{
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Picked up " + pickupName, defaultMessageDuration);

			if (isSolveByPickup) {
				SolveQuest();
			}

			gameObject.SetActive (false);
		}

		public void SolveQuest() {
			Singleton<QuestManager>.Instance.SolveQuest (questIdentifier);
		}
	}
}
