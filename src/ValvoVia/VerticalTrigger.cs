/*
 * While a Player-tagged collider is inside this trigger, its rigidbody is held in rotation and
 * vertical position; leaving removes only the vertical hold.
 */
using UnityEngine;

namespace ValvoVia
{
    public class VerticalTrigger : MonoBehaviour
    {
        void OnTriggerEnter(Collider collider)
        {
            if (collider.CompareTag("Player"))
            {
                // Assigning the flags replaces any constraints the player already had, such as a
                // frozen X position.
                collider.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            }
        }

        void OnTriggerExit(Collider collider)
        {
            if (collider.CompareTag("Player"))
            {
                // Masking off FreezePositionY keeps FreezeRotation set after the player leaves.
                collider.gameObject.rigidbody.constraints = collider.gameObject.rigidbody.constraints & (~RigidbodyConstraints.FreezePositionY);
            }
        }
    }
}
