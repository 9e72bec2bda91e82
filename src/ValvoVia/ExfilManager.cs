using UnityEngine;

namespace ValvoVia {
	/// <summary>
	/// Holds the mission's extraction points, all hidden until exfil is ordered; then one random
	/// point is turned on and its trigger ends the mission.
	/// </summary>
	public class ExfilManager : MonoBehaviour {
		public static ExfilManager instance;
		private ExtractionPoint[] extractionPoints;

		void Awake() {
			instance = this;
			extractionPoints = GetComponentsInChildren<ExtractionPoint>(true);
			foreach (ExtractionPoint extractionPoint in extractionPoints) {
				extractionPoint.gameObject.SetActive(false);
			}
		}

		public ExtractionPoint TurnOnRandomExtractionPoint() {
			if (extractionPoints.Length == 0) {
				return null;
			}
			ExtractionPoint extractionPoint = extractionPoints[Random.Range(0, extractionPoints.Length)];
			extractionPoint.gameObject.SetActive(true);
			return extractionPoint;
		}
	}
}
