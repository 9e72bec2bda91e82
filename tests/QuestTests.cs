/*
 * Checks the quest chain in the world. This covers starting quests by examining items, showing and
 * removing quest objects, paying rewards, keeping quest state after quitting to the menu, trigger
 * conditions and the rifle reward fallback. Act enters an item's trigger, presses the given
 * MenuManager buttons in order and waits one second for the effects. Quests looks up the
 * QuestManager again on every access, so it stays valid after the world is reloaded.
 */
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class QuestTests
    {
        static QuestManager Quests { get { return Play.Get<QuestManager>(); } }

        static void Act(Play play, string item, params string[] buttons)
        {
            play.Game.Enter(item);
            foreach (string button in buttons) play.Game.Call("MenuManager." + button);
            play.Game.Wait(1);
        }

        [Fact]
        public void QuestsStartRevealSolvePayAndStaySolved()
        {
            Play play = new Play().ToWorld();
            Assert.False(Quests.IsQuestActive("QuestSupplies"));
            Assert.Null(GameObject.Find("Key"));
            Act(play, "Notebook", "Examine");
            Assert.True(Quests.IsQuestActive("QuestSupplies"));
            Assert.NotNull(GameObject.Find("Key"));
            Assert.Null(GameObject.Find("Lockbox"));
            // Examining and then using the key removes it from the scene.
            Act(play, "Key", "Examine", "Use");
            Assert.Null(GameObject.Find("Key"));
            int cash = Play.Get<PlayerManager>().GetWallet().GetCash();
            // Receiving from the lockbox completes QuestSupplies, adds 100 cash and makes the AK47
            // the active weapon. The radio manual is still absent at that point.
            Act(play, "Lockbox", "Examine", "Receive");
            Assert.True(Quests.IsQuestCompleted("QuestSupplies"));
            Assert.Equal(cash + 100, Play.Get<PlayerManager>().GetWallet().GetCash());
            Assert.Equal("AK47", Play.Get<WeaponManager>().GetActiveWeapon().productId);
            Assert.Null(GameObject.Find("RadioManual"));

            // Quitting to the menu and re-entering the world shows that completion was saved and
            // that RadioManual now appears.
            play.Game.Call("PanelManager.QuitToMenu");
            play.Game.Wait(1);
            play.ToWorld();
            Assert.True(Quests.IsQuestCompleted("QuestSupplies"));
            Act(play, "RadioManual", "Examine");
            Assert.True(Quests.IsQuestActive("QuestRadio"));
            Assert.NotNull(GameObject.Find("RadioParts"));
            // Merely entering RadioParts solves QuestRadio, granting 30 rounds of 7.62x39mm and
            // the M9, and the character panel lists the solved quest.
            play.Game.Enter("RadioParts");
            Assert.True(Quests.IsQuestCompleted("QuestRadio"));
            Assert.Equal(30, ArsenalManager.Instance.GetQuantityOfAmmoProductId("7.62x39mm"));
            Assert.True(SIS.DBManager.isPurchased("M9"));
            play.Game.Call("PanelManager.ShowCharacterPanel", "0");
            Assert.Contains("Lost radio: The radio works again", play.Screen);
            play.NoErrors();
        }

        [Fact]
        public void TriggerConditionsFollowDaysQuestsAndManualStarts()
        {
            Play play = new Play().ToWorld();
            DayTrigger day = GameObject.Find("Notebook").GetComponent<DayTrigger>();
            // A requiredDays of 2 is not met on a fresh game, and it is met after two more days
            // elapse.
            day.requiredDays = 2;
            Assert.False(day.IsTriggerConditionMet());
            Play.Get<DayAndTimeManager>().IncrementDaysElapsed(2);
            Assert.True(day.IsTriggerConditionMet());
            Quest radio = Quests.LookupQuest("QuestRadio");
            // The radio quest's first manual trigger is a QuestTrigger that is met only once
            // QuestSupplies is solved. Turning isTriggeredUponCompletion off makes the same solved
            // state fail the check.
            QuestTrigger afterSupplies = (QuestTrigger)radio.manualTriggers[0].triggerTrigger;
            Assert.False(radio.IsTriggerConditionsMet());
            Assert.False(afterSupplies.IsTriggerConditionMet());
            Quests.SolveQuest("QuestSupplies");
            afterSupplies.isTriggeredUponCompletion = false;
            Assert.False(afterSupplies.IsTriggerConditionMet());
            afterSupplies.isTriggeredUponCompletion = true;
            Assert.True(afterSupplies.IsTriggerConditionMet());
        }

        [Fact]
        public void ACompletedQuestDoesNotStartAgain()
        {
            Play play = new Play().ToWorld();
            Quests.SolveQuest("QuestSupplies");
            // TriggerQuest on a solved quest leaves it inactive, and examining the notebook
            // reports that the quest is completed.
            Quests.TriggerQuest("QuestSupplies");
            Assert.False(Quests.IsQuestActive("QuestSupplies"));
            Act(play, "Notebook", "Examine");
            Assert.Contains("This quest has been completed", play.Screen);
        }

        [Fact]
        public void ARifleRewardPaysCashWhenBothRiflesAreOwned()
        {
            Play play = new Play().ToWorld();
            SIS.DBManager.SetToPurchased("AK47");
            SIS.DBManager.SetToPurchased("M4");
            int cash = Play.Get<PlayerManager>().GetWallet().GetCash();
            // With both AK47 and M4 already owned, Dispense pays 250 cash instead, as shown by the
            // cash HUD.
            Play.Get<RifleReward>().Dispense();
            Assert.Contains("textCashAmt: $" + (cash + 250), play.Screen);
        }
    }
}
