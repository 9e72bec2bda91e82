/*
 * Hand-thrown grenade component exposing explosion steps: play the sound, apply area damage to
 * enemies, objectives and the player within killRadius of a point, then stop the body and hand the
 * object back to its spawner.
 */
using UnityEngine;

namespace ValvoVia {
    public class Grenade : MonoBehaviour
    {
        public PlayMakerFSM grenadeFSM;

        public GameObject explosionPrefab;

        public float killRadius = 7f;

        public void PlayExplosion()
        {
            AudioManager.PlaySound("grenade");
        }

        public void CreateExplosionFX()
        {
        }

        public void CheckAreaEffectDamage(Vector3 explosionPosition)
        {
            Singleton<EnemiesManager>.Instance.CheckAreaEffectDamage(explosionPosition, killRadius);
            Singleton<ObjectivesManager>.Instance.CheckAreaEffectDamage(explosionPosition, killRadius);
            Singleton<PlayerManager>.Instance.GetPlayer().CheckAreaEffectDamage(explosionPosition, killRadius);
        }

        public void Destroy()
        {
            // Velocity is zeroed before despawning so no leftover motion carries over.
            rigidbody.velocity = Vector3.zero;
            GrenadeSpawner.instance.DeSpawn(gameObject);
        }
    }
}
