/*
 * Runs the main menu. On the first Start it initialises audio and music, applies the no-ads state,
 * and loads day and time with a chance of a video ad. It also loads player stats, applies a
 * reputation penalty, points the next load at Badlands and saves. Button handlers swap the menu
 * panel with the options, restart, restarted and quit panels, playing a chime on each, and can
 * also start the game through the loading screen, reset progress or quit. isInitialized keeps Init
 * to a single run even if Start fires again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    // Questo script manages all the button calls & UI animation in the menu.
    public class MainMenuManager : Singleton<MainMenuManager>
    {
        public GameObject menuPanel;
        public GameObject restartConfirmPanel;
        public Button buttonRestartConfirm;
        public Text textButtonRestartConfirm;
        public Image imageButtonRestartConfirm;
        public GameObject restartedPanel;
        public OptionsPanel optionsPanel;

        public GameObject quitPanel;
        public GameObject buttonQuit;

        public PlayerStats playerStats;

        private bool isInitialized = false;

        private void Start ()
        {
            if (!isInitialized)
            {
                Init();
            }
        }

        private void Init()
        {
            if (isInitialized) return;

            Input.multiTouchEnabled = false; // WEBGL seems to sense it as a mobile device...

            buttonQuit.SetActive(true);
            // Audio is initialised before the playlist starts.
            Singleton<AudioManager>.Instance.Init();
            Singleton<MusicManager>.Instance.StartPlaylist("MainMenu");
            CheckNoAds();
            CheckDays();
            // Stats are loaded before the last visited level is read. They are saved only after
            // the penalty and both level names are set, so one Save stores all three changes.
            playerStats.Load();
            if (playerStats.GetLevelLastVisited().Equals("Mission")) // Only lose reputation if you came from a mission
            {
                // Example: reputation 4 with last level Mission becomes 3; coming from any other
                // level it stays 4.
                playerStats.DecrementPlayerReputation(1);
            }
            // Overwriting the last visited level means a second menu visit with no mission in
            // between costs no reputation.
            playerStats.SetLevelLastVisited("Badlands");
            playerStats.SetLevelToLoad("Badlands");
            playerStats.Save();

            isInitialized = true;
        }

        private void CheckNoAds()
        {
            // Either a recorded purchase or any stored player data entry for no_ads turns ads off.
            if (SIS.DBManager.isPurchased("no_ads") ||
                SIS.DBManager.GetPlayerData("no_ads") != null)
            {
                Singleton<AdManager>.Instance.isAdsDisabled = true;
            }
        }

        public bool GetIsInitialized()
        {
            return isInitialized;
        }

        public void SoundChime()
        {
            AudioManager.PlaySound("GlassHitScroll6");
        }

        private void CheckDays()
        {
            Singleton<DayAndTimeManager>.Instance.Load();

            // Random.value lies in [0,1], so roughly half of menu starts request a video ad.
            if (Random.value < 0.5f)
            {
                Singleton<AdManager>.Instance.ShowVideoAd();
            }

            // The restart button is made usable, with full alpha on its text and image, only after
            // at least one day has elapsed. Otherwise it keeps the state the scene gave it.
            if (Singleton<DayAndTimeManager>.Instance.GetDaysElapsed() > 0)
            {
                buttonRestartConfirm.interactable = true;
                textButtonRestartConfirm.color = Helper.ChangeAlpha(textButtonRestartConfirm.color, 1f);
                imageButtonRestartConfirm.color = Helper.ChangeAlpha(imageButtonRestartConfirm.color, 1f);
            }
        }

        public void Play()
        {
            SoundChime();
            // The target scene name is stored before the loading screen scene is requested.
            Singleton<LevelLoader>.Instance.SetLevelToLoad("Scene");
            Singleton<LevelLoader>.Instance.LoadLevelDirectly("LoadingScreen", 0.15f);
        }

        public void Restart()
        {
            SoundChime();
            restartConfirmPanel.SetActive(false);
            // Reputation is reset to 1 and saved. Days are then reset to 0 and time to 720, and
            // those are saved separately.
            playerStats.SetPlayerReputation(1);
            playerStats.Save();
            Singleton<DayAndTimeManager>.Instance.SetDaysElapsed(0);
            Singleton<DayAndTimeManager>.Instance.SetCurrentTime(720f);
            Singleton<DayAndTimeManager>.Instance.Save();
            restartedPanel.SetActive(true);
            // The restart button is disabled and dimmed to alpha 0.25, the reverse of CheckDays,
            // until a later CheckDays finds days elapsed again.
            buttonRestartConfirm.interactable = false;
            textButtonRestartConfirm.color = Helper.ChangeAlpha(textButtonRestartConfirm.color, 0.25f);
            imageButtonRestartConfirm.color = Helper.ChangeAlpha(imageButtonRestartConfirm.color, 0.25f);
        }

        private void ShowMainMenu()
        {
            buttonQuit.SetActive(true);
            menuPanel.SetActive(true);
        }

        private void HideMainMenu()
        {
            buttonQuit.SetActive(false);
            menuPanel.SetActive(false);
        }

        public void ShowOptionsPanel()
        {
            SoundChime();
            HideMainMenu();
            optionsPanel.DisplayVolume();
            optionsPanel.gameObject.SetActive(true);
        }

        public void HideOptionsPanel()
        {
            SoundChime();
            ShowMainMenu();
            optionsPanel.gameObject.SetActive(false);
            // Options are saved after the panel is hidden, each time it is closed.
            optionsPanel.SaveOptions();
        }

        public void ShowRestartPanel()
        {
            SoundChime();
            HideMainMenu();
            restartConfirmPanel.SetActive(true);
        }

        public void HideRestartPanel()
        {
            SoundChime();
            ShowMainMenu();
            restartConfirmPanel.SetActive(false);
        }

        public void HideRestartedPanel()
        {
            SoundChime();
            ShowMainMenu();
            restartedPanel.SetActive(false);
        }

        public void ShowQuitPanel()
        {
            SoundChime();
            HideMainMenu();
            quitPanel.SetActive(true);
        }

        public void HideQuitPanel()
        {
            SoundChime();
            ShowMainMenu();
            quitPanel.SetActive(false);
        }

        public void Exit()
        {
            Application.Quit();
        }
    }
}
