/*
 * Scene singleton that owns the input-control objects and the panel and menu managers. Init, run
 * once, enables input, hides the startup panels through PanelManager.Init and hides the menu. The
 * remaining methods forward to MenuManager or toggle every input control, which PanelManager uses
 * to block input while panels are up.
 */
using UnityEngine;

namespace ValvoVia {
	public class UIManager : Singleton<UIManager> {
		// scene objects
		public GameObject[] inputControls = null;
		public PanelManager panelManager = null;
		public MenuManager menuManager = null;

		// state
		private bool isInitialized = false;

		////////
		// ROUTINES

		public void Init() {
			// only do work once
			if (isInitialized == false) {
				EnableInputControls(true);

				// panels
				panelManager.Init();

				// menus
				menuManager.Hide();

				isInitialized = true;
			}
		}

		///////
		// SOUNDS

		public void SoundChime() {
			// Plays the named clip through AudioManager before scene changes and aborts.
			AudioManager.PlaySound("GlassHitScroll6");
		}

		/////////
		// Display

		public PanelManager GetPanelManager() {
			return panelManager;
		}

		// Menus

		public void ShowMenu(Item item) {
			menuManager.Show(item);
		}

		public void HideMenu() {
			// HideMenu is the only menu method that checks for a missing menuManager.
			if (menuManager != null) {
				menuManager.Hide();
			}
		}

		public void ShowMenuExamineButton() {
			menuManager.ShowExamineButton();
		}

		public void ShowMenuUseButton() {
			menuManager.ShowUseButton();
		}

		public void ShowMenuReceiveButton() {
			menuManager.ShowReceiveButton();
		}

		public void ShowFillButton() {
			menuManager.ShowFillButton();
		}

		public void ShowMenuRepairButton() {
			menuManager.ShowRepairButton();
		}

		public void HideMenuExamineButton() {
			menuManager.HideExamineButton();
		}

		public void HideMenuUseButton() {
			menuManager.HideUseButton();
		}

		public void HideMenuReceiveButton() {
			menuManager.HideReceiveButton();
		}

		public void HideFillButton() {
			menuManager.HideFillButton();
		}

		public void HideMenuRepairButton() {
			menuManager.HideRepairButton();
		}

		public void EnableInputControls(bool status) {
			// Every entry is toggled; an empty array does nothing, and a null array throws.
			for (int i = 0; i < inputControls.Length; i++) {
				inputControls[i].SetActive(status);
			}
		}
	}
}
