/*
 * Gathers the weapon components under this object once, calls Init on each before deactivating it,
 * and exposes that live list. SaveEquippedWeapons calls Save on every collected weapon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValvoVia
{
	public class EquippedWeapons : MonoBehaviour
	{
		bool isInitialized = false;
		List<Weapon> equippedWeaponsList = new List<Weapon>();

		public void Init()
		{
			if(!isInitialized)
			{
				Weapon[] weaponsArray = GetComponentsInChildren<Weapon>();

				foreach (Weapon weap in weaponsArray)
				{
					weap.Init();
					equippedWeaponsList.Add(weap);
					weap.gameObject.SetActive(false);
				}

				isInitialized = true;
			}
		}

		public List<Weapon> GetEquippedWeaponsList()
		{
			return equippedWeaponsList;
		}

		public void SaveEquippedWeapons()
		{
			foreach (Weapon weap in equippedWeaponsList)
			{
				weap.Save();
			}
		}
	}
}
