/*
 * Holds the pool of missions and the one currently chosen. Init, guarded to run once, takes the
 * ZombieMission component from each configured game object and initialises it. SetupRandomMission
 * then picks one at random as the current mission and builds it. AcceptMission saves the current
 * mission and asks the level manager to load the level. The getters expose the current mission and
 * format its title and description for display.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValvoVia
{
	public class MissionManager : Singleton<MissionManager>
	{
		#region Fields
		
		public GameObject[] missionGameObjectList;
		private List<ZombieMission> missionList;

		public ZombieMission currentMission;
		
		private int reputationRequired;
		private int reputationGain;
		
		private MissionType missionType;
		private TerrainType terrain;
		private Resistance resistance;
		
		private int missionDuration;
		private int timeBonus;
		private int reward;
		
		private bool isInitialized;
		
		private int adCounter;
		
		#endregion

		#region Methods
		
		public void Init()
		{
			if(!isInitialized)
			{
				adCounter = 0;
				InitZombieMissions();
				isInitialized = true;
			}
		}
		
		private void InitZombieMissions()
		{
			missionList = new List<ZombieMission>();
			foreach(GameObject zombieMissionObj in missionGameObjectList)
			{
				ZombieMission zombieMission = zombieMissionObj.GetComponent<ZombieMission>();
				zombieMission.Init();
				missionList.Add(zombieMission);
			}
		}
		
		public void LoadCurrentMission()
		{
			currentMission.Init();
		}
		
		public string GetCurrentMissionTitle()
		{
			return currentMission.thisMissionTitle;
		}
		
		public string GetCurrentMissionDescription()
		{
			string missionDescription = currentMission.thisMissionDescription;
			missionDescription = missionDescription + "\n";
			// The duration goes through the timer's formatter, so 300 seconds reads "5:00 min" and
			// 65 reads "1:05 min".
			missionDescription = missionDescription + "\n Mission Time: " + Singleton<MissionTimer>.Instance.GetFormattedTimeRemaining(currentMission.thisMissionDuration) + " min";
			missionDescription = missionDescription + "\n Reputation Gain: " + currentMission.thisReputationGain;
			missionDescription = missionDescription + "\n";
			missionDescription = missionDescription + "\n Your Rep (" + Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + ") Bonus: $" + currentMission.thisReputationBonus;
			missionDescription = missionDescription + "\n Total Reward: $" + currentMission.thisReward;
			return missionDescription;
		}
		
		public ZombieMission GetCurrentMission()
		{
			return currentMission;
		}
		
		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1
		/// can come back. The list exists only after Init and must not be empty.
		/// </summary>
		private ZombieMission GetRandomMission()
		{
			return missionList[Random.Range(0, missionList.Count)];
		}
		
		public void SetupRandomMission()
		{
			currentMission = GetRandomMission();
			currentMission.CreateZombieMission();
			
			// DEBUG
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
			Debug.Log(currentMission.thisMissionDescription);
			Debug.Log("ReputationRequired: " + currentMission.thisReputationRequired);
			Debug.Log("ReputationGain: " + currentMission.thisReputationGain);
			Debug.Log("MissionType: " + currentMission.thisMissionType);
			Debug.Log("TerrainType: " + currentMission.thisTerrainType);
			Debug.Log("Resistance: " + currentMission.thisResistance);
			Debug.Log("MissionDuration: " + currentMission.thisMissionDuration);
			Debug.Log("TimeBonus: " + currentMission.thisTimeBonus);
			Debug.Log("Total Reward: " + currentMission.thisReward);
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
		}
		
		private void ActivateAd()
		{
			// From the third call onward, each call has a 1 in 7 chance to show an interstitial,
			// since Random.Range(0, 7) returns 0 to 6. The counter is reset only in the one-time
			// Init.
			adCounter++;
			if(adCounter >= 3)
			{
				if(Random.Range(0, 7) == 0)
				{
					Singleton<AdManager>.Instance.ShowInterstitialAd();
				}
			}
		}
		
		public void AcceptMission()
		{
			// The mission is saved before LoadLevel, so the choice is stored ahead of the scene
			// change.
			currentMission.Save();
			Singleton<LevelManager>.Instance.LoadLevel();
		}
		
		#endregion
	}
}
