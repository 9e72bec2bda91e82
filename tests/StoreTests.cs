/*
 * Tests the equipment stash store in the world: buying, selecting, paying for and saving weapons
 * and ammo. AtTheStash sets the wallet, opens the stash through MenuManager.Use and checks the
 * funds label. BuyAndSelect switches category, purchases one product and selects it.
 * BackAtTheStash goes through the menu and back into the world, which saves the loadout, and then
 * reopens the stash. After CloseStore the tests read the wallet, the active weapon and the arsenal
 * to see what the store handed on.
 */
using SIS;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        internal static Play AtTheStash(int cash)
        {
            Play play = new Play().ToWorld();
            Play.Get<PlayerManager>().GetWallet().SetCash(cash);
            play.Game.Enter("EquipmentStash");
            play.Game.Call("MenuManager.Use");
            Assert.Contains("Funds: " + cash, play.Screen);
            return play;
        }

        /// <summary>At the open stash: buys the product in its category and selects it.</summary>
        internal static void BuyAndSelect(Play play, string category, string productId)
        {
            play.Game.Call("StockpileManager.SetCategory", category);
            play.Game.Call("ShopManager.Purchase", productId);
            play.Game.Call("ShopManager.Select", productId);
        }

        [Fact]
        public void BuyingARifleAndItsAmmoEquipsItAndIsSaved()
        {
            Play play = AtTheStash(1000);
            BuyAndSelect(play, "WeaponPrimary", "AK47");
            play.Game.Call("StockpileManager.SetCategory", "Supplies");
            // The AK47 and 50 rounds of 7.62x39mm cost 340 of the 1000, leaving 660. Because the
            // funds label counts down, three seconds pass before it is checked.
            play.Game.Call("ShopManager.Purchase", "7.62x39mm");
            Assert.Contains("7.62x39mm (50 owned)", play.Screen);
            play.Game.Wait(3);
            Assert.Contains("Funds: 660", play.Screen);
            play.Game.Call("StockpileManager.CloseStore");
            play.Game.Wait(3);
            Assert.Equal("AK47", Play.Get<WeaponManager>().GetActiveWeapon().productId);
            Assert.Contains("textCashAmt: $660", play.Screen);
            // With the rifle equipped, 20 rounds remain in the arsenal. After a relaunch, magazine
            // plus arsenal is 50 again, so the remaining 30 are in the magazine.
            Assert.Equal(20, ArsenalManager.Instance.GetQuantityOfAmmoProductId("7.62x39mm"));

            play.Restart().ToWorld();
            Assert.Equal("AK47", Play.Get<WeaponManager>().GetActiveWeapon().productId);
            Assert.Contains("textCashAmt: $660", play.Screen);
            Assert.Equal(50, Play.Get<WeaponManager>().GetActiveWeapon().GetMagAmmo() + ArsenalManager.Instance.GetQuantityOfAmmoProductId("7.62x39mm"));
            Assert.True(DBManager.isPurchased("AK47"));
        }

        [Fact]
        public void AWeaponBoughtAndNotSelectedCostsItsPrice()
        {
            Play play = AtTheStash(150);
            play.Game.Call("StockpileManager.SetCategory", "Sidearm");
            // The M9 is bought but never selected, yet its full price, all 150, is taken when the
            // store closes.
            play.Game.Call("ShopManager.Purchase", "M9");
            play.Game.Call("StockpileManager.CloseStore");
            Assert.Equal(0, Play.Get<PlayerManager>().GetWallet().GetCash());
            Assert.True(DBManager.isPurchased("M9"));
        }

        [Fact]
        public void APurchaseWithTooLittleCashIsRefused()
        {
            Play play = AtTheStash(100);
            // The AK47 costs more than 100, so the purchase is refused: nothing is owned, funds
            // are unchanged and no primary weapon is set in the loadout.
            BuyAndSelect(play, "WeaponPrimary", "AK47");
            Assert.False(DBManager.isPurchased("AK47"));
            Assert.Equal(100, DBManager.GetFunds("cash"));
            Assert.Equal("", LoadoutManager.Instance.GetWeaponPrimary());
        }

        /// <summary>Through the menu (which saves the loadout) back into the world, then at the open stash.</summary>
        static void BackAtTheStash(Play play)
        {
            play.Game.Call("PanelManager.QuitToMenu");
            play.Game.Wait(1);
            play.ToWorld();
            play.Game.Enter("EquipmentStash");
            play.Game.Call("MenuManager.Use");
        }

        [Fact]
        public void TheStashSelectsTheEmptyChoiceOfTheSlotTheLoadoutLeavesEmpty()
        {
            // The rifle loadout from WeaponTests leaves the sidearm empty, so NOSIDEARM is
            // selected. A sidearm-only loadout selects M9 and NOPRIMARY.
            Play play = WeaponTests.WithRifle();
            BackAtTheStash(play);
            Assert.True(DBManager.isSelected("NOSIDEARM"));
            Assert.False(DBManager.isSelected("NOPRIMARY"));

            play = new Play().ToWorld();
            LoadoutManager.Instance.SetSidearm("M9");
            BackAtTheStash(play);
            Assert.True(DBManager.isSelected("M9"));
            Assert.True(DBManager.isSelected("NOPRIMARY"));
        }

        [Fact]
        public void ClosingWithoutChangesKeepsEverything()
        {
            Play play = AtTheStash(250);
            // DBManager funds are changed while the stash is open and the store is closed with no
            // purchase. This does not reach the wallet, which stays at 250 with the machete still
            // active.
            DBManager.SetFunds("cash", 5);
            play.Game.Call("StockpileManager.CloseStore");
            Assert.Equal(250, Play.Get<PlayerManager>().GetWallet().GetCash());
            Assert.Equal("Machete", Play.Get<WeaponManager>().GetActiveWeapon().productId);
        }
    }
}
