/*
 * Hides the renderer of any "Roof"-tagged collider while it overlaps this trigger, and shows it
 * again when it leaves.
 */
using UnityEngine;

namespace ValvoVia
{
	public class RoofDetector : MonoBehaviour
	{
		protected virtual void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.CompareTag("Roof"))
			{
                other.gameObject.renderer.enabled = false;
			}
		}
	
		protected virtual void OnTriggerExit(Collider other)
		{
			if(other.gameObject.CompareTag("Roof"))
			{
                other.gameObject.renderer.enabled = true;
			}
		}
	}
}
