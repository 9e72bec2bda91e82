/*
 * Clicking the button this sits on moves the selection effect to this object's position and
 * refreshes the mission panel with the Mission component on the same object, fetched once in
 * Awake.
 */
using UnityEngine;

namespace ValvoVia
{
	public class MissionSelector : MonoBehaviour
	{
		#region Fields
		
		private Mission thisMission;
		private UIButton conflictButton;
		
		#endregion

		#region Methods
		
		private void Awake()
		{
			thisMission = GetComponent<Mission>();
			conflictButton = GetComponent<UIButton>();
		}

		// Called by the NG UI's Button OnClick() method
		private void OnClick()
		{
			Singleton<MissionGUIManager>.Instance.PlaceSelectionFXPrefab(gameObject.transform.position);
			Singleton<MissionGUIManager>.Instance.RefreshMissionPanelValues(thisMission);
		}
		
		#endregion
	}
}
