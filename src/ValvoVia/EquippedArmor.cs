/*
 * Gathers the armor components under this object once and hides them. GetComponentsInChildren
 * without an argument skips inactive objects, so it runs before SetActive(false). The flag blocks
 * duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValvoVia
{
	public class EquippedArmor : MonoBehaviour
	{
		bool isInitialized = false;
		List<Armor> equippedArmorList = new List<Armor>();

		public void Init()
		{
			if(!isInitialized)
			{
				Armor[] armorArray = GetComponentsInChildren<Armor>();

				foreach (Armor armor in armorArray)
				{
					equippedArmorList.Add(armor);
					armor.gameObject.SetActive(false);
				}

				isInitialized = true;
			}
		}

		public List<Armor> GetEquippedArmorList()
		{
			return equippedArmorList;
		}
	}
}
