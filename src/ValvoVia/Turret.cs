using UnityEngine;
using System.Collections;
using ValvoVia;
using System.Collections.Generic;

/// <summary>
/// <para>Project: The Hunt</para>
/// <para>File: Turret.cs</para>
/// <para>Filetype: C# Script</para>
/// <para>Overview: This script manages a turret's power state, the loading and unloading of its ammo
/// and the saving of its rotation and ammo.  
/// </para>
/// </summary> 
namespace ValvoVia {
    /// <summary>
    /// Only one save key is used, "TurretStats", so every turret in a save shares the same stored
    /// rotation and ammo.
    /// </summary>
    public class Turret : Item, IReceivable<int>, IFillable<int>, IExaminable {
        public string ammoProdId = "308";
        public int ammoCapacity = 500;
        public float defaultMessageDuration = 2.5f;



        public GameObject turretObject;
        public GameObject swivelNode;

        private bool isOn = false;

        public Aimer aimer;
        public Limiter limiter;
        public Targeter targeter;
        public TurretShooter turretShooter;
        private IEnumerator coRunning;
        private bool isRunning_CoRunning = false;

        private TurretStats turretStats;
        private int tempAmount;

        public override void Init() {
            if (!isInitialized) {
                Load();
                // Only the yaw is restored; pitch and roll are this transform's own.
                swivelNode.transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, turretStats.TurretYRotation, transform.localEulerAngles.z);
                aimer.Init();
                limiter.Init();
                targeter.Init();
                turretShooter.Init();
                // The turret always starts powered down, whatever it was before, because the power
                // state is not saved.
                EnableComponents(false);
                isInitialized = true;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The coroutine flag is reset so a later enable does not see a coroutine that stopped
            // along with the object.
            isRunning_CoRunning = false;
        }

        private void EnableComponents(bool status) {
            aimer.enabled = status;
            limiter.enabled = status;
            targeter.enabled = status;
            turretShooter.enabled = status;
        }

        public int GetAmmoAmount() {
            return turretStats.AmmoAmount;
        }

        public void SetAmmoAmount(int newAmount) {
            turretStats.AmmoAmount = newAmount;
        }

        /// <summary>
        /// There is no clamp, so callers must keep the ammo amount from going below zero.
        /// </summary>
        public void DecrementAmmoAmount(int deltaAmount = 1) {
            turretStats.AmmoAmount -= deltaAmount;
        }

        public void Examine() {
            if (isOn) {
                // The ".308" label is fixed text and does not follow ammoProdId.
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret is on (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);
            } else {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret is off (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);
            }
        }

        public bool IsOn {
            get {
                return isOn;
            }

            set {
                isOn = value;
            }
        }

        public void PowerUp() {
            EnableComponents(true);
            isOn = true;
        }

        public void PowerDown() {
            EnableComponents(false);
            isOn = false;
        }

        public void Fill(int fillAmount)
        {
            if (isOperationInProgress)
            {
                return;
            }

            // The flag is set before any check, so every early return below has to clear it again.
            isOperationInProgress = true;

            // if this object isn't yet active in the hierarchy, then just
            // hide the menu and stop.
            if (!this.gameObject.activeInHierarchy)
            {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // check to make sure the player has stores of ammo
            if (Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId) <= 0)
            {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You don't have any .308 ammo", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // then check to make sure the turret can accept any more ammo.
            if (turretStats.AmmoAmount >= ammoCapacity)
            {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret fully loaded (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Loads min(free space, request, player stock). At 450 of 500 with 200 carried and a
            // request of 100, the turret loads 50.
            tempAmount = Mathf.Min(ammoCapacity - turretStats.AmmoAmount, Mathf.Min(fillAmount, Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId)));
            playSoundResult = AudioManager.PlaySound("m4_reload");
            if (playSoundResult != null && playSoundResult.SoundPlayed)
            {
                // Ammo moves only when the reload sound ends. If no sound plays, the fill is
                // dropped.
                playSoundResult.ActingVariation.SoundFinished += ExecuteFill;
            }
            else
            {
                isOperationInProgress = false;
                playSoundResult = null;
            }
        }

        private void ExecuteFill()
        {
            // just immediately return if the player is no longer in an operation state
            if (!isOperationInProgress)
            {
                return;
            }

            // if this object isn't yet active in the hierarchy, then just
            // hide the menu and stop.
            if (!this.gameObject.activeInHierarchy)
            {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // increment turret ammo count and decrement player ammo count.
            turretStats.AmmoAmount += tempAmount;
            Singleton<ArsenalManager>.Instance.DecrementQuantityOfAmmoProdId(ammoProdId, tempAmount);

            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret reloaded (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);

            if (turretStats.AmmoAmount >= ammoCapacity)
            {
                turretStats.AmmoAmount = ammoCapacity;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret fully reloaded (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);
            }

            // update player HUD to reflect changes in player ammo count if the amount reloaded affects weapon currently held.
            if (Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(Singleton<WeaponManager>.Instance.GetActiveWeapon().productId) == Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfAmmoProdId(ammoProdId))
            {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount(Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId));
            }

            isOperationInProgress = false;
            playSoundResult = null;
        }

        public void Receive(int receiveAmount)
        {
            if (isOperationInProgress)
            {
                return;
            }

            isOperationInProgress = true;

            // if this object isn't yet active in the hierarchy, then just
            // hide the menu and stop.
            if (!this.gameObject.activeInHierarchy)
            {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // check to make sure the turret has remaining amounts of the good to offer to the player.
            if (turretStats.AmmoAmount <= 0)
            {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret out of ammo (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // then check to make sure the player can accept any more ammo.
            if (Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId) >= Singleton<ArmsManifest>.Instance.GetMaxOfAmmoProdId(ammoProdId)) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more .308 ammo", defaultMessageDuration);
                isOperationInProgress = false;
                return;
            }

            // Takes min(turret ammo, request, player free space). With 120 in the turret and 30 of
            // free space, the player gets 30.
            tempAmount = Mathf.Min(turretStats.AmmoAmount, Mathf.Min(receiveAmount, Singleton<ArmsManifest>.Instance.GetMaxOfAmmoProdId(ammoProdId) - Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId)));
            playSoundResult = AudioManager.PlaySound("reloadLauncher");
            if (playSoundResult != null && playSoundResult.SoundPlayed)
            {
                playSoundResult.ActingVariation.SoundFinished += ExecuteReceive;
            }
            else
            {
                isOperationInProgress = false;
                playSoundResult = null;
            }
        }

        private void ExecuteReceive()
        {
            // just immediately return if the player is no longer in an operation state
            if (!isOperationInProgress)
            {
                return;
            }

            // if this object isn't yet active in the hierarchy, then just
            // hide the menu and stop.
            if (!this.gameObject.activeInHierarchy)
            {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // decrement turret ammo count and increment player ammo count.
            turretStats.AmmoAmount -= tempAmount;
            Singleton<ArsenalManager>.Instance.IncrementQuantityOfAmmoProdId(ammoProdId, tempAmount);

            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret ammo removed (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);

            // notify the player if the turret's ammo has been fully depleted
            if (turretStats.AmmoAmount <= 0)
            {
                // A clamp as a guard against the turret count going negative.
                turretStats.AmmoAmount = 0;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Turret out of ammo (.308 ammo " + turretStats.AmmoAmount + " / " + ammoCapacity + ")", defaultMessageDuration);
            }

            // update player HUD to reflect changes in player ammo count if the amount removed affects weapon currently held.
            if (Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(Singleton<WeaponManager>.Instance.GetActiveWeapon().productId) == Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfAmmoProdId(ammoProdId))
            {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount(Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId));
            }


            isOperationInProgress = false;
            playSoundResult = null;
        }

        public override void Serialize() {
            // Stores the live yaw from the swivel, so the saved rotation is whatever the swivel
            // has turned to at save time.
            turretStats.TurretYRotation = swivelNode.transform.localRotation.eulerAngles.y;
            DataManager.Save("TurretStats", turretStats);
        }


        public override void Load() {
            // If nothing is saved, a new turret starts at yaw 0 with 120 rounds.
            TurretStats loadedTurretStats = (TurretStats)DataManager.Load("TurretStats");
            if (loadedTurretStats == null) {
                loadedTurretStats = new TurretStats();
                loadedTurretStats.TurretYRotation = 0.0f;
                loadedTurretStats.AmmoAmount = 120;
            }

            turretStats = loadedTurretStats;
        }

        /// <summary>
        /// Holds the turret state that DataManager saves and loads. Power state is not part of it.
        /// </summary>
        [System.Serializable]
        private class TurretStats {
            public int AmmoAmount { get; set; }
            public float TurretYRotation { get; set; }
        }
    }
}
