/*
 * Keeps one scene-wide instance that picks, on Awake, one random InfiltrationPoint among its
 * children as the starting point that GetStartingInfiltrationPoint hands out.
 */
using UnityEngine;

namespace ValvoVia
{
	public class InfilManager : MonoBehaviour 
	{

	public static InfilManager instance;		// Singleton

	private InfiltrationPoint[] infiltrationPointArray;
	private InfiltrationPoint startingInfiltrationPoint;


	private void Awake()
		{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			// Destroy takes effect at the end of the frame, so the rest of Awake still runs on a
			// duplicate.
			Destroy(this.gameObject);
		}

		// Needs at least one InfiltrationPoint below this object.
		infiltrationPointArray = GetComponentsInChildren<InfiltrationPoint>();
		SetRandomInfiltrationPoint();
		}

	private void SetRandomInfiltrationPoint()
		{
		int infiltrationPointIndex = Random.Range(0, infiltrationPointArray.Length);
		startingInfiltrationPoint = infiltrationPointArray[infiltrationPointIndex];
		}

	public InfiltrationPoint GetStartingInfiltrationPoint()
		{
		return startingInfiltrationPoint;
		}
	}
}
