/*
 * Empty Unity component whose only member is an empty constructor.
 */
using UnityEngine;

namespace ValvoVia {
	public class PlayerTitlesZombie : MonoBehaviour {
		public PlayerTitlesZombie() {
		}
	}
}
