/*
 * Generates and stores the parameters of one offer in a mission list. Init reads the enum value
 * sets and loads a MissionParameters record saved under the fixed key "MissionParameters".
 * Randomize or CreateQuickMission then rolls type, reputation, resistance, duration and reward
 * against the player's current reputation from the PlayerManager singleton. Later rolls read
 * fields set by earlier ones, so the requirement, gain and duration depend on the mission type
 * chosen first, and the reward depends on the duration. Save writes the record back under the same
 * key, so every Mission shares one stored slot and the last save wins.
 */
using SIS;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ValvoVia
{
	public class Mission : MonoBehaviour
	{
		/// <summary>
		/// At reputation 10 or less, a newbie offer caps the requirement at the player's own
		/// reputation and, from 6 to 10, forces Sabotage. At 5 or less it forces Elimination, Light
		/// resistance and a training camp. It always gives types without their own duration range
		/// 11 to 15 minutes.
		/// </summary>
		public bool isNewbieMission;

		[Serializable]
		protected class MissionParameters
		{
			public string missionTitle { get; set; }

			public string missionDescription { get; set; }

			public TerrainType terrainType { get; set; }

			public int reputationRequired { get; set; }

			public int reputationGain { get; set; }

			public MissionType missionType { get; set; }

			public Resistance resistance { get; set; }

			public int missionDuration { get; set; }

			public int timeBonus { get; set; }

			public int reputationBonus { get; set; }

			public int reward { get; set; }
		}

		/// <summary>
		/// Filled once in Init. Only Length is read, as the exclusive bound for random picks and as
		/// a divisor in the reward.
		/// </summary>
		protected System.Array terrainTypeArray;
		protected System.Array missionTypeArray;
		protected System.Array resistanceArray;
		protected MissionParameters missionParameters;
		private bool isInitialized;

		public string thisMissionTitle {
			get { return missionParameters.missionTitle; }
		}

		public string thisMissionDescription {
			get { return missionParameters.missionDescription; }
		}

		public int thisReputationRequired {
			get { return missionParameters.reputationRequired; }
		}

		public int thisReputationGain {
			get { return missionParameters.reputationGain; }
		}

		public MissionType thisMissionType {
			get { return missionParameters.missionType; }
		}

		public TerrainType thisTerrainType {
			get { return missionParameters.terrainType; }
		}

		public Resistance thisResistance {
			get { return missionParameters.resistance; }
		}

		public int thisMissionDuration {
			get { return missionParameters.missionDuration; }
		}

		public int thisTimeBonus {
			get { return missionParameters.timeBonus; }
		}

		public int thisReputationBonus {
			get { return missionParameters.reputationBonus; }
		}

		public int thisReward {
			get { return missionParameters.reward; }
		}

		/// <summary>
		/// Must precede the roll methods and getters, which all dereference missionParameters.
		/// Later calls do nothing, so a loaded record is not replaced.
		/// </summary>
		public void Init()
		{
			if (!isInitialized)
			{
				terrainTypeArray = System.Enum.GetValues(typeof(TerrainType));
				missionTypeArray = System.Enum.GetValues(typeof(MissionType));
				resistanceArray = System.Enum.GetValues(typeof(Resistance));
				missionParameters = Load();
				isInitialized = true;
			}
		}

		/// <summary>
		/// Type is rolled first because the requirement, gain and duration branch on it. The reward
		/// comes last because it reads type, requirement, resistance and duration. Terrain is kept
		/// from the record, so its requirement floors still apply.
		/// </summary>
		public void Randomize()
		{
			missionParameters.missionType = GetRandomMissionType();
			missionParameters.reputationRequired = GetRandomReputationRequired();
			missionParameters.reputationGain = CalculateReputationGain();
			missionParameters.resistance = GetRandomResistance();
			missionParameters.missionDuration = GetRandomMissionDuration();
			missionParameters.reward = GetRandomReward();
		}

		public void CreateQuickMission()
		{
			missionParameters.terrainType = GetRandomTerrainType();
			missionParameters.missionType = GetRandomMissionType();
			// Random.Range excludes an int maximum, so reputation 12 gives a requirement of 1 to
			// 12.
			missionParameters.reputationRequired = UnityEngine.Random.Range(1, Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1);
			missionParameters.reputationGain = CalculateReputationGain();
			missionParameters.resistance = GetRandomResistance();
			missionParameters.missionDuration = GetRandomMissionDuration();
			missionParameters.reward = GetRandomReward();
		}

		protected int CalculateReputationGain()
		{
			int gain = 0;
			switch (missionParameters.missionType)
			{
				case MissionType.Elimination:
					gain = 1;
					break;
				case MissionType.Assassination:
					gain = 1;
					break;
				case MissionType.Defense:
					gain = 2;
					break;
				case MissionType.Sabotage:
					gain = 1;
					break;
				case MissionType.Espionage:
					gain = 2;
					break;
				case MissionType.HostageRescue:
					gain = 3;
					break;
				default:
					break;	
			}			
			return gain;
		}

		private int GetRandomReputationRequired()
		{
			int r = 1;
			// A newbie offer at player reputation 10 or less asks for 1 up to that reputation,
			// e.g. 1 to 7 at reputation 7.
			if (isNewbieMission && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 10) {
				r = Random.Range(1, Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1);
			} else {
				r = GetReqRepForMissionType();
			}
			return r;
		}

		private int GetReqRepForMissionType()
		{
			int r = 1;
			if (missionParameters.missionType == MissionType.HostageRescue) {
				// The exclusive maximum makes the top 50, or the player's reputation once it is
				// above 50; at reputation 30 a HostageRescue asks 26 to 50. The floors 26, 16 and
				// 11 sit just above the reputations at which GetRandomMissionType downgrades
				// HostageRescue, Assassination and Espionage.
				r = Random.Range(26, Mathf.Max(51,Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1));
			} else if (missionParameters.missionType == MissionType.Espionage) {
				r = Random.Range(11, Mathf.Max(51,Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1));
			} else if (missionParameters.missionType == MissionType.Defense) {
				r = Random.Range(6, Mathf.Max(51,Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1));
			} else if (missionParameters.missionType == MissionType.Assassination) {
				r = Random.Range(16, Mathf.Max(51,Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1));
			} else {
				// At reputation 5 this is 1 to 13, and it is never above 50.
				r = Random.Range(1, Mathf.Min(51, Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 10));
			}
			// Village asks at least 10 and Island at least 20, the reputations from which
			// GetRandomTerrainType allows them.
			if (missionParameters.terrainType == TerrainType.Village && r < 10) {
				r = 10;
			} else if (missionParameters.terrainType == TerrainType.Island && r < 20) {
				r = 20;
			}
			return r;
		}
		
		private MissionType GetRandomMissionType()
		{
			// The cast expects MissionType values to run from 0 without gaps, since the roll is an
			// index below the member count.
			MissionType result = (MissionType)Random.Range(0, missionTypeArray.Length);
			// Newbie overrides win over the roll. Otherwise a type is downgraded until reputation
			// passes its threshold, e.g. Assassination at reputation 15 becomes Elimination.
			if (isNewbieMission && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 5) {
				result = MissionType.Elimination;
			} else if (isNewbieMission && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 10) {
				result = MissionType.Sabotage;
			} else if (result == MissionType.HostageRescue && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 25) {
				result = MissionType.Defense;
			} else if (result == MissionType.Assassination && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 15) {
				result = MissionType.Elimination;
			} else if (result == MissionType.Espionage && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 10) {
				result = MissionType.Sabotage;
			}
			return result;
		}

		public Resistance GetRandomResistance()
		{
			Resistance result = (Resistance)Random.Range(0, resistanceArray.Length);
			if (isNewbieMission && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 5) {
				result = Resistance.Light;
			} 
			return result;
		}

		private TerrainType GetRandomTerrainType()
		{
			TerrainType result = (TerrainType)Random.Range(0, terrainTypeArray.Length);
			if (isNewbieMission && Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 5) {
				result = TerrainType.TrainingCamp;
			}
			// Below reputation 10 every terrain becomes TrainingCamp; from 10 to 19 Island becomes
			// Village.
			if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() < 10 && result != TerrainType.TrainingCamp) {
				result = TerrainType.TrainingCamp;
			} else if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() < 20 && result == TerrainType.Island) {
				result = TerrainType.Village;
			}
			return result;
		}

		protected virtual int GetRandomReward()
		{
			int startingWage = 400;
			// A requirement of 15 gives 1.2 + 15/15 = 2.2. The type and resistance factors add
			// each enum's numeric value over its member count, so with both values at 0 the base
			// is (int)(400 * 2.2) = 880.
			float repCoefficient = 1.2f + (missionParameters.reputationRequired / 15f);
			float missionTypeCoefficient = 1 + ((float)missionParameters.missionType / missionTypeArray.Length);
			float resistanceCoefficient = 1 + ((float)missionParameters.resistance / resistanceArray.Length);
			int reward = (int)(startingWage * repCoefficient * missionTypeCoefficient * resistanceCoefficient);
			// Sabotage pays 1000 less but at least 500. Espionage adds 500 to 1499, then drops to
			// a multiple of 100.
			if (missionParameters.missionType == MissionType.Sabotage) {
				reward = Mathf.Max(500, reward - 1000);
			} else if (missionParameters.missionType == MissionType.Espionage) {
				reward += Random.Range(500, 1500);
				reward -= reward % 100;
			}
			// Each full 5 points of requirement add 300, so 15 adds 900 but 14 adds only 600.
			reward += (missionParameters.reputationRequired / 5) * 300;
			// Defense rewards long missions, other types reward short ones. Durations outside the
			// bands get no time bonus.
			missionParameters.timeBonus = 0;
			// Durations are in seconds. An 8-minute Defense (480) earns 3500, a 2-minute Sabotage
			// (120) earns 3000, and a non-Defense mission over 300 earns nothing.
			if (missionParameters.missionType == MissionType.Defense) {
				if (missionParameters.missionDuration >= 300) {
					missionParameters.timeBonus = 3500;
				} else if (missionParameters.missionDuration >= 240) {
					missionParameters.timeBonus = 2000;
				} else if (missionParameters.missionDuration >= 180) {
					missionParameters.timeBonus = 1000;
				}
			} else {
				if (missionParameters.missionDuration <= 120) {
					missionParameters.timeBonus = 3000;
				} else if (missionParameters.missionDuration <= 180) {
					missionParameters.timeBonus = 1500;
				} else if (missionParameters.missionDuration <= 300) {
					missionParameters.timeBonus = 1000;
				}
			}
			// For example, 2345 with a 1500 bonus returns 2300 + 1500 = 3800.
			return reward - (reward % 100) + missionParameters.timeBonus;
		}

		/// <summary>
		/// Rolls whole minutes and returns seconds. The exclusive maximum makes HostageRescue 7 to
		/// 11, Defense 8 to 10, Elimination 5 to 10 and Assassination 2 to 4; newbie status matters
		/// only for the remaining types.
		/// </summary>
		protected int GetRandomMissionDuration()
		{
			int missionDuration = 0;
			if (missionParameters.missionType == MissionType.HostageRescue) {
				missionDuration = Random.Range(7, 12);
			} else if (missionParameters.missionType == MissionType.Defense) {
				missionDuration = Random.Range(8, 11);
			} else if (missionParameters.missionType == MissionType.Elimination) {
				missionDuration = Random.Range(5, 11);
			} else if (missionParameters.missionType == MissionType.Assassination) {
				missionDuration = Random.Range(2, 5);
			} else if (isNewbieMission) {
				missionDuration = Random.Range(11, 16);
			} else {
				missionDuration = Random.Range(2, 11);
			}
			missionDuration *= 60;
			return missionDuration;
		}

		private MissionParameters Load()
		{
			// When nothing is stored yet, a fresh record is built with placeholder text and zero
			// bonuses.
			var mp = (MissionParameters)DataManager.Load("MissionParameters");
			if (mp == null) {
				mp = new MissionParameters();
				mp.missionTitle = "Mission";
				mp.missionDescription = "Mission Title";
				mp.reputationRequired = -9999;
				mp.timeBonus = 0;
				mp.reputationBonus = 0;
			}
			return mp;
		}

		private void Serialize()
		{
			DataManager.Save("MissionParameters", missionParameters);
		}

		public void Save()
		{
			Serialize();
		}
	}
}
