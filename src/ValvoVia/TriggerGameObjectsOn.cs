/*
 * When a Player-layer collider enters, activates every listed object and marks the player as
 * inside the house on CityManager.
 */
using UnityEngine;

namespace ValvoVia
{
	public class TriggerGameObjectsOn : MonoBehaviour 
	{

		public GameObject[] gameObjects;
		
		void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
			{
				TurnOnAll();
                Singleton<CityManager>.Instance.IsPlayerInHouse = true;
			}
		}
		
		void TurnOnAll()
		{
			for(int i = 0; i < gameObjects.Length; i++)
			{
				gameObjects[i].SetActive(true);
			}
		}
	}
}
