using System.Collections.Generic;
using UnityEngine;

namespace ValvoVia
{
	/// <summary>
	/// Collects every Armor found under this object once, and starts each one inactive.
	/// </summary>
	public class EquippedArmor : MonoBehaviour
	{
		bool isInitialized = false;
		List<Armor> equippedArmorList = new List<Armor>();

		public void Init()
		{
			if(!isInitialized)
			{
				// Children that are already inactive are not found by the default
				// GetComponentsInChildren call.
				Armor[] weaponsArray = GetComponentsInChildren<Armor>();

				foreach (Armor weap in weaponsArray)
				{
					equippedArmorList.Add(weap);
					weap.gameObject.SetActive(false);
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
