/*
 * Ties a UIItemSlot to cell storageSlotId of a UIItemStorage; with no storage it shows nothing and
 * Replace returns the given item.
 */
using UnityEngine;
using ValvoVia;

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{

	public UIItemStorage storage;
	public int storageSlotId;

	protected override InvGameItem GetObservedItem ()
	{
		return (storage != null) ? storage.GetItem(storageSlotId) : null;
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (storage != null) ? storage.Replace(storageSlotId, item) : item;
	}
}
