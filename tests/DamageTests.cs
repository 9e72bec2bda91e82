/*
 * Deals hits through the test harness to the player, to armour, to a zombie and to a tree, then
 * checks the hit points, HUD, sounds, enemy counts and spawned objects that result. Each test
 * builds its own Play and enters the world first, except the armour test, which starts at the
 * stash set up by StoreTests.
 */
using System.Linq;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class DamageTests
    {
        [Fact]
        public void HitsLowerLifeAndDeathSavesAndOffersTheLevelSelector()
        {
            Play play = new Play().ToWorld();
            play.Game.Hit("PlayerKillableListener", 40);
            // Full life is 100, so a 40-point hit leaves 60.
            Assert.Equal(60, Play.Get<PlayerStats>().playerKillable.CurrentHitPoints);
            Assert.Equal(0.3f, Play.Get<UIManager>().GetPanelManager().GetHUDPanel().lifeBar.value, 2);
            play.Game.Hit("PlayerKillableListener", 500);
            Assert.False(Play.Get<PlayerManager>().GetPlayer().GetIsAlive());
            // The 3.5-second wait gives the death sequence time to bring up the Continue? screen
            // before the screen is read.
            play.Game.Wait(3.5f);
            Assert.Contains("Continue?", play.Screen);
            play.Restart().ToWorld();
            // After a death, a restart comes back with 75 hit points, not the full 100 of a first
            // entry into the world.
            Assert.Equal(75, Play.Get<PlayerStats>().playerKillable.CurrentHitPoints);
        }

        [Fact]
        public void WornArmourTakesItsPointsOffEachHit()
        {
            Play play = StoreTests.AtTheStash(200);
            StoreTests.BuyAndSelect(play, "Armor", "KEVLAR");
            play.Game.Call("StockpileManager.CloseStore");
            play.Game.Hit("PlayerKillableListener", 40);
            play.Game.Hit("PlayerKillableListener", 35);
            // With the armour worn, each hit lands 5 points lower: 40 becomes 35 and 35 becomes
            // 30, which leaves 100 - 35 - 30 = 35.
            Assert.Equal(100 - 35 - 30, Play.Get<PlayerStats>().playerKillable.CurrentHitPoints);
        }

        [Fact]
        public void AZombieComesAliveDiesAndIsCounted()
        {
            Play play = new Play().ToWorld();
            NPCKillableListener zombie = Play.Get<NPCKillableListener>();
            Assert.Equal("Enemy", zombie.tag);
            int count = EnemiesManager.Instance.GetEnemiesCount();
            play.Game.Hit("NPCKillableListener", 100);
            Assert.Contains("femaleDeath", MasterAudio.Played);
            Assert.Equal(1, EnemiesManager.Instance.GetKills());
            Assert.Equal(count - 1, EnemiesManager.Instance.GetEnemiesCount());
            // After the death no NPCKillableListener is left, so a fresh lookup gives null.
            Assert.Null(Play.Get<NPCKillableListener>());
            play.NoErrors();
        }

        [Fact]
        public void TreesFallAndDropTheirLog()
        {
            Play play = new Play().ToWorld();
            TreeKillableListener tree = Play.Get<TreeKillableListener>();
            Rigidbody body = tree.GetComponent<Rigidbody>();
            play.Game.Hit("TreeKillableListener", 400);
            Assert.Equal(RigidbodyConstraints.None, body.constraints);
            Assert.Contains("tree_falling", MasterAudio.Played);
            Transform log = tree.GetComponent<Killable>().deathPrefab;
            // The log is matched by the name of the death prefab, because the spawned copy is a
            // different object from the prefab reference.
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == log.name && t.gameObject.activeInHierarchy);
            play.NoErrors();
        }
    }
}
