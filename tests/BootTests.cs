/*
 * Boots a fresh game and checks that it reaches the main menu with first-run data written
 * (PlayedOnce and the BootStrap checkpoint), then checks that a restart keeps a checkpoint changed
 * in between instead of writing first-run data again.
 */
using SIS;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstStartWritesFirstRunDataAndReachesMainMenu()
        {
            Play play = new Play();
            Assert.Equal("MainMenu", play.Game.SceneName);
            Assert.True(DBManager.GetPlayerData("PlayedOnce").AsBool);
            Assert.Equal("BootStrap", (string)DBManager.GetPlayerData("LastCheckpoint"));
            play.NoErrors();

            DBManager.SetPlayerData("LastCheckpoint", new SimpleJSON.JSONData("MissionSuccess"));
            Play second = play.Restart();
            Assert.Equal("MainMenu", second.Game.SceneName);
            Assert.Equal("MissionSuccess", (string)DBManager.GetPlayerData("LastCheckpoint"));
        }
    }
}
