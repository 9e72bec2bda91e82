/*
 * Exercises the weapon manager: firing and reloading against the arsenal, sidearm swaps, cut-short
 * reloads, secondary recoil, empty magazines, drops and pickups, grenades and rockets. Most tests
 * start from WithRifle, which writes the loadout and arsenal and then calls WeaponManager.Reset so
 * the manager rebuilds from them. The waits of a few seconds after Reset, reloads and swaps give
 * those timed actions room to finish before state is read. Assertions read the active weapon,
 * arsenal counts, animator triggers, played sounds and HUD text.
 */
using System.Linq;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class WeaponTests
    {
        /// <summary>
        /// Looked up on every use, so each read sees the manager present at that moment.
        /// </summary>
        static WeaponManager Weapons { get { return Play.Get<WeaponManager>(); } }

        /// <summary>A world start carrying an AK47 as primary (no sidearm) with 60 rounds in the arsenal.</summary>
        internal static Play WithRifle()
        {
            Play play = new Play().ToWorld();
            LoadoutManager.Instance.SetWeaponPrimary("AK47");
            LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.PrimaryWeapon);
            // The 60 rounds are split by Reset: the first test finds 30 in the magazine and 30
            // left in the arsenal.
            ArsenalManager.Instance.IncrementQuantityOfAmmoByWeaponProdId("AK47", 60);
            // Reset comes after the loadout and arsenal writes, and the tests rely on the rebuilt
            // manager picking them up.
            play.Game.Call("WeaponManager.Reset");
            play.Game.Wait(3);
            return play;
        }

        [Fact]
        public void FireReloadAndSwapWithTheDefaultLoadout()
        {
            Play play = WithRifle();
            Assert.Equal("AK47", Weapons.GetActiveWeapon().productId);
            Assert.Equal(30, Weapons.GetActiveWeapon().GetMagAmmo());
            Assert.Equal(30, ArsenalManager.Instance.GetQuantityOfAmmoWeaponProdId("AK47"));
            play.Game.Call("WeaponManager.Attack");
            play.Game.Wait(0.5f);
            // One Attack spends one round, 30 to 29, and the HUD ammo text follows.
            Assert.Equal(29, Weapons.GetActiveWeapon().GetMagAmmo());
            Assert.Contains("textAmmo: 29", play.Screen);
            play.Game.Call("WeaponManager.Reload");
            play.Game.Wait(3);
            // Reload refills the magazine from 29 to 30 and draws exactly one round from the
            // arsenal, 30 to 29.
            Assert.Equal(30, Weapons.GetActiveWeapon().GetMagAmmo());
            Assert.Equal(29, ArsenalManager.Instance.GetQuantityOfAmmoWeaponProdId("AK47"));

            // Drawing the sidearm, switching and swapping lands on the Machete; a second swap
            // brings the AK47 back.
            play.Game.Call("WeaponManager.DrawSidearm");
            play.Game.Call("WeaponManager.SwitchWeapon");
            play.Game.Call("WeaponManager.SwapWeapon");
            play.Game.Wait(3);
            Assert.Equal("Machete", Weapons.GetActiveWeapon().productId);
            Assert.Contains("textWeaponName: Machete", play.Screen);
            play.Game.Call("WeaponManager.SwapWeapon");
            play.Game.Wait(3);
            Assert.Equal("AK47", Weapons.GetActiveWeapon().productId);
            play.NoErrors();
        }

        [Fact]
        public void AReloadCutShortOrAnAttackReleasedWhileDisabledLeavesTheRifleWorking()
        {
            Play play = WithRifle();
            play.Game.Call("WeaponManager.Attack");
            play.Game.Wait(0.5f);
            // Reset straight after Reload cuts the reload short; the later full reload must still
            // fill the magazine to 30.
            play.Game.Call("WeaponManager.Reload");
            play.Game.Call("WeaponManager.Reset");
            play.Game.Wait(3);
            play.Game.Call("WeaponManager.Reload");
            play.Game.Wait(3);
            Assert.Equal(30, Weapons.GetActiveWeapon().GetMagAmmo());

            // Attack with true starts a held attack; its release arrives while attacks are
            // disabled, and the magazine must then stay unchanged over the next second.
            play.Game.Call("WeaponManager.Attack", "true");
            play.Game.Wait(0.5f);
            Weapons.IsAttackDisabled = true;
            play.Game.Call("WeaponManager.Attack", "false");
            Weapons.IsAttackDisabled = false;
            int left = Weapons.GetActiveWeapon().GetMagAmmo();
            play.Game.Wait(1);
            Assert.Equal(left, Weapons.GetActiveWeapon().GetMagAmmo());
        }

        [Fact]
        public void TheSecondaryRifleRecoilsAsARifle()
        {
            Play play = WithRifle();
            // The M4 is made secondary and given ammo before Reset, then SwitchWeapon makes it
            // active.
            LoadoutManager.Instance.SetWeaponSecondary("M4");
            ArsenalManager.Instance.IncrementQuantityOfAmmoByWeaponProdId("M4", 60);
            play.Game.Call("WeaponManager.Reset");
            play.Game.Wait(3);
            play.Game.Call("WeaponManager.SwitchWeapon");
            play.Game.Wait(3);
            Assert.Equal("M4", Weapons.GetActiveWeapon().productId);
            play.Game.Call("WeaponManager.Reload");
            play.Game.Wait(3);
            Animator animator = Weapons.animator;
            // Clearing the triggers first ensures trAttackRifle comes from this attack and not
            // from earlier switching or reloading.
            animator.triggers.Clear();
            play.Game.Call("WeaponManager.Attack");
            play.Game.Wait(0.5f);
            Assert.Contains("trAttackRifle", animator.triggers);
        }

        [Fact]
        public void AnEmptyMagazineWithNoAmmoLeftDoesNotFire()
        {
            Play play = WithRifle();
            // Both the arsenal and the magazine are emptied, so Attack has nothing to fire or
            // reload from and the out-of-ammo sound plays instead.
            ArsenalManager.Instance.DecrementAmmoQuantByWeaponProdId("AK47", 30);
            Weapons.GetActiveWeapon().SetMagAmmo(0);
            play.Game.Call("WeaponManager.Attack");
            play.Game.Wait(2);
            Assert.Equal(0, Weapons.GetActiveWeapon().GetMagAmmo());
            Assert.Contains("out_of_ammo_short", MasterAudio.Played);
        }

        [Fact]
        public void DecrementingAnUnrecordedAmmoTypeAddsNothing()
        {
            new Play().ToWorld();
            // Grenade ammo was never added; the decrement returns 0 and the stored count stays 0.
            Assert.Equal(0, ArsenalManager.Instance.DecrementQuantityOfAmmoProdId("Grenade", 1));
            Assert.Equal(0, ArsenalManager.Instance.GetQuantityOfAmmoProductId("Grenade"));
        }

        [Fact]
        public void ADroppedWeaponKeepsItsMagazineAndCanBePickedUp()
        {
            Play play = WithRifle();
            play.Game.Call("WeaponManager.DropPrimaryWeapon");
            play.Game.Wait(2);
            // Single also asserts that exactly one Weapon sits under the spawner after the drop.
            Weapon dropped = WeaponSpawner.instance.GetComponentsInChildren<Weapon>().Single();
            Assert.Equal(30, dropped.GetMagAmmo());
            Weapons.PickupWeapon(dropped.gameObject);
            play.Game.Wait(3);
            Assert.Equal("AK47", Weapons.GetActiveWeapon().productId);
            play.NoErrors();
        }
    
        [Fact]
        public void APickupInHandWithoutASwapIsNamedOnTheHud()
        {
            Play play = WithRifle();
            LoadoutManager.Instance.SetWeaponSecondary("M4");
            play.Game.Call("WeaponManager.Reset");
            play.Game.Wait(3);
            // The M9 is spawned at the player's hand spawn point and picked up directly, with no
            // swap call, yet becomes active and is named on the HUD.
            WeaponSpawner.instance.Spawn("M9", WeaponSpawner.instance.spawnPoint_playerHand, 15);
            Weapons.PickupWeapon(WeaponSpawner.instance.GetComponentsInChildren<Weapon>().Single(w => w.productId == "M9").gameObject);
            Assert.Equal("M9", Weapons.GetActiveWeapon().productId);
            Assert.Contains("textWeaponName: M9", play.Screen);
        }

        [Fact]
        public void ExplosivesBoughtAtTheStashAreTossedAndFiredAndExplode()
        {
            // Opens the stash with 2000 to spend, buys the AT4 as primary, then one HEAT and two
            // Grenades from Supplies.
            Play play = StoreTests.AtTheStash(2000);
            StoreTests.BuyAndSelect(play, "WeaponPrimary", "AT4");
            play.Game.Call("StockpileManager.SetCategory", "Supplies");
            play.Game.Call("ShopManager.Purchase", "HEAT");
            play.Game.Call("ShopManager.Purchase", "Grenade");
            play.Game.Call("ShopManager.Purchase", "Grenade");
            play.Game.Call("StockpileManager.CloseStore");
            play.Game.Wait(3);
            Assert.Equal(2, Weapons.GetNumGrenadesRemaining());
            play.Game.Call("ButtonGrenade.Click");
            Grenade grenade = Play.Get<Grenade>();
            // A second toss while the first is under way takes no grenade.
            play.Game.Call("ButtonGrenade.Click");
            Assert.Equal(1, Weapons.GetNumGrenadesRemaining());
            // The grenade goes off between 2.5 and 3.5 seconds after the toss, and its object is
            // inactive afterwards.
            play.Game.Wait(2.5f);
            Assert.DoesNotContain("grenade", MasterAudio.Played);
            play.Game.Wait(1);
            Assert.Contains("grenade", MasterAudio.Played);
            Assert.False(grenade.gameObject.activeSelf);
            // The last grenade takes the count to 0; once it has gone off, another click produces
            // no grenade.
            play.Game.Call("ButtonGrenade.Click");
            Assert.Equal(0, Weapons.GetNumGrenadesRemaining());
            play.Game.Wait(3.5f);
            play.Game.Call("ButtonGrenade.Click");
            Assert.Null(Play.Get<Grenade>());

            Assert.Equal("AT4", Weapons.GetActiveWeapon().productId);
            // Attacking with the AT4 spawns a Rocket, which explodes within a second and is then
            // gone.
            play.Game.Call("ButtonAttack.Click");
            Assert.NotNull(Play.Get<Rocket>());
            play.Game.Wait(1);
            Assert.Contains("explosionGlobal", MasterAudio.Played);
            Assert.Null(Play.Get<Rocket>());
            play.NoErrors();
        }
    }
}
