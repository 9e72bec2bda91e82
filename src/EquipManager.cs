using UnityEngine;
using SimpleJSON;
using ValvoVia;

/// <summary>
/// The loadout screen's equipped weapons: shows one in hand, keeps the equipment slots saved (the
/// product id under each slot's name, read back by EquipItems) and starts EquipItems.
/// </summary>
public class EquipManager : MonoBehaviour
{
	public static EquipManager instance;
	public InvEquipment equipment;
	public EquipItems equipItems;
	public Equippable[] equippables;
	public UILabel labelMessage;

	void Awake ()
	{
		instance = this;
		equippables = GetComponentsInChildren<Equippable>(true);
	}

	void Start ()
	{
		equipItems.Init();
	}

	public void DeactivateAllEquippables ()
	{
		foreach (Equippable equippable in equippables)
		{
			equippable.gameObject.SetActive(false);
		}
	}

	public void ActivateEquippable (InvBaseItem.Slot slot, int itemId)
	{
		DeactivateAllEquippables();
		foreach (Equippable equippable in equippables)
		{
			if (equippable.itemId == itemId)
			{
				equippable.gameObject.SetActive(true);
			}
		}
		SaveEquipment();
	}

	/// <summary>
	/// Shows the primary weapon, else the secondary, else the sidearm.
	/// </summary>
	public void DisplayWeaponByPrecedence ()
	{
		DeactivateAllEquippables();
		InvBaseItem.Slot[] precedence = { InvBaseItem.Slot.WeaponPrimary, InvBaseItem.Slot.WeaponSecondary, InvBaseItem.Slot.Sidearm };
		foreach (InvBaseItem.Slot slot in precedence)
		{
			InvGameItem item = equipment.GetItem(slot);
			if (item != null)
			{
				ActivateEquippable(slot, item.baseItem.itemId);
				return;
			}
		}
	}

	/// <summary>
	/// After an item leaves a slot (which the slot has saved): shows what is still equipped.
	/// </summary>
	public void DoubleCheckWeaponDisplay ()
	{
		DisplayWeaponByPrecedence();
	}

	public void DisplayMessage (string message)
	{
		if (labelMessage != null)
		{
			labelMessage.text = message;
		}
		Debug.Log(message);
	}

	public void SaveEquipment ()
	{
		for (int i = 0; i < 6; i++)
		{
			InvBaseItem.Slot slot = (InvBaseItem.Slot)i;
			InvGameItem item = equipment.GetItem(slot);
			if (item != null)
			{
				SIS.DBManager.SetPlayerData(slot.ToString(), new JSONData(item.baseItem.name));
			}
			else if (SIS.DBManager.GetPlayerData(slot.ToString()) != null)
			{
				SIS.DBManager.SetPlayerData(slot.ToString(), null);
			}
		}
	}
}
