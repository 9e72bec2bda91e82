/*
 * Sends "toDie" to the assigned player state machine whenever a Player-tagged collider enters this
 * trigger.
 */
using UnityEngine;

namespace ValvoVia
{
    public class DeathTrigger : MonoBehaviour
    {
        public PlayMakerFSM playerFsm;

        void OnTriggerEnter(Collider collider)
        {
            if (collider.CompareTag("Player"))
            {
                playerFsm.SendEvent("toDie");
            }
        }
    }
}
