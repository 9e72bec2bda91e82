/*
 * Sets up an elimination run with the same random road, finisher and blockers as the assassination
 * setup, but with the enemy distance check turned off. It then places the player, activates and
 * registers the elimination objective and fires the spawner's first code-triggered event to
 * release the enemies.
 */
using UnityEngine;

namespace ValvoVia {
    public class EliminationScenario : MonoBehaviour {
        public EliminationObjective eliminationObjective;
        public TriggeredSpawner eliminationSpawner;
        public GameObject playerSpawnPoint;
        public GameObject[] roads; // choose one randomly
        public GameObject roadFinisher;
        public GameObject[] mountainBlockers; //disabled in editor, enabled by scenario

        public void Init() {
            Singleton<EnemiesManager>.Instance.IsDistanceCheckEnabled = false;
            roads[Random.Range(0, roads.Length)].SetActive(true); // pick a road
            roadFinisher.SetActive(true);
            foreach (GameObject mountainBlocker in mountainBlockers) {
                mountainBlocker.SetActive(true);
            }
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = playerSpawnPoint.transform.rotation;
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = playerSpawnPoint.transform.position;
            // The objective is activated and registered before the spawner fires, so it exists
            // before any enemy is released.
            eliminationObjective.gameObject.SetActive(true);
            eliminationObjective.Register();
            eliminationSpawner.ActivateCodeTriggeredEvent1();
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("Find and Kill All Zombies", 2.5f);
        }
    }
}
