/*
 * Fails a defense mission when a collider whose object is named "TalibanNew" enters this trigger
 * more than three seconds after level load. That flags the breach, shows a HUD message and ends
 * the scenario after 3.5 seconds. The objective registers itself in Start. It reports met only
 * while there is no breach, the player is alive and the mission was not aborted.
 */
using UnityEngine;

namespace ValvoVia
{
	public class DefenseObjective : Objective
	{
		#region Fields
		
		private bool isDefensesBreached;
		
		#endregion
		
		#region Methods
		
		protected override void Awake()
		{
			base.Awake();	
		}
		
		private void Start()
		{
			Singleton<ObjectivesManager>.Instance.RegisterPrimaryObjective(this);
		}
        
		private void OnTriggerEnter(Collider collider)
		{
			if(Time.timeSinceLevelLoad > 3.0f)
			{
				// Check if an enemy soldier reached the transmitter
				if(collider.gameObject.name.Equals("TalibanNew"))
				{
					isDefensesBreached = true;
					Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Enemy has captured the communications tower", 3.5f);
					
					Singleton<ScenarioManager>.Instance.EndScenario(3.5f);
				}
			}
		}
		
		public override bool IsObjectiveMet()
		{
			bool objectiveMet = true;
			
			// objective failed if defenses breached, player has died or mission was aborted
			if(isDefensesBreached || !Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() || Singleton<ScenarioManager>.Instance.GetIsAbort())
			{
				objectiveMet = false;
			}
			
			return objectiveMet;
		}
		
		#endregion
	}
}
