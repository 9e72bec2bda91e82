/*
 * Switches weapon models between two sets: the equipped ones under EquippedWeapons and a separate
 * list of unequipped copies, matched to each other by itemId. Showing the active weapon hides its
 * unequipped copy, and hiding it shows the copy, so a weapon appears in one place at a time. The
 * rifle and sidearm variants act only when the active weapon is, or is not, a pistol.
 */
using System.Collections.Generic;
using SIS;
using UnityEngine;
using ValvoVia;

namespace ValvoVia
{
	public class CarriedEquipmentManager : Singleton<CarriedEquipmentManager>
	{
		/// <summary>
		/// Both are dereferenced in Init, so they must be assigned beforehand.
		/// </summary>
		public EquippedWeapons equippedWeapons;
		public EquippedArmor equippedArmor;

		/// <summary>
		/// Show and Hide toggle only the first entry whose itemId matches.
		/// </summary>
		public List<Weapon> unequippedWeaponsList = new List<Weapon>();

		bool isInitialized = false;

		public void Init()
		{
			if(!isInitialized)
			{
				// The unequipped copies are hidden first, and each equipped set then hides its own
				// children, so after Init every weapon and armor model is inactive.
				HideAllUnequippedWeapons();

				equippedWeapons.Init();
				equippedArmor.Init();

				isInitialized = true;
			}
		}

		public List<Armor> GetEquippedArmorList()
		{
			return equippedArmor.GetEquippedArmorList();
		}

		public List<Weapon> GetEquippedWeaponsList()
		{
			return equippedWeapons.GetEquippedWeaponsList();
		}

		public void ShowEquippedWeapon()
		{
			Weapon weap = Singleton<WeaponManager>.Instance.GetActiveWeapon();
			weap.gameObject.SetActive(true);
			HideUnequippedWeapon(weap.itemId);
		}

		public void HideEquippedWeapon()
		{
			Weapon weap = Singleton<WeaponManager>.Instance.GetActiveWeapon();
			weap.gameObject.SetActive(false);
			ShowUnequippedWeapon(weap.itemId);
		}

		public void ShowEquippedRifle()
		{
			Weapon weap = Singleton<WeaponManager>.Instance.GetActiveWeapon();

			// When the active weapon is a pistol, this leaves everything unchanged.
			if(!weap.GetIsPistol())
			{
				weap.gameObject.SetActive(true);
				HideUnequippedWeapon(weap.itemId);
			}
		}

		public void HideEquippedRifle()
		{
			Weapon weap = Singleton<WeaponManager>.Instance.GetActiveWeapon();

			if(!weap.GetIsPistol())
			{
				weap.gameObject.SetActive(false);
				ShowUnequippedWeapon(weap.itemId);
			}
		}

		public void ShowEquippedSidearm()
		{
			Weapon weap = Singleton<WeaponManager>.Instance.GetActiveWeapon();

			if(weap.GetIsPistol())
			{
				weap.gameObject.SetActive(true);
				HideUnequippedWeapon(weap.itemId);
			}
		}

		public void HideEquippedSidearm()
		{
			Weapon weap = Singleton<WeaponManager>.Instance.GetActiveWeapon();

			if(weap.GetIsPistol())
			{
				weap.gameObject.SetActive(false);
				ShowUnequippedWeapon(weap.itemId);
			}
		}		

		public void SaveEquippedWeapons()
		{
			equippedWeapons.SaveEquippedWeapons();
		}

		public void ShowUnequippedWeapon(int itemId)
		{
			foreach (Weapon weap in unequippedWeaponsList)
			{
				if (weap.itemId == itemId)
				{
					weap.gameObject.SetActive(true);
					break;
				}
			}
		}

		public void HideUnequippedWeapon(int itemId)
		{
			foreach (Weapon weap in unequippedWeaponsList)
			{
				if (weap.itemId == itemId)
				{
					weap.gameObject.SetActive(false);
					break;
				}
			}
		}

		public void HideAllUnequippedWeapons()
		{
			foreach (Weapon weap in unequippedWeaponsList)
			{
				if (weap != null)
				{
					weap.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Acts on non-pistols only, while HideAllHolsteredWeapons acts on pistols only.
		/// </summary>
		public void HideAllSlungWeapons()
		{
			foreach (Weapon weap in unequippedWeaponsList)
			{
				if (!weap.isPistol)
				{
					weap.gameObject.SetActive(false);
				}
			}
		}

		public void HideAllHolsteredWeapons()
		{
			foreach (Weapon weap in unequippedWeaponsList)
			{
				if (weap.isPistol)
				{
					weap.gameObject.SetActive(false);
				}
			}
		}
	}
}
