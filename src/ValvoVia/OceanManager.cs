/*
 * Tracks whether the player is inside this object's trigger volume, setting IsPlayerInOcean when a
 * Player-layer collider enters and clearing it when one exits.
 */
using UnityEngine;

namespace ValvoVia
{
	public class OceanManager : Singleton<OceanManager>
	{
		public bool IsPlayerInOcean { get; set; }
	
		protected virtual void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				IsPlayerInOcean = true;
			}
		}
	
		protected virtual void OnTriggerExit(Collider other)
		{
  			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				IsPlayerInOcean = false;
			}
		}
	}
}
