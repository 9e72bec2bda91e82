/*
 * Marks a point that InfilManager collects from its children; its trigger handler does nothing.
 */
using UnityEngine;
using MEC;
using AssemblyCSharp;

namespace ValvoVia
{
	public class InfiltrationPoint : MonoBehaviour 
	{
	public InfiltrationPoint()
		{
		}

	private void OnTriggerEnter(Collider collider)
		{
		}
	}
}
