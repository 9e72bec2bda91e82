using UnityEngine;
using System.Collections.Generic;
using ValvoVia;

/// <summary>
/// <para>Project: The Hunt</para>
/// <para>File: SearchableItem.cs</para>
/// <para>Filetype: C# Script</para>
/// <para>Overview: This script is used to manage a collection of goods that are available for the player to
/// search through in order to acquire supplies.</para>
/// </summary> 
public class SearchableItem : Item, IReceivable<int>, IExaminable, IUsable {
    public string itemName;
    public GameObject itemObject;
    public bool isBatteriesContainer;
    public bool isGasolineContainer;
    public bool isWaterContainer;
    public bool isFoodContainer;
    public bool isAmmoContainer;
    public bool isCashContainer;
    public Animator animator;
    public bool isRandomAmount;
    protected int currentAmount;
    protected PickupType pickupType;
    protected string itemType;
    protected int tempAmount;
    protected string ammoProdId;
    public int maxAmount = 20;
    public int defaultAmount = 1;
    public float defaultMessageDuration = 2.5f;

    /// <summary>
    /// Arms data is set up before Init runs, because an ammo container looks up ammo names through
    /// the ArmsManifest singleton while it initializes.
    /// </summary>
    protected override void OnEnable() {
        Singleton<ArmsManifest>.Instance.Init();
        base.OnEnable();
        Init();
    }

    protected override void OnDisable()
    {
        // Clearing the flag means the next enable or spawn rolls the contents again instead of
        // keeping the old ones.
        isInitialized = false;
        base.OnDisable();
    }

    protected virtual void OnSpawned() {
        Init();
    }

    /// <summary>
    /// Rolls the contents once per enable or spawn. Until Examine runs, the container offers
    /// neither receive nor use.
    /// </summary>
    public override void Init() {
        // if the searchable item has already been initialized through any
        // means, return immediately.
        if (isInitialized) {
            return;
        }

		// If the searchable item object has an animator
		// component, close it as part of the initialization phase.
		if (animator) {
            animator.CrossFade("Closed", 0.0f);
        }

        // disable reception and use capabilities on the item, because the player
        // can't interact with the object until it's examined.
        isReceiveEnabled = false;
        isUseEnabled = false;

        // if the current searchable item doesn't have a random amount, use the default amount.
        // Otherwise, if the container still holds something, give a 25% chance that the searchable
        // item container keeps its amount and otherwise compute the value randomly.
        if (!isRandomAmount) {
            currentAmount = defaultAmount;
        } else {
            // An empty container (on a first Init, or after being emptied) always rolls a new
            // amount. About one time in four a remaining amount is kept.
            if (currentAmount <= 0 || Random.value > 0.25f) {
                // The upper bound of Random.Range(int, int) is exclusive, so with maxAmount 20
                // this yields 1 through 20.
                currentAmount = Random.Range(1, maxAmount + 1);
            }
        }

        // Cleared so an id from an earlier ammo roll does not carry over to another type.
        ammoProdId = string.Empty;

        // randomly determine which type of good the searchable item container is
        // going to hold.
        pickupType = GetRandomPickupType();

        if (pickupType == PickupType.ammo) {
            // randomly determine which type the ammo is going to be.
            ammoProdId = GetRandomAmmoProdId();
            itemType = "ammo (" + Singleton<ArmsManifest>.Instance.GetNameOfAmmoProdId(ammoProdId) + ")";
        } else if (pickupType == PickupType.batteries) {
            // The singular label is used only when exactly one battery is held.
            if (currentAmount == 1) {
                itemType = "battery";
            } else {
                itemType = pickupType.ToString();
            }
        } else {
            itemType = pickupType.ToString();
        }
        isInitialized = true;
    }

    /// <summary>
    /// <para>Function: GetRandomPickupType</para>
    /// <para>Overview: This function returns a valid pickup type based on the probability that the SearchableItem
    /// object is one of the available types and a random value.  Battery container has 10% chance
    /// of being selected if battery container flag is set on searchableItem object.  Water container has a
    /// 50% chance of being selected if the water container flag is set on the searchableItem object.  Gasoline
    /// container has a 20% chance of being selected if the gasoline container flag is set on the searchableItem object.
    /// Food container has a 5% chance of being selected if the food container flag is set on the searchableItem object.  Cash
    /// container has a 5% chance of being selected if the cash container flag is set on the searchableItem object.
    /// Finally, ammo container has a 10% chance of being selected if the ammo container flag is set on the searchableItem object.
    /// </para>
    /// </summary>
    private PickupType GetRandomPickupType() {
        PickupType pickupType = PickupType.undefined;
        // Yields 0 through 99. Each band below is a cumulative threshold, so a flag's real share
        // depends on which flags before it are set. Batteries take 0-9 (10%) and water 10-59
        // (50%), but water alone takes 0-59 (60%).
        int randomIndex = Random.Range(0, 100);
        if (isBatteriesContainer && randomIndex < 10) {
            pickupType = PickupType.batteries;
        } else if (isWaterContainer && randomIndex < 60) {
            pickupType = PickupType.water;
        } else if (isGasolineContainer && randomIndex < 80) {
            pickupType = PickupType.gasoline;
        } else if (isFoodContainer && randomIndex < 85) {
            pickupType = PickupType.food;
        } else if (isCashContainer && randomIndex < 90) {
            pickupType = PickupType.cash;
        } else if (isAmmoContainer) {
            pickupType = PickupType.ammo;
        }

        // fall back to food when no container type was selected.
        if (pickupType == PickupType.undefined) {
            pickupType = PickupType.food;
            currentAmount = Random.Range(3, 8);
        }

        return pickupType;
    }

    public virtual void Examine() {
        if (animator) {
            animator.SetTrigger("trOpen");
        }

        // A container that is already empty closes its menu for good instead of offering receive.
        if (currentAmount <= 0) {
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(itemName + " is empty", defaultMessageDuration);
            isMenuEnabled = false;
            Singleton<UIManager>.Instance.HideMenu();
            return;
        }

        Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(itemName + " holds " + currentAmount + " " + itemType, defaultMessageDuration);
        isReceiveEnabled = true;

        // advertise receive option to the UIManager.
        Singleton<UIManager>.Instance.ShowMenuReceiveButton();
    }

    /// <summary>
    /// <para>Function: Use</para>
    /// <para>Overview: This is the decorated method for the interface that ultimately ushers in a new
    /// menu experience.
    /// </para>
    /// </summary>
    public virtual void Use() {
        // if we're already executing an operation, just return.
        if (isOperationInProgress) {
            return;
        }

        // if this object isn't yet active in the hierarchy, then just
        // hide the menu and stop.
        if (!this.gameObject.activeInHierarchy) {
            Singleton<UIManager>.Instance.HideMenu();
            isOperationInProgress = false;
            return;
        }
    }

    /// <summary>
    /// <para>Function: Receive</para>
    /// <para>Overview: This function attempts to supply goods to the player, depending on their capacity and the availability of goods
    /// in the container.  The amount of goods supplied can be defined as min(playerCapacity, containerAmount).
    /// </para>
    /// </summary>
    public void Receive(int receiveAmount) {
        // Taking the flag first keeps a second Receive from starting while the sound for the first
        // is still playing.
        if (!isOperationInProgress) {
            // a receive operation is now queued.
            isOperationInProgress = true;

            // if this object isn't yet active in the hierarchy, then just
            // hide the menu and stop.
            if (!this.gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;
                return;
            }

            // check to make sure the searchable item has remaining amounts of the good to offer to the player.
            if (currentAmount <= 0) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(itemName + " empty", defaultMessageDuration);
                isOperationInProgress = false;

                isMenuEnabled = false;
                Singleton<UIManager>.Instance.HideMenu();
                return;
            }

            // The amount is fixed here, before the sound plays. ExecuteReceive later applies this
            // stored tempAmount.
            if (!DetermineTempAmount(receiveAmount)) {
                isOperationInProgress = false;
                return;
            }

            // if the type of container being used is gasoline,
            // then we should execute the pouring out sound.
            if (pickupType == PickupType.gasoline) {
                playSoundResult = AudioManager.PlaySound("pourOut");
            } else {
                // use the default receive sound.
                playSoundResult = AudioManager.PlaySound("rustle");
            }

            // The transfer happens only when the sound finishes. If no sound plays, the request is
            // dropped and nothing changes hands.
            if (playSoundResult != null && playSoundResult.SoundPlayed)
            {
                // The handler is added on every receive and is never removed here. A stale call is
                // ignored when no operation is in progress.
                playSoundResult.ActingVariation.SoundFinished += ExecuteReceive;
            }
            else {
                isOperationInProgress = false;
                playSoundResult = null;
            }
        }
    }

    /// <summary>
    /// Sets tempAmount to min(container, request, free space). With 12 in the container, a request
    /// of 10, and food at 45 of 50, the result is 5. It returns false and shows a message when the
    /// player is already full.
    /// </summary>
    private bool DetermineTempAmount(int receiveAmount) {
        bool performAction = true;
        tempAmount = currentAmount;
        switch (pickupType) {
            case PickupType.food:
                if (Singleton<PlayerManager>.Instance.GetBackpack().GetFood() >= Singleton<PlayerManager>.Instance.GetBackpack().maxFood) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more " + itemType, defaultMessageDuration);
                    performAction = false;
                    break;
                }
                tempAmount = Mathf.Min(currentAmount, Mathf.Min(receiveAmount, Singleton<PlayerManager>.Instance.GetBackpack().maxFood - Singleton<PlayerManager>.Instance.GetBackpack().GetFood()));
                break;
            case PickupType.water:
                if (Singleton<PlayerManager>.Instance.GetBackpack().GetWater() >= Singleton<PlayerManager>.Instance.GetBackpack().maxWater) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more " + itemType, defaultMessageDuration);
                    performAction = false;
                    break;
                }
                tempAmount = Mathf.Min(currentAmount, Mathf.Min(receiveAmount, Singleton<PlayerManager>.Instance.GetBackpack().maxWater - Singleton<PlayerManager>.Instance.GetBackpack().GetWater()));
                break;
            case PickupType.gasoline:
                if (Singleton<PlayerManager>.Instance.GetBackpack().GetGasoline() >= Singleton<PlayerManager>.Instance.GetBackpack().maxGasoline) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more " + itemType, defaultMessageDuration);
                    performAction = false;
                    break;
                }
                tempAmount = Mathf.Min(currentAmount, Mathf.Min(receiveAmount, Singleton<PlayerManager>.Instance.GetBackpack().maxGasoline - Singleton<PlayerManager>.Instance.GetBackpack().GetGasoline()));
                break;
            case PickupType.batteries:
                if (Singleton<PlayerManager>.Instance.GetBackpack().GetBatteries() >= Singleton<PlayerManager>.Instance.GetBackpack().maxBatteries) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more " + itemType, defaultMessageDuration);
                    performAction = false;
                    break;
                }
                tempAmount = Mathf.Min(currentAmount, Mathf.Min(receiveAmount, Singleton<PlayerManager>.Instance.GetBackpack().maxBatteries - Singleton<PlayerManager>.Instance.GetBackpack().GetBatteries()));
                break;
            case PickupType.cash:
                // Cash has no cap, so the whole container goes regardless of receiveAmount.
                tempAmount = currentAmount;
                break;
            case PickupType.ammo:
                if (Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId) >= Singleton<ArmsManifest>.Instance.GetMaxOfAmmoProdId(ammoProdId)) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You can't carry any more " + itemType, defaultMessageDuration);
                    performAction = false;
                    break;
                }
                tempAmount = Mathf.Min(currentAmount, Mathf.Min(receiveAmount, Singleton<ArmsManifest>.Instance.GetMaxOfAmmoProdId(ammoProdId) - Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId)));
                break;
        }

        return performAction;
    }

    private void IncrementPlayerGoods() {
        switch (pickupType) {
            case PickupType.food:
                Singleton<PlayerManager>.Instance.GetBackpack().IncrementFood(tempAmount);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetFoodAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetFood());
                break;
            case PickupType.water:
                Singleton<PlayerManager>.Instance.GetBackpack().IncrementWater(tempAmount);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWaterAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetWater());
                break;
            case PickupType.gasoline:
                Singleton<PlayerManager>.Instance.GetBackpack().IncrementGasoline(tempAmount);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetGasolineAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetGasoline());
                break;
            case PickupType.batteries:
                Singleton<PlayerManager>.Instance.GetBackpack().IncrementBatteries(tempAmount);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetBatteriesAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetBatteries());
                break;
            case PickupType.cash:
                Singleton<PlayerManager>.Instance.GetWallet().IncrementCash(tempAmount);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());
                break;
            case PickupType.ammo:
                Singleton<ArsenalManager>.Instance.IncrementQuantityOfAmmoProdId(ammoProdId, tempAmount);
                // The HUD count changes only when the ammo taken matches the ammo item of the
                // weapon being held.
                if (Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(Singleton<WeaponManager>.Instance.GetActiveWeapon().productId) == Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfAmmoProdId(ammoProdId)) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetInvAmmoAmount(Singleton<ArsenalManager>.Instance.GetQuantityOfAmmoProductId(ammoProdId));
                }
                break;
        }
    }

    /// <summary>
    /// <para>Function: ExecuteReceive</para>
    /// <para>Overview: This function removes the received amount of goods from the searchable object's container.  The
    /// player's goods are then increased by the smaller of player capacity or container
    /// amount.
    /// </para>
    /// </summary>
    protected virtual void ExecuteReceive()
    {
        // just immediately return if an operation is not in progress for this searchable item.
        // receive operations are allowed to finish in their entirety as the receiving sound is played.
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

        // remove goods from searchable item container
        currentAmount -= tempAmount;

        // increment player goods of the appropriate type.
        IncrementPlayerGoods();

        Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(itemName + " contains " + currentAmount + " " + itemType, defaultMessageDuration);

        // if the searchable item container is out of goods, hide the receive button
        // and notify the player.
        if (currentAmount <= 0)
        {
            currentAmount = 0;
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage(itemName + " empty", defaultMessageDuration);

            isMenuEnabled = false;
            Singleton<UIManager>.Instance.HideMenu();
        }

        // the receive operation has now concluded.
        isOperationInProgress = false;
        playSoundResult = null;
    }

    private string GetRandomAmmoProdId() {
        Dictionary<string, int> ammoProdIdItemIdTable = Singleton<ArmsManifest>.Instance.GetAmmoProdIdItemIdTable();
        List<string> keys = new List<string>(ammoProdIdItemIdTable.Keys);
        // The exclusive upper bound together with the -2 means the last two keys in the table's
        // enumeration order are never picked.
        int randomIndex = Random.Range(0, keys.Count - 2);
        string ammoProdId = keys[randomIndex];
        // Some ids in the table are not rounds. These are replaced with ammo ids a container can
        // actually hold.
        switch (ammoProdId) {
            case "40x46mm":
            case "HEAT":
                ammoProdId = "9x19mm";
                break;
            case "Grenade":
                ammoProdId = "7.62x39mm";
                break;
            case "Medkit":
                ammoProdId = "5.56x45mm";
                break;
        }

        return ammoProdId;
    }
}
