/*
 * Runs the mission briefing screen. Start loads the current mission and fills the labels with its
 * type, terrain, reputation gain, resistance, duration, reward and a type-specific briefing. It
 * shows saved last-five-missions stats when present and picks a quote. It then stores "Mission" as
 * the level to load in player stats and clears the singletons. Last, it starts a coroutine that
 * waits about 2.1 seconds and loads the scene matching the mission's terrain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValvoVia
{
	public class MissionLoader : MonoBehaviour
	{
		#region Fields

		// labels
		public UILabel labelMissionType;
		public UILabel labelTerrain;
		public UILabel labelReputationGain;
		public UILabel labelResistance;
		public UILabel labelMissionDuration;
		public UILabel labelReward;
		public UILabel labelBriefing;
		
		// last 5 missions
		public GameObject last5GameObject;
		/// <summary>
		/// Each of these is filled from a colon-separated player-data string and shows one entry
		/// per line.
		/// </summary>
		public UILabel labelLast5Results;
		public UILabel labelLast5Shots;
		public UILabel labelLast5Hits;
		public UILabel labelLast5Percent;
		public UILabel labelLast5Kills;
		public UILabel labelLast5HeadShots;

		// quotes
		public UILabel labelQuote;
		
		#endregion

		#region Methods

		private void Start()
		{
			// Load new mission and get terrain type
			Singleton<MissionManager>.Instance.LoadCurrentMission();
			// The terrain is captured in a local and handed to the coroutine, which runs after the
			// singletons are cleared, so the scene choice never reads the mission manager again.
			TerrainType savedTerrainType = Singleton<MissionManager>.Instance.GetCurrentMission().thisTerrainType;

			// Assign data to GUI labels
			labelTerrain.text = savedTerrainType.ToString();
			labelMissionType.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType.ToString();
			labelReputationGain.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisReputationGain.ToString();
			labelResistance.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisResistance.ToString();
			// The duration is divided by 60 to show minutes, so 300 displays as "5 Min".
			labelMissionDuration.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionDuration / 60 + " Min";
			labelReward.text = "$" + Singleton<MissionManager>.Instance.GetCurrentMission().thisReward.ToString();
			string briefingText = string.Empty;
			// Only the six mission types tested here get briefing text; a type not listed leaves
			// the briefing empty.
			if(Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType == MissionType.Assassination)
			{
				briefingText = briefingText + 
					"Locate the enemy commander and terminate him with extreme prejudice. " +
					"Intel reports he is most likely outfitted in black body armor with a highly rated protection level... " +
					"it is recommended you go for a headshot for a quick kill. " +
					"Afterward, exfil at the designated extraction point.";
			}
			else if(Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType == MissionType.Sabotage)
			{
				briefingText = briefingText + 
					"Locate and destroy the enemy's power generator. Intel reports it is a large rusty dark-colored fuel tank " +
					"coupled with a low-tech gasoline engine. " +
					"It should be easy to take out with explosives; otherwise you will have to resort to using your guns, which will take more time. " +
					"Afterward, exfil at the designated extraction point.";
			}
			else if(Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType == MissionType.HostageRescue)
			{
				briefingText = briefingText + 
					"Locate and rescue the hostage. Intel reports the hostage is lightly guarded and in good physical condition. " +
					"Make contact with him and lead him to the designated extraction point safely. " +
					"Protect the safety of the hostage at all costs.";
			}
			else if(Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType == MissionType.Defense)
			{
				briefingText = briefingText + 
					"The enemy has sent a couple squads to attempt to capture and activate an old communications tower. " +
					"Get to the tower first and defend it for the alloted mission time. ";
				// Defense briefings add a reinforcement line that depends on terrain: Island gets
				// the boat text, and every other terrain gets the tunnel text.
				if(Singleton<MissionManager>.Instance.GetCurrentMission().thisTerrainType == TerrainType.Island)
				{
					briefingText = briefingText + 
						"The enemy may bring in reinforcements on small boats, so stay alert.";
				}
				else
				{
					briefingText = briefingText + 
						"The enemy has a network of underground tunnels in the surrounding terrain and may bring in reinforcements, so stay alert.";
				}
			}
			else if(Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType == MissionType.Espionage)
			{
				briefingText = briefingText + 
					"Locate the enemy's primary computer terminal and hack into it to download its data. " +
					"You may need to locate a secondary computer terminal to obtain the necessary encryption key. " +
					"Afterward, exfil at the designated extraction point.";
			}
			else if(Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType == MissionType.Elimination)
			{
				briefingText = briefingText + 
					"Engage and destroy all enemy combatants in the area. " +
					"Intel has confirmed that all personnel you encounter will be hostile, so you are weapons free.";
			}
			labelBriefing.text = briefingText;
			
			// Retrieve Last5 results and display them
			string fiveResults = (string)SIS.DBManager.GetPlayerData("Last5Results");
			// A null Last5Results hides the whole panel. When it exists, the other five keys are
			// read and used without their own null check, so they must be saved alongside it.
			if(fiveResults == null)
			{
				NGUITools.SetActive(last5GameObject, false);
			}
			else
			{
				string fiveShots = (string)SIS.DBManager.GetPlayerData("Last5Shots");
				string fiveHits = (string)SIS.DBManager.GetPlayerData("Last5Hits");
				string fivePercents = (string)SIS.DBManager.GetPlayerData("Last5Percent");
				string fiveKills = (string)SIS.DBManager.GetPlayerData("Last5Kills");
				string fiveHeadShots = (string)SIS.DBManager.GetPlayerData("Last5HeadShots");
				// Entries are stored joined by colons, so "a:b:c" becomes three lines in the
				// label.
				labelLast5Results.text = fiveResults.Replace(":", "\n");
				labelLast5Shots.text = fiveShots.Replace(":", "\n");
				labelLast5Hits.text = fiveHits.Replace(":", "\n");
				labelLast5Percent.text = fivePercents.Replace(":", "\n");
				labelLast5Kills.text = fiveKills.Replace(":", "\n");
				labelLast5HeadShots.text= fiveHeadShots.Replace(":", "\n");
			}
			
			// Selects a random quote to display
			labelQuote.text = MilitaryQuotes.instance.GetRandomQuote();
			
			// The terrain scene opens its Mission level, as the radio's offer sets it.
			Singleton<PlayerManager>.Instance.GetPlayerStats().Load();
			// Stats are loaded before the change and saved after it, so the other stored values
			// are written back along with the new level name.
			Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Mission");
			Singleton<PlayerManager>.Instance.GetPlayerStats().Save();

			// prep saving mechanism for persistent data PlayerStats and EquipmentManager
			LeavingSceneCleanup();
			
			// wait for 2 sec then load new scene -- tweak the # to play this scene's music equal to your desired length
			StartCoroutine(WaitForMusicThenLoadLevel(savedTerrainType));
		}
		
		
		/// <summary>
		/// The yield comes before each decrement, so the scene load always happens on a later frame
		/// than Start. Any, Village and Island each load their own scene, and every other terrain
		/// loads "Scene".
		/// </summary>
		private IEnumerator WaitForMusicThenLoadLevel(TerrainType savedTerrainType)
		{
			// wait for 2 sec
			float timer = 2.1f;
			while(timer > 0)
			{
				yield return null;
				timer -= Time.deltaTime;
			}
			
			// load scene
			if(savedTerrainType == TerrainType.Any)
			{
				Application.LoadLevel("SceneBase");
			}
			else if(savedTerrainType == TerrainType.Village)
			{
				Application.LoadLevel("SceneVillage");
			}
			else if(savedTerrainType == TerrainType.Island)
			{
				Application.LoadLevel("SceneIsland");
			}
			else
			{
				Application.LoadLevel("Scene");
			}
		}
		
		// This method will take care of prepping the Singletons for the NEW level we are loading
		private void LeavingSceneCleanup()
		{
			// This runs before the load coroutine starts, so the singletons are already cleared
			// while this screen waits out its delay.
			SingletonClearer.ClearSingletons();
		}
		
		#endregion
	}
}
