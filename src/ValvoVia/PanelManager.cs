/*
 * Holds two components. OptionsPanel ties two UI sliders to AudioManager volume. PanelManager
 * switches the in-game panels on and off. Most Show methods hide the HUD, turn off input controls
 * through UIManager, set Time.timeScale (0 pauses) and activate the panel; the matching Hide
 * methods undo those steps. QuitToMenu saves player, world and quest state and then loads the
 * loading screen with MainMenu queued.
 */
using UnityEngine;

namespace ValvoVia {
	/// <summary>
	/// Slider values are read from AudioManager's static getters but written through the singleton
	/// instance; SaveOptions persists the levels the sliders set.
	/// </summary>
	public class OptionsPanel : MonoBehaviour {
		public UnityEngine.UI.Slider sfxSlider = null;
		public UnityEngine.UI.Slider musicSlider = null;

		/// <summary>
		/// Called by ShowOptionsPanel before the panel is activated, so the sliders already show
		/// the current levels.
		/// </summary>
		public void DisplayVolume() {
			sfxSlider.value = AudioManager.GetVolumeSFX();
			musicSlider.value = AudioManager.GetVolumeMusic();
		}

		public void SetVolumeSFX(float volumeLevel) {
			Singleton<AudioManager>.Instance.SetVolumeSFX(volumeLevel);
		}

		public void SetVolumeMusic(float volumeLevel) {
			Singleton<AudioManager>.Instance.SetVolumeMusic(volumeLevel);
		}

		public void SaveOptions() {
			Singleton<AudioManager>.Instance.Save();
		}
	}

	public class PanelManager : MonoBehaviour {
		public HUDPanel hudPanel = null;
		public LevelSelectorPanel levelSelectorPanel = null;
		public MissionPanel missionPanel = null;
		public CharacterPanel characterPanel = null;
		public OptionsPanel optionsPanel = null;
		public GameOverPanel gameOverPanel = null;
		public HintsPanel hintsPanel = null;
		public QuitToMenuPanel quitToMenuPanel = null;
		public TouchLook touchLook = null;

		private AudioSource exampleSoundAudioSource = null;

		private bool
			isInitialized = false;

		// ROUTINES

		// Use this for initialization

		public void Init() {
			// The guard turns repeat calls into no-ops. Each timed Hide call re-enables input,
			// shows the HUD and sets timeScale to 1, so after Init the game runs unpaused with the
			// HUD visible; HideOptionsPanel also saves the audio options during this pass.
			if (isInitialized == false) {
				HideLevelSelectorPanel(1f);
				HideMissionPanel(1f);
				HideCharacterPanel(1f);
				HideOptionsPanel(1f);
				HideGameOverPanel(1f);
				HideHintsPanel();
				HideQuitToMenuPanel();
				isInitialized = true;
			}
		}

		public HUDPanel GetHUDPanel() {
			return hudPanel;
		}

		public MissionPanel GetMissionPanel() {
			return missionPanel;
		}

		// Menus and popups

		public void EnableTouchlook(bool status) {
			// touchLook is optional; Unity's bool conversion treats a missing or destroyed
			// component as false.
			if (touchLook) {
				touchLook.enabled = status;
			}
		}

		public void ShowHUDPanel() {
			hudPanel.gameObject.SetActive(true);
		}

		public void HideHUDPanel() {
			hudPanel.gameObject.SetActive(false);
		}

		public void ShowHUDPanel(float newTimeScale) {
			Time.timeScale = newTimeScale;
			hudPanel.gameObject.SetActive(true);
		}

		public void HideHUDPanel(float newTimeScale) {
			Time.timeScale = newTimeScale;
			hudPanel.gameObject.SetActive(false);
		}

		public void ShowMissionPanel(float newTimeScale) {
			// The HUD, input and time scale are changed before the panel is activated;
			// HideMissionPanel restores the same three.
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			missionPanel.gameObject.SetActive(true);
		}

		/// <summary>
		/// With the default newTimeScale of 0, time-scaled updates freeze while the briefing is
		/// shown.
		/// </summary>
		public void ShowMissionPanel(string missionTitle, string missionDescription, float newTimeScale = 0f) {
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			missionPanel.SetMissionTitle(missionTitle);
			missionPanel.SetMissionDescription(missionDescription);
			missionPanel.gameObject.SetActive(true);
		}

		public void HideMissionPanel(float newTimeScale = 1f) {
			Singleton<UIManager>.Instance.EnableInputControls(true);
			ShowHUDPanel();
			Time.timeScale = newTimeScale;
			missionPanel.gameObject.SetActive(false);
		}

		public void ShowLevelSelectorPanel(float newTimeScale) {
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			// This overload always shows the No button; the string overload lets the caller choose
			// through noStatus.
			levelSelectorPanel.ShowNoButton(true);
			levelSelectorPanel.gameObject.SetActive(true);
		}

		public void HideLevelSelectorPanel(float newTimeScale = 1f) {
			Singleton<UIManager>.Instance.EnableInputControls(true);
			ShowHUDPanel();
			Time.timeScale = newTimeScale;
			levelSelectorPanel.gameObject.SetActive(false);
		}

		public void ShowLevelSelectorPanel(string levelName, string levelSelectorMessage, float newTimeScale = 0f, bool noStatus = true) {
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			levelSelectorPanel.SetText(levelSelectorMessage);
			levelSelectorPanel.ShowNoButton(noStatus);
			levelSelectorPanel.gameObject.SetActive(true);
		}

		public void HideCharacterPanel(float newTimeScale) {
			Singleton<UIManager>.Instance.EnableInputControls(true);
			ShowHUDPanel();
			Time.timeScale = newTimeScale;
			characterPanel.gameObject.SetActive(false);
		}

		public void ShowCharacterPanel(float newTimeScale) {
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			// Display runs before activation so the panel is filled in before it appears.
			characterPanel.Display();
			characterPanel.gameObject.SetActive(true);
		}

		public void ShowOptionsPanel(float newTimeScale) {
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			optionsPanel.DisplayVolume();
			optionsPanel.gameObject.SetActive(true);
		}

		public void HideOptionsPanel(float newTimeScale) {
			// Audio options are saved on every hide, including the hide made by Init.
			optionsPanel.SaveOptions();

			Singleton<UIManager>.Instance.EnableInputControls(true);
			if (touchLook) {
				// Turns touch look back on after OnOptionsButtonClick turned it off.
				touchLook.isTouchLookEnabled = true;
			}
			ShowHUDPanel();
			Time.timeScale = newTimeScale;
			optionsPanel.gameObject.SetActive(false);
		}

		public void ShowGameOverPanel(float newTimeScale) {
			HideHUDPanel();
			Singleton<UIManager>.Instance.EnableInputControls(false);
			Time.timeScale = newTimeScale;
			// Stats are filled in before the panel becomes visible.
			gameOverPanel.DisplayStats();
			gameOverPanel.gameObject.SetActive(true);
		}

		public void HideGameOverPanel(float newTimeScale = 1f) {
			Singleton<UIManager>.Instance.EnableInputControls(true);
			ShowHUDPanel();
			Time.timeScale = newTimeScale;
			gameOverPanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hints and quit panels leave time scale, HUD and input as they are.
		/// </summary>
		public void ShowHintsPanel() {
			hintsPanel.gameObject.SetActive(true);
		}

		public void HideHintsPanel() {
			hintsPanel.gameObject.SetActive(false);
		}

		public void ShowQuitToMenuPanel() {
			// The message is chosen by level before the panel is shown.
			quitToMenuPanel.SetText();
			quitToMenuPanel.gameObject.SetActive(true);
		}

		public void HideQuitToMenuPanel() {
			quitToMenuPanel.gameObject.SetActive(false);
		}

		public void QuitToMenu() {
			Singleton<UIManager>.Instance.SoundChime();

			AudioManager.Mute();

			// Time.timeScale is global and survives scene loads, so it is reset here to keep the
			// next scene from starting paused.
			Time.timeScale = 1f;

			// Base equipment is saved only when leaving Badlands.
			if (Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Badlands")) {
				Singleton<BaseManager>.Instance.SaveBaseEquipment();
			}

			// Arsenal, backpack and wallet are saved everywhere except Underground, City and
			// Coast, which matches the quit panel's warning that new loot from those levels will
			// be lost.
			if (!Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Underground")
				&& !Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("City")
				&& !Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Coast")) {
				Singleton<ArsenalManager>.Instance.Save();
				Singleton<PlayerManager>.Instance.SaveBackpack();
				Singleton<PlayerManager>.Instance.SaveWallet();
			}

			Singleton<PlayerManager>.Instance.SavePlayer();
			Singleton<PlayerManager>.Instance.SavePlayerStats();
			Singleton<PlayerManager>.Instance.SaveFlashlight();

			Debug.Log("Before: " + Singleton<DayAndTimeManager>.Instance.GetCurrentTime());
			// Truncates the clock to a multiple of 60 before saving: 125.5 gives hours 2 and
			// stores 120.
			int hours = (int)(Singleton<DayAndTimeManager>.Instance.GetCurrentTime()/60f);
			Singleton<DayAndTimeManager>.Instance.SetCurrentTime(hours * 60f);
			Debug.Log("After: " + Singleton<DayAndTimeManager>.Instance.GetCurrentTime());
			Singleton<DayAndTimeManager>.Instance.Save();

			Singleton<LoadoutManager>.Instance.Save();
			Singleton<CarriedEquipmentManager>.Instance.SaveEquippedWeapons();
			Singleton<QuestManager>.Instance.SaveAllQuests();

			// The target scene is queued first, then the intermediate LoadingScreen scene is
			// loaded with 0.15 as its second argument.
			Singleton<LevelLoader>.Instance.SetLevelToLoad("MainMenu");
			Singleton<LevelLoader>.Instance.LoadLevelDirectly("LoadingScreen", 0.15f);
		}

		/// <summary>
		/// Pauses the game, hides the HUD, blocks input and stops touch look; it does not activate
		/// the options panel itself.
		/// </summary>
		public void OnOptionsButtonClick() {
			HideHUDPanel(0f);
			Singleton<UIManager>.Instance.EnableInputControls(false);
			if (touchLook) {
				touchLook.isTouchLookEnabled = false;
			}
		}

		public void ReturnToMenu() {
			Time.timeScale = 1f;
			Singleton<UIManager>.Instance.SoundChime();
			// Time scale is reset before loading so the menu does not start frozen.
			Application.LoadLevel("LoadingMainMenu");
		}

		public void Debrief() {
			Singleton<UIManager>.Instance.SoundChime();
			Time.timeScale = 1f;
			Application.LoadLevel("LoadingMissionDebrief");
		}

		public void AbortMission() {
			Singleton<UIManager>.Instance.SoundChime();
			// Abort runs first, then input and HUD come back at normal speed.
			Singleton<ScenarioManager>.Instance.Abort();
			Singleton<UIManager>.Instance.EnableInputControls(true);
			ShowHUDPanel(1f);
			// don't say mission aborted when player already died
			if (!Singleton<ScenarioManager>.Instance.IsGameOver() && Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive()) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Mission Aborted", 3f);
				Singleton<ScenarioManager>.Instance.EndScenario(0f);
			}
		}
	}
}
