/*
 * Drives the mission-selection screen. Start loads player stats, Init initialises the Mission on
 * each GameObject in missionGameObjectList once, and ActivateRandomMissions shows a random subset
 * of those offers, rerolling each one shown. Selecting an offer moves the selection effect, hides
 * the first sprite of that offer and writes its values to both the real and fake panels. The
 * accept button appears only when the player's reputation meets the requirement, and that offer is
 * then saved.
 */
using System.Collections.Generic;
using ValvoVia;
using SIS;
using UnityEngine;

namespace ValvoVia
{
	public class MissionGUIManager : Singleton<MissionGUIManager>
	{
		public bool isGuiMode;
		public UILabel labelPlayer;
		public UILabel labelMarksmanship;
		public UILabel labelCash;
		public UILabel missionValues;
		public UILabel fakeMissionValues;
		public UILabel labelMessage;
		public UILabel fakeLabelMessage;
		public UIButton acceptButton;
		public UIButton fakeAcceptButton;
		public GameObject selectionFXPrefab;
		public GameObject[] missionGameObjectList;
	
		private List<Mission> missionList;
		private Mission currentMission;	
		private int reputationRequired;
		private int reputationGain;
		private MissionType missionType;
		private TerrainType terrain;
		private Resistance resistance;		
		private int missionDuration;
		private int timeBonus;
		private int reward;
		private bool isInitialized;
		/// <summary>
		/// Counts calls to ActivateRandomMissions. It is set to 0 only in Init, so every call from
		/// the third onward may show an ad.
		/// </summary>
		private int adCounter;
	
		void Start ()
		{
			Singleton<PlayerManager>.Instance.GetPlayerStats().Load();
			Init();
			ActivateRandomMissions();
		}

		public void Init ()
		{
			if (!isInitialized) {
				missionList = new List<Mission>();
				foreach(GameObject go in missionGameObjectList)
				{
					// Every GameObject in the list must carry a Mission; one without fails here.
					go.GetComponent<Mission>().Init();
					missionList.Add(go.GetComponent<Mission>());
				}
				adCounter = 0;
				isInitialized = true;
			}
		}

		public void ActivateRandomMissions()
		{
			int numberActivated = 0;
			bool isFirstMissionShown = false;
			for (int i = 0; i < missionList.Count; i++) {
				Mission currentMission = missionList[i];
				GameObject go = currentMission.gameObject;
				int r = Random.Range(0,10);
				// A mission is shown if it is a newbie offer while reputation is below 6, or if
				// fewer than 3 are shown and a 0–9 roll is under 4 (a 40% chance), or if it is the
				// last one and fewer than 2 are shown. Only the first shown offer is selected.
				if ((Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() < 6 && currentMission.isNewbieMission) ||
						(numberActivated < 3 && r < 4) ||
						(i > missionList.Count - 2 && numberActivated < 2))
				{
					NGUITools.SetActive(go, true);
					currentMission.Randomize();
					if (!isFirstMissionShown)
					{
						PlaceSelectionFXPrefab(go.transform.position);
						RefreshMissionPanelValues(currentMission);
						RefreshFakePanelValues(currentMission);
						isFirstMissionShown = true;
					}
					numberActivated += 1;
				}
				else
				{
					NGUITools.SetActive(go, false);
				}
			}
			ActivateAd();
		}
		
		private void ActivateAd()
		{
			adCounter++;
			if (adCounter >= 3)
			{
				// Random.Range(0,7) picks 0 to 6, so the chance is 1 in 7.
				if (Random.Range(0,7) == 0)
				{
					Singleton<AdManager>.Instance.ShowInterstitialAd();					
				}
			}
		}

		private void TurnOnFullBrightnessAllMissions()
		{
			for (int i = 0; i < missionList.Count; i++) {
				Mission currentMission = missionList[i];
				GameObject go = currentMission.gameObject;
				// The first UISprite is taken with inactive children included, so a mission
				// without any UISprite fails on sprites[0].
				UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
				NGUITools.SetActive(sprites[0].gameObject, true);
			}
		}

		public void DimMission(Mission currMission)
		{
			// Reactivates every offer's first sprite before hiding the chosen one's, so only one
			// offer appears dimmed.
			TurnOnFullBrightnessAllMissions();			
			GameObject go = currMission.gameObject;
			UISprite[] sprites = go.GetComponentsInChildren<UISprite>(true);
			NGUITools.SetActive(sprites[0].gameObject, false);
		}

		public void PlaceSelectionFXPrefab(Vector3 location)
		{
			Vector3 offset = new Vector3(0.0f, -0.15f, 0.0f);
			selectionFXPrefab.transform.position = location + offset;
		}

		public void RefreshMissionPanelValues(Mission mission)
		{
			currentMission = mission;
			DimMission(currentMission);
			NGUITools.SetActive(labelMessage.gameObject, false);
			NGUITools.SetActive(fakeLabelMessage.gameObject, false);
			NGUITools.SetActive(acceptButton.gameObject, false);
			NGUITools.SetActive(fakeAcceptButton.gameObject, false);
			// Copies the previous text to the fake panel before the real panel is rewritten.
			CopyToFakePanelValues();

			// Values are joined by newlines in a fixed order, with blank lines between groups;
			// duration is converted from seconds to whole minutes.
			missionValues.text = 
				currentMission.thisReputationRequired + "\n" +
				currentMission.thisReputationGain.ToString() + "\n\n" +
				currentMission.thisMissionType.ToString().ToUpper() + "\n" +
				currentMission.thisTerrainType.ToString().ToUpper() + "\n" +
				currentMission.thisResistance.ToString().ToUpper() + "\n\n" +
				(currentMission.thisMissionDuration / 60) + " MINUTES" + "\n" +
				"$" + currentMission.thisTimeBonus + "\n\n" +
				"$" + currentMission.thisReward;

				// Equal reputation counts as enough to accept.
				if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() 
			    	< currentMission.thisReputationRequired) {
					NGUITools.SetActive(labelMessage.gameObject, true);
				} else {
					NGUITools.SetActive(acceptButton.gameObject, true);
					// The briefing loads the saved mission, so the one that can be accepted is saved.
					currentMission.Save();
				}
		}

		private void CopyToFakePanelValues()
		{
			fakeMissionValues.text = missionValues.text;
		}

		public void RefreshFakePanelValues(Mission mission)
		{
			currentMission = mission;
			DimMission(currentMission);
			NGUITools.SetActive(fakeLabelMessage.gameObject, false);
			NGUITools.SetActive(fakeAcceptButton.gameObject, false);
			
			// Builds the same text as RefreshMissionPanelValues but changes only the fake widgets.
			fakeMissionValues.text = 
				currentMission.thisReputationRequired + "\n" +
				currentMission.thisReputationGain.ToString() + "\n\n" +
				currentMission.thisMissionType.ToString().ToUpper() + "\n" +
				currentMission.thisTerrainType.ToString().ToUpper() + "\n" +
				currentMission.thisResistance.ToString().ToUpper() + "\n\n" +
				(currentMission.thisMissionDuration / 60) + " MINUTES" + "\n" +
				"$" + currentMission.thisTimeBonus + "\n\n" +
				"$" + currentMission.thisReward;
			
			if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() 
				< currentMission.thisReputationRequired) {
				NGUITools.SetActive(fakeLabelMessage.gameObject, true);
			} else {
				NGUITools.SetActive(fakeAcceptButton.gameObject, true);
			}
		}
	
		public void SoundChime()
		{
			AudioManager.PlaySound("GlassHitScroll6");
		}

		public void CancelToMenu()
		{
			SoundChime();
			Application.LoadLevel("LoadingMainMenu");
		}
	}
}
