/*
 * Drives the main menu and checks each effect on game state: the restart and quit panels, moving
 * into the world, the reputation charge and level reset on relaunch, saved option volumes, exit
 * and ad suppression. Each test builds a fresh Play and calls menu methods by "Object.Method" name
 * through play.Game.Call. Results are read from components fetched with Play.Get<T>() or from the
 * text of play.Screen. play.Restart() stands for relaunching the game, so any value checked after
 * it must have been saved.
 */
using SIS;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void RestartPanelsAndPlayReachTheWorld()
        {
            Play play = new Play();
            // On a fresh game the restart confirm button is not interactable; the second test
            // shows it becomes interactable once saved progress exists.
            Assert.False(Play.Get<MainMenuManager>().buttonRestartConfirm.interactable);
            play.Game.Call("MainMenuManager.ShowRestartPanel");
            play.Game.Call("MainMenuManager.Restart");
            Assert.Contains("Game restarted", play.Screen);
            // After Restart, reputation is expected back at 1 and the current time at 720.
            Assert.Equal(1, Play.Get<PlayerStats>().GetPlayerReputation());
            Assert.Equal(720f, Play.Get<DayAndTimeManager>().GetCurrentTime());
            play.Game.Call("MainMenuManager.HideRestartedPanel");
            play.Game.Call("MainMenuManager.ShowQuitPanel");
            Assert.Contains("Exit the game?", play.Screen);
            play.Game.Call("MainMenuManager.HideQuitPanel");
            play.Game.Call("MainMenuManager.Play");
            // Play changes scene, so one second of game time passes before the scene and level are
            // checked.
            play.Game.Wait(1);
            Assert.Equal("Scene", play.Game.SceneName);
            Assert.Equal("Badlands", Play.Get<LevelManager>().GetCurrentLevelName());
            play.NoErrors();
        }

        [Fact]
        public void LeavingAMissionCostsReputationAndLevelsResetToBadlands()
        {
            Play play = new Play();
            PlayerStats stats = Play.Get<PlayerStats>();
            // Saving reputation 5, last visited level "Mission" and two elapsed days, then
            // relaunching, stands for leaving mid-mission. The expected result is one point lost
            // (5 → 4) and the last level reset to Badlands.
            stats.SetPlayerReputation(5);
            stats.SetLevelLastVisited("Mission");
            stats.Save();
            Play.Get<DayAndTimeManager>().SetDaysElapsed(2);
            Play.Get<DayAndTimeManager>().Save();
            play.Restart();
            stats = Play.Get<PlayerStats>();
            Assert.Equal(4, stats.GetPlayerReputation());
            Assert.Equal("Badlands", stats.GetLevelLastVisited());
            Assert.True(Play.Get<MainMenuManager>().buttonRestartConfirm.interactable);
            // A second relaunch must not charge again, because the last level is now Badlands, so
            // reputation stays 4.
            play.Restart();
            Assert.Equal(4, Play.Get<PlayerStats>().GetPlayerReputation());
        }

        [Fact]
        public void OptionsVolumesAreSavedOnCloseAndRestored()
        {
            Play play = new Play();
            play.Game.Call("MainMenuManager.ShowOptionsPanel");
            play.Game.Call("OptionsPanel.SetVolumeSFX", "0.3");
            play.Game.Call("OptionsPanel.SetVolumeMusic", "0.4");
            // The SFX value is expected to show in MasterAudio.MasterVolumeLevel at once, before
            // the panel closes.
            Assert.Equal(0.3f, MasterAudio.MasterVolumeLevel);
            // Per the test name, closing the panel is the step that saves. After the relaunch both
            // sliders show the stored values to two decimals.
            play.Game.Call("MainMenuManager.HideOptionsPanel");
            play.Restart();
            play.Game.Call("MainMenuManager.ShowOptionsPanel");
            Assert.Contains("SliderSFX: 0.30", play.Screen);
            Assert.Contains("SliderMusic: 0.40", play.Screen);
        }

        [Fact]
        public void ExitQuits()
        {
            Play play = new Play();
            play.Game.Call("MainMenuManager.Exit");
            Assert.True(play.Game.Quit);
        }

        [Fact]
        public void AdsShowUnlessNoAdsIsPurchased()
        {
            Play play = new Play();
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
            // Debug output is captured into lines so ad calls can be checked by their log text.
            // The finally block restores Console.WriteLine so later tests still print.
            Debug.Output = lines.Add;
            try
            {
                Play.Get<AdManager>().ShowVideoAd();
                Play.Get<AdManager>().ShowInterstitialAd();
                Assert.Contains("Ad: video (default)", lines);
                Assert.Contains("Ad: interstitial (default)", lines);
                Assert.False(DBManager.isPurchased("no_ads"));

                // The no_ads purchase is checked only after a relaunch. lines is cleared so that
                // only the calls made after the restart are inspected.
                DBManager.SetToPurchased("no_ads");
                play.Restart();
                lines.Clear();
                Play.Get<AdManager>().ShowVideoAd();
                Play.Get<AdManager>().ShowInterstitialAd();
                Assert.DoesNotContain(lines, l => l.StartsWith("Ad: "));
            }
            finally { Debug.Output = System.Console.WriteLine; }
        }
    }
}
