/*
 * Sets up a gameplay scene once on Start. It initializes the other managers in a fixed order,
 * turns on the one level object that matches the saved level-to-load, places the player at a spawn
 * point, picks the music and saves player stats. It also gates spawner pausing, saves everything
 * and routes through the LoadingScreen scene when leaving, and handles player death.
 * DayAndTimeManager waits on GetIsInitialized before starting its clock and reads IsUnderground to
 * force darkness.
 */
using UnityEngine;
using System.Collections;

namespace ValvoVia
{
    public class LevelManager : Singleton<LevelManager>
    {

        public RuntimeGeneratorBehaviour runtimeDungeonGenerator;
        public LevelSettings levelSettings;
        public WavePrefabPoolGroup wavePrefabPoolGroup;
        public WavePrefabPool wavePrefabPool;

        /// <summary>
        /// Used by index in Init: 0 Badlands, 1 City, 2 Coast, 3 Underground, 4 Mission.
        /// </summary>
        public GameObject[] levels;
        public Exit[] exits;
        public Item[] props;

        string currentLevelName;
        GameObject[] backupSpawnLocations;
        bool isUnderground = false;
        /// <summary>
        /// Once DisableSpawnerControl sets this, PauseSpawners and UnpauseSpawners do nothing;
        /// nothing in this class clears it.
        /// </summary>
        bool isSpawnerControlDisabled = false;
        bool isInitialized = false;

        public bool IsUnderground { 
            get {
                return isUnderground;
            }
        }

        void Start()
        {
            if (!isInitialized)
            {
                Init();
            }
        }

        void Init()
        {
            if (isInitialized)
            {
                return;
            }

            Input.multiTouchEnabled = true;

            Singleton<AudioManager>.Instance.Init();
            Singleton<UIManager>.Instance.Init();
            Singleton<ArsenalManager>.Instance.Init();
            Singleton<PlayerManager>.Instance.Init();
            Singleton<DayAndTimeManager>.Instance.Init();
            // A player saved as dead comes back with 75 hit points, takes random losses and wakes
            // the next day at 720, which displays as Noon. This must follow
            // DayAndTimeManager.Init, because the day and time calls read the clock loaded there.
            if (!Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive())
            {
                int newHitpoints = 75;
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetCurrentHitpoints(newHitpoints);
                Singleton<PlayerManager>.Instance.GetPlayerStats().playerKillable.CurrentHitPoints = newHitpoints;
                Singleton<PlayerManager>.Instance.RefreshUILifebar();
                Singleton<PlayerManager>.Instance.CalculateRandomLosses();
                Singleton<DayAndTimeManager>.Instance.IncrementDaysElapsed();
                Singleton<DayAndTimeManager>.Instance.SetCurrentTime(720.0f);
                Singleton<DayAndTimeManager>.Instance.ApplyNewDayAndTime();
            }

            Singleton<LoadoutManager>.Instance.Init();
            Singleton<WeaponManager>.Instance.Init();
            Singleton<ArmorManager>.Instance.Init();
            Singleton<MissionManager>.Instance.Init();
            // The saved level-to-load picks which branch below runs; a name matching none of them
            // leaves every level object off.
            currentLevelName = Singleton<PlayerManager>.Instance.GetPlayerStats().GetLevelToLoad();


            // All levels are turned off first, so only the chosen one ends up active.
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].SetActive(false);
            }

            if (currentLevelName.Equals("Badlands"))
            {
                levels[0].SetActive(true);
                isUnderground = false;
                Singleton<BaseManager>.Instance.Init();

                // Based on last level visited, choose the correct spawn point
                if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetLevelLastVisited().Equals("Badlands") ||
                    Singleton<PlayerManager>.Instance.GetPlayerStats().GetLevelLastVisited().Equals("Mission"))
                {
                    Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = GameObject.Find("PlayerSpawnBadlands").transform.position;
                    // Arriving from the Badlands itself or from a Mission spawns the player at the
                    // base, so amenities turn on; the other origins spawn outside the base. A
                    // last-visited name not listed here leaves the player where the scene placed
                    // it.
                    Singleton<BaseManager>.Instance.ToggleBaseAmenities(true);
                }
                else if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetLevelLastVisited().Equals("City"))
                {
                    GameObject spawnPoint = GameObject.Find("PlayerSpawnCity");
                    Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = spawnPoint.transform.position;
                    Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = spawnPoint.transform.rotation;
                    Singleton<BaseManager>.Instance.ToggleBaseAmenities(false);
                }
                else if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetLevelLastVisited().Equals("Coast"))
                {
                    GameObject spawnPoint = GameObject.Find("PlayerSpawnCoast");
                    Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = spawnPoint.transform.position;
                    Singleton<BaseManager>.Instance.ToggleBaseAmenities(false);
                }
                else if (Singleton<PlayerManager>.Instance.GetPlayerStats().GetLevelLastVisited().Equals("Underground"))
                {
                    GameObject spawnPoint = GameObject.Find("PlayerSpawnUnderground");
                    Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = spawnPoint.transform.rotation;
                    Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = spawnPoint.transform.position;
                    Singleton<BaseManager>.Instance.ToggleBaseAmenities(false);
                }

                // Set only after the spawn is chosen, because the branches above read the previous
                // value.
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("Badlands");
                Singleton<EnemiesManager>.Instance.Init();
            }
            else if (currentLevelName.Equals("City"))
            {
                levels[1].SetActive(true);
                isUnderground = false;
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("City");
                // Each level other than the Badlands sets the next load back to the Badlands; the
                // Badlands branch leaves the saved value as it is.
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Badlands");
                Singleton<CityManager>.Instance.Init();
                Singleton<EnemiesManager>.Instance.Init();
            }
            else if (currentLevelName.Equals("Coast"))
            {
                levels[2].SetActive(true);
                isUnderground = false;
                GameObject spawnPoint = GameObject.Find("PlayerSpawnCoast");
                Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = spawnPoint.transform.position;
                Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = spawnPoint.transform.rotation;
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("Coast");
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Badlands");
                Singleton<EnemiesManager>.Instance.Init();
            }
            else if (currentLevelName.Equals("Underground"))
            {
                levels[3].SetActive(true);
                // Underground makes DayAndTimeManager hold full darkness and selects the Nighttime
                // playlist below.
                isUnderground = true;
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("Underground");
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Badlands");
                Singleton<EnemiesManager>.Instance.Init();
                runtimeDungeonGenerator.GenerateNewMap();    // DungeonGenerated() is triggered back in LevelManager
            }
            else if (currentLevelName.Equals("Mission"))
            {
                levels[4].SetActive(true);
                isUnderground = false;
                Singleton<EnemiesManager>.Instance.Init();
                Singleton<MissionManager>.Instance.LoadCurrentMission();
                Singleton<ScenarioManager>.Instance.Init();
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("Mission");
                Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Badlands");
            }

            // Writes the updated last-visited and level-to-load values right away.
            Singleton<PlayerManager>.Instance.GetPlayerStats().Save();

            if (currentLevelName.Equals("Mission"))
            {
                Singleton<MusicManager>.Instance.StartPlaylist("Mission");
            }
            else if (isUnderground || (!isUnderground && Singleton<DayAndTimeManager>.Instance.IsNightTime()))
            {
                Singleton<MusicManager>.Instance.StartPlaylist("Nighttime");
            }
            else
            {
                Singleton<MusicManager>.Instance.StartPlaylist("Daytime");
            }

            Singleton<StockpileManager>.Instance.Init();
            Singleton<QuestManager>.Instance.Init();
            Singleton<PlayerManager>.Instance.Init();
            InitExits();
            InitProps();

            wavePrefabPoolGroup.Init();
            wavePrefabPool.FillPool();
            levelSettings.Init();

            ShowRatingsMessage();

            isInitialized = true;
        }

        public bool GetIsInitialized()
        {
            return this.isInitialized;
        }

        /// <summary>
        /// Show the ratings popup when the player has gotten past all the major pre-gameplay intro stuff
        /// </summary>
        void ShowRatingsMessage()
        {
            // The rating event is logged only after more than 3 in-game days, so from day 4 on.
            if (Singleton<DayAndTimeManager>.Instance.GetDaysElapsed() > 3)
            {
                UniRate.Instance.LogEvent(true);
            }
        }

        public string GetCurrentLevelName()
        {
            return currentLevelName;
        }

        void InitExits()
        {
            foreach (Exit exit in exits)
            {
                exit.Init();
            }
        }

        void InitProps()
        {
            foreach (Item prop in props)
            {
                prop.Init();
            }
        }

        /// <summary>
        /// Called back once the dungeon is generated. The player's parent is placed over the object
        /// named "Entrance" at a height of 2.1, and quest objects are moved to the object named
        /// "Exit".
        /// </summary>
        public void DungeonGenerated()
        {
			Transform t = GameObject.Find("Entrance").transform;

            
            
			Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position =
				new Vector3(t.position.x, 2.1f, t.position.z);        
            
            t = GameObject.Find("Exit").transform;
            
            Singleton<QuestManager>.Instance.MoveQuestObjectsToTransform(t);
        }

        /// <summary>
        /// Base equipment is saved only in the Badlands, the one level where BaseManager.Init runs.
        /// The clock, player, loadout, arsenal, equipped weapons and quests are saved on every
        /// exit.
        /// </summary>
        public void LoadLevel()
        {
            Singleton<UIManager>.Instance.GetPanelManager().HideLevelSelectorPanel();
            Singleton<UIManager>.Instance.GetPanelManager().HideGameOverPanel();
            Singleton<UIManager>.Instance.GetPanelManager().HideMissionPanel();

            if (currentLevelName.Equals("Badlands"))
            {
                Singleton<BaseManager>.Instance.SaveBaseEquipment();
            }

            Singleton<DayAndTimeManager>.Instance.Save();
            Singleton<PlayerManager>.Instance.SaveAll();
            Singleton<LoadoutManager>.Instance.Save();
            Singleton<ArsenalManager>.Instance.Save();
			Singleton<CarriedEquipmentManager>.Instance.SaveEquippedWeapons();
            Singleton<QuestManager>.Instance.SaveAllQuests();

            // Because the menu level will override the fixed update of the base object
            // and nothing else will have a chance to be destroyed outside of a level
            Singleton<PlayerManager>.Instance.MakeInvincible(true);
            Singleton<UIManager>.Instance.SoundChime();
            AudioManager.Mute();
            // Time scale is reset to 1 so the delayed load, which waits on WaitForSeconds and
            // therefore on scaled time, cannot stall.
            Time.timeScale = 1;

            // The loader stores "Scene" as its target and opens "LoadingScreen" after the default
            // 0.15 s delay; that scene's Start then loads "Scene".
            Singleton<LevelLoader>.Instance.SetLevelToLoad("Scene");
            Singleton<LevelLoader>.Instance.LoadLevelDirectly("LoadingScreen");
        }

        // Use DisableSpawnerControl when you want to make the level unable to turn the spawners on and off, such as
        // when for cutscenes or any special level events
        // Set isRunSpawners to true to have the spawners turn on right away, or false to pause them right away
        public void DisableSpawnerControl(bool isRunSpawners)
        {
            // The spawner state is set before the lock, because PauseSpawners and UnpauseSpawners
            // return early once the flag is set.
            if (isRunSpawners)
            {
                UnpauseSpawners();
            }
            else
            {
                PauseSpawners();
            }

            isSpawnerControlDisabled = true;
        }

        public void PauseSpawners()
        {
            if (isSpawnerControlDisabled)
            {
                return;
            }

            // Checks the current wave state, so pausing or resuming happens only when the state
            // actually changes.
            if (!LevelSettings.WavesArePaused)
            {
                LevelSettings.PauseWave();
            }
        }

        public void UnpauseSpawners()
        {
            if (isSpawnerControlDisabled)
            {
                return;
            }

            if (LevelSettings.WavesArePaused)
            {
                LevelSettings.UnpauseWave();
            }
        }

        /// <summary>
        /// On death, the next load is routed to the Badlands and all progress is saved before
        /// anything is shown. If a ScenarioManager exists, the scenario ends at once; otherwise the
        /// death prompt appears after 3 seconds.
        /// </summary>
        public void ProcessPlayerDeath()
        {
            Singleton<UIManager>.Instance.EnableInputControls(false);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetLifeAmount(0);
            Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelLastVisited("Badlands");
            Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Badlands");
            Singleton<DayAndTimeManager>.Instance.Save();
            Singleton<PlayerManager>.Instance.SaveAll();
            Singleton<LoadoutManager>.Instance.Save();
            Singleton<ArsenalManager>.Instance.Save();
			Singleton<CarriedEquipmentManager>.Instance.SaveEquippedWeapons();
            Singleton<QuestManager>.Instance.SaveAllQuests();

            if (Singleton<ScenarioManager>.Instance != null)
            {
                Singleton<ScenarioManager>.Instance.EndScenario(0f);
            }
            else
            {
                StartCoroutine(ShowDeathMessage());
            }
        }

        IEnumerator ShowDeathMessage()
        {
            yield return new WaitForSeconds(3.0f);

            string deathMessage = "Looks like you're zombie meat. Continue?";
            // The roll is 1 to 100 inclusive: 1 to 12 (12%) gives the flesh-wound line, 13 to 43
            // (31%) the better-days line, and 44 to 100 (57%) keeps the default.
            int deathMessageRandomChance = Random.Range(1, 101);
            if (deathMessageRandomChance < 13)
            {
                deathMessage = "It's just a flesh wound! Continue?";
            }
            else if (deathMessageRandomChance < 44)
            {
                deathMessage = "You've definitely seen better days. Continue?";
            }

            Singleton<UIManager>.Instance.GetPanelManager().ShowLevelSelectorPanel("Badlands", deathMessage);
        }

    }

}
