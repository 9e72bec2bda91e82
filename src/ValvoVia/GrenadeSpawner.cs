/*
 * Keeps a fixed pool of child Grenade objects as a scene singleton. Awake gathers and hides them.
 * Spawn moves the first inactive one to a point, activates it and starts its state machine.
 * DeSpawn hides it again for reuse.
 */
using UnityEngine;

namespace ValvoVia
{
    public class GrenadeSpawner : MonoBehaviour
    {
        public static GrenadeSpawner instance;

        private Grenade[] grenadeSpawnList;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A duplicate spawner marks its own object for destruction, but the rest of Awake
                // still runs and hides that duplicate's children.
                Destroy(gameObject);
            }

            grenadeSpawnList = GetComponentsInChildren<Grenade>();

            foreach (Grenade gren in grenadeSpawnList)
            {
                gren.gameObject.SetActive(false);
            }
        }

        public GameObject Spawn(Vector3 spawnPoint)
        {
            GameObject spawnedGren = null;
            foreach (Grenade gren in grenadeSpawnList)
            {
                if (!gren.gameObject.activeSelf)
                {
                    gren.gameObject.transform.position = spawnPoint;
                    gren.gameObject.SetActive(true);
                    gren.grenadeFSM.Fsm.Start();
                    spawnedGren = gren.gameObject;
                    break;
                }
            }
            // This is null when every pooled grenade is active, because the pool never grows.
            return spawnedGren;
        }

        public void DeSpawn(GameObject spawnedObject)
        {
            spawnedObject.SetActive(false);
        }
    }
}
