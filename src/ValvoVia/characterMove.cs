using UnityEngine;

namespace ValvoVia {
	/// <summary>
	/// The player's movement speeds: moveSpeed while walking, attackingMoveSpeed while attacking.
	/// </summary>
	public class characterMove : Singleton<characterMove> {
		public float moveSpeed = 5f;
		public float attackingMoveSpeed = 4f;

		/// <summary>
		/// Puts newly set speeds into effect; the movement reads the fields themselves, so there is
		/// nothing more to do.
		/// </summary>
		public void ApplyNewMoveSpeed() {
		}
	}
}
