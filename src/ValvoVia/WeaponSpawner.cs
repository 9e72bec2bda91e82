/*
 * Pools child Weapon objects as a scene singleton. Awake initialises and hides each one. Spawn
 * activates the first inactive weapon whose productId matches, copying another object's position
 * and rotation and setting its magazine. DeSpawn hides it again.
 */
using UnityEngine;

namespace ValvoVia
{
    public class WeaponSpawner : MonoBehaviour
    {
        public static WeaponSpawner instance;
        public GameObject spawnPoint_playerHand;

        private Weapon[] weaponSpawnArray;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            weaponSpawnArray = GetComponentsInChildren<Weapon>();

            foreach (Weapon weapon in weaponSpawnArray)
            {
                // Init runs while each weapon is still active, before it is hidden.
                weapon.Init();
                weapon.gameObject.SetActive(false);
            }
        }

        public void Spawn(string spawnedProductId, GameObject positionGameObject, int ammo)
        {
            foreach (Weapon weapon in weaponSpawnArray)
            {
                // Both conditions must hold: the weapon is inactive and its product id matches. If
                // none qualifies, nothing spawns and the caller gets no signal, since the method
                // returns nothing.
                if (!weapon.gameObject.activeSelf && weapon.productId == spawnedProductId)
                {
                    weapon.gameObject.transform.position = positionGameObject.transform.position;
                    weapon.gameObject.transform.rotation = positionGameObject.transform.rotation;
                    weapon.SetMagAmmo(ammo);
                    weapon.gameObject.SetActive(true);
                    break;
                }
            }
        }

        public void DeSpawn(GameObject spawnedObject)
        {
            spawnedObject.SetActive(false);
        }
    }
}
