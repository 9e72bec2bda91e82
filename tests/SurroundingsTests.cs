/*
 * Walks a world session through trigger volumes and checks what each one changes: footstep sounds,
 * roof visibility, rigidbody constraints, interiors appearing and vanishing, water footsteps,
 * death, and the defense-mission marker. Each test builds a Play, steers it with Enter, Exit,
 * Call, Wait and Drag, then reads state back through Play.Get, GameObject.Find, MasterAudio.Played
 * and the Screen text.
 */
using System.Linq;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class SurroundingsTests
    {
        /// <summary>
        /// Reads the newest entry of MasterAudio.Played, so each footstep assertion sees only the
        /// sound of the step just taken; Last throws if nothing has played yet.
        /// </summary>
        static string LastSound { get { return MasterAudio.Played.Last(); } }

        [Fact]
        public void FootstepsRoofsTriggersAndTheDeathTrigger()
        {
            Play play = new Play().ToWorld();
            Player player = Play.Get<PlayerManager>().GetPlayer();
            player.PlayFootstep();
            Assert.Equal("concrete_footsteps_2", LastSound);
            // Leaving BaseManager turns the step to dirt and entering it again restores concrete,
            // so the surface follows the trigger the player is in.
            play.Game.Exit("BaseManager");
            player.PlayFootstep();
            Assert.Equal("footstepDirt", LastSound);
            play.Game.Enter("BaseManager");
            player.PlayFootstep();
            Assert.Equal("concrete_footsteps_2", LastSound);

            play.Game.Enter("Roof");
            Assert.False(GameObject.Find("Roof").GetComponent<Renderer>().enabled);
            play.Game.Exit("Roof");
            Assert.True(GameObject.Find("Roof").GetComponent<Renderer>().enabled);

            play.Game.Enter("VerticalTrigger");
            // Inside VerticalTrigger the rigidbody also freezes Y position; leaving it goes back
            // to freezing rotation only.
            Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY, Host.Game.Player.GetComponent<Rigidbody>().constraints);
            play.Game.Exit("VerticalTrigger");
            Assert.Equal(RigidbodyConstraints.FreezeRotation, Host.Game.Player.GetComponent<Rigidbody>().constraints);

            // Changing level takes SetLevelToLoad, then LevelManager.LoadLevel, then a one-second
            // wait before the new level's triggers can be entered.
            Play.Get<PlayerStats>().SetLevelToLoad("City");
            play.Game.Call("LevelManager.LoadLevel");
            play.Game.Wait(1);
            play.Game.Enter("TriggerGameObjectsOn");
            Assert.True(GameObject.Find("HouseInterior") != null);
            Play.Get<PlayerManager>().GetPlayer().PlayFootstep();
            Assert.Equal("wood_footsteps_1", LastSound);
            play.Game.Enter("TriggerGameObjectsOff");
            Assert.Null(GameObject.Find("HouseInterior"));

            Play.Get<PlayerStats>().SetLevelToLoad("Coast");
            play.Game.Call("LevelManager.LoadLevel");
            play.Game.Wait(1);
            play.Game.Enter("OceanManager");
            Play.Get<PlayerManager>().GetPlayer().PlayFootstep();
            Assert.Equal("water_footstep", LastSound);
            play.Game.Enter("DeathTrigger");
            Assert.False(Play.Get<PlayerManager>().GetPlayer().GetIsAlive());
            // The 3.5-second wait lets the death sequence run until the Continue? prompt is on
            // screen.
            play.Game.Wait(3.5f);
            Assert.Contains("Continue?", play.Screen);
        }

        [Fact]
        public void TheMarkerPointsAtTheDefendedHouseUntilTheViewTurnsToIt()
        {
            Play play = MissionTests.Accept(MissionType.Defense);
            Assert.Contains("marker: at -320, -140, angle 119", play.Screen);
            // Both drags start on the right side and turn the view by 100 and then 12 pixels;
            // after half a second the marker is no longer drawn.
            play.Game.Drag(1000, 300, 100, 0);
            play.Game.Drag(1000, 300, 12, 0);
            play.Game.Wait(0.5f);
            Assert.DoesNotContain("marker:", play.Screen);
        }
    }
}
