/*
 * Restores the saved loadout once. Awake finds or adds an InvEquipment and allocates a six-entry
 * array. Init then reads each slot's saved product id, equips the first matching stored item and
 * plucks it from storage.
 */
using UnityEngine;
using ValvoVia;

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour 
{
	private InvBaseItem[] 	equippedBaseItemsArray;
	private InvEquipment    invEquipment;
	private int				slotCount;
	private bool			isInitialized;

	void Awake () 
	{
		invEquipment = GetComponent<InvEquipment>();
		if (invEquipment == null) 
		{
			invEquipment = gameObject.AddComponent<InvEquipment>();
		}
		
		slotCount = 6;
		equippedBaseItemsArray = new InvBaseItem[slotCount];

	}

	public void Init()
	{
		if (!isInitialized)
		{
			EquipManager.instance.DeactivateAllEquippables();
			
			for (int i = 0; i < slotCount; i++)
			{
				// The key is the name of the Slot value cast from i, so only slot values 0 to 5
				// are restored; a null product id leaves that slot empty.
				string prodId = (string)SIS.DBManager.GetPlayerData( ( (InvBaseItem.Slot)i ).ToString() );
				if (prodId != null)
				{
					equippedBaseItemsArray[i] = UIItemStorage.instance.GetFirstAvailableBaseItemByProdId(prodId);
					this.invEquipment.Equip((InvBaseItem.Slot)i, equippedBaseItemsArray[i]);
					UIItemStorage.instance.Pluck(equippedBaseItemsArray[i]);
				}
			}
			
			EquipManager.instance.DisplayWeaponByPrecedence();
            isInitialized = true;
		}
	}

}
