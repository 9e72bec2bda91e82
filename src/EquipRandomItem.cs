using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour 
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the list of available items
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		// Constant due to InvGameItem.Quality enum -- starts at Broken(0) and ends at Unique(11). Adjust this accordingly
		int maxItemQuality = 12;

		// The integer Random.Range excludes the maximum: the index is 0 to Count-1, and quality
		// below runs 0 to 11.
		int itemIndex = Random.Range(0, items.Count);
		InvBaseItem bi = items[itemIndex];
		InvGameItem gi = new InvGameItem(itemIndex, bi);
		gi.quality = (InvGameItem.Quality)Random.Range(0, maxItemQuality);
		// The item level is drawn from the base item's own min/max range.
		gi.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(gi);
	}
}
