/*
 * Builds a mission's parameters from inspector fields plus random values scaled by the player's
 * reputation and the days elapsed.
 */
using UnityEngine;
using System;
using AssemblyCSharp;

namespace ValvoVia
{
	public class ZombieMission : Mission
	{
		public string zombieMissionTitle;
		public string zombieMissionDescription;
		public TerrainType zombieTerrainType;
		public MissionType zombieMissionType;
		
		public void CreateZombieMission()
		{
		missionParameters.missionTitle = zombieMissionTitle;
		missionParameters.missionDescription = zombieMissionDescription;

		missionParameters.terrainType = zombieTerrainType;

		missionParameters.missionType = zombieMissionType;
		// Random.Range with ints excludes the top, so the required reputation falls between max(1,
		// rep-20) and rep: reputation 30 gives 10 to 30, reputation 5 gives 1 to 5.
		missionParameters.reputationRequired = UnityEngine.Random.Range(Mathf.Max(1, Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() - 20), Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() + 1);

		missionParameters.resistance = GetRandomResistance();
		missionParameters.reputationGain = CalculateReputationGain();

		missionParameters.missionDuration = GetRandomMissionDuration();

		missionParameters.reward = GetRandomReward();
		}
		
		protected override int GetRandomReward()
		{
			int baseReward = UnityEngine.Random.Range(500, 1001);

			missionParameters.timeBonus = 0;

			int daysBonus = Singleton<DayAndTimeManager>.Instance.GetDaysElapsed()*UnityEngine.Random.Range(15, 31);

				missionParameters.reputationBonus = Mathf.Max(0, Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation()*50);

			baseReward += daysBonus + missionParameters.reputationBonus;
				// Rounds down to a multiple of 10: base 737, 3 days at 20 each (60) and reputation
				// 4 (200) give 997, returned as 990. The method also sets timeBonus to 0 and
				// stores the reputation bonus on missionParameters.
				baseReward -= (baseReward % 10);

		return baseReward;
		}
	}
}
