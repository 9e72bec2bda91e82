/*
 * Pools the LauncherGrenade children under this singleton. They are hidden at Awake, and Spawn
 * reuses the first inactive one at the given point and starts its state machine. DeSpawn only
 * deactivates an object, so any object passed in is hidden.
 */
using UnityEngine;

namespace ValvoVia
{
    public class LauncherGrenadeSpawner : MonoBehaviour
    {
        public static LauncherGrenadeSpawner instance;

        private LauncherGrenade[] launcherGrenadeSpawnList;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A second spawner destroys its object, but instance still points at the first, so
                // that one serves every Spawn call.
                Destroy(gameObject);
            }

            launcherGrenadeSpawnList = GetComponentsInChildren<LauncherGrenade>();

            foreach (LauncherGrenade gren in launcherGrenadeSpawnList)
            {
                gren.gameObject.SetActive(false);
            }
        }

        public GameObject Spawn(Vector3 spawnPoint)
        {
            GameObject spawnedLaunchGren = null;
            foreach (LauncherGrenade gren in launcherGrenadeSpawnList)
            {
                if (!gren.gameObject.activeSelf)
                {
                    gren.gameObject.transform.position = spawnPoint;
                    gren.gameObject.SetActive(true);
                    gren.launcherGrenadeFSM.Fsm.Start();                    
                    spawnedLaunchGren = gren.gameObject;
                    break;
                }
            }
            // Callers get null when all launcher grenades are in use; nothing is created to meet
            // the demand.
            return spawnedLaunchGren;
        }

        public void DeSpawn(GameObject spawnedObject)
        {
            spawnedObject.SetActive(false);
        }
    }
}
