/*
 * Tracks whether the player is inside the base through trigger events. On each change it shows or
 * hides the base waypoints and retags the base gates. Init sets up the base equipment once, and
 * SaveBaseEquipment serializes the same items. LevelManager calls Init and ToggleBaseAmenities
 * when the player spawns in the Badlands.
 */
using UnityEngine;

namespace ValvoVia
{
	public class BaseManager : Singleton<BaseManager>
	{
	
		public Item[] baseEquipment;
		public GameObject[] waypoints;
		public Gate[] baseGates;
	
		bool isInitialized;
		
		/// <summary>
		/// Starts true, so the player counts as in base until a trigger exit or
		/// ToggleBaseAmenities(false) says otherwise.
		/// </summary>
		bool isPlayerInBase = true;
	
		public void Init()
		{
			if(!isInitialized)
			{		
				foreach(Item item in baseEquipment)
				{
					item.Init();
				}
				
				isInitialized = true;
			}
		}
		
		void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				ToggleBaseAmenities(true);
			}
		}
		
		void OnTriggerExit(Collider other)
		{
  			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				ToggleBaseAmenities(false);
			}
		}
		
		public void ToggleBaseAmenities(bool status)
		{
			isPlayerInBase = status;
			ToggleWaypoints(status);
			SetBaseGatesVulnerable(status);
		}
		
		public bool GetIsPlayerInBase()
		{
			return isPlayerInBase;
		}
		
		void ToggleWaypoints(bool status)
		{
			for(int i = 0; i < waypoints.Length; i++)
			{
				waypoints[i].SetActive(status);
			}
		}
		
		void SetBaseGatesVulnerable(bool status)
		{		
			foreach(Gate baseGate in baseGates)
	        {
				if(status)
                {
                    // On entry, only gates whose Y rotation reads below 5 become "Barrier" and the
                    // rest keep their current tag; on exit every gate goes back to "Untagged".
                    if(baseGate.GetGateYRotation() < 5)
                    {
                        baseGate.gateObject.tag = "Barrier";
                    }
                }
                else
                {
                    baseGate.gateObject.tag = "Untagged";
                }
			}
		}
		
		public void SaveBaseEquipment()
        {
            for (int i = 0; i < baseEquipment.Length; i++)
            {
                baseEquipment[i].Serialize();
            }
		}
	}
}
