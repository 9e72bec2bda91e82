/*
 * When the player's collider enters this trigger after the level manager is initialized, enemy
 * distance checks turn on. The ground object moves to the Floor layer, the only layer the enemy
 * spawn raycast accepts.
 */
using UnityEngine;

namespace ValvoVia
{
	public class MissionTrigger : MonoBehaviour
	{
		#region Fields
			
		public GameObject ground;
		
		#endregion

		#region Methods

		private void OnTriggerEnter(Collider collider)
		{
			if(!Singleton<LevelManager>.Instance.GetIsInitialized())
			{
				return;
			}
			
			if(collider.CompareTag("Player"))
			{
				Singleton<EnemiesManager>.Instance.IsDistanceCheckEnabled = true;
				ground.layer = LayerMask.NameToLayer("Floor");
			}
		}

		#endregion
	}
}
