using UnityEngine;

namespace ValvoVia {
	/// <summary>
	/// The player's movement speeds: moveSpeed while walking, attackingMoveSpeed while attacking.
	/// ApplyNewMoveSpeed puts newly set values into effect.
	/// </summary>
	public class characterMove : Singleton<characterMove> {
		public float moveSpeed = 5f;
		public float attackingMoveSpeed = 4f;
		private float currentMoveSpeed = 5f;
		private float currentAttackingMoveSpeed = 4f;

		public void ApplyNewMoveSpeed() {
			currentMoveSpeed = moveSpeed;
			currentAttackingMoveSpeed = attackingMoveSpeed;
		}

		public float GetCurrentMoveSpeed(bool isAttacking) {
			return isAttacking ? currentAttackingMoveSpeed : currentMoveSpeed;
		}
	}
}
