/*
 * Lets the player leave the area through an exit object, showing it or hiding it once at Init from
 * an optional trigger. When examined, it checks for nearby enemies, then either saves the target
 * level and opens the level selector or shows a refusal message on the HUD.
 */
using UnityEngine;

namespace ValvoVia
{
	public class Exit : Item, IExaminable
	{
		public string levelName;
		public string levelSelectorMessage;
		public Trigger trigger;
		public float defaultMessageTime = 2.5f;
		/// <summary>
		/// Time.time of the last examine that got past the cooldown; zero until the first one.
		/// </summary>
		private float waitTimer;

		public Exit()
		{
		}

		// Note: overrides base item Init
		// Shows or hides the exit depending on its trigger condition
		public override void Init()
		{
			if (!isInitialized)
			{
				if (IsTriggerConditionMet()) 
				{
					Display ();
				}
				else 
				{
					Display (false);
				}
				isInitialized = true;
			}
		}

		public virtual bool IsTriggerConditionMet()
		{
			if (trigger != null) {
				return trigger.IsTriggerConditionMet ();
			}
			// With no trigger set, the exit always counts as available.
			return true;
		}

		public virtual void Display(bool status = true)
		{
			gameObject.SetActive (status);
		}

		public void Examine()
		{
			// Throttles examines to one per second, e.g. last at 10.0: a call at 10.6 returns, one
			// at 11.2 proceeds.
			if (waitTimer > 0 && waitTimer + 1 > Time.time)
			{
				return;
			}
			waitTimer = Time.time;

			bool wasApproved = !IsEnemyNearby(); 			// if no enemy is near then player may proceed

			if (wasApproved) 
			{
				Singleton<WeaponManager>.Instance.InterruptReload();
				// The level is set before Save so that the saved stats include it.
				Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad(levelName);
				Singleton<PlayerManager>.Instance.GetPlayerStats().Save();
				Singleton<UIManager>.Instance.GetPanelManager().ShowLevelSelectorPanel(levelName, levelSelectorMessage);
			}
			else
			{
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You cannot leave the area with enemies nearby", defaultMessageTime);
			}
		}

		private bool IsEnemyNearby()
		{
			bool enemyNearby = false;

			foreach (Transform spawnedItem in LevelSettings.spawnedItemsRemaining) // using LevelSettings spawned items to save resource
			{
				if (spawnedItem.CompareTag("Enemy"))
				{
					// Comparing squared distance against 36 means within 6 units, with no square
					// root.
					if ((Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.position - spawnedItem.position).sqrMagnitude < 36)
					{
						enemyNearby = true;
						break;
					}
				}
			}
			return enemyNearby;
		}
	}
}
