/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace ValvoVia {
	public class ColliderToFit : MonoBehaviour {
	}
}
