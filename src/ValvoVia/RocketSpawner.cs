/*
 * The rocket pool singleton. Awake collects the child Rocket objects and hides them. Spawn places
 * the first inactive rocket at a point, shows it and starts its state machine. DeSpawn, called
 * from Rocket.Destroy, hides it again.
 */
using UnityEngine;

namespace ValvoVia
{
    public class RocketSpawner : MonoBehaviour
    {
        public static RocketSpawner instance;

        private Rocket[] rocketSpawnList;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A duplicate destroys its own object; instance keeps the first spawner.
                Destroy(gameObject);
            }

            rocketSpawnList = GetComponentsInChildren<Rocket>();

            foreach (Rocket rock in rocketSpawnList)
            {
                rock.gameObject.SetActive(false);
            }
        }

        public GameObject Spawn(Vector3 spawnPoint)
        {
            GameObject spawnedRocket = null;
            foreach (Rocket rock in rocketSpawnList)
            {
                if (!rock.gameObject.activeSelf)
                {
                    rock.gameObject.transform.position = spawnPoint;
                    rock.gameObject.SetActive(true);
                    rock.rocketFSM.Fsm.Start();
                    spawnedRocket = rock.gameObject;
                    break;
                }
            }
            // Returns null when no rocket is free.
            return spawnedRocket;
        }

        public void DeSpawn(GameObject spawnedObject)
        {
            spawnedObject.SetActive(false);
        }
    }
}
