/*
 * Exposes, through a singleton, the velocity of the CharacterController on the same object,
 * caching the component in Awake.
 */
using UnityEngine;

namespace ValvoVia
{
	public class CharacterControllerVelocity : Singleton<CharacterControllerVelocity>
	{
		CharacterController characterController = null;
	
		protected override void Awake ()
		{
			characterController = GetComponent<CharacterController>();
		}

		public Vector3 GetVelocity()
		{
			return characterController.velocity;
		}
	}
}
