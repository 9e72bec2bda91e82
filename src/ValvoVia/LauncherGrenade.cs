/*
 * Launcher-fired grenade with the same explosion steps as the hand grenade but an 8-unit kill
 * radius; any collision sends toExplode to its FSM, and Destroy hands it back to
 * LauncherGrenadeSpawner.
 */
using UnityEngine;
namespace ValvoVia
{
    public class LauncherGrenade : MonoBehaviour
    {
        public PlayMakerFSM launcherGrenadeFSM;

        public GameObject explosionPrefab;

        public float killRadius = 8f;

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

        /// <summary>
        /// Runs on every collision, so touching anything triggers the explosion event and the FSM
        /// handles what follows.
        /// </summary>
        private void OnCollisionEnter()
        {
            launcherGrenadeFSM.SendEvent("toExplode");
        }

        public void Destroy()
        {
            rigidbody.velocity = Vector3.zero;
            LauncherGrenadeSpawner.instance.DeSpawn(gameObject);
        }
    }
}
