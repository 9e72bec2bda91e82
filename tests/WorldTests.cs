/*
 * Checks the world session as a whole: the saved level and HUD on entry, revival after a save at
 * zero hit points, the day clock and its save, thirst and dehydration, travel between levels, the
 * pause panels, and touch-look dragging. Each test starts with new Play().ToWorld() and asserts
 * against components from Play.Get and the rendered Screen text. Several quit to the main menu and
 * enter the world again to show that values were saved.
 */
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Reached through UIManager and its panel manager on every use, so it reflects the HUD
        /// currently loaded.
        /// </summary>
        static HUDPanel Hud { get { return Play.Get<UIManager>().GetPanelManager().GetHUDPanel(); } }

        [Fact]
        public void WorldOpensTheSavedLevelWithTheHud()
        {
            Play play = new Play().ToWorld();
            Assert.Equal("Badlands", Play.Get<LevelManager>().GetCurrentLevelName());
            Assert.Equal(GameObject.Find("PlayerSpawnBadlands").transform.position, Host.Game.Player.transform.parent.position);
            Assert.Contains("textCashAmt: $150", play.Screen);
            Assert.Contains("textWaterAmt: 23", play.Screen);
            Assert.Contains("textWeaponName: Machete", play.Screen);
            // The life bar is expected at half, compared to two decimal places.
            Assert.Equal(0.5f, Hud.lifeBar.value, 2);
            play.NoErrors();
        }

        [Fact]
        public void APlayerSavedDeadRevivesNextDayAtNoon()
        {
            Play play = new Play().ToWorld();
            // Hit points go to 0 and are saved before quitting and re-entering, so the revival
            // checked below comes from the saved data.
            Play.Get<PlayerStats>().SetCurrentHitpoints(0);
            Play.Get<PlayerManager>().SaveAll();
            play.Game.Call("PanelManager.QuitToMenu");
            play.Game.Wait(1);
            play.ToWorld();
            // The revived player has 75 hit points, one day has passed, and the clock reads Noon
            // with waves paused.
            Assert.Equal(75, Play.Get<PlayerStats>().playerKillable.CurrentHitPoints);
            Assert.True(Play.Get<PlayerManager>().GetPlayer().GetIsAlive());
            Assert.Equal(1, Play.Get<DayAndTimeManager>().GetDaysElapsed());
            Assert.Contains("textTime: Noon", play.Screen);
            Assert.Contains("textDays: 1", play.Screen);
            Assert.True(LevelSettings.WavesArePaused);
        }

        [Fact]
        public void TheClockRollsOverAtMidnightAndIsSaved()
        {
            Play play = new Play().ToWorld();
            DayAndTimeManager clock = Play.Get<DayAndTimeManager>();
            float start = clock.GetCurrentTime();
            play.Game.Wait(2);
            // Two seconds of play advance the clock by 4, two units per second, compared after
            // rounding to zero decimals.
            Assert.Equal(start + 4, clock.GetCurrentTime(), 0);
            Assert.True(LevelSettings.WavesArePaused);
            // From 1110 the waves are no longer paused and crickets play.
            clock.SetCurrentTime(1110f);
            play.Game.Wait(1);
            Assert.False(LevelSettings.WavesArePaused);
            Assert.Contains("crickets", MasterAudio.Played);
            // From 1436, two seconds at two units per second reach 1440, where the clock shows
            // Midnight; one second later the day count is 1.
            clock.SetCurrentTime(1436f);
            play.Game.Wait(2);
            Assert.Contains("textTime: Midnight", play.Screen);
            play.Game.Wait(1);
            Assert.Equal(1, clock.GetDaysElapsed());
            Assert.True(clock.IsNightTime());
            play.Game.Call("PanelManager.QuitToMenu");
            play.Game.Wait(1);
            // A fresh DayAndTimeManager after quitting still reports one day, so the rollover was
            // saved.
            Assert.Equal(1, Play.Get<DayAndTimeManager>().GetDaysElapsed());
        }

        [Fact]
        public void ThirstLowersWaterAndDehydrationSlowsThePlayer()
        {
            Play play = new Play().ToWorld();
            // Forty-six seconds of play lower water from 23 to 22.
            play.Game.Wait(46);
            Assert.Equal(22, Play.Get<PlayerManager>().GetBackpack().GetWater());
            Assert.Contains("textWaterAmt: 22", play.Screen);
            // Taking the remaining 22 leaves no water, which shows the dehydration message and
            // drops move speed to 3.
            Play.Get<PlayerManager>().GetBackpack().DecrementWater(22);
            Assert.Contains("You are dehydrated", play.Screen);
            Assert.Equal(3f, Play.Get<characterMove>().moveSpeed);
            Play.Get<PlayerStats>().playerKillable.CurrentHitPoints = 50;
            Play.Get<PlayerManager>().GetBackpack().IncrementFood(5);
            int food = Play.Get<PlayerManager>().GetBackpack().GetFood();
            // Over 3.2 seconds hit points rise from 50 to 52 while food falls by 2.
            play.Game.Wait(3.2f);
            Assert.Equal(52, Play.Get<PlayerStats>().playerKillable.CurrentHitPoints);
            Assert.Equal(food - 2, Play.Get<PlayerManager>().GetBackpack().GetFood());
            // Setting the water checks the new level.
            play.Game.Call("Backpack.SetWater", "30");
            // Water at 30 restores speed 5; setting it back to 0 drops it to 3 again.
            Assert.Equal(5f, Play.Get<characterMove>().moveSpeed);
            play.Game.Call("Backpack.SetWater", "0");
            Assert.Equal(3f, Play.Get<characterMove>().moveSpeed);
        }

        [Fact]
        public void AnExitLeadsToTheCityWithItsBuildingsAndBack()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("Exit");
            play.Game.Call("Exit.Examine");
            Assert.Contains("Travel to City?", play.Screen);
            play.Game.Call("LevelManager.LoadLevel");
            play.Game.Wait(1);
            Assert.Equal("City", Play.Get<LevelManager>().GetCurrentLevelName());
            CityManager city = Play.Get<CityManager>();
            // Each lot whose fullLot is active accounts for exactly one House in the scene.
            Assert.Equal(System.Linq.Enumerable.Count(city.lots, l => l.fullLot.activeSelf), Object.FindObjectsOfType<House>().Length);
            // Lot 1's world position equals its local position turned by the city's rotation.
            Assert.Equal(city.transform.rotation * city.lots[1].transform.localPosition, city.lots[1].transform.position);
            Assert.Equal(Play.Get<CityManager>().startingPoint.position, Host.Game.Player.transform.parent.position);
            // Calling LoadLevel again from the City returns to Badlands.
            play.Game.Call("LevelManager.LoadLevel");
            play.Game.Wait(1);
            Assert.Equal("Badlands", Play.Get<LevelManager>().GetCurrentLevelName());

            Play.Get<PlayerStats>().SetLevelToLoad("Underground");
            play.Game.Call("LevelManager.LoadLevel");
            play.Game.Wait(1);
            Vector3 entrance = GameObject.Find("Entrance").transform.position;
            // In Underground the player stands over the Entrance's x and z at a fixed height of
            // 2.1.
            Assert.Equal(new Vector3(entrance.x, 2.1f, entrance.z), Host.Game.Player.transform.parent.position);
            play.NoErrors();
        }

        [Fact]
        public void PanelsPauseAndQuitToMenuSaves()
        {
            Play play = new Play().ToWorld();
            play.Game.Call("PanelManager.ShowCharacterPanel", "0");
            Assert.Contains("Machete", play.Screen);
            play.Game.Call("PanelManager.HideCharacterPanel", "1");
            play.Game.Call("PanelManager.ShowHintsPanel");
            Assert.Contains("Touch the left side to move", play.Screen);
            play.Game.Call("PanelManager.HideHintsPanel");
            play.Game.Call("PanelManager.OnOptionsButtonClick");
            play.Game.Call("PanelManager.ShowOptionsPanel", "0");
            // Showing the options panel sets timeScale to 0; hiding it leaves touch look enabled.
            Assert.Equal(0f, Time.timeScale);
            play.Game.Call("PanelManager.HideOptionsPanel", "1");
            Assert.True(Play.Get<TouchLook>().isTouchLookEnabled);
            // Cash set to 321 reappears after quitting and re-entering, so QuitToMenu saves it.
            Play.Get<PlayerManager>().GetWallet().SetCash(321);
            play.Game.Call("PanelManager.ShowQuitToMenuPanel");
            play.Game.Call("PanelManager.QuitToMenu");
            play.Game.Wait(1);
            Assert.Equal("MainMenu", play.Game.SceneName);
            play.ToWorld();
            Assert.Contains("textCashAmt: $321", play.Screen);
        }

        [Fact]
        public void ADragOnTheRightHalfTurnsTheView()
        {
            Play play = new Play().ToWorld();
            Assert.Contains("camera: yaw 0,", play.Screen);
            // A drag starting at x 200 leaves yaw at 0, while one starting at x 1000 turns it.
            play.Game.Drag(200, 300, 100, 0);
            Assert.Contains("camera: yaw 0,", play.Screen);
            play.Game.Drag(1000, 300, 100, 0);
            play.Game.Wait(1);
            Assert.DoesNotContain("camera: yaw 0,", play.Screen);
            play.Game.Drag(1000, 300, -100, 0);
            play.Game.Wait(1);
            // The reverse drag brings yaw back to 0; with options open, another right-side drag
            // leaves it there.
            play.Game.Call("PanelManager.OnOptionsButtonClick");
            play.Game.Drag(1000, 300, 100, 0);
            Assert.Contains("camera: yaw 0,", play.Screen);
        }
    }
}
