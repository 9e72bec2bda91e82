/*
 * On enable, each possession is switched on independently with a 50% chance, and the zombie ambush
 * is shown when one is assigned and the player's reputation is at least 30.
 */
using UnityEngine;

namespace ValvoVia
{
	public class House : Building
	{
		public GameObject[] possessions;

		public GameObject zombieAmbush;

		protected override void OnEnable () {
			ActivateRandomFurniture();
			ActivateAmbush ();
		}

		private void ActivateRandomFurniture() {
			for (int i = 0; i < possessions.Length; i++) {
				if (Random.value < 0.5f) {
					possessions [i].SetActive (true);
				}
			}
		}

		// The house is possibly an ambush because of their rep
		private void ActivateAmbush () {
			if (zombieAmbush != null && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() >= 30) {
				zombieAmbush.SetActive(true);
			}
		}
	}
}
