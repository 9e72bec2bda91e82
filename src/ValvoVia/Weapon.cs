/*
 * Models one equippable weapon, firearm or melee, whose behaviour comes from inspector fields,
 * with a private Magazine tracking loaded rounds that is read from and written to DataManager
 * under productId + "Magazine". Attack checks a trigger pull against WeaponManager's
 * uninterruptible-action state, the reload flag, ammo and a fire-rate timer. It then starts
 * ExecuteAttack, which records the shot, plays sound, flash and recoil, spends a round and spawns
 * projectiles through PoolBoss. Reload and IncrementMagAmmo move rounds from ArsenalManager's
 * inventory into the magazine. Init must run before any method that reads the magazine, since it
 * is null until then.
 */
using System;
using System.Collections;
using ValvoVia;
using UnityEngine;

namespace ValvoVia {

    public class Weapon : Equippable {

        public string weaponName;
        public Transform projectilePrefab;
        public int ammoType;
        public GameObject impactPrefab;
        public int projectilesPerShot;
        public float damagePerProjectile;
        public bool isPistol;
        public bool isPump;
        public bool isMultiShell;
        public bool isAutomatic;
        public bool isCaseless;
        public bool isMelee;
        public bool isFist;
        public bool isLauncher;
        public bool isRecoilPistol;
        public bool isRecoilAutomatic;
        public bool isRecoilLauncher;
        public bool isRecoilSingle;
        public float accuracy;
        public float rateOfFire;
        public int maxCarryAmmo;
        public string firingSoundName;
        public Transform projectileSpawnPoint;
        public GameObject muzzleFlash;
        public GameObject shell;
        public GameObject impactEffect;
        public int magCapacity;

        [Serializable]
        class Magazine {
            public int MagAmmo { get; set; }
            public int MagCapacity { get; set; }
        }

        /// <summary>
        /// Null until Init runs; holds rounds loaded and capacity, persisted separately from the
        /// inventory count that ArsenalManager keeps.
        /// </summary>
        private Magazine magazine;
        /// <summary>
        /// Time.time of the last accepted shot or empty click; Attack compares it against the
        /// current time to throttle both.
        /// </summary>
        private float timeOfAttack;
        private bool isReloadInProgress = false;
        private bool isRunning_CoMuzzleFlash = false;
        /// <summary>
        /// Seconds of flash left; each ShowMuzzleFlash call resets it to 0.05, so rapid shots keep
        /// one running coroutine alive instead of starting another.
        /// </summary>
        private float timerMuzzleFlash;
        /// <summary>
        /// Time.time of the last random spin, so the flash rotates at most once every 0.5 seconds.
        /// </summary>
        private float timerSpinMuzzleFlash;

        // Use this for initialization
        void Awake () {
            // Keeps the flash hidden until the first shot turns it on.
            if (muzzleFlash != null) {
                muzzleFlash.SetActive(false);                
            }
        }

        public void Init() {
            // Saved data wins over the inspector: magCapacity is only used when nothing was saved
            // for this productId.
            this.magazine = LoadMagazine();
        }

        public bool IsReloadInProgress {
            get {
                return isReloadInProgress;
            }
            set {
                isReloadInProgress = value;
            }
        }

        public GameObject GetImpactPrefab() {
            return impactPrefab;
        }

        public float GetRateOfFire() {
            return rateOfFire;
        }

        public int GetProjectilesPerShot() {
            return this.projectilesPerShot;
        }
        
        public int GetMagAmmo() {
            return this.magazine.MagAmmo;
        }

        public int GetInvAmmo() {
            // Counts spare rounds held in inventory for this weapon's ammo, not the rounds already
            // in the magazine.
            return ArsenalManager.Instance.GetQuantityOfAmmoWeaponProdId(productId);
        }

        public string GetInvAmmoWithName() {
            return ArsenalManager.Instance.GetQuantityOfAmmoWeaponProdId(productId) + " " + ArmsManifest.Instance.GetNameOfAmmoWeaponProdId(productId);
        }

        public string GetInvAmmoName() {
            return ArmsManifest.Instance.GetNameOfAmmoWeaponProdId(productId);
        }

        public int GetMagCapacity() {
            return this.magazine.MagCapacity;
        }

        public bool GetIsPistol() {
            return isPistol;
        }		

        public bool GetIsPump() {
            return isPump;
        }		

        public bool GetIsMultiShell() {
            return isMultiShell;
        }	

        public bool GetIsAutomatic() {
            return isAutomatic;
        }	

        public bool GetIsLauncher() {
            return isLauncher;
        }

        public bool GetIsCaseless() {
            return isCaseless;
        }

        public bool GetIsFist() {
            return isFist;
        }	

        public bool GetIsMelee() {
            return isMelee;
        }

        public float GetAccuracy() {
            return accuracy;
        }

        public float GetDamagePerProj() {
            return this.damagePerProjectile;
        }

        public void SetMagAmmo(int ammoAmount) {
            this.magazine.MagAmmo = ammoAmount;
        }

        public bool IsRecoilPistol() {
            return this.isRecoilPistol;
        }

        public bool IsRecoilAutomatic() {
            return this.isRecoilAutomatic;
        }

        public bool IsRecoilLauncher() {
            return this.isRecoilLauncher;
        }

        public bool IsRecoilSingle() {
            return this.isRecoilSingle;
        }

        public void PlayFiringSound() {
            if (firingSoundName != string.Empty) {
                AudioManager.PlaySound(firingSoundName);
            }
        }

        public bool ShowMuzzleFlash() {
            if (muzzleFlash == null) {
                return false;
            }

            timerMuzzleFlash = 0.05f;

            // If the coroutine is already running, the timer reset above simply extends the
            // current flash.
            if (!isRunning_CoMuzzleFlash) {
                StartCoroutine(CoMuzzleFlash());
            } 

            return true;
        }

        // eh i know this is kind of awkward, but why not
        IEnumerator CoMuzzleFlash() {

            isRunning_CoMuzzleFlash = true;
            muzzleFlash.SetActive(true);

            while (timerMuzzleFlash > 0f) {
                timerMuzzleFlash -= Time.deltaTime;

                // Each frame picks a new uniform scale between 0.75 and 1.05 so the flash
                // flickers.
                muzzleFlash.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.75f, 1.05f);

                // Random.Range(0, 10) with ints gives 0 to 9, so only 6 to 9 pass: a 40% chance
                // per frame once half a second has passed since the last spin.
                if (Time.time > timerSpinMuzzleFlash + 0.5f && UnityEngine.Random.Range(0, 10) > 5) {
                    if (!muzzleFlash.name.Equals("muzzleFlashRearSMG")) { // don't spin the rear muzzle flash. looks weird
                        muzzleFlash.transform.Rotate(0f, UnityEngine.Random.Range(-50f, 50f), 0f);
                    }

                    timerSpinMuzzleFlash = Time.time;
                }

                yield return null;
            }

            muzzleFlash.SetActive(false);
            isRunning_CoMuzzleFlash = false;
        }

        void OnDisable() {
            // Unity stops coroutines when the object is disabled, so the flag is cleared here;
            // otherwise ShowMuzzleFlash would never restart the coroutine.
            isRunning_CoMuzzleFlash = false;
        }

        public int DecrementMagAmmo() {
            // No lower bound here; Attack only reaches ExecuteAttack when MagAmmo is above zero.
            this.magazine.MagAmmo--;

            return this.magazine.MagAmmo;
        }

        public int IncrementMagAmmo() {
            // Takes one round from inventory only when inventory has any; the returned count lets
            // the caller see whether it grew.
            if (this.GetInvAmmo() > 0) {
                ArsenalManager.Instance.DecrementAmmoQuantByWeaponProdId(productId, 1);
                this.magazine.MagAmmo++;
            }

            return this.magazine.MagAmmo;
        }

        public void Reload() {
            int bulletsNeeded = this.magazine.MagCapacity - this.magazine.MagAmmo;
            
            // Caps the top-up at what inventory holds. Example: capacity 12, mag 3, inventory 5
            // gives 9 needed, capped to 5, so the mag ends at 8 and inventory at 0.
            bulletsNeeded = Mathf.Min(this.GetInvAmmo(), bulletsNeeded);

            Debug.Log("Reloading " + bulletsNeeded + " bullets from inventory (" + (this.GetInvAmmo() - bulletsNeeded) + "). isReloadInProgress = " + this.isReloadInProgress);

            ArsenalManager.Instance.DecrementAmmoQuantByWeaponProdId(productId, bulletsNeeded);

            this.magazine.MagAmmo = this.magazine.MagAmmo + bulletsNeeded;

            // Refreshes the displayed counts after both the inventory and the magazine have
            // changed.
            WeaponManager.Instance.UpdateHUD();
        }

        public void Attack() {
            // can't shoot if an action is in progress
            if (WeaponManager.Instance.GetIsRunningCoUninterruptibleAction()) {
                Debug.Log("Uninterruptible action in progress, can't shoot.");
                return;
            }

            // or if reloading
            if (isReloadInProgress == true) {
                Debug.Log("isReloadInProgress, can't shoot: " + isReloadInProgress);
                return;
            }

            if (this.magazine.MagAmmo <= 0) {
                // 1f / 2 is 0.5 seconds, so holding the trigger on an empty magazine clicks at
                // most twice a second and requests a reload at most that often.
                if (timeOfAttack + 1f / 2 > Time.time) {
                    return;
                } 

                AudioManager.PlaySound("out_of_ammo_short");

                if (this.GetInvAmmo() > 0) {
                    Debug.Log("Trigger initiated reload...");
                    WeaponManager.Instance.Reload();
                }

                timeOfAttack = Time.time;
            } else {    
                // The minimum gap between shots is 2 / rateOfFire seconds; rateOfFire 10 allows
                // one shot every 0.2 seconds.
                if (timeOfAttack + 2f / rateOfFire > Time.time) {
                    return;
                }

                // Stamped before the coroutine starts, so a fist attack's 0.15 second wait still
                // counts toward the fire-rate gap.
                timeOfAttack = Time.time;
                StartCoroutine(ExecuteAttack());
            }
        }

        protected IEnumerator ExecuteAttack() {
            // Each attack is a shot; whether the one before hit is counted first.
            EnemiesManager.Instance.CheckIsEnemyHit();
            EnemiesManager.Instance.IncrementShots();

            PlayFiringSound();

            if (muzzleFlash) {
                ShowMuzzleFlash();
            }

            WeaponManager.Instance.Recoil();

            Debug.Log("" + this.magazine.MagAmmo + "/" + this.GetInvAmmo());

            // Fists and melee never spend ammo, which keeps their magazine at the 1 that
            // LoadMagazine gives them.
            if (!isFist && !isMelee) {
                DecrementMagAmmo();
                WeaponManager.Instance.DisplayActiveAmmo();
            }

            int projectilesToShoot = projectilesPerShot;

            while (projectilesToShoot > 0) {
                // Example: accuracy 0.02 gives 3, so each projectile's yaw is drawn from -3 to
                // 3.01 degrees.
                float adjAccuracy = accuracy * 150;    // 150 a good multiplier to make sure we hit? yes.

                if (!isMelee && !isFist) {
                    float xRotation = -this.transform.eulerAngles.x;

                    float yRotation = UnityEngine.Random.Range(-adjAccuracy, adjAccuracy + 0.01f);
                    // Pitch and random yaw are applied to the spawn point relative to its current
                    // orientation before it is used as the projectile's direction.
                    projectileSpawnPoint.Rotate(xRotation, yRotation, 0);

                    PoolBoss.SpawnInPool(projectilePrefab, projectileSpawnPoint.position, projectileSpawnPoint.rotation);

                    // Resets the spawn point after each projectile, so multi-projectile spread
                    // does not build up across the pellets of one shot.
                    projectileSpawnPoint.rotation = this.transform.rotation;
                } else {
                    // Each melee or fist projectile is delayed, and it spawns along the spawn
                    // point's current rotation with no spread.
                    yield return new WaitForSeconds(0.15f); // add delay for fist... the animation is way off

                    PoolBoss.SpawnInPool(projectilePrefab, projectileSpawnPoint.position, projectileSpawnPoint.rotation);
                }

                projectilesToShoot--;
            }

            yield return null;            
        }

        private Magazine LoadMagazine() {
            // Must match the key SerializeMagazine writes, or saved ammo will not be found on the
            // next load.
            string dataKey = this.productId + "Magazine";
            Magazine magazine = (Magazine)DataManager.Load(dataKey);
            
            if (null == magazine) {
                magazine = new Magazine();

                if (isFist || isMelee) {        
                   // Without this, Attack's MagAmmo <= 0 branch would treat fists and melee as
                   // empty and never attack.
                   magazine.MagAmmo = 1;        // no out of ammo check by making this 1
                } else {
                    // A firearm with no saved data starts empty and needs a reload from inventory
                    // before it can fire.
                    magazine.MagAmmo = 0;
                }
                
                magazine.MagCapacity = magCapacity;
            }
            
            return magazine;
        }

        private void SerializeMagazine() {
            // Skips saving when Init never ran, so no null magazine is written.
            if (this.magazine != null) {
                string saveKey = this.productId + "Magazine";
                DataManager.Save(saveKey, this.magazine);
            }
        }

        public void Save() {
            SerializeMagazine();
        }
    }
}
