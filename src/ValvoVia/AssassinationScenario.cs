/*
 * Sets up an assassination run by enabling one random road, the road finisher and every mountain
 * blocker. It then spawns the boss from the pool at a random enemy spawn point and registers the
 * boss's AssassinationObjective. Last, it moves the player to the spawn point and shows the goal
 * on the HUD.
 */
using UnityEngine;

namespace ValvoVia {
    public class AssassinationScenario : MonoBehaviour {
        public GameObject boss;
        public GameObject playerSpawnPoint;
        public GameObject[] spawnPointEnemies;
        public GameObject[] roads; // choose one randomly
        public GameObject roadFinisher;
        public GameObject[] mountainBlockers; //disabled in editor, enabled by scenario

        public void Init() {
            Singleton<EnemiesManager>.Instance.IsDistanceCheckEnabled = true;
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // roads.Length - 1 can come up; roads must hold at least one entry.
            roads[Random.Range(0, roads.Length)].SetActive(true); // pick a road
            roadFinisher.SetActive(true);
            foreach (GameObject mountainBlocker in mountainBlockers) {
                mountainBlocker.SetActive(true);
            }
            Transform bossInstance = PoolBoss.SpawnInPool(boss.transform, spawnPointEnemies[Random.Range(0, spawnPointEnemies.Length)].transform.position, transform.rotation);
            // GetComponent returns null when the spawned prefab has no AssassinationObjective, so
            // the boss prefab must carry one for Register to run.
            AssassinationObjective assassinationObjectiveInstance = bossInstance.GetComponent<AssassinationObjective>();
            assassinationObjectiveInstance.Register();

            Singleton<EnemiesManager>.Instance.IsDistanceCheckEnabled = true;
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = playerSpawnPoint.transform.rotation;
            // Rotation goes to the player object but position to its parent, so the whole rig is
            // moved rather than the child alone.
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = playerSpawnPoint.transform.position;
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("Find and Kill Zombie Boss", 2.5f);
        }
    }
}
