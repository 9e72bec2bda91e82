using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class SurroundingsTests
    {
        static string LastSound { get { return MasterAudio.Played.Last(); } }

        [Fact]
        public void FootstepsRoofsTriggersAndTheDeathTrigger()
        {
            Play play = new Play().ToWorld();
            Player player = Play.Get<PlayerManager>().GetPlayer();
            player.PlayFootstep();
            Assert.Equal("concrete_footsteps_2", LastSound);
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
            Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY, Host.Game.Player.GetComponent<Rigidbody>().constraints);
            play.Game.Exit("VerticalTrigger");
            Assert.Equal(RigidbodyConstraints.FreezeRotation, Host.Game.Player.GetComponent<Rigidbody>().constraints);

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
            Assert.Contains("toDie", Host.Game.Player.GetComponent<PlayMakerFSM>().events);
        }

        [Fact]
        public void OffScreenIndicatorFollowsAnOffScreenTarget()
        {
            Play play = new Play().ToWorld();
            GameObject target = new GameObject("Target");
            target.transform.position = Camera.main.transform.position - Camera.main.transform.forward * 10;
            Play.Get<OffScreenIndicator>().SetTarget(target);
            play.Game.Wait(0.2f);
            Image arrow = Play.Get<OffScreenIndicator>().imageOffScreenIndicator;
            Assert.True(arrow.gameObject.activeSelf);
            target.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10;
            play.Game.Wait(0.2f);
            Assert.False(arrow.gameObject.activeSelf);
        }
    }
}
