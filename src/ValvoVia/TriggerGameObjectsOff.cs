/*
 * When a Player-layer collider enters, deactivates every listed object and marks the player as out
 * of the house on CityManager.
 */
using UnityEngine;

namespace ValvoVia
{
	public class TriggerGameObjectsOff : MonoBehaviour 
	{

		public GameObject[] gameObjects;
	
		void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				TurnOffAll();
                Singleton<CityManager>.Instance.IsPlayerInHouse = false;
			}
		}
		
		void TurnOffAll()
		{
			for(int i = 0; i < gameObjects.Length; i++)
			{
				gameObjects[i].SetActive(false);
			}
		}
	}
}
