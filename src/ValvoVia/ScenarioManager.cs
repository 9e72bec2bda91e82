/*
 * Runs a mission's scenario from start to end. Init, once, reads the current mission from
 * MissionManager, hands its type and duration to ObjectivesManager, sets the mission label, starts
 * the matching scenario with its spawner mode and ground layer, then starts the voice briefing.
 * OrderExfil and EndScenario each wait out a delay in a coroutine, with flags that make repeat
 * calls be ignored. The end coroutine rewards or penalizes the player, writes the debrief figures
 * and saves, and then OnGameOver freezes the game and shows the game-over panel.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MEC;
using AssemblyCSharp;
using SIS;

namespace ValvoVia
{
	public class ScenarioManager : Singleton<ScenarioManager>
	{

	public GameObject missionGround;

	public Text textMissionType;
	public Text textTimer;

	public GameObject miniMap;

	public EliminationScenario eliminationScenario;
	public DefenseScenario defenseScenario;
	public AssassinationScenario assassinationScenario;
	public HostageScenario hostageScenario;

	public RuntimeGeneratorBehaviour generatorBase;
	public RuntimeGeneratorBehaviour generatorVillage;
	public RuntimeGeneratorBehaviour generatorIsland;
	private RuntimeGeneratorBehaviour generator;

	public bool isGenerateMap;

	public IOCcam iOCcam;
	
	private bool isAlertStatus;
		
	private bool isExfilOrdered;

	private bool isScenarioEnded;
	private bool isAbort;

	private bool isRunning_CoEndGame;

	private bool isInitialized;

	/// <summary>
	/// CoEndGame never clears its own flag, so it runs once per enable; this reset is the only
	/// place the flag is cleared.
	/// </summary>
	private void OnDisable()
		{
		isRunning_CoEndGame = false;
		}
		
	public void Init()
		{
		if(!isInitialized)
			{
			Input.multiTouchEnabled = true;
			Mission currentMission = Singleton<MissionManager>.Instance.GetCurrentMission();

			Singleton<ObjectivesManager>.Instance.SetMissionType(currentMission.thisMissionType, currentMission.thisMissionDuration);

			Singleton<FarmManager>.Instance.Init();
			
			textMissionType.gameObject.SetActive(true);

			textTimer.gameObject.SetActive(true);
			
			// The four scenario branches test the type just handed to ObjectivesManager; Espionage
			// and Sabotage set only a label and start no scenario.
			if(Singleton<ObjectivesManager>.Instance.GetMissionType() == MissionType.Elimination)
			{
				textMissionType.text = "Kill All Zombies";
				eliminationScenario.Init();

				// Elimination and Defense pass false here, Assassination and HostageRescue pass
				// true.
				Singleton<LevelManager>.Instance.DisableSpawnerControl(false);

				missionGround.layer = LayerMask.NameToLayer("Default");
			}
			else if(Singleton<ObjectivesManager>.Instance.GetMissionType() == MissionType.Defense)
			{
				textMissionType.text = "Defend the House";
				defenseScenario.Init(textTimer);				

				Singleton<LevelManager>.Instance.DisableSpawnerControl(false);

				missionGround.layer = LayerMask.NameToLayer("Default");
				}
			else if(Singleton<ObjectivesManager>.Instance.GetMissionType() == MissionType.Assassination)
			{
				textMissionType.text = "Kill Zombie Boss";
				assassinationScenario.Init();
				
				Singleton<LevelManager>.Instance.DisableSpawnerControl(true);


	         	// Only Assassination puts the mission ground on the Floor layer; every other
	         	// branch uses Default.
	         	missionGround.layer = LayerMask.NameToLayer("Floor");
			}
			else if(Singleton<ObjectivesManager>.Instance.GetMissionType() == MissionType.HostageRescue)
			{
				textMissionType.text = "Escort Survivor";
			
				hostageScenario.Init();
				Singleton<LevelManager>.Instance.DisableSpawnerControl(true);
				missionGround.layer = LayerMask.NameToLayer("Default");
			}
			else if(currentMission.thisMissionType == MissionType.Espionage)
			{
				textMissionType.text = "esp";
			}
			else if(currentMission.thisMissionType == MissionType.Sabotage)
			{
				textMissionType.text = "sab";
			}

              if(DBManager.GetPlayerData("miniMap").AsInt == 1)
              {
              }
              else if(!DBManager.isPurchased("no_ads"))
              {
                  StartOcclusionCulling();
              }


	          	if(VoiceManager.instance != null)
	          		{
					// The voice setting comes from saved player data before the briefing plays.
					VoiceManager.instance.EnableVoice(DBManager.GetPlayerData("EnableVoice").AsBool);
					VoiceManager.instance.PlayMissionBriefing(currentMission.thisMissionType, currentMission.thisResistance, currentMission.thisMissionDuration);
		          	}


			isInitialized = true;
			}
		}

	public void StartOcclusionCulling()
         {
         }

	public bool GetIsAlertStatus()
	{
		return isAlertStatus;
	}
		
	public void SetIsAlertStatus(bool status)
	{
		isAlertStatus = status;
	}
		
	public void UpdateTimerDisplay()
	{
		if(!isScenarioEnded)
		{
		textTimer.text = Singleton<MissionTimer>.Instance.GetFormattedTimeRemaining();
		}
	}

	public HostageScenario GetHostageScenario()
		{
		return hostageScenario;
		}

	public DefenseScenario GetDefenseScenario()
		{
		return defenseScenario;
		}

	public EliminationScenario GetEliminationScenario()
		{
		return eliminationScenario;
		}

	public AssassinationScenario GetAssassinationScenario()
		{
		return assassinationScenario;
		}
		
	public bool IsExfilOrdered()
	{
		return isExfilOrdered;
	}

	private bool isRunning_CoOrderExfilAfterDelay;

	public void OrderExfil(float delayTime)
		{
		// Both flags are checked, so a call made during the delay or after exfil was ordered is
		// ignored. A reputation of 10 or less adds the smoke hint to the message.
		if(!isExfilOrdered && !isRunning_CoOrderExfilAfterDelay)
			{
			string exfilMessage = "Get to the Extraction Point";
			if(Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation() <= 10)
				{
				exfilMessage = "Get to the Extraction Point [blue smoke popped]";
				}
			StartCoroutine(CoOrderExfilAfterDelay(delayTime, exfilMessage));
			}
		}

	public void OrderExfil(float delayTime, string exfilMessage)
		{
		if(!isExfilOrdered && !isRunning_CoOrderExfilAfterDelay)
			{
			StartCoroutine(CoOrderExfilAfterDelay(delayTime, exfilMessage));
			}
		}

	private IEnumerator CoOrderExfilAfterDelay(float delayTime, string exfilMessage)
		{
		isRunning_CoOrderExfilAfterDelay = true;
		float timer = delayTime;
		// Counts scaled time, so the delay stretches while the game is slowed and does not advance
		// while timeScale is 0.
		while(timer > 0)
			{
			timer -= Time.deltaTime;

			yield return null;
			}
		

		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(exfilMessage, 0);
		
		ExfilManager.instance.TurnOnRandomExtractionPoint();

		if(VoiceManager.instance != null)
			{
			// The remaining mission time is truncated to whole seconds for the voice line.
			VoiceManager.instance.PlayExtraction((int)Singleton<MissionTimer>.Instance.GetTimeRemaining());
			}

		// Set only after the delay, so IsExfilOrdered stays false while the coroutine waits.
		isExfilOrdered = true;

		isRunning_CoOrderExfilAfterDelay = false;
		}

	public void Abort()
		{
		isAbort = true;
		}

	public bool GetIsAbort()
		{
		return isAbort;
		}

	public bool IsGameOver()
		{
		return isScenarioEnded;
		}
	
	private bool isRunning_CoEndGameAfterDelay;

	public void EndScenario(float delayTime)
		{
		if(!isScenarioEnded && !isRunning_CoEndGameAfterDelay)
			{
		    // The victory sound plays when the end is requested, but the success that decides
		    // rewards is checked again after the delay.
		    if(Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet())
		    	{
		    	AudioManager.PlaySoundConnection("Victory");
		    	}

			StartCoroutine(CoEndGameAfterDelay(delayTime));
			}
		}

	private IEnumerator CoEndGameAfterDelay(float delayTime)
		{
		isRunning_CoEndGameAfterDelay = true;
		float timer = delayTime;
		while(timer > 0)
			{
			timer -= Time.deltaTime;

			yield return null;
			}

			// From here UpdateTimerDisplay leaves the timer text alone and IsGameOver returns
			// true.
			isScenarioEnded = true;

        bool isSuccess = Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet();
        if(isSuccess)
        	{
	          	if(VoiceManager.instance != null)
	          		{
	          		VoiceManager.instance.PlayMissionSuccess();
	          		}

            Singleton<PlayerManager>.Instance.GetPlayerStats().IncrementPlayerReputation(Singleton<MissionManager>.Instance.GetCurrentMission().thisReputationGain);
            Singleton<PlayerManager>.Instance.GetWallet().IncrementCash(Singleton<MissionManager>.Instance.GetCurrentMission().thisReward);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());
        	}
        else
        	{
        	AudioManager.PlaySoundConnection("Defeat");
        	
          	// The failure voice line plays only for a living player; a dead player gets the defeat
          	// sound and the reputation loss.
          	if(Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive()
	          	&& VoiceManager.instance != null)
          		{
          		VoiceManager.instance.PlayMissionFailure((int)Singleton<MissionTimer>.Instance.GetTimeRemaining());
          		}
        		
  			Singleton<PlayerManager>.Instance.GetPlayerStats().DecrementPlayerReputation(1);
        	}

		// Runs after the reputation change, so the stored PlayerReputation already includes this
		// mission's gain or loss.
		SaveMissionResults(isSuccess);
		// The mission is over, so its result is kept and leaving it now is no abort.
		Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("Badlands");
		Singleton<PlayerManager>.Instance.SaveAll();
		OnGameOver();
		}

	/// <summary>
	/// Writes the figures the mission debrief reads: this mission's result and counts, and the
	/// career totals they add to.
	/// </summary>
	private void SaveMissionResults(bool isSuccess)
	{
		EnemiesManager enemies = Singleton<EnemiesManager>.Instance;
		// Counts whether the last shot hit.
		enemies.CheckIsEnemyHit();
		int shots = enemies.GetShots();
		int hits = enemies.GetHits();
		DBManager.SetPlayerData("LastResult", new JSONData(isSuccess ? "SUCCESS" : "FAILURE"));
		DBManager.SetPlayerData("LastShots", new JSONData(shots));
		DBManager.SetPlayerData("LastHits", new JSONData(hits));
		DBManager.SetPlayerData("LastKills", new JSONData(enemies.GetKills()));
		DBManager.SetPlayerData("LastHeadShots", new JSONData(enemies.GetHeadShots()));
		// Hit rate as a percentage to one decimal: 30 hits from 40 shots give 0.75 * 100, written
		// as 75.0%; with no shots the rate is 0.0% and no division happens.
		DBManager.SetPlayerData("LastFormattedPercent", new JSONData(string.Format("{0:0.0}", (shots > 0 ? (float)hits / shots : 0f) * 100) + "%"));
		// Career totals add this mission's counts onto the values already stored.
		DBManager.SetPlayerData("CareerShots", new JSONData(DBManager.GetPlayerData("CareerShots").AsInt + shots));
		DBManager.SetPlayerData("CareerHits", new JSONData(DBManager.GetPlayerData("CareerHits").AsInt + hits));
		DBManager.SetPlayerData("CareerKills", new JSONData(DBManager.GetPlayerData("CareerKills").AsInt + enemies.GetKills()));
		DBManager.SetPlayerData("CareerHeadShots", new JSONData(DBManager.GetPlayerData("CareerHeadShots").AsInt + enemies.GetHeadShots()));
		// Exactly one of the two mission counters rises by one.
		string countKey = isSuccess ? "NumSuccessfulMissions" : "NumFailedMissions";
		DBManager.SetPlayerData(countKey, new JSONData(DBManager.GetPlayerData(countKey).AsInt + 1));
		DBManager.SetPlayerData("PlayerReputation", new JSONData(Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation()));
	}

	public void OnGameOver()
	{
		// A dead player loses the HUD and input controls; a living one is made invincible for the
		// rest of the ending.
		if(!Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive())
		{
			Singleton<UIManager>.Instance.GetPanelManager().HideHUDPanel(1f);	
			Singleton<UIManager>.Instance.EnableInputControls(false);
		}
		else
		{
				Singleton<PlayerManager>.Instance.MakeInvincible(true);
		}

		if(!isRunning_CoEndGame)
		{
			StartCoroutine(CoEndGame());
		}
	}

	private IEnumerator CoEndGame()
		{
		isRunning_CoEndGame = true;

		// On success the rating event is logged and the panel shown at once; on failure the panel
		// waits until after the pause below.
		if(Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet())
		{
			UniRate.Instance.LogEvent(true);
			Singleton<UIManager>.Instance.GetPanelManager().ShowGameOverPanel(0.33f);
		}

		float timer = 0;
		// This wait uses scaled time, so it has to finish before timeScale is set to 0; after
		// that, deltaTime-based waits no longer advance.
		while(timer < 2)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		// Freezes scaled time for the game-over screen; nothing in this class sets it back.
		Time.timeScale = 0;

		if(!Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet())
		{
			Singleton<UIManager>.Instance.GetPanelManager().ShowGameOverPanel(0f);
		}

		Singleton<UIManager>.Instance.GetPanelManager().EnableTouchlook(false);
		}
	}
}
