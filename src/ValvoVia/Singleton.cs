/*
 * Generic base that keeps one static instance for each closed type T. Instance falls back to
 * FindObjectOfType when nothing has registered and sets isAccessLoaded for subclasses. Awake
 * registers the first component to wake, and Clear resets the field.
 */
using UnityEngine;

namespace ValvoVia {
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		// (protected) state
		protected static T instance;
		
		// (protected) state
		protected static bool isAccessLoaded = false;
		
		// (public) return singleton instance
		public static T Instance {
			get {
				if(instance == null)
				{
					// Returns null when no active object of type T exists, and callers then
					// receive null.
					instance = (T)FindObjectOfType(typeof(T));
					if(instance == null)
					{
						Debug.Log("Singleton<" + typeof(T).Name + "> could not be instanced.");
					}
					else
					{
						isAccessLoaded = true;
						Debug.Log("Singleton <" + typeof(T).Name + "> not found but successfully looked up.");
					}
				}
				return instance;
			}
		}
		
		protected virtual void Awake()
		{

			if(instance == null)
			{
				instance = gameObject.GetComponent<T>();
			}
		}
		
		public void Clear()
		{
			instance = null;
		}

	}
}
