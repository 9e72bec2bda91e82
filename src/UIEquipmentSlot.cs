using UnityEngine;
using ValvoVia;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;
	public InvBaseItem.Slot originSlot;
	
	/// <summary>
	/// With no equipment bound, the slot always shows as empty.
	/// </summary>
	protected override InvGameItem GetObservedItem ()
	{
		return (equipment != null) ? equipment.GetItem(slot) : null;
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the item comes back unchanged, meaning nothing was taken.
		InvGameItem previous = (equipment != null) ? equipment.Replace(slot, item) : item;
		// The slots are saved on every change, so a dropped item is kept too.
		EquipManager.instance.SaveEquipment();
		return previous;
	}

	void OnClick ()
	{
		// Only weapon slots activate an equippable on click; other slots ignore it.
		if ( slot == InvBaseItem.Slot.WeaponPrimary || 
		     slot == InvBaseItem.Slot.WeaponSecondary || 
		     slot == InvBaseItem.Slot.Sidearm )
		{
			if( mItem != null )
				EquipManager.instance.ActivateEquippable(slot, mItem.baseItem.itemId);
		}
	}
	
	protected override void OnDrag (Vector2 delta)
	{ 
		// The sidearm cannot be dragged out; the attempt only shows a message.
		if ( slot == InvBaseItem.Slot.Sidearm )
		{
			EquipManager.instance.DisplayMessage("Sidearm Required");
		}
		else if (mDraggedItem == null && mItem != null) 
		{
			// Disable the click notifications as they be lead to unfortunate results
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			// Replace(null) empties the slot and returns its former item, which becomes the
			// dragged item.
			mDraggedItem = Replace(null);
			UIItemStorage.instance.Refresh();
			NGUITools.PlaySound(grabSound);
			UpdateCursor();
		}
	}
	
	protected override void OnPress (bool isPressed)
	{
		// added to correctly store selection, also helps with accuracy
		if (isPressed)
		{originSlot = slot;}
		
		// mouse or finger lifted
		if (!isPressed)
		{
			// there's no dragged item, skip to the end
			if (mDraggedItem == null)
			{return;}
			
			// there's no drag drop surface below the mouse, just return the dragged item back to the inventory
			if ( (UICamera.lastHit.collider == null) || !UICamera.lastHit.collider.CompareTag("EquipmentSlot") )
			{
				// Released anywhere except an equipment slot, the item goes back to inventory and
				// the weapon display is rechecked.
				UIItemStorage.instance.ReturnToInventory(mDraggedItem);
				EquipManager.instance.DoubleCheckWeaponDisplay();
				mDraggedItem = null;
				UpdateCursor();
			}
			else if ( (UICamera.lastHit.collider != null) && UICamera.lastHit.collider.CompareTag("EquipmentSlot") )
			{
				// Assumes every EquipmentSlot-tagged collider carries a UIEquipmentSlot.
				UIEquipmentSlot dropSlot = UICamera.lastHit.collider.gameObject.GetComponent<UIEquipmentSlot>();
				
				// all this is necessary because lastHit.collider is not accurate if the user lifts up on a different slot
				// than the one where they picked up the item
				
				// we're over the correct collider, continue on, since the collider is the one corresponding to folder in origin
				if (dropSlot.slot == originSlot)
				{
					OnDrop( null );
				}
			}
		}
	}
}
