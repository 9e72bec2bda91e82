using UnityEngine;

namespace ValvoVia
{
	/// <summary>
	/// Base class for buildings; OnEnable is an empty hook that House overrides.
	/// </summary>
	public class Building : MonoBehaviour
	{
		protected virtual void OnEnable () {
		}
	}
}
