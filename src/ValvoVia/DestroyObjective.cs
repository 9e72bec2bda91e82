/*
 * A primary objective for wrecking a target, registered in Start. Destroy acts once, guarded by
 * isDestroyed. It plays an explosion sound at the player's position and sends active, living
 * enemies within 4 units to their death state. It also runs the player's own area check with the
 * same radius, enables the destroyed-effect object and orders exfil. The objective is met only
 * when destroyed, the mission timer still has time left and the player is alive.
 */
using UnityEngine;

namespace ValvoVia
{
	public class DestroyObjective : Objective
	{
		#region Fields
		
		public PlayMakerFSM AIFSM;
		
		public GameObject destroyedFX;
		public GameObject explosionPrefab;
		
		private bool isDestroyed;
		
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
		
		public void Hit()
		{
			if(!isDestroyed)
			{
			}
		}
		
		public void Destroy()
		{
			if(!isDestroyed)
			{
				isDestroyed = true;
				
				AudioManager.PlaySoundAtLocation("explosionLarge", Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.position);
				
				// area effect for nearby enemies
				Singleton<EnemiesManager>.Instance.CheckAreaEffectDamage(transform.position, 4);

				// area effect for player
				Singleton<PlayerManager>.Instance.GetPlayer().CheckAreaEffectDamage(transform.position, 4);
				
				destroyedFX.SetActive(true);
				
				Singleton<ScenarioManager>.Instance.OrderExfil(0);
			}
		}
		
		public bool IsDestroyed()
		{
			return isDestroyed;
		}
		
		public override bool IsObjectiveMet()
		{
			bool objectiveMet = true;
			
			// objective met if generator destroyed, player is alive and still has time left
			if(!isDestroyed || Singleton<MissionTimer>.Instance.GetTimeRemaining() <= 0 || !Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive())
			{
				objectiveMet = false;
			}
			
			return objectiveMet;
		}
		
		#endregion
	}
}
