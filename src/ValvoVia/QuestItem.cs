using UnityEngine;

namespace ValvoVia
{
	// Pickable objects relating to Quests
	public class QuestItem : SearchableItem
	{
		public string mapName;

		public string examineMessage;

		public bool isQuestDriver;
		protected bool isDriverActivated;
		public string questDriverMessage;
		public QuestItem[] drivenQuestItems;

		public bool isContainsQuest;
		public bool isSolveByExamine;
		public bool isSolveByReceive;

		protected string questIdentifier;

		// override OnEnable, always allow being examined
		protected override void OnEnable () {
			// Runs on every enable so that weapon data exists before any reward or use needs it.
			Singleton<ArmsManifest>.Instance.Init(); // make sure the weapon data is pulled up if not already

			isMenuEnabled = true; // menu is always enabled during start
			isExamineEnabled = true; // examination is always enabled during start
		}

		// override OnDisable
		protected override void OnDisable () {
		}

		// 
		// INITIALIZERS
		//

		// Set the quest identifier and setup
		public virtual void Init(string identifier) {
			if (!isInitialized) {
				SetQuestIdentifier (identifier);

				// Plain quest items use the SearchableItem setup. Drivers and containers start
				// closed, with receive and use off.
				if (!isQuestDriver && !isContainsQuest) {
					base.Init ();
				} else {
					// set visibility
					if (animator) {
						animator.CrossFade ("Closed", 0);
					}

					CheckVisibility(); // show/hide this item during start of level
					isReceiveEnabled = false;
					isUseEnabled = false;
					currentAmount = defaultAmount;
					isInitialized = true;
				}
			}
		}

		protected void CheckVisibility () {
			// A driver shows only while its quest is active and it has not been used yet.
			if (isQuestDriver) { // this is a driver that, once starting the level, will either enable the other quest items OR will disappear if other quest items are gathered
				// check if the driver has been activated already, if yes, dont show, if not, show
				if (Singleton<QuestManager>.Instance.IsQuestActive (questIdentifier)) {
					isDriverActivated = IsDriverActivated ();
					if (isDriverActivated) {
						Display (false);
					} else {
						Display (true);
					}
				} else {
					Display (false);
				}

				// Driven items are initialised through their driver and stay hidden until the
				// driver is used.
				InitDrivenObjects ();
			} else { // this is a constant quest item that will always appear once the quest is activated
				if (Singleton<QuestManager>.Instance.IsQuestActive(questIdentifier)) {
					Display (true);
				} else {
					Display (false);
				}
			}
		}

		private bool IsDriverActivated () {
			foreach (string driverName in Singleton<QuestManager>.Instance.GetActivatedDriverNames(questIdentifier)) {
				// Compares the GameObject name, so drivers need unique names within a quest.
				if (name.Equals (driverName)) {
					return true;
				}
			}

			return false;
		}

		public void SetQuestIdentifier(string identifier) {
			this.questIdentifier = identifier;
		}

		// 
		// OVERRIDDEN METHODS
		//

		// This examination changes its Use and Receive availability based on variables. Quest drivers will display their Use button and other kinds of quest items will receive their Receive button
		// For quest containers, those with the 'isContainsQuest' bool set to true, its message will appear right after the main message
		public override void Examine ()
		{
			if (isQuestDriver) { // prepare to be activated by other quest items
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage(examineMessage, defaultMessageDuration);

				// Use is offered only after the driver has been examined.
				isUseEnabled = true;
				Singleton<UIManager>.Instance.ShowMenuUseButton();
			} else {
				if (isContainsQuest) {
					if (animator) {
						animator.SetTrigger ("trOpen");
					}

					Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage(examineMessage, defaultMessageDuration);

					isReceiveEnabled = true;
					Singleton<UIManager>.Instance.ShowMenuReceiveButton();
				} else { // custom functions upon examination for specific type of quest items
					base.Examine();

					if (isSolveByExamine) {
						SolveQuest();
					}
				}

				// The lock is released only in the non-driver branch.
				isOperationInProgress = false;
				playSoundResult = null;
			}
	 	}

		//
		// NON-OVERRIDDEN METHODS
		//
		private void InitDrivenObjects () {
			foreach (QuestItem qI in drivenQuestItems) {
				qI.Init (questIdentifier);
				if (!isDriverActivated) {
					qI.Display (false);
				}
			}
		}

		// show or hide this item
		public virtual void Display (bool status = true) {
			// Items on a different map from the current level are always hidden, whatever the
			// status.
			if (!status || !Singleton<QuestManager>.Instance.IsProperMap(mapName)) {
				gameObject.SetActive (false);
			} else if (Singleton<QuestManager>.Instance.IsProperMap(mapName)) {
				gameObject.SetActive (true);
			}
		}

		// driven method of quest driver
		public override void Use ()
		{
			base.Use ();
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage(questDriverMessage, defaultMessageDuration);

			// register driver activation in quest manager
			Singleton<QuestManager>.Instance.ActivateDriver (questIdentifier, name);

			// show the driven quest items
			foreach (QuestItem qI in drivenQuestItems) {
				qI.Display(true);
			}

			Singleton<UIManager>.Instance.HideMenu();
			// The driver hides itself after revealing the items it drives.
			gameObject.SetActive (false);
		}

		// show the quest item during quest activation;
		// I opted for activation through Quest rather than having it self-aware because the drivenitem could come first
		public void Activate() {

			if (Singleton<QuestManager>.Instance.IsProperMap (mapName)) {
				// if driven, only activate if driver is not completed
				if (!isQuestDriver || (isQuestDriver && !IsDriverActivated())) {
					gameObject.SetActive (true);
				}
			}
		}

		// undo the quest condition already met, apply normally to driver quest items
		public void SetCompleted () {
			// Completion cascades down to the driven items first.
			foreach (QuestItem qI in drivenQuestItems) {
				qI.SetCompleted ();
			}

			isMenuEnabled = false;
			isExamineEnabled = false;
			isUseEnabled = false;
			isReceiveEnabled = false;
		}
			
		// driven method of quest item
		protected override void ExecuteReceive() {
			if (!isContainsQuest) {
				base.ExecuteReceive ();
				return;
			} else {
				if (!isOperationInProgress) {
					return;
				}

				if (!gameObject.activeInHierarchy) {
					Singleton<UIManager>.Instance.HideMenu();
					isOperationInProgress = false;
					return;
				}

				// Emptying a quest container removes its contents. No amount is given to the
				// player.
				currentAmount = 0;

				Singleton<UIManager>.Instance.HideMenu();

				if (isSolveByReceive) {
					SolveQuest();
				}

				isOperationInProgress = false;
				playSoundResult = null;
			}
		}

		// custom solving method for custom quest items
		public void SolveQuest () {
			Singleton<QuestManager>.Instance.SolveQuest(questIdentifier);
		}
	}
}
