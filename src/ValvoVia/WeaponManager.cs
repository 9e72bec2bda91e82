/*
 * Runs the player's weapons. It fills four slots (primary, secondary, sidearm, melee) with Weapon
 * instances from CarriedEquipmentManager whose product ids match LoadoutManager, keeps one of them
 * as the active weapon, forwards stat queries and ammo changes to it, and keeps the HUD panel in
 * step. Init, which Reset reruns, must pick an active weapon before anything else reads it, since
 * most members use activeWeapon without a null check. Swapping, rifle switching, drawing the
 * sidearm, recoil, reload, shotgun pump, grenade toss and melee each run as a coroutine that waits
 * on animator state names and holds an isRunning flag, and the public entry points read those
 * flags to refuse overlapping actions. Ground pickups go from PickupWeapon through EquipNewWeapon
 * to slot helpers that drop a ground weapon where needed and reassign a slot.
 */
using UnityEngine;
using System.Collections;

/*
 * Mostly a temporary class to get a player functional.
 * Because the game design is still fluid, this script is likely to be
 * frequently rewritten and restructured.
 */

namespace ValvoVia
{
    public class WeaponManager : Singleton<WeaponManager>
    {

        // keep track of active, weapon containers
        Weapon activeWeapon;
        /// <summary>
        /// The rifle slot instance (primary or secondary) most recently made active.
        /// SetActiveWeapon and CoSwitchWeapon return to it when leaving the sidearm, and
        /// IsOkToSwitch refuses any switch while it is null.
        /// </summary>
        Weapon lastRifleWeapon;
        /// <summary>
        /// Slots hold references to instances from CarriedEquipmentManager's equipped list, so two
        /// slots can hold the same product as separate instances. Init nulls them all before
        /// AssignWeapons fills them again.
        /// </summary>
        Weapon primaryWeapon = null;
        Weapon secondaryWeapon = null;
        Weapon sidearm = null;
        Weapon melee = null;

        /// <summary>
        /// Animator layer index given full weight by Init and polled for aim states by CoRecoil and
        /// CoReload. currentAimLayer starts from this value.
        /// </summary>
        static int AIMLAYER = 6;
        public GameObject defaultImpactPrefab;
        public Transform blockedMuzzleLocation;
        public Transform launcherExhaustSpawnPoint;
        public bool isDebug;

        // private 
        private float sphereCastRadius;
        /// <summary>
        /// Makes Init run only once. Reset clears this flag before calling Init so that a fresh
        /// loadout is built.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Set by the swap, switch, draw-sidearm, grenade and melee coroutines while they run, and
        /// checked by each of their entry points, so only one of these actions runs at a time.
        /// SwapWeapon, SwitchWeapon and DrawSidearm also refuse while recoil, reload or pump run.
        /// </summary>
        private bool isRunning_CoUninterruptibleAction = false;
        private bool isRunning_CoAttack = false;
        private bool isRunning_CoReload = false;
        private bool isRunning_CoRecoil = false;
        private bool isRunning_CoShotgunPump = false;

        /// <summary>
        /// True from the first line of CoReload to its last, including the 1.25 s opening wait.
        /// Reload refuses while it is set, and ResetCoroutineFlags clears it together with the
        /// active weapon's own reload flag.
        /// </summary>
        private bool isReloadInProgress = false;
        /// <summary>
        /// Read only by CoReload's wait loop: once it is true the loop ends and the magazine is not
        /// refilled. CoReload clears it when it starts, so a request raised before a reload has no
        /// effect on that reload.
        /// </summary>
        private bool isInterruptReload = false;
        /// <summary>
        /// Set by every Recoil call and consumed by CoRecoil, which fires one attack trigger for
        /// each consumed value. A shot arriving while the coroutine runs sets it again and keeps
        /// the coroutine looping.
        /// </summary>
        private bool isRecoiling;

        /// <summary>
        /// Held-button state: Attack(true) sets it, Attack(false) clears it, and CoAttack keeps
        /// attacking every frame while it stays true.
        /// </summary>
        private bool isAttackPressed = false;
        private bool isAttackDisabled;

        /// <summary>
        /// Layer that the swap, switch and draw coroutines poll and blend. Nothing in this class
        /// assigns it after this initializer.
        /// </summary>
        private int currentAimLayer = AIMLAYER;

        // Animator + net statevars
        public Animator animator;


        /// <summary>
        /// Builds the loadout in a required order. CarriedEquipmentManager.Init resets the carried
        /// models before AssignWeapons reads its equipped list. DetermineActiveWeapon must set
        /// activeWeapon before UpdateHUD, DisplayWeapons, the magazine check and
        /// CalculateSphereCastRadius run, because all of them read it.
        /// </summary>
        public void Init()
        {

            if (!isInitialized)
            {
                // cleanup from last loadout, if applicable.
                primaryWeapon = null;
                secondaryWeapon = null;
                sidearm = null;
                melee = null;
                activeWeapon = null;
                lastRifleWeapon = null;

                // move all weapons in CarriedEquipmentManager to unequipped state.
                Singleton<CarriedEquipmentManager>.Instance.Init();

                // re-instate aim layer weight
                animator.SetLayerWeight(AIMLAYER, 1f);

                // assign equipped weapons from loadout
                AssignWeapons();

                // determine active weapon from loadout, move it to equipped state. 
                DetermineActiveWeapon();
                UpdateHUD();

                // display weapons in CarriedEquipmentManager
                DisplayWeapons();

                // reload (fill the active weapon's magazine)
                if (activeWeapon.GetMagAmmo() <= 0)
                {
                    // An empty magazine at startup goes through the normal Reload gates. The
                    // refill only happens once CoReload's animation wait ends, and Reload still
                    // returns early if there is no inventory ammo.
                    Reload();
                }

                CalculateSphereCastRadius();
                isInitialized = true;
            }
        }


        /// <summary>
        /// Refreshes every HUD readout for the active weapon: ammo name, magazine count, inventory
        /// count with the reload and bandolier buttons, then weapon name, sprite and swap button.
        /// DisplayInvAmmo sets the ammo name again from ArmsManifest, so that name is the one left
        /// on screen.
        /// </summary>
        public void UpdateHUD()
        {
            // UI
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoName(activeWeapon.GetInvAmmoName());

            // cached Ammo
            DisplayActiveAmmo();
            DisplayInvAmmo();
            DisplayWeaponInfo();
        }


        private void DisplayWeaponInfo()
        {
            // The product id is the key for both the displayed name and the sprite lookup.
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetWeaponName(activeWeapon.productId);
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetSpriteWeapon(activeWeapon.productId);
       
            // The swap button is hidden in the one case SwapWeapon refuses: no primary and no
            // sidearm, leaving only melee to cycle through.
            if (primaryWeapon != null || sidearm != null)
            {
                UIManager.Instance.GetPanelManager().GetHUDPanel().ShowSwapButton(); 
            }
            else
            {
                UIManager.Instance.GetPanelManager().GetHUDPanel().HideSwapButton();
            }
        }


        // Ammo in magazine
        public void DisplayActiveAmmo()
        {
            // Fist and melee weapons have no magazine, so the ammo text is blanked instead of
            // read.
            if (activeWeapon.GetIsFist() || activeWeapon.GetIsMelee())
            {
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount(string.Empty);
            }
            else
            {
                int activeWeaponAmmo = activeWeapon.GetMagAmmo();
                // Both SetAmmoAmount overloads are fed, one with count and capacity and one with
                // the count alone. Every magazine update in this class calls this pair.
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount(activeWeaponAmmo, activeWeapon.GetMagCapacity());
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount(activeWeaponAmmo);
            }
        }


        // Ammo in inventory
        public void DisplayInvAmmo()
        {         
            // Weapons without ammo also lose the reload and bandolier buttons. The ammo name set
            // at the end of this method is still written for every weapon.
            if (activeWeapon.GetIsFist() || activeWeapon.GetIsMelee())
            {
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount(string.Empty);
                UIManager.Instance.GetPanelManager().GetHUDPanel().HideReloadButton();

                // hide bando button
                UIManager.Instance.GetPanelManager().GetHUDPanel().HideBandolier();
            }
            else
            {
                // The inventory count comes from ArsenalManager, keyed by the weapon's product id.
                // Reload uses the same lookup to decide whether it can start, so the number shown
                // matches that gate.
                int activeWeaponInvAmmo = Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoWeaponProdId(activeWeapon.productId);
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount(activeWeaponInvAmmo);
                UIManager.Instance.GetPanelManager().GetHUDPanel().ShowReloadButton();

                // display bando button
                UIManager.Instance.GetPanelManager().GetHUDPanel().ShowBandolier();
            }

            UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoName(Singleton<ArmsManifest>.Instance.GetNameOfAmmoWeaponProdId(activeWeapon.productId));
        }


        /*
         *  "widget" management. managing CarriedEquipmentManager.
         */

        void AssignWeapons()
        {
            // get baseweapons ids from loadout
            string primaryWeaponProdId = Singleton<LoadoutManager>.Instance.GetWeaponPrimary();
            string secondaryWeaponProdId = Singleton<LoadoutManager>.Instance.GetWeaponSecondary();
            string sidearmWeaponProdId = Singleton<LoadoutManager>.Instance.GetSidearm();
            string meleeWeaponProdId = Singleton<LoadoutManager>.Instance.GetMelee();

            // get gameobject weapon components from carried equipment list to assign
            foreach (Weapon equippedWeapon in CarriedEquipmentManager.Instance.GetEquippedWeaponsList())
            {
                // Each slot takes the first equipped instance with a matching product id and is
                // not overwritten later, because every test begins with a null check. If the
                // loadout's primary and secondary are the same product, the primary takes the
                // first instance and the secondary the next one through the != primaryWeapon test.
                // The sidearm and melee tests have no such exclusion. A product with no match
                // leaves its slot null.
                if (primaryWeapon == null && equippedWeapon.productId == primaryWeaponProdId)
                {
                    primaryWeapon = equippedWeapon;
                }

                if (secondaryWeapon == null && equippedWeapon.productId == secondaryWeaponProdId && equippedWeapon != primaryWeapon)
                {
                    secondaryWeapon = equippedWeapon;
                }

                if (sidearm == null && equippedWeapon.productId == sidearmWeaponProdId)
                {
                    sidearm = equippedWeapon;
                }
         
                if (melee == null && equippedWeapon.productId == meleeWeaponProdId)
                {
                    melee = equippedWeapon;
                }
            }
        } // AssignWeapons()


        /// <summary>
        /// Chooses the starting weapon from LoadoutManager's last-used type. The primary is chosen
        /// when that type is PrimaryWeapon and a primary exists, and the sidearm when it is Sidearm
        /// and a sidearm exists. Otherwise melee is chosen and Melee is written back as the
        /// last-used type. Each branch sets exactly one of the three animator class flags.
        /// </summary>
        void DetermineActiveWeapon()
        {
            // Stays 0 when no branch applies (no usable primary or sidearm and no melee). That 0
            // is then passed to SetNewActiveWeapon.
            int determinedWeaponId = 0;

            // Example: with last-used type Sidearm but an empty sidearm slot, both first branches
            // are skipped. The melee branch runs and stores Melee, so the next Init also starts on
            // melee.
            if (primaryWeapon != null && Singleton<LoadoutManager>.Instance.GetWeaponTypeLastUsed() == WeaponType.PrimaryWeapon)
            {
                determinedWeaponId = primaryWeapon.itemId;
                // Only this branch seeds lastRifleWeapon. A sidearm or melee start leaves it null,
                // so IsOkToSwitch refuses rifle switching until another path sets it.
                lastRifleWeapon = primaryWeapon;

                animator.SetBool("isMelee", false);
                animator.SetBool("isPistol", false);
                animator.SetBool("isRifle", true);
            }
            else if (sidearm != null && Singleton<LoadoutManager>.Instance.GetWeaponTypeLastUsed() == WeaponType.Sidearm)
            {
                determinedWeaponId = sidearm.itemId;

                animator.SetBool("isMelee", false);
                animator.SetBool("isPistol", true);
                animator.SetBool("isRifle", false);
            }
            else if (melee != null)
            {
                // SetNewActiveWeapon maps the id 8888 directly to the melee slot, so this branch
                // does not read melee.itemId.
                determinedWeaponId = 8888;
                Singleton<LoadoutManager>.Instance.SetWeaponTypeLastUsed(WeaponType.Melee);

                animator.SetBool("isMelee", true);
                animator.SetBool("isPistol", false);
                animator.SetBool("isRifle", false);
            }

            SetNewActiveWeapon(determinedWeaponId);
        } // DetermineActiveWeapon()


        /// <summary>
        /// Shows the carried model of every slot other than the active one through
        /// ShowUnequippedWeapon, then the active one through ShowEquippedWeapon.
        /// </summary>
        void DisplayWeapons()
        {
            if (primaryWeapon != null && primaryWeapon != activeWeapon)
            {
                CarriedEquipmentManager.Instance.ShowUnequippedWeapon(primaryWeapon.itemId);
            }

            if (secondaryWeapon != null & secondaryWeapon != activeWeapon)
            {
                CarriedEquipmentManager.Instance.ShowUnequippedWeapon(secondaryWeapon.itemId);
            }

            if (sidearm != null && sidearm != activeWeapon)
            {
                CarriedEquipmentManager.Instance.ShowUnequippedWeapon(sidearm.itemId);
            }

            if (melee != activeWeapon)
            {
                // The melee model is requested by the id 8888, the same id SetNewActiveWeapon maps
                // to the melee slot, rather than by melee.itemId.
                CarriedEquipmentManager.Instance.ShowUnequippedWeapon(8888);
            }

            CarriedEquipmentManager.Instance.ShowEquippedWeapon();
        }


        /// <summary>
        /// Calls Weapon.Reload on every non-active gun slot, then PreloadActiveWeapon does the same
        /// for the active weapon and refreshes the HUD. Melee is left out. Unlike Reload, this
        /// skips the animation and all the coroutine gates.
        /// </summary>
        void PreloadWeapons()
        {
            if (primaryWeapon != null && primaryWeapon != activeWeapon)
            {
                primaryWeapon.Reload();
            }

            if (secondaryWeapon != null && secondaryWeapon != activeWeapon)
            {
                secondaryWeapon.Reload();
            }

            if (sidearm != null && sidearm != activeWeapon)
            {
                sidearm.Reload();
            }

            PreloadActiveWeapon();
        }


        // transform sphere radius encapsulation for shooter:Raycast
        public float GetSphereCastRadius()
        {
            return sphereCastRadius;
        }


        // calculate spherecast radius according to active weapon accuracy
        public void CalculateSphereCastRadius()
        {
            float accuracy = activeWeapon.GetAccuracy();

            // A higher accuracy value gives a thinner cast. Accuracy 0.05 gives 0.11 - 0.05 =
            // 0.06. Accuracy 0 gives 0.11, clamped to 0.1. Accuracy 0.2 gives -0.09, clamped to
            // 0.01. The result is cached and stays as computed for the last weapon until this
            // method runs again.
            sphereCastRadius = Mathf.Clamp( 0.11f - accuracy, 0.01f, 0.1f ); 

        }


        public GameObject SpawnGrenade( Vector3 spawnPoint )
        {
            // Only spawns at the given point. The grenade count is decremented in GrenadeToss, not
            // here.
            return GrenadeSpawner.instance.Spawn( spawnPoint );
        }


        public GameObject SpawnProjectile( Vector3 spawnPoint )
        {
            GameObject projectile = null;
            // Only the three listed product ids get a projectile: two use LauncherGrenadeSpawner
            // and one uses RocketSpawner. Any other active weapon returns null, so callers must
            // expect a null result.
            if (activeWeapon.productId.Equals( "M79" ) || activeWeapon.productId.Equals( "M32" ))
            {
                projectile = LauncherGrenadeSpawner.instance.Spawn( spawnPoint );
            }
            else if (activeWeapon.productId.Equals( "AT4" ))
            {
                projectile = RocketSpawner.instance.Spawn( spawnPoint );
            }
            return projectile;
        }


        public bool IsGrenadesRemaining()
        {
            // True when ArsenalManager holds at least one item under the "Grenade" product id.
            // This is the same key GrenadeToss decrements.
            if (Singleton<ArsenalManager>.instance.GetQuantityOfAmmoProductId( "Grenade" ) > 0)
            {
                return true;
            }
            return false;
        }


        public int GetNumGrenadesRemaining()
        {
            return Singleton<ArsenalManager>.instance.GetQuantityOfAmmoProductId( "Grenade" );
        }


        public void PlayMultiShellReload()
        {
            // The reload trigger is chosen from the active weapon's isPistol field: pistols get
            // the pistol reload and everything else the rifle reload.
            if (activeWeapon.isPistol)
            {
                animator.SetTrigger( "IsReloadPistol" );
            }
            else
            {
                animator.SetTrigger( "IsReloadRifle" );
            }
        }


        /*
         * Accessors
         */


        // Active weapon
        public Weapon GetActiveWeapon()
        {
            return activeWeapon;
        }


        // Ammo in magazine
        public int GetActiveAmmo()
        {
            return activeWeapon.GetMagAmmo();
        }


        // Ammo in inventory
        public int GetActiveAmmoInv()
        {
            return activeWeapon.GetInvAmmo();
        }


        public int GetActiveCapacity()
        {
            return activeWeapon.GetMagCapacity();
        }


        public void SetActiveAmmo( int ammoAmount )
        {
            // Writes the magazine count to the active weapon and mirrors it to both HUD ammo
            // readouts. No limit to capacity is applied here.
            activeWeapon.SetMagAmmo( ammoAmount );
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( ammoAmount, activeWeapon.GetMagCapacity() );
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( ammoAmount );
        }


        public void SetActiveInvAmmo( int ammoAmount )
        {
            // Only updates the HUD. The inventory count itself lives in ArsenalManager and is not
            // changed by this call.
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount( ammoAmount );
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoName( activeWeapon.GetInvAmmoName() );
        }


        // (called by Weapon.CoolDown)
        public int DecrementActiveAmmo()
        {
            // Returns the count that Weapon.DecrementMagAmmo reports after the change, and shows
            // it. CoRecoil reads the magazine afterwards to decide on an auto-reload.
            int ammoAmount = activeWeapon.DecrementMagAmmo();
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( ammoAmount, activeWeapon.GetMagCapacity() );
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount(ammoAmount);

            return ammoAmount;
        }


        // (called by Weapon.CoolDown)
        public int IncrementActiveAmmo()
        {
            // Besides the magazine readouts, also refreshes the inventory count and ammo name
            // taken from the weapon.
            int ammoAmount = activeWeapon.IncrementMagAmmo();
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( ammoAmount, activeWeapon.GetMagCapacity() );
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( ammoAmount );

            UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount( activeWeapon.GetInvAmmo() );
            UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoName( activeWeapon.GetInvAmmoName() );

            return ammoAmount;
        }


        public void PreloadActiveWeapon()
        {
            activeWeapon.Reload();
            UpdateHUD();
        }


        public Weapon GetPrimaryWeapon()
        {
            return primaryWeapon;
        }


        public Weapon GetSecondaryWeapon()
        {
            return secondaryWeapon;
        }


        public Weapon GetSidearm()
        {
            return sidearm;
        }


        // 1 or more (shotgun etc)
        public int GetActivePPS()
        {
            return activeWeapon.GetProjectilesPerShot();
        }


        public float GetActiveRof()
        {
            // Turns the weapon's rate of fire into seconds between shots: a rate of 10 gives 1 /
            // 10 = 0.1. A rate of 0 yields positive infinity under float division rather than an
            // exception.
            return 1f / activeWeapon.GetRateOfFire();
        }


        public bool GetActiveIsLauncher()
        {
            return activeWeapon.GetIsLauncher();
        }


        public bool GetActiveIsAutomatic()
        {
            return activeWeapon.GetIsAutomatic();
        }


        public bool GetActiveIsPistol()
        {
            return activeWeapon.GetIsPistol();
        }


        public bool GetActiveIsPump()
        {
            return activeWeapon.GetIsPump();
        }


        public bool GetActiveIsMultiShell()
        {
            return activeWeapon.GetIsMultiShell();
        }


        public void SetIsReloadInProgress( bool isInProgress )
        {
            isReloadInProgress = isInProgress;
        }


        public bool GetIsReloadInProgress()
        {
            return isReloadInProgress;
        }


        public void SetAnimatorMeleeTrigger()
        {
            // Pistols get the pistol melee trigger, and every other active weapon gets the rifle
            // melee trigger.
            if (GetActiveIsPistol())
            {
                animator.SetTrigger("trMeleePistol");
            }
            else
            {
                animator.SetTrigger("trMeleeRifle");
            }
        }


        // how much damage per bullet in mag
        public float GetActiveDamagePerProj()
        {
            // Each call also pushes the per-projectile damage to EnemiesManager, so a caller that
            // only wants to read the value still updates that state.
            EnemiesManager.Instance.SetCurrentPlayerDamagePP( activeWeapon.GetDamagePerProj() );
            return activeWeapon.GetDamagePerProj();
        }


        // Random aim vector for Weapon.Shooter
        public Vector3 GetRandomAimVector()
        {
            // x and y are each drawn from [-accuracy, accuracy], z is fixed at 1, and the vector
            // is not normalized. Accuracy 0.05 gives vectors such as (0.03, -0.04, 1), so a larger
            // accuracy value spreads shots wider here.
            float accuracy = activeWeapon.GetAccuracy();

            // random deviation for every shot, direction forward is constant
            return new Vector3( Random.Range( -accuracy, accuracy ), Random.Range( -accuracy, accuracy ), 1f );
        }


        public bool GetActiveIsRecoilPistol()
        {
            return activeWeapon.IsRecoilPistol();
        }


        public bool GetActiveIsRecoilAutomatic()
        {
            return activeWeapon.IsRecoilAutomatic();
        }


        public bool GetActiveIsRecoilLauncher()
        {
            return activeWeapon.IsRecoilLauncher();
        }


        public bool GetActiveIsRecoilSingle()
        {
            return activeWeapon.IsRecoilSingle();
        }


        public void ShowMuzzleFlash()
        {
            activeWeapon.ShowMuzzleFlash();

        } // ShowMuzzleFlash()


        public void PlayFiringSound()
        {
            activeWeapon.PlayFiringSound();
        }


        public void PlayOutOfAmmoSound()
        {
            AudioManager.PlayCappedSound( "out_of_ammo" );
        }


        public void PlayReloadSound( string reloadSoundName )
        {
            // The AT4 always uses the launcher reload clip and ignores the name passed in. Sounds
            // play on this GameObject, which is what StopReloadSound addresses.
            if (GetActiveWeapon().productId.Equals( "AT4" ))
            {
                AudioManager.PlaySoundOnGameObject( "reloadLauncher", gameObject );
            }
            else
            {
                AudioManager.PlaySoundOnGameObject( reloadSoundName, gameObject );
            }
        }


        public void StopReloadSound()
        {
            // Stops by GameObject rather than by clip name, which pairs it with
            // PlaySoundOnGameObject in PlayReloadSound.
            AudioManager.StopSoundOnGameObject( gameObject );
        }


        // For Gameplay Mechanics (send to CarriedEquipmentManager to retrieve a weapon id for HUD)
        public void SetNewActiveWeapon( int newWeaponId )
        {
            // Compares the id only against melee (through 8888), the primary and the sidearm. An
            // id matching none of them leaves activeWeapon unchanged. This method updates neither
            // lastRifleWeapon nor the HUD, so callers refresh the HUD themselves.
            if (newWeaponId == 8888)
            {
                activeWeapon = melee;
            }
            else if (primaryWeapon != null)
            {
                if (primaryWeapon.itemId == newWeaponId)
                {
                    activeWeapon = primaryWeapon;
                }
                else if (sidearm != null && sidearm.itemId == newWeaponId)
                {
                    activeWeapon = sidearm;
                }
            }
            else if (sidearm != null && sidearm.itemId == newWeaponId)
            {
                activeWeapon = sidearm;
            }
        } // SetNewActiveWeapon()


        // for pickups
        public void SetActiveWeapon( int newWeaponId )
        {
            // scenario #1: sidearm is the requested weapon
            if (sidearm != null && sidearm.itemId == newWeaponId)
            {
                activeWeapon = sidearm;
            }
            // scenario #2: primary weapon and secondary weapon are assigned
            else if (primaryWeapon != null && secondaryWeapon != null)
            {
                // scenario #2a: swap from sidearm back to last rifle
                if (activeWeapon == sidearm)
                {
                    // This scenario ignores newWeaponId and returns to lastRifleWeapon.
                    activeWeapon = lastRifleWeapon;
                }
                // scenario #2b: swap rifle to rifle - primary weapon and secondary weapon are the same
                else if (primaryWeapon.productId == secondaryWeapon.productId)
                {
                    // The id is not consulted here: each call toggles between the two instances,
                    // so repeated rifle switches alternate them.
                    if (activeWeapon == primaryWeapon)
                    {
                        activeWeapon = secondaryWeapon;
                        lastRifleWeapon = secondaryWeapon;
                    }
                    else
                    {
                        activeWeapon = primaryWeapon;
                        lastRifleWeapon = primaryWeapon;
                    }
                }
                // scenario #2-c: swap rifle to rifle - primary weapon and secondary weapon are different
                else
                {
                    // Any id other than the primary's selects the secondary, including an id that
                    // matches neither slot.
                    if (primaryWeapon.itemId == newWeaponId)
                    {
                        activeWeapon = primaryWeapon;
                        lastRifleWeapon = primaryWeapon;
                    }
                    else
                    {
                        activeWeapon = secondaryWeapon;
                        lastRifleWeapon = secondaryWeapon;
                    }
                }
            }
            // scenario #3: primary weapon only 
            else if (primaryWeapon != null)
            {
                // With only a primary, a non-matching id leaves the active weapon unchanged, but
                // the HUD below is still refreshed.
                if (primaryWeapon.itemId == newWeaponId)
                {
                    activeWeapon = primaryWeapon;
                    lastRifleWeapon = primaryWeapon;
                }
            }
            // scenario #4: secondary weapon only 
            else if (secondaryWeapon != null && secondaryWeapon.itemId == newWeaponId)
            {
                activeWeapon = secondaryWeapon;
                lastRifleWeapon = secondaryWeapon;
            }

            // Runs in every scenario, including the ones that changed nothing.
            UpdateHUD();
        } // SetActiveWeapon()


        // find equipped weapon slot and swap
        public void PickupWeapon( GameObject weaponGameobject )
        {
            // The product id and magazine count are read before DeSpawn is called, so the pickup
            // keeps the round count of the ground weapon as it was.
            Weapon groundWeapon = weaponGameobject.GetComponent<Weapon>();
            string pickupProductId = groundWeapon.productId;

            WeaponSpawner.instance.DeSpawn( weaponGameobject );
            EquipNewWeapon( pickupProductId, groundWeapon.GetMagAmmo() );
        }


        // for pickups
        public void EquipNewWeapon( string pickupProductId, int ammo )
        {
            // Dispatches on which slot is in hand. With melee active none of the branches runs and
            // nothing is equipped.
            if (activeWeapon == sidearm)
            {
                sidearm_pickup( pickupProductId, ammo );
            }
            else if (activeWeapon == primaryWeapon)
            {
                primary_pickup( pickupProductId, ammo );
            }
            else if (activeWeapon == secondaryWeapon)
            {
                secondary_pickup( pickupProductId, ammo );
            }
        } // EquipNewWeapon()


        private void sidearm_pickup( string pickupProductId, int ammo )
        {
            // Runs with the sidearm in hand. An empty primary slot is filled first, then an empty
            // secondary. With both full, the activeWeapon == sidearm test makes the primary the
            // one dropped and replaced. The first two branches act the same.
            if (primaryWeapon == null && secondaryWeapon == null)
            {
                ActivatePrimaryWeapon( pickupProductId, ammo );
            }
            else if (primaryWeapon == null)
            {
                ActivatePrimaryWeapon( pickupProductId, ammo );
            }
            else if (secondaryWeapon == null)
            {
                ActivateSecondaryWeapon( pickupProductId, ammo );
            }
            else if (activeWeapon == primaryWeapon || activeWeapon == sidearm)
            {
                DropPrimaryWeapon();
                ActivatePrimaryWeapon( pickupProductId, ammo );
            }
            else if (activeWeapon == secondaryWeapon)
            {
                DropSecondaryWeapon();
                ActivateSecondaryWeapon( pickupProductId, ammo );
            }
        }


        private void primary_pickup( string pickupProductId, int ammo )
        {
            // Runs with the primary in hand. An empty secondary slot takes the pickup, and
            // ActivateSecondaryWeapon then switches to it. Otherwise the held primary is dropped
            // and replaced in hand.
            if (secondaryWeapon == null)
            {
                ActivateSecondaryWeapon( pickupProductId, ammo );
            }
            else
            {
                DropPrimaryWeapon();
                ActivatePrimaryWeapon( pickupProductId, ammo );
            }
        }


        private void secondary_pickup( string pickupProductId, int ammo )
        {
            // Runs with the secondary in hand. An empty primary slot takes the pickup and the
            // player switches to it. Otherwise the held secondary is dropped and replaced in hand.
            if (primaryWeapon == null)
            {
                ActivatePrimaryWeapon( pickupProductId, ammo );
            }
            else
            {
                DropSecondaryWeapon();
                ActivateSecondaryWeapon( pickupProductId, ammo );
            }
        }


        public void DropPrimaryWeapon()
        {
            // Hides the carried model and spawns a ground copy at the hand spawn point that
            // carries the current magazine. The slot reference is not cleared here; the pickup
            // helpers reassign it right after.
            CarriedEquipmentManager.Instance.HideUnequippedWeapon( primaryWeapon.itemId );
            WeaponSpawner.instance.Spawn( primaryWeapon.productId, WeaponSpawner.instance.spawnPoint_playerHand, primaryWeapon.GetMagAmmo() );
        }


        public void DropSecondaryWeapon()
        {
            // Same as DropPrimaryWeapon for the secondary slot, so a dropped rifle keeps its
            // rounds when picked up again.
            CarriedEquipmentManager.Instance.HideUnequippedWeapon( secondaryWeapon.itemId );
            WeaponSpawner.instance.Spawn( secondaryWeapon.productId, WeaponSpawner.instance.spawnPoint_playerHand, secondaryWeapon.GetMagAmmo() );
        }


        private void ActivatePrimaryWeapon( string pickupProductId, int ammo )
        {
            // scenario state
            bool swapRequired = false;

            // Decided before the loop, because the loop can reassign activeWeapon and
            // primaryWeapon. A pickup made with the secondary or sidearm in hand ends with
            // SwitchWeapon. A pickup made with the primary in hand replaces it in place.
            if (activeWeapon == secondaryWeapon || activeWeapon == sidearm)
            {
                swapRequired = true;
            }

            // find the carried weapon instance for the pickup and assign it as primary
            foreach (Weapon baseWeapon in CarriedEquipmentManager.Instance.GetEquippedWeaponsList())
            {
                // Skipping the secondary's instance lets a pickup of the same product bind a
                // separate instance. The first other match wins. If nothing matches, no slot
                // changes and only the switch or HUD step below runs.
                if(baseWeapon == secondaryWeapon)
                {
                    continue;
                }
                else if (baseWeapon.productId == pickupProductId)
                {
                    // When the primary is in hand, the active reference moves to the new instance
                    // too, so the pickup is held at once.
                    if (activeWeapon == primaryWeapon)
                    {
                        activeWeapon = baseWeapon;
                    }

                    primaryWeapon = baseWeapon;
                    // The ground weapon's magazine count replaces whatever this instance held.
                    primaryWeapon.SetMagAmmo( ammo );
                    // Also becomes lastRifleWeapon, which CoSwitchWeapon uses as the target when
                    // leaving the sidearm.
                    lastRifleWeapon = primaryWeapon;
                    break;
                }
            }


            // scenario: need to swap to new primary
            if (swapRequired)
            {
                // SwitchWeapon can still decline: during recoil, reload or pump, during another
                // uninterruptible action, or when IsOkToSwitch fails. The slot stays assigned
                // either way.
                SwitchWeapon();
            }
            // scenario: don't need to swap
            else
            {
                // update HUD with active weapon stats (primary or sidearm)
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( activeWeapon.GetMagAmmo(), activeWeapon.GetMagCapacity() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( activeWeapon.GetMagAmmo() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount( activeWeapon.GetInvAmmo() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoName( activeWeapon.GetInvAmmoName() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetSpriteWeapon( activeWeapon.productId );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetWeaponName( activeWeapon.productId );
            }
        }


        private void ActivateSecondaryWeapon( string pickupProductId, int ammo )
        {
            // scenario state
            bool swapRequired = false;

            // Mirrors ActivatePrimaryWeapon with the roles swapped: the primary's instance is
            // skipped, and a switch is needed when the primary or the sidearm is in hand.
            if (activeWeapon == primaryWeapon || activeWeapon == sidearm)
            {
                swapRequired = true;
            }

            // find the carried weapon instance for the pickup and assign it as secondary
            foreach (Weapon baseWeapon in CarriedEquipmentManager.Instance.GetEquippedWeaponsList())
            {
                if (baseWeapon == primaryWeapon)
                {
                    continue;
                }
                else if (baseWeapon.productId == pickupProductId)
                {
                    if (activeWeapon == secondaryWeapon)
                    {
                        activeWeapon = baseWeapon;
                    }

                    secondaryWeapon = baseWeapon;
                    secondaryWeapon.SetMagAmmo( ammo );
                    // From the sidearm, CoSwitchWeapon heads to lastRifleWeapon, which this line
                    // has just pointed at the new secondary. From the primary, it heads to
                    // secondaryWeapon, which is the same instance.
                    lastRifleWeapon = secondaryWeapon;
                    break;
                }
            }


            // scenario: need to swap to new secondary
            if (swapRequired)
            {
                SwitchWeapon();
            }
            // scenario: don't need to swap
            else
            {
                // update HUD with active weapon stats (primary or sidearm)
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( activeWeapon.GetMagAmmo(), activeWeapon.GetMagCapacity() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetAmmoAmount( activeWeapon.GetMagAmmo() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount( activeWeapon.GetInvAmmo() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoName( activeWeapon.GetInvAmmoName() );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetSpriteWeapon( activeWeapon.productId );
                UIManager.Instance.GetPanelManager().GetHUDPanel().SetWeaponName( activeWeapon.productId );
            }
        }


        public void CreateBulletImpact( Vector3 hitLocation, Vector3 hitNormal )
        {
            GameObject impactPrefab = activeWeapon.GetImpactPrefab();
            // A weapon without its own impact prefab falls back to the inspector-assigned default.
            if (impactPrefab == null) // use the default if the weapon didn't have one
            {
                impactPrefab = defaultImpactPrefab;
            }

            // The object comes from CFX_SpawnSystem and is only positioned and rotated here.
            GameObject impact = CFX_SpawnSystem.GetNextObject( impactPrefab, true );

            impact.transform.position = hitLocation;
            impact.transform.rotation = Quaternion.FromToRotation( Vector3.forward, hitNormal ); // position decal outward away from contact
        }


        public void InventorizeLoadout()
        {

        } // InventorizeLoadout()


        public void InventorizeLoadoutAmmo()
        {
            // Ammo goes into the arsenal, weapons stay on character
            if (primaryWeapon != null)
            {
                // Adds each filled gun slot's magazine count to ArsenalManager under that weapon's
                // ammo. Melee is skipped, and the magazines themselves are not emptied here.
                Singleton<ArsenalManager>.instance.IncrementQuantityOfAmmoByWeaponProdId( primaryWeapon.productId, primaryWeapon.GetMagAmmo() );
            }
            if (secondaryWeapon != null)
            {
                Singleton<ArsenalManager>.instance.IncrementQuantityOfAmmoByWeaponProdId( secondaryWeapon.productId, secondaryWeapon.GetMagAmmo() );
            }
            if (sidearm != null)
            {
                Singleton<ArsenalManager>.instance.IncrementQuantityOfAmmoByWeaponProdId( sidearm.productId, sidearm.GetMagAmmo() );
            }

        } // InventorizeLoadoutAmmo()


        public void SaveAllAmmo()
        {


        } // SaveAllAmmo()


        void OnDisable()
        {
            // A coroutine stopped mid-run never reaches its own closing flag reset. Clearing the
            // flags here keeps a flag left true from blocking reloads, swaps or attacks once the
            // object runs again.
            ResetCoroutineFlags();
        }


        public void Reset()
        {
            // Coroutines are stopped first so none can set a flag again after ResetCoroutineFlags.
            // The animator then jumps to AimLayerStart with no blend, all carried models are
            // hidden, and Init rebuilds the slots from the loadout.
            StopAllCoroutines();
            ResetCoroutineFlags();

            animator.CrossFade("AimLayerStart", 0);
            CarriedEquipmentManager.Instance.HideEquippedWeapon();
            CarriedEquipmentManager.Instance.HideAllUnequippedWeapons();

            // re-load the characters weapon details (active weapon should be Unequipped)
            isInitialized = false;
            Init();
        }


        // defensive programming
        public void ResetCoroutineFlags()
        {
            isRunning_CoUninterruptibleAction = false;
            isRunning_CoShotgunPump = false;
            isRunning_CoRecoil = false;
            isRunning_CoReload = false;
            isRunning_CoAttack = false;
            // A reload cut short leaves its flags set, which would refuse every later reload.
            isReloadInProgress = false;
            // activeWeapon is null before the first Init, and OnDisable can reach this method at
            // that point.
            if (activeWeapon != null)
            {
                activeWeapon.IsReloadInProgress = false;
            }
        }


        public bool GetIsRunningCoUninterruptibleAction()
        {
            return isRunning_CoUninterruptibleAction;
        }


        // state evaluation
        public bool IsOkToSwitch()
        {
            // Allows a rifle switch only when a rifle has been active before and the target rifle
            // slot exists. Example: primary in hand with an empty secondary fails. Sidearm in hand
            // with both rifle slots filled and lastRifleWeapon set passes. Both rifle slots empty
            // also fails.
            bool isPlausible = true;
            if (lastRifleWeapon == null)
            {
                isPlausible = false;
            }
            else if (primaryWeapon == null && secondaryWeapon == null)
            {
                isPlausible = false;
            }
            else if (activeWeapon == primaryWeapon && secondaryWeapon == null)
            {
                isPlausible = false;
            }
            else if (activeWeapon == secondaryWeapon && primaryWeapon == null)
            {
                isPlausible = false;
            }

            return isPlausible;
        }


        /*
         * Attributes
         */
        public bool IsAttackDisabled
        {
            get { return isAttackDisabled; }
            set { isAttackDisabled = value; }
        }

        public bool IsAttackPressed
        {
            get { return isAttackPressed; }
            set { isAttackPressed = value; }
        }


        /*
         * Behaviors (called from BPC and FSM State)
         */
        public void Attack( bool isAttacking )
        {
            // sanity check
            if (activeWeapon == null)
            {
                return;
            }

            // A disabled attack refuses a press but still takes the release.
            if (isAttackDisabled && isAttacking)
            {
                return;
            }

            // start or stop coroutine depending on attack key state
            if (isAttacking)
            {
                // Pressing again while CoAttack still runs only sets the flag, so one coroutine
                // serves the whole hold.
                isAttackPressed = true;

                if (!isRunning_CoAttack)
                {
                    StartCoroutine( CoAttack() );
                }

            }
            else
            {
                isAttackPressed = false;
            }

        } // Attack( bool isAttacking )


        /// <summary>
        /// Calls Weapon.Attack once per frame while the button is held and adds no timing of its
        /// own. A release is seen at the next loop test, after which the run flag clears.
        /// </summary>
        IEnumerator CoAttack()
        {
            isRunning_CoAttack = true;

            while (isAttackPressed)
            {
                activeWeapon.Attack();

                yield return null;
            }

            isRunning_CoAttack = false;
        } // CoAttack()


        /// <summary>
        /// Single attack: leaves isAttackPressed and CoAttack alone, but still honours the null
        /// check and the disable flag.
        /// </summary>
        public void Attack()
        {
            // sanity check
            if (activeWeapon == null)
            {
                return;
            }

            if (isAttackDisabled)
            {
                return;
            }

            activeWeapon.Attack();

        } // Attack()


        public void SwapWeapon()
        {
            // 'defensive programming' to  not interrupt other uninterruptible states
            if (isRunning_CoRecoil || isRunning_CoShotgunPump || isRunning_CoReload)
            {
                return;
            }

            // to disallow switching to pistol when melee is all the player has
            if (activeWeapon == melee && primaryWeapon == null && sidearm == null)
            {
                return;
            }

            // Unlike SwitchWeapon, this does not consult IsOkToSwitch, because it cycles through
            // all slots rather than between rifles.
            if (!isRunning_CoUninterruptibleAction)
            {
                StartCoroutine( CoSwapWeapon() );
            }
        }


        /// <summary>
        /// Cycles the carried weapons: primary goes to sidearm (or melee when there is none),
        /// sidearm goes to melee, and melee goes to primary (or sidearm when there is none). With
        /// the secondary in hand no branch matches, so the id stays 0 and the type stays Unarmed,
        /// which leaves LoadoutManager's last-used type unchanged.
        /// </summary>
        IEnumerator CoSwapWeapon()
        {
            isRunning_CoUninterruptibleAction = true;
            isInterruptReload = true;

            // determing new weapon, prepare animator statevars.
            int switchWeaponId = 0;
            WeaponType newWeaponType = WeaponType.Unarmed;
            if (primaryWeapon != null && activeWeapon.itemId == primaryWeapon.itemId)
            {
                if (sidearm != null)
                {
                    animator.SetBool("isMelee", false);
                    animator.SetBool("isPistol", true);
                    animator.SetBool("isRifle", false);

                    switchWeaponId = sidearm.itemId;
                    newWeaponType = WeaponType.Sidearm;
                }
                else
                {
                    animator.SetBool("isMelee", true);
                    animator.SetBool("isPistol", false);
                    animator.SetBool("isRifle", false);

                    // melee is dereferenced without a null check here and in the two branches below,
                    // so this coroutine assumes a melee weapon is always assigned.
                    switchWeaponId = melee.itemId;
                    newWeaponType = WeaponType.Melee;
                }
            }
            else if (sidearm != null && activeWeapon.itemId == sidearm.itemId)
            {
                animator.SetBool("isMelee", true);
                animator.SetBool("isPistol", false);
                animator.SetBool("isRifle", false);

                switchWeaponId = melee.itemId;
                newWeaponType = WeaponType.Melee;
            }
            else if (activeWeapon.itemId == melee.itemId)
            {
                if (primaryWeapon != null)
                {
                    animator.SetBool("isMelee", false);
                    animator.SetBool("isPistol", false);
                    animator.SetBool("isRifle", true);

                    switchWeaponId = primaryWeapon.itemId;
                    newWeaponType = WeaponType.PrimaryWeapon;
                }
                else
                {
                    animator.SetBool("isMelee", false);
                    animator.SetBool("isPistol", true);
                    animator.SetBool("isRifle", false);

                    switchWeaponId = sidearm.itemId;
                    newWeaponType = WeaponType.Sidearm;
                }
            }


            // start animation
            animator.SetTrigger( "trUnequip" );


            // until unequipped animation completes
            while (true)
            {
                // The active weapon changes only once the aim layer reports Unequipped, so stats
                // and HUD stay on the old weapon during the unequip animation.
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( currentAimLayer );

                if (aimLayerState.IsName( "Unequipped" ))
                {
                    break;
                }

                yield return null;
            }


            // This path sets the animator class flags and the id but fires no trEquip and does no
            // layer blending. The loop below only polls for Idle.
            SetNewActiveWeapon( switchWeaponId );


            // until equip animation completes
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( currentAimLayer );

                if (aimLayerState.IsName( "Idle" ))
                {
                    break;
                }

                yield return null;
            }


            // remember last used weapon type (for start weapon at run startup)
            if (newWeaponType != WeaponType.Unarmed)
            {
                // Stored only after the equip has finished, so DetermineActiveWeapon starts the
                // next Init on this weapon class.
                Singleton<LoadoutManager>.Instance.SetWeaponTypeLastUsed( newWeaponType );
            }

            UpdateHUD();


            // prevent players from cheesing dodges w/ swap instead of reload
            if (activeWeapon.GetMagAmmo() <= 0)
            {
                // Reload runs here while the uninterruptible flag is still set, which Reload does
                // not check. Its own gates still apply.
                Reload();
            }


            isRunning_CoUninterruptibleAction = false;

        } // CoSwapWeapon()


        // drop weapon slot (for pickups)
        public void SwitchWeapon()
        {
            // defensive programming
            if (isRunning_CoRecoil || isRunning_CoReload || isRunning_CoShotgunPump)
            {
                return;
            }

            // IsOkToSwitch is checked before the coroutine starts, and CoSwitchWeapon relies on
            // that check for the target slot existing.
            if (!isRunning_CoUninterruptibleAction && IsOkToSwitch())
            {
                StartCoroutine( CoSwitchWeapon() );
            }

        } // SwitchWeapon()


        IEnumerator CoSwitchWeapon()
        {
            // Held from the unequip trigger until the equip reaches Idle, covering both waits and
            // the blend.
            isRunning_CoUninterruptibleAction = true;
            isInterruptReload = true;

            // start weapon angle animation
            animator.SetTrigger( "trUnequip" );


            // wait until unequip animation is complete
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( currentAimLayer );

                if (aimLayerState.IsName( "Unequipped" ))
                {
                    break;
                }

                yield return null;
            }


            // determine which weapon to equip
            int switchWeaponId = activeWeapon.itemId;

            // scenario: currently have the sidearm drawn, switch back to last drawn rifle.
            if (sidearm != null && activeWeapon.itemId == sidearm.itemId)
            {
                // Example: with primary, secondary and sidearm carried, the sidearm in hand and
                // the secondary last used, the secondary's id is chosen.
                switchWeaponId = lastRifleWeapon.itemId;
            }
            // scenario: primary rifle drawn, switch to secondary rifle.
            else if (primaryWeapon != null && activeWeapon.itemId == primaryWeapon.itemId)
            {
                // IsOkToSwitch already refused the case of the primary in hand with no secondary
                // before this coroutine began.
                switchWeaponId = secondaryWeapon.itemId;
            }
            // scenario: secondary rifle drawn, switch to the primary.
            else if (secondaryWeapon != null && activeWeapon.itemId == secondaryWeapon.itemId)
            {
                switchWeaponId = primaryWeapon.itemId;
            }


            // set as active weapon and set the weapon state variables/animations
            SetActiveWeapon( switchWeaponId );


            // start equip animation
            animator.SetTrigger( "trEquip" );

            /// prepare for model & 'inbetween' animation blending
            float gradualLayerVal = 0f;

            /// while animation is playing
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( currentAimLayer );

                // until equip animation completes
                if (aimLayerState.IsName( "Idle" ))
                {
                    break;
                }

                // transition between unequip and equip by iterating weight of aimlayer
                gradualLayerVal = Mathf.Lerp( gradualLayerVal, 1f, 0.05f );
                // Each frame moves the weight 5% of the remaining way to 1: 0, then 0.05, 0.0975,
                // about 0.143. It never reaches 1 inside the loop, so it is set to 1 after the
                // loop.
                animator.SetLayerWeight( currentAimLayer, gradualLayerVal );

                // ..and de-iterating all other layers.
                for (int i = 5; i < animator.layerCount - 1; i++)
                {
                    // Layers from index 5 up to, but not including, the last one fade the other
                    // way, skipping the aim layer. With 9 layers this touches indices 5 and 7: 6
                    // is the aim layer and 8 is left alone.
                    if (i != currentAimLayer)
                    {
                        animator.SetLayerWeight( i, 1f - gradualLayerVal );
                    }
                }

                yield return null;
            }


            // completion: de-instate model blending
            animator.SetLayerWeight( currentAimLayer, 1f );
            // After the blend, every layer in that same range except the aim layer ends at weight
            // 0.
            for (int i = 5; i < animator.layerCount - 1; i++)
            {
                if (i != currentAimLayer)
                {
                    animator.SetLayerWeight( i, 0f );
                }
            }


            isRunning_CoUninterruptibleAction = false;

        } // CoSwitchWeapon()


        /// <summary>
        /// Needs only a sidearm that is not already in hand, with no IsOkToSwitch check. The same
        /// recoil, reload and pump gates as SwitchWeapon apply.
        /// </summary>
        public void DrawSidearm()
        {
            // no need to switch if already equipped
            if (sidearm == null || activeWeapon == sidearm)
            {
                return;
            }

            // defensive programming
            if (isRunning_CoRecoil || isRunning_CoReload || isRunning_CoShotgunPump)
            {
                return;
            }

            if (!isRunning_CoUninterruptibleAction)
            {
                StartCoroutine( CoDrawSidearm() );
            }

        } // DrawSidearm()


        /// <summary>
        /// Follows the same unequip, SetActiveWeapon, trEquip and layer-blend sequence as
        /// CoSwitchWeapon, with the sidearm as a fixed target. SetActiveWeapon's first scenario
        /// picks it by id.
        /// </summary>
        IEnumerator CoDrawSidearm()
        {
            isRunning_CoUninterruptibleAction = true;
            isInterruptReload = true;

            // start weapon angle animation
            animator.SetTrigger( "trUnequip" );


            // wait until unequip animation is complete
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( currentAimLayer );

                if (aimLayerState.IsName( "Unequipped" ))
                {
                    break;
                }

                yield return null;
            }


            // set as active weapon and set the weapon state variables/animations
            SetActiveWeapon( sidearm.itemId );


            // start equip animation
            animator.SetTrigger( "trEquip" );

            /// prepare for model & 'inbetween' animation blending
            float gradualLayerVal = 0f;

            /// while animation is playing
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( currentAimLayer );

                // until equip animation completes
                if (aimLayerState.IsName( "Idle" ))
                {
                    break;
                }

                // transition between unequip and equip by iterating weight of aimlayer
                gradualLayerVal = Mathf.Lerp( gradualLayerVal, 1f, 0.05f );
                animator.SetLayerWeight( currentAimLayer, gradualLayerVal );

                // ..and de-iterating all other layers.
                for (int i = 5; i < animator.layerCount - 1; i++)
                {
                    if (i != currentAimLayer)
                    {
                        animator.SetLayerWeight( i, 1f - gradualLayerVal );
                    }
                }

                yield return null;
            }


            // completion: de-instate model blending
            animator.SetLayerWeight( currentAimLayer, 1f );
            for (int i = 5; i < animator.layerCount - 1; i++)
            {
                if (i != currentAimLayer)
                {
                    animator.SetLayerWeight( i, 0f );
                }
            }


            isRunning_CoUninterruptibleAction = false;

        } // CoDrawSidearm()


        /// <summary>
        /// Called per shot. A shot during a running CoRecoil only sets isRecoiling, which the
        /// running loop turns into the next attack trigger.
        /// </summary>
        public void Recoil()
        {
            isRecoiling = true;

            if (!isRunning_CoRecoil)
            {
                StartCoroutine( CoRecoil() );
            }

        } // Recoil()


        /// <summary>
        /// Fires one attack trigger per shot by slot: trAttackRifle for automatic rifles,
        /// trAttackRifleStrong for other rifles, trAttack for the sidearm, trAttackMelee for melee.
        /// It then waits 0.1 s. It keeps looping while the aim layer is in a Recoil state or one of
        /// the three Recoil-to-Idle transitions, and ends on the first frame it sees neither.
        /// </summary>
        IEnumerator CoRecoil()
        {
            isRunning_CoRecoil = true;

            while (true)
            {
                // while shooting continue resetting the recoil state so it doesn't get stuck
                if (isRecoiling)
                {
                    isRecoiling = false;

                    if (activeWeapon == primaryWeapon || activeWeapon == secondaryWeapon)
                    {
                        if (activeWeapon.GetIsAutomatic())
                        {
                            animator.SetTrigger( "trAttackRifle" );
                        }
                        else
                        {
                            animator.SetTrigger( "trAttackRifleStrong" );
                        }
                    }
                    else if (activeWeapon == sidearm)
                    {
                        animator.SetTrigger( "trAttack" );
                    }
                    else if (activeWeapon == melee)
                    {
                        animator.SetTrigger( "trAttackMelee" );
                    }

                    yield return new WaitForSeconds( 0.1f );
                }

                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( AIMLAYER );
                AnimatorTransitionInfo transitionLayerState = animator.GetAnimatorTransitionInfo( AIMLAYER );

                if (transitionLayerState.IsName( "Sidearm.Recoil -> Sidearm.Idle" ) ||
                    transitionLayerState.IsName( "Rifle.Recoil -> Rifle.Idle" ) ||
                    transitionLayerState.IsName( "Melee.Recoil -> Melee.Idle" ))
                {
                }
                else
                {
                    if (aimLayerState.IsName( "Recoil" ))
                    {
                    }
                    else
                    {
                        break;
                    }
                }

                yield return null;
            }

            isRunning_CoRecoil = false;


            // Auto-reload runs only after isRunning_CoRecoil is cleared. Reload() refuses to start
            // while that flag is set, so moving this check above the line that clears it would stop
            // the reload from ever starting.
            if (GetActiveWeapon().GetMagAmmo() <= 0)
            {
                Debug.Log( "Mag empty, auto-reloading..." );
                Reload();
            }

        } // CoRecoil()


        // called by BPC
        public void Reload()
        {
            // Gates run in this order: fist, reload already flagged, recoil running, magazine
            // full, no inventory ammo for the product id, coroutine already running. Example: 0 of
            // 30 rounds with 60 in the arsenal and nothing running starts CoReload. 30 of 30
            // returns at the full-magazine check.
            Debug.Log("Reload called by WeaponsLoadout");

            // no reload if not enabled
            if (GetActiveWeapon().GetIsFist())
            {
                return;
            }

            // no reload if reload is in progress
            if (isReloadInProgress)
            {
                Debug.Log("NOT RELOADING - Weapon already reloading");
                return; 
            }
            
            // no reload while recoiling
            if (isRunning_CoRecoil)
            {
                Debug.Log("NOT RELOADING - Weapon is recoiling, no reload possible");
                return;
            }
 

            // if the total capacity of the mag is full, don't even run the action.
            if (GetActiveWeapon().GetMagAmmo() >= GetActiveWeapon().GetMagCapacity())
            {
                Debug.Log("NOT RELOADING - Mag full, no reload needed");
                return;
            }

            // check if there is any ammo in inventory
            if (Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoWeaponProdId( GetActiveWeapon().productId ) <= 0)
            {
                Debug.Log( "NOT RELOADING - No more ammo in inventory" );
                return;
            }
     

            // only run if a reload is not already running
            if (!isRunning_CoReload)
            {
                Debug.Log("Starting reload coroutine");
                StartCoroutine( CoReload() );
            }
            else
            {
                Debug.Log("Reload coroutine already running");
            }
        } // Reload()


        // use whenever and not worry bad animation states because of interrupting reload 
        public void InterruptReload()
        {
            // Sets the flag that CoReload's loop checks, stops the reload clip by name and snaps
            // the animator to Idle. A CoReload still in its 1.25 s wait sees the flag once the
            // wait ends, skips the refill and clears its own flags.
            isInterruptReload = true;
            AudioManager.StopSound( "reload" );
            animator.CrossFade( "Idle", 0.0f );
        } // InterruptReload()


        /// <summary>
        /// Marks the reload on this class and on the weapon, plays trReload and the reload sound,
        /// waits 1.25 s, then polls each frame until the aim layer is Idle or an interrupt is
        /// raised. Only an uninterrupted run calls Weapon.Reload, so an interrupted reload leaves
        /// the magazine as it was.
        /// </summary>
        IEnumerator CoReload()
        {
            // various 'running state' and 'triggering state' bits for environment
            isRunning_CoReload = true;
            isReloadInProgress = true;
            activeWeapon.IsReloadInProgress = true;
            Debug.Log("CoReload started, activeWeapon.IsReloadInProgress: " + activeWeapon.IsReloadInProgress);
            // Cleared at the start so that an interrupt raised earlier by a swap, switch or
            // sidearm draw does not cancel this reload.
            isInterruptReload = false;

            // start reloading animation
            animator.SetTrigger( "trReload" );
            AudioManager.PlaySound( "reload" );

            // brief delay before checking the animation state
            yield return new WaitForSeconds( 1.25f );


            while (true)
            {
                if (isInterruptReload)
                {
                    break;
                }

                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( AIMLAYER );
                if (aimLayerState.IsName( "Idle" ))
                {
                    break;
                }

                yield return null;
            }


            // with animation complete, complete inventory decrement and mag increment in player Weapon instance.
            if (!isInterruptReload)
            {
                GetActiveWeapon().Reload();
            }
            

            // various 'running state' bits for environment
            activeWeapon.IsReloadInProgress = false;
            // The three flags clear together, so all of Reload's gates reopen in the same frame.
            isReloadInProgress = false;
            isRunning_CoReload = false;

        } // CoReload()


        public void ShotgunPump()
        {
            // One pump per run: calls while a pump is pending are ignored. The run flag blocks
            // swapping, switching and drawing the sidearm until the pump trigger fires.
            if (!isRunning_CoShotgunPump)
            {
                StartCoroutine( CoShotgunPump() );
            }

        } // ShotgunPump()


        IEnumerator CoShotgunPump()
        {
            // various runstate bit for blocking in shoot()
            isRunning_CoShotgunPump = true;


            // give enough time for the shot to finish its animation before starting....
            yield return new WaitForSeconds( 0.05f );

            while (true)
            {
                // Polls layer 0, not the aim layer, and waits for it to leave Rifle_Shoot_Single.
                // The pump trigger goes out 0.1 s after that.
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( 0 );
                if (aimLayerState.IsName( "Rifle_Shoot_Single" ))
                {
                }
                else
                {
                    break;
                }

                yield return null;
            }


            // little gap forced to let recoil start up before a pump occurs
            yield return new WaitForSeconds( 0.1f );


            // start pump animation
            animator.SetTrigger( "trShotgunPump" );
            AudioManager.PlaySound( "pump" );


            // runstate bit cleanup
            isRunning_CoShotgunPump = false;

        } // CoShotgunPump()



        // PlayMaker Interaction
        public void GrenadeToss()
        {
            Debug.Log("GrenadeToss called by WeaponsLoadout");

            // Refused while any uninterruptible action runs, including an earlier toss still in
            // progress.
            if (!isRunning_CoUninterruptibleAction)
            {
                // decrement ammo only for a toss that happens
                Singleton<ArsenalManager>.instance.DecrementQuantityOfAmmoProdId( "Grenade", 1 );
                StartCoroutine( CoGrenadeToss() );
            }

        } // GrenadeToss()


        /// <summary>
        /// Drops layer 1 to weight 0, waits 0.15 s, waits while layer 0 is in Grenade_Toss, ramps
        /// layer 1 back up for 0.65 s and ends at 0.75. The uninterruptible flag is held
        /// throughout, so swaps and melee cannot start mid-throw.
        /// </summary>
        IEnumerator CoGrenadeToss()
        {
            isRunning_CoUninterruptibleAction = true;

            // sideline all shooter weapon animations
            animator.SetLayerWeight( 1, 0f );


            yield return new WaitForSeconds( 0.15f );
            // If layer 0 is not in Grenade_Toss when the 0.15 s wait ends, this loop exits on its
            // first pass.
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( 0 );

                if (aimLayerState.IsName( "Grenade_Toss" ))
                {
                }
                else
                {
                    break;
                }

                yield return null;
            }


            float tempTimer = Time.time;
            float smoothLayerBlend = 0f;
            // Over 0.65 s the weight climbs by elapsed frame time, so it reaches roughly 0.65
            // rather than 1 by the end. The line after the loop then sets it to 0.75.
            while (Time.time < tempTimer + 0.65f)
            {
                smoothLayerBlend += Time.deltaTime;
                animator.SetLayerWeight( 1, smoothLayerBlend );
                yield return null;
            }


            animator.SetLayerWeight( 1, 0.75f ); // corrects for gun floating in blank space while animating away



            isRunning_CoUninterruptibleAction = false;

        } // CoGrenadeToss()


        // PlayMaker Interaction
        public void MeleeAttack()
        {
            // Gated only by the uninterruptible flag, so a melee attack can start during a reload
            // or recoil.
            if (!isRunning_CoUninterruptibleAction)
            {
                StartCoroutine( CoMeleeAttack() );
            }

        } // MeleeAttack()


        /// <summary>
        /// Same shape as CoGrenadeToss without the ramp: layer 1 to 0, 0.15 s, wait while layer 0
        /// is in either melee state, 0.45 s more, then straight to 0.75.
        /// </summary>
        IEnumerator CoMeleeAttack()
        {
            isRunning_CoUninterruptibleAction = true;

            // sideline all shooter weapon animations
            animator.SetLayerWeight( 1, 0f );


            yield return new WaitForSeconds( 0.15f );

            // until melee animation completes
            while (true)
            {
                AnimatorStateInfo aimLayerState = animator.GetCurrentAnimatorStateInfo( 0 );

                if (aimLayerState.IsName( "Rifle_Melee" ) || aimLayerState.IsName( "Pistol_Melee" ))
                {
                }
                else
                {
                    break;
                }

                yield return null;
            }


            // wait for swing to finish
            yield return new WaitForSeconds( 0.45f );


            animator.SetLayerWeight( 1, 0.75f ); // corrects for gun floating in blank space while animating away



            // Cleared last, which keeps swaps, grenade tosses and further melee attacks out until
            // the layer weight is restored.
            isRunning_CoUninterruptibleAction = false;

        } // CoMeleeAttack()

    } // class
} // namespace
