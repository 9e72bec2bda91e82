/*
 * A pooled rocket driven by its state machine. Any collision sends "toExplode". The public methods
 * play the global explosion sound and check area damage around a point. Destroy stops the rocket
 * and hands it back to RocketSpawner's pool.
 */
using UnityEngine;

namespace ValvoVia
{
    public class Rocket : MonoBehaviour
    {
        public PlayMakerFSM rocketFSM;
        public GameObject explosionPrefab;
        public float killRadius = 11f;

        public void PlayExplosion()
        {
            AudioManager.PlaySound("explosionGlobal");
        }

        public void CreateExplosionFX()
        {
        }

        public void CheckAreaEffectDamage(Vector3 explosionPosition)
        {
            Singleton<EnemiesManager>.Instance.CheckAreaEffectDamage(explosionPosition, killRadius);
            Singleton<ObjectivesManager>.Instance.CheckAreaEffectDamage(explosionPosition, killRadius);
            // The player is checked with the same killRadius, 11 by default, as enemies and
            // objectives.
            Singleton<PlayerManager>.Instance.GetPlayer().CheckAreaEffectDamage(explosionPosition, killRadius);
        }

        void OnCollisionEnter(Collision collision)
        {
            Debug.Log("Collided with collider " + collision.collider.name);
            rocketFSM.SendEvent("toExplode");
        }

        public void Destroy()
        {
            // Velocity is zeroed before the object is deactivated and returned to the pool.
            rigidbody.velocity = Vector3.zero;
            RocketSpawner.instance.DeSpawn(gameObject);
        }
    }
}
