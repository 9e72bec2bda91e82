/*
 * Walks the player into item triggers by name, presses item-menu buttons through MenuManager, and
 * checks the screen text and the player's holdings. This covers containers, fillable crates, the
 * generator and turret, gates and doors, pickups and the flashlight. Actions that play a sound
 * take effect only after it, so most steps wait a second before reading results. Expected amounts
 * rest on what each item holds and what the backpack carries when the world starts.
 */
using System.Linq;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Read afresh on each use, so it gives whatever backpack PlayerManager holds after a quit
        /// or a restart.
        /// </summary>
        static Backpack Pack { get { return Play.Get<PlayerManager>().GetBackpack(); } }

        [Fact]
        public void TheMenuShowsTheButtonsAnItemSupportsAndActsOnIt()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("Gate");
            string screen = play.Screen;
            // The screen lists buttons as name: label, so the buttons present and absent show that
            // the Gate menu offers only what a gate supports.
            Assert.Contains("ButtonExamine: Examine", screen);
            Assert.Contains("ButtonUse: Use", screen);
            Assert.Contains("ButtonRepair: Repair", screen);
            Assert.DoesNotContain("ButtonFill", screen);
            Assert.DoesNotContain("ButtonReceive", screen);
            play.Game.Call("MenuManager.Examine");
            Assert.Contains("Gate 100 / 100", play.Screen);
            play.Game.Exit("Gate");
            Assert.DoesNotContain("ButtonExamine", play.Screen);
            play.NoErrors();
        }

        [Fact]
        public void ASearchedContainerGivesWhatItHoldsAfterTheSoundThenIsEmpty()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("SearchableItem");
            play.Game.Call("MenuManager.Examine");
            // Assert.Matches takes a regular expression; this one pins only the item name and the
            // amount 5.
            Assert.Matches("Supply crate holds 5 ", play.Screen);
            int before = Holdings();
            play.Game.Call("MenuManager.Receive");
            // The contents arrive only after the search sound, so holdings are unchanged at once
            // and are up by 5 one second later.
            Assert.Equal(before, Holdings());
            play.Game.Wait(1);
            Assert.Contains("Supply crate empty", play.Screen);
            Assert.Equal(before + 5, Holdings());
            play.Game.Enter("SearchableItem");
            play.Game.Call("MenuManager.Examine");
            Assert.Contains("Supply crate is empty", play.Screen);
            // An item whose menu is off hides the menu left open by another item.
            play.Game.Enter("Gate");
            play.Game.Enter("SearchableItem");
            Assert.DoesNotContain("ButtonExamine", play.Screen);

            // A container with a random amount rolls one when it is first set up.
            GameObject box = new GameObject("AmmoBox");
            // The box stays inactive while it is configured, so the random-amount flags and the
            // trigger collider are in place before it is first set up.
            box.SetActive(false);
            SearchableItem random = box.AddComponent<SearchableItem>();
            random.itemName = "Ammo box";
            random.isAmmoContainer = random.isRandomAmount = true;
            box.AddComponent<BoxCollider>().isTrigger = true;
            box.SetActive(true);
            play.Game.Enter("AmmoBox");
            play.Game.Call("MenuManager.Examine");
            // The pattern accepts 1 to 20 ammo, the range a random roll must fall in.
            Assert.Matches("Ammo box holds ([1-9]|1\\d|20) ammo", play.Screen);
        }

        /// <summary>Everything a container can give: cash, backpack supplies and every kind of ammo.</summary>
        static int Holdings()
        {
            // Ammo is summed over every ammo product id in the manifest, so ammo of any kind
            // counts toward the total.
            return Play.Get<PlayerManager>().GetWallet().GetCash() + Pack.GetWater() + Pack.GetFood() + Pack.GetGasoline() + Pack.GetBatteries()
                + ArmsManifest.Instance.GetAmmoProdIdItemIdTable().Keys.Sum(id => ArsenalManager.Instance.GetQuantityOfAmmoProductId(id));
        }

        [Fact]
        public void FoodCrateAndWaterBarrelFillReceiveAndAreSaved()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("FoodCrate");
            play.Game.Call("MenuManager.Fill");
            play.Game.Wait(1);
            // Filling moves all the backpack's food into the crate, which leaves 0 carried and the
            // crate at 21 of 100.
            Assert.Equal(0, Pack.GetFood());
            Assert.Contains("textFoodAmt: 0", play.Screen);
            Assert.Contains("Food crate filled 21 / 100", play.Screen);
            play.Game.Exit("FoodCrate");
            play.Game.Enter("WaterBarrel");
            play.Game.Call("MenuManager.Fill");
            play.Game.Wait(1);
            Assert.Contains("textWaterAmt: 0", play.Screen);
            play.Game.Call("MenuManager.Receive");
            play.Game.Wait(1);
            // Receive takes water from the barrel into the backpack, which leaves 50 carried and,
            // as read after the reload, 7 of 200 in the barrel.
            Assert.Equal(50, Pack.GetWater());
            play.Game.Call("PanelManager.QuitToMenu");
            play.Game.Wait(1);
            // Quitting to the menu and entering the world again reloads it, so the 21 and 7 read
            // afterwards show that both amounts were saved.
            play.ToWorld();
            play.Game.Enter("FoodCrate");
            play.Game.Call("MenuManager.Examine");
            Assert.Contains("Food crate holds 21 / 100", play.Screen);
            play.Game.Exit("FoodCrate");
            play.Game.Enter("WaterBarrel");
            play.Game.Call("MenuManager.Examine");
            Assert.Contains("Water barrel holds 7 / 200", play.Screen);
        }

        [Fact]
        public void TheGeneratorPowersTheTurretAndSwitchesOffWhenEmpty()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("Generator");
            play.Game.Call("MenuManager.Fill");
            play.Game.Wait(1);
            Assert.Equal(0, Pack.GetGasoline());
            play.Game.Call("MenuManager.Examine");
            // All of the gasoline goes into the generator, which stays off until Use and holds 105
            // of 500.
            Assert.Contains("Generator is off (gasoline 105 / 500)", play.Screen);
            play.Game.Call("MenuManager.Use");
            play.Game.Wait(1);
            Assert.True(Play.Get<Generator>().IsOn);
            Assert.True(Play.Get<Turret>().IsOn);
            Assert.True(Play.Get<TurretShooter>().enabled);
            play.Game.Wait(10);
            play.Game.Call("MenuManager.Examine");
            // Ten seconds of running burns a few units; the pattern allows 100 to 102 of the 105
            // to remain.
            Assert.Matches("Generator is on \\(gasoline 10[0-2] / 500\\)", play.Screen);
            play.Game.Exit("Generator");
            play.Game.Enter("Turret");
            play.Game.Call("MenuManager.Receive");
            play.Game.Wait(1);
            // Receiving from the turret gives the player 50 rounds of product 308 and leaves 70 in
            // the turret.
            Assert.Equal(50, ArsenalManager.Instance.GetQuantityOfAmmoProductId("308"));
            Assert.Equal(70, Play.Get<Turret>().GetAmmoAmount());
            // With no switch sound (muted), switching off takes effect at once.
            play.Game.Exit("Turret");
            play.Game.Enter("Generator");
            play.Game.Call("AudioManager.Mute");
            play.Game.Call("MenuManager.Use");
            Assert.False(Play.Get<Generator>().IsOn);
            Assert.False(Play.Get<Turret>().IsOn);
        }

        [Fact]
        public void AGateBreaksWhenItsWoodIsDestroyedAndIsRepairedWithWood()
        {
            Play play = new Play().ToWorld();
            Assert.Equal("Barrier", Play.Get<Gate>().gateObject.tag);
            play.Game.Enter("Gate");
            // Use opens the gate, and after the 3-second wait its tag is no longer Barrier, so it
            // no longer blocks.
            play.Game.Call("MenuManager.Use");
            play.Game.Wait(3);
            Assert.NotEqual("Barrier", Play.Get<Gate>().gateObject.tag);
            // Enough damage to the gate's wood destroys the gate, which deactivates the gate
            // object.
            play.Game.Hit("WoodKillableListener", 150);
            Assert.Contains("Gate destroyed", play.Screen);
            Assert.False(Play.Get<Gate>().gateObject.activeSelf);
            play.Game.Call("MenuManager.Repair");
            play.Game.Wait(1);
            // Repair spends all 41 carried wood at one point of life each, which takes the gate
            // from 0 to 41 and shows it again.
            Assert.Contains("Gate repaired 41 / 100", play.Screen);
            Assert.Equal(0, Pack.GetWood());
            Assert.True(Play.Get<Gate>().gateObject.activeSelf);
            // With no wood left, a second repair changes nothing and life stays at 41.
            play.Game.Call("MenuManager.Repair");
            play.Game.Wait(1);
            Assert.Equal(41, Play.Get<Gate>().killable.CurrentHitPoints);
            play.Game.Call("MenuManager.Use");
            play.Game.Wait(3);
            // After this second Use and its 3-second swing, the gate's Y rotation reads 70.
            Assert.Equal(70f, Play.Get<Gate>().GetGateYRotation());
            // The amount is passed as a string; 50 raises the maximum from 100 to 150 and leaves
            // current life at 41.
            play.Game.Call("Gate.IncrementMax", "50");
            play.Game.Call("MenuManager.Examine");
            Assert.Contains("Gate 41 / 150", play.Screen);
            play.Game.Exit("Gate");

            // The 30 wood repairs the door from 60 to 90, again one point per unit, and is all
            // spent.
            Pack.IncrementWood(30);
            play.Game.Hit("Door", 40);
            play.Game.Enter("BreakableDoor");
            play.Game.Call("MenuManager.Examine");
            Assert.Contains("Door 60 / 100", play.Screen);
            play.Game.Call("MenuManager.Repair");
            play.Game.Wait(1);
            Assert.Contains("Door repaired 90 / 100", play.Screen);
            Assert.Equal(0, Pack.GetWood());
            play.NoErrors();
        }

        [Fact]
        public void PickupsAddToWalletAndBackpackAndDespawn()
        {
            Play play = new Play().ToWorld();
            play.Game.Enter("CashPickup");
            // The range allows for every amount the cash pickup can roll on top of the starting
            // cash.
            Assert.InRange(Play.Get<PlayerManager>().GetWallet().GetCash(), 155, 176);
            Assert.Matches("Picked up \\$\\d+ cash", play.Screen);
            play.Game.Enter("WoodPickup");
            // The backpack starts with 41 wood, and the pickup adds 49 to 98.
            Assert.InRange(Pack.GetWood(), 41 + 49, 41 + 98);
            // A collected pickup despawns, so no WoodPickup can be found afterwards.
            Assert.Null(Play.Get<WoodPickup>());
        }

        [Fact]
        public void TheFlashlightDrainsUsesBatteriesAndGoesOutWithNoneLeft()
        {
            Play play = new Play().ToWorld();
            // Two batteries are removed so that 25 seconds with the light on use up every spare
            // while the current charge keeps the light lit.
            Pack.DecrementBatteries(2);
            Assert.False(Play.Get<Flashlight>().lightSource.gameObject.activeSelf);
            Play.Get<Flashlight>().toggleButton.isOn = true;
            play.Game.Wait(25);
            Assert.Equal(0, Pack.GetBatteries());
            Assert.True(Play.Get<Flashlight>().lightSource.gameObject.activeSelf);
            bool depleted = false;
            // Up to 40 half-second steps, 20 seconds in all, so the loop stops soon after the
            // depletion message first appears instead of waiting a fixed time.
            for (int i = 0; i < 40 && !depleted; i++)
            {
                play.Game.Wait(0.5f);
                depleted = play.Screen.Contains("Flashlight batteries depleted");
            }
            Assert.True(depleted);
            Assert.False(Play.Get<Flashlight>().lightSource.gameObject.activeSelf);
            Assert.False(Play.Get<Flashlight>().toggleButton.isOn);
            // The clicker image is dimmed to alpha 0.25, compared to two decimal places.
            Assert.Equal(0.25f, Play.Get<Flashlight>().clickerImage.color.a, 2);
        }
    }
}
