/*
 * Plays each mission type end to end and checks the on-screen outcome, the payout and the change
 * in reputation. Accept finds the radio mission whose zombieMissionType matches, builds it, saves
 * Mission as the level to load and accepts it, returning a Play already in the Mission level.
 * OnTerrain instead rewrites the first listed mission to the requested type, saves it and loads a
 * chosen terrain scene directly. KillAll deals 100 damage to every object that has an
 * NPCKillableListener; the tests count on that clearing the enemies present at that moment.
 */
using System.Linq;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        /// <summary>From the world, a radio mission of that type accepted and its level loaded.</summary>
        internal static Play Accept(MissionType type)
        {
            Play play = new Play().ToWorld();
            MissionManager missions = Play.Get<MissionManager>();
            // First throws if no listed mission has the requested type, so a missing type fails
            // during setup.
            missions.currentMission = missions.missionGameObjectList.Select(g => g.GetComponent<ZombieMission>()).First(m => m.zombieMissionType == type);
            missions.currentMission.CreateZombieMission();
            // The level to load is set and saved before AcceptMission, and the assertion below
            // confirms that Mission is the level that gets loaded.
            Play.Get<PlayerStats>().SetLevelToLoad("Mission");
            Play.Get<PlayerStats>().Save();
            play.Game.Call("MissionManager.AcceptMission");
            play.Game.Wait(1);
            Assert.Equal("Mission", Play.Get<LevelManager>().GetCurrentLevelName());
            return play;
        }

        internal static void KillAll(Play play)
        {
            // Only killables present at the call are hit. Enemies that spawn later, such as new
            // defense waves, need another call.
            foreach (NPCKillableListener zombie in Object.FindObjectsOfType<NPCKillableListener>())
                zombie.GetComponent<Killable>().TakeDamage(100);
        }

        static int Reputation { get { return Play.Get<PlayerStats>().GetPlayerReputation(); } }

        [Fact]
        public void TheRadioOffersAMissionAndAcceptingLoadsIt()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("Radio");
            play.Game.Call("MenuManager.Use");
            // After the first Use, 46 seconds pass before the second Use shows a mission offer.
            // While the offer is shown the game is paused, with timeScale at 0.
            play.Game.Wait(46);
            play.Game.Call("MenuManager.Use");
            Assert.Matches("missionTitle: \\w+ mission", play.Screen);
            Assert.Contains("Total Reward: $", play.Screen);
            Assert.Equal(0f, Time.timeScale);
            play.Game.Call("MissionManager.AcceptMission");
            play.Game.Wait(1);
            Assert.Equal("Mission", Play.Get<LevelManager>().GetCurrentLevelName());
            Assert.Contains("textMissionType: ", play.Screen);
        }

        [Fact]
        public void EliminationEndsWhenAllZombiesAreKilledAndPays()
        {
            Play play = Accept(MissionType.Elimination);
            Assert.Contains("textMissionType: Kill All Zombies", play.Screen);
            // Before any fighting, the first mountain blocker is active and exactly three enemies
            // are present.
            Assert.True(Play.Get<EliminationScenario>().mountainBlockers[0].activeSelf);
            Assert.Equal(3, EnemiesManager.Instance.GetEnemiesCount());
            play.Game.Wait(1);
            Assert.Matches("textTimer: \\d+:\\d\\d", play.Screen);
            // Cash and reputation are captured before the kills, so the payout can be checked as a
            // difference from these values.
            int cash = Play.Get<PlayerManager>().GetWallet().GetCash(), rep = Reputation;
            Mission mission = Play.Get<MissionManager>().GetCurrentMission();
            KillAll(play);
            Assert.Contains("All enemies eliminated", play.Screen);
            // Success appears within four seconds of the last kill, and the reward and reputation
            // gain have been applied by then.
            play.Game.Wait(4);
            Assert.Contains("Mission Success!", play.Screen);
            Assert.Equal(cash + mission.thisReward, Play.Get<PlayerManager>().GetWallet().GetCash());
            Assert.Equal(rep + mission.thisReputationGain, Reputation);
            play.Game.Call("PanelManager.ReturnToMenu");
            play.Game.Wait(1);
            // Reputation is checked again after ReturnToMenu so it is not counted twice. Cash is
            // checked after re-entering the world to show that it was saved.
            Assert.Equal(rep + mission.thisReputationGain, Reputation);
            play.ToWorld();
            Assert.Equal(cash + mission.thisReward, Play.Get<PlayerManager>().GetWallet().GetCash());
            play.NoErrors();
        }

        [Fact]
        public void DefenseWavesClearToSuccess()
        {
            Play play = Accept(MissionType.Defense);
            Assert.Contains("textMissionType: Defend the House", play.Screen);
            for (int wave = 1; wave <= 3; wave++)
            {
                // Each wave arrives after a delay. The loop polls in half-second steps, up to 20
                // seconds, until enemies exist, then checks the wave label and kills them.
                for (int i = 0; i < 40 && EnemiesManager.Instance.GetEnemiesCount() == 0; i++) play.Game.Wait(0.5f);
                Assert.Contains("Wave " + wave, play.Screen);
                KillAll(play);
            }
            play.Game.Wait(4);
            Assert.Contains("Mission Success!", play.Screen);
            Assert.Contains("You protected the house", play.Screen);
        }

        [Fact]
        public void AssassinationOrdersExfilAndTheExtractionPointEndsIt()
        {
            Play play = Accept(MissionType.Assassination);
            Assert.Contains("textMissionType: Kill Zombie Boss", play.Screen);
            Assert.True(Play.Get<AssassinationScenario>().mountainBlockers[0].activeSelf);
            // Killing the boss shows Target eliminated. Three seconds later the extraction point
            // is entered, and success follows within two seconds.
            play.Game.Hit("AssassinationObjective", 100);
            Assert.Contains("Target eliminated", play.Screen);
            play.Game.Wait(3);
            play.Game.Enter("ExtractionPoint");
            play.Game.Wait(2);
            Assert.Contains("Mission Success!", play.Screen);
        }

        [Fact]
        public void HostageRescueEndsWhenTheSurvivorReachesTheExtraction()
        {
            Play play = Accept(MissionType.HostageRescue);
            Assert.Contains("Take the survivor to the safe house", play.Screen);
            // Entering the trigger brings the encounter in: after three seconds two NPC killables
            // exist. One zombie is killed and the survivor must still be alive.
            play.Game.Enter("MissionTrigger");
            play.Game.Wait(3);
            Assert.Equal(2, Object.FindObjectsOfType<NPCKillableListener>().Length);
            play.Game.Hit("MissionZombie", 100);
            play.Game.Wait(4);
            Assert.DoesNotContain("Survivor has died", play.Screen);
            // VIPIdentified is called directly to mark the hostage as found.
            play.Game.Call("VIP.VIPIdentified");
            Assert.Contains("Hostage found", play.Screen);
            play.Game.Wait(4);
            play.Game.Enter("ExtractionPoint");
            play.Game.Wait(1);
            // The player alone at the extraction point does not end the mission; success appears
            // only after the Survivor enters it.
            Assert.DoesNotContain("Mission Success!", play.Screen);
            play.Game.Enter("ExtractionPoint", "Survivor");
            play.Game.Wait(1);
            Assert.Contains("Mission Success!", play.Screen);
        }

        [Fact]
        public void TheSurvivorsDeathFailsHostageRescue()
        {
            Play play = Accept(MissionType.HostageRescue);
            play.Game.Hit("Survivor", 100);
            Assert.Contains("Survivor has died", play.Screen);
            play.Game.Wait(6);
            Assert.Contains("Mission Failed", play.Screen);
        }

        [Fact]
        public void RunningOutOfTimeFailsAndCostsReputation()
        {
            Play play = Accept(MissionType.Elimination);
            int rep = Reputation;
            // The private timer field is set to 2 seconds by reflection so that the timeout
            // happens within the test. Renaming that field breaks this line at run time.
            typeof(MissionTimer).GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Play.Get<MissionTimer>(), 2f);
            play.Game.Wait(2.5f);
            Assert.Contains("Mission Time Exceeded", play.Screen);
            play.Game.Wait(3);
            Assert.Contains("Mission Failed", play.Screen);
            // Failure costs one reputation point, floored at 0: reputation 1 drops to 0, and 0
            // stays 0.
            Assert.Equal(System.Math.Max(0, rep - 1), Reputation);
            // The timer can count down again once it has run out.
            play.Game.Call("MissionTimer.StartTimer", "5");
            // StartTimer takes the seconds as a string. Right after starting with 5, the remaining
            // time must lie between 4 and 5.
            Assert.InRange(Play.Get<MissionTimer>().GetTimeRemaining(), 4f, 5f);
        }

        [Fact]
        public void DyingInAMissionShowsTheGameOverPanel()
        {
            Play play = Accept(MissionType.Elimination);
            // 500 damage to the player's killable is lethal. The failure panel appears within
            // three seconds, and Debrief then shows the failure label.
            play.Game.Hit("PlayerKillableListener", 500);
            play.Game.Wait(3);
            Assert.Contains("Mission Failed", play.Screen);
            Assert.Contains("The zombies took you down.", play.Screen);
            play.Game.Call("PanelManager.Debrief");
            play.Game.Wait(0.5f);
            Assert.Contains("LabelFailure: MISSION FAILED", play.Screen);
            play.NoErrors();
        }

        [Fact]
        public void AbortEndsTheMission()
        {
            Play play = Accept(MissionType.Defense);
            // Unfought, the waves come on their timer and stop after the last.
            play.Game.Wait(75);
            Assert.Contains("Wave 3", play.Screen);
            Assert.DoesNotContain("Wave 4", play.Screen);
            // Aborting shows Mission Aborted at once and Mission Failed three seconds later, and
            // it saves FAILURE as the last result.
            play.Game.Call("PanelManager.AbortMission");
            Assert.Contains("Mission Aborted", play.Screen);
            play.Game.Wait(3);
            Assert.Contains("Mission Failed", play.Screen);
            Assert.Equal("FAILURE", (string)SIS.DBManager.GetPlayerData("LastResult"));
        }
    
        /// <summary>A mission of that type saved as current and its terrain scene loaded, as the briefing does.</summary>
        static Play OnTerrain(MissionType type, string scene)
        {
            Play play = new Play().ToWorld();
            // The first listed mission is rewritten and saved, so the terrain scene loaded next
            // reads this type.
            ZombieMission mission = Play.Get<MissionManager>().missionGameObjectList[0].GetComponent<ZombieMission>();
            mission.zombieMissionType = type;
            mission.CreateZombieMission();
            mission.Save();
            Play.Get<PlayerStats>().SetLevelToLoad("Mission");
            Play.Get<PlayerStats>().Save();
            play.Game.Load(scene);
            play.Game.Wait(1);
            Assert.Equal("Mission", Play.Get<LevelManager>().GetCurrentLevelName());
            return play;
        }

        [Fact]
        public void EspionageNeedsTheKeyThenTheDownloadThenExtraction()
        {
            Play play = OnTerrain(MissionType.Espionage, "SceneVillage");
            // The lock refuses without the key. After taking the key, leaving and re-entering the
            // lock starts the download; 45 seconds later an ExtractionPoint exists.
            play.Game.Enter("LockObjective");
            Assert.Contains("Need encryption key", play.Screen);
            play.Game.Exit("LockObjective");
            play.Game.Enter("KeyObjective");
            Assert.Contains("Encryption key obtained", play.Screen);
            play.Game.Enter("LockObjective");
            Assert.Contains("Downloading data", play.Screen);
            play.Game.Wait(45);
            Assert.NotNull(Play.Get<ExtractionPoint>());
            play.Game.Enter("ExtractionPoint");
            play.Game.Wait(2);
            Assert.Contains("Mission Success!", play.Screen);
        }

        [Fact]
        public void SabotageEndsWhenTheTargetIsBlownUp()
        {
            Play play = OnTerrain(MissionType.Sabotage, "SceneIsland");
            // One grenade is added so the grenade button has something to throw. 3.5 seconds later
            // the target is destroyed and the explosionLarge sound has played.
            ArsenalManager.Instance.IncrementQuantityOfAmmoProdId("Grenade", 1);
            play.Game.Call("ButtonGrenade.Click");
            play.Game.Wait(3.5f);
            Assert.True(Play.Get<DestroyObjective>().IsDestroyed());
            Assert.Contains("explosionLarge", MasterAudio.Played);
            play.Game.Wait(1);
            play.Game.Enter("ExtractionPoint");
            play.Game.Wait(2);
            Assert.Contains("Mission Success!", play.Screen);
        }
    }
}
