/*
 * Runs the mission flow through the board, briefing, mission terrain, debrief, store and loadout
 * scenes. Each scene is loaded by name with play.Game.Load, and the tests act by calling methods
 * on scene objects. Briefed() is the shared setup: it picks Mission1 on the board and lets the
 * briefing run three seconds until it switches to the terrain. It returns the Play already in the
 * Mission level. Several tests depend on state that is saved across scenes and restarts: debrief
 * history reaching the briefing, store purchases and the equipped loadout surviving
 * play.Restart(), and DBManager funds.
 */
using System.Linq;
using SIS;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class MissionGameTests
    {
        [Fact]
        public void TheBoardShowsMissionsAndHandsTheAcceptableOneToTheBriefing()
        {
            Play play = new Play();
            play.Game.Load("MissionBoard");
            play.Game.Wait(0.5f);
            Assert.Contains("missionValues: ", play.Screen);
            // Mission1 is read directly so the expected type and reward come from the same
            // component the screen renders.
            Mission newbie = GameObject.Find("Mission1").GetComponent<Mission>();
            play.Game.Call("Mission1.OnClick");
            Assert.True(Play.Get<MissionGUIManager>().acceptButton.gameObject.activeSelf);
            Assert.Contains(newbie.thisMissionType.ToString().ToUpper(), play.Screen);

            play.Game.Load("MissionBriefing");
            Assert.Contains("labelMissionType: " + newbie.thisMissionType, play.Screen);
            Assert.Contains("labelReward: $" + newbie.thisReward, play.Screen);
            // labelQuote only has to begin with a double quote, because its text varies.
            Assert.Matches("labelQuote: \"", play.Screen);
            // The briefing moves on without further input. Three seconds are enough for it to load
            // a terrain scene whose name starts with "Scene".
            play.Game.Wait(3);
            Assert.StartsWith("Scene", play.Game.SceneName);
            Assert.Equal("Mission", Play.Get<LevelManager>().GetCurrentLevelName());
            Assert.Contains("textMissionType: Kill All Zombies", play.Screen);
            play.NoErrors();
        }

        /// <summary>The board's newbie mission (Elimination at reputation 1) briefed and opened on its terrain.</summary>
        static Play Briefed()
        {
            Play play = new Play();
            play.Game.Load("MissionBoard");
            play.Game.Call("Mission1.OnClick");
            play.Game.Load("MissionBriefing");
            play.Game.Wait(3);
            Assert.Equal("Mission", Play.Get<LevelManager>().GetCurrentLevelName());
            return play;
        }

        [Fact]
        public void WithTooLittleReputationTheBoardRefusesAMission()
        {
            Play play = new Play();
            play.Game.Load("MissionBoard");
            // Reputation is set to 0 after the board loads, so Mission2 is refused: the message
            // label shows and the accept button stays hidden.
            Play.Get<PlayerStats>().SetPlayerReputation(0);
            play.Game.Call("Mission2.OnClick");
            Assert.True(Play.Get<MissionGUIManager>().labelMessage.gameObject.activeSelf);
            Assert.False(Play.Get<MissionGUIManager>().acceptButton.gameObject.activeSelf);
        }

        [Fact]
        public void ARefreshedBoardPaysOnlyTheTimeBonusOfEachDuration()
        {
            Play play = new Play();
            play.Game.Load("MissionBoard");
            Mission newbie = GameObject.Find("Mission1").GetComponent<Mission>();
            bool afterABonus = false;
            // The board is rerolled 40 times, and bonus records whether the roll before each
            // reroll had a time bonus. New rolls lasting 300 or less are skipped. Every longer
            // roll must carry a bonus of 0, so a bonus carried over from the previous roll fails
            // the assertion.
            for (int i = 0; i < 40; i++)
            {
                bool bonus = newbie.thisTimeBonus > 0;
                play.Game.Call("MissionGUIManager.ActivateRandomMissions");
                if (newbie.thisMissionDuration <= 300) continue;
                Assert.Equal(0, newbie.thisTimeBonus);
                afterABonus |= bonus;
            }
            // At least one long roll must have followed a roll with a bonus; otherwise the loop
            // proved nothing.
            Assert.True(afterABonus);
        }

        [Fact]
        public void TheDebriefShowsTheResultAndItsHistoryReachesTheBriefing()
        {
            Play play = Briefed();
            // The first Attack is a miss. Each of the next three attacks is paired with a
            // 100-damage hit on a MissionZombie, giving 4 shots, 3 hits and 3 kills, so accuracy
            // is 3/4 = 75.0%.
            play.Game.Call("WeaponManager.Attack");
            foreach (string zombie in new[] { "MissionZombie", "MissionZombie", "MissionZombie" })
            {
                play.Game.Wait(0.5f);
                play.Game.Call("WeaponManager.Attack");
                play.Game.Hit(zombie, 100);
            }
            // Six seconds let the mission end and show its result before Debrief is called.
            play.Game.Wait(6);
            play.Game.Call("PanelManager.Debrief");
            play.Game.Wait(0.5f);
            Assert.Equal("MissionDebrief", play.Game.SceneName);
            Assert.Contains("LabelSuccess: MISSION SUCCESS", play.Screen);
            Assert.DoesNotContain("MISSION FAILED", play.Screen);
            Assert.Contains("labelLastShots: 4", play.Screen);
            Assert.Contains("labelLastHits: 3", play.Screen);
            Assert.Contains("labelLastPercent: 75.0%", play.Screen);
            Assert.Contains("labelLastKills: 3", play.Screen);
            // Career figures equal the last-mission figures because this is the first mission on a
            // fresh Play.
            Assert.Contains("labelCareerShots: 4", play.Screen);
            Assert.Contains("labelCareerPercent: 75.0%", play.Screen);
            Assert.Contains("labelCareerKills: 3", play.Screen);
            Assert.Contains("labelTotalCareerSuccess: 1", play.Screen);
            play.Game.Call("MissionDebrief.ReturnToMenu");
            play.Game.Wait(1);
            Assert.Equal("MainMenu", play.Game.SceneName);
            // Returning to the menu stores MissionSuccess as the checkpoint. The briefing's
            // last-five history then lists this result and its 3 kills.
            Assert.Equal("MissionSuccess", (string)DBManager.GetPlayerData("LastCheckpoint"));
            play.Game.Load("MissionBriefing");
            Assert.Contains("labelLast5Results: SUCCESS", play.Screen);
            Assert.Contains("labelLast5Kills: 3", play.Screen);
        }

        [Fact]
        public void TheStoreShowsArsenalRowsAndExitsToTheMenu()
        {
            Play play = new Play();
            // 100 cash is set before the store loads. Buying .308 moves the count from 0 to 50
            // owned.
            DBManager.SetFunds("cash", 100);
            play.Game.Load("Store");
            Assert.Contains("9x19mm (0 owned)", play.Screen);
            play.Game.Call("ShopManager.Purchase", "308");
            Assert.Contains(".308 (50 owned)", play.Screen);
            play.Game.Call("StoreManager.CancelToMenu");
            play.Game.Wait(1);
            Assert.Equal("MainMenu", play.Game.SceneName);
            // The relaunch reopens the store to prove the 50 rounds were saved.
            Play again = play.Restart();
            again.Game.Load("Store");
            Assert.Contains(".308 (50 owned)", again.Screen);
        }

        [Fact]
        public void EquipmentIsDraggedActivatedSavedAndEquippedAgain()
        {
            Play play = new Play();
            play.Game.Load("Loadout");
            InvEquipment equipment = Play.Get<InvEquipment>();
            // Drag takes a delta string and Drop a target name. The item from storage slot 3 is
            // refused by the primary slot, which stays empty, and is accepted as Machete by the
            // melee slot.
            play.Game.Call("StorageSlot3.OnDrag", "0,1");
            play.Game.Call("SlotWeaponPrimary.OnDrop", "none");
            Assert.Null(equipment.GetItem(InvBaseItem.Slot.WeaponPrimary));
            play.Game.Call("SlotMelee.OnDrop", "none");
            Assert.Equal("Machete", equipment.GetItem(InvBaseItem.Slot.Melee).baseItem.name);
            // Storage slot 2 is dropped on the sidearm slot. After the relaunch both Machete and
            // M9 are still equipped, so these drops are saved without any further step.
            play.Game.Call("StorageSlot2.OnDrag", "0,1");
            play.Game.Call("SlotSidearm.OnDrop", "none");
            Play again = play.Restart();
            again.Game.Load("Loadout");
            Assert.Equal("Machete", Play.Get<InvEquipment>().GetItem(InvBaseItem.Slot.Melee).baseItem.name);
            Assert.Equal("M9", Play.Get<InvEquipment>().GetItem(InvBaseItem.Slot.Sidearm).baseItem.name);

            play = again;
            // Dragging empties storage slot 0 straight away. Dropping it on the primary slot
            // equips the AK47 and spawns an AK47Model clone.
            play.Game.Call("StorageSlot0.OnDrag", "0,1");
            Assert.Null(Play.Get<UIItemStorage>().GetItem(0));
            play.Game.Call("SlotWeaponPrimary.OnDrop", "none");
            Assert.Equal("AK47", Play.Get<InvEquipment>().GetItem(InvBaseItem.Slot.WeaponPrimary).baseItem.name);
            Assert.True(GameObject.Find("AK47Model(Clone)") != null);
            play.Game.Wait(0.1f);
            // After a short wait, clicking the equipped slot brings up the AK47 object and writes
            // WeaponPrimary to player data.
            play.Game.Call("SlotWeaponPrimary.OnClick");
            Assert.True(GameObject.Find("AK47") != null);
            Assert.Equal("AK47", (string)DBManager.GetPlayerData("WeaponPrimary"));
            // Dragging the sidearm slot shows the Sidearm Required message.
            play.Game.Call("SlotSidearm.OnDrag", "0,1");
            Assert.Contains("Message: Sidearm Required", play.Screen);

            // Reloading the loadout shows the AK47 still equipped and no longer available in
            // storage.
            play.Game.Load("Loadout");
            Assert.Equal("AK47", Play.Get<InvEquipment>().GetItem(InvBaseItem.Slot.WeaponPrimary).baseItem.name);
            Assert.Null(Play.Get<UIItemStorage>().GetFirstAvailableBaseItemByProdId("AK47"));
            Assert.True(GameObject.Find("AK47") != null);
            // Dragging the primary and releasing it with OnPress false unequips it. The saved
            // WeaponPrimary is cleared and the AK47 is available in storage again.
            play.Game.Call("SlotWeaponPrimary.OnDrag", "0,1");
            play.Game.Call("SlotWeaponPrimary.OnPress", "false");
            Assert.True(SIS.DBManager.GetPlayerData("WeaponPrimary") == null);
            Assert.NotNull(Play.Get<UIItemStorage>().GetFirstAvailableBaseItemByProdId("AK47"));
            // EquipRandomItem is checked only by the NoErrors call that follows.
            play.Game.Call("EquipRandomItem.OnClick");
            play.NoErrors();
        }

        [Fact]
        public void FundsCountToTheNewBalance()
        {
            Play play = new Play();
            DBManager.SetFunds("cash", 100);
            play.Game.Load("Store");
            Assert.Contains("Funds: 100", play.Screen);
            // Funds are raised after the store is shown, so the label counts toward the new
            // balance. After one second it no longer reads exactly 100, and after four seconds it
            // reads 300.
            DBManager.SetFunds("cash", 300);
            play.Game.Wait(1);
            string mid = play.Screen;
            // A newline is added to both sides so "Funds: 100" matches only a whole line, not the
            // start of a longer figure such as 1000.
            Assert.DoesNotContain("Funds: 100\n", mid + "\n");
            play.Game.Wait(3);
            Assert.Contains("Funds: 300", play.Screen);
        }
    }
}
