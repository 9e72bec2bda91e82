using UnityEngine;
using ValvoVia;

namespace ValvoVia
{
	// Just a simple single pickup
	public class Pickup : MonoBehaviour {
		/// 
		// 		VARIABLES
		/// 
		public int amount;
		public float defaultMessageDuration = 2.5f;

		/// 
		// PLAYER RADAR
		///

		/// <summary>
		/// Raises the trigger enter event.
		/// </summary>
		/// <param name="other">Other.</param>
		protected virtual void OnTriggerEnter(Collider other)
		{
			// colliding with player layer?
			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				// Only colliders on the "Player" layer collect the pickup.
				Obtain();
			}
		}

		// Obtain: despawns this pickup
		protected virtual void Obtain () {
			// Returns the pickup to the PoolBoss pool rather than destroying it.
			PoolBoss.Despawn(this.transform);
		}
	}
}
