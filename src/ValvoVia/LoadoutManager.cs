/*
 * Holds the current loadout, meaning the product ids chosen for each weapon and armor slot plus
 * the last weapon type used, and persists it under "Loadout". Init must run before any getter or
 * setter, since they dereference the loaded record. Setters change only memory, and Save writes
 * it. An empty string marks an empty slot.
 */
using System.Xml.Serialization;
using ValvoVia;
using UnityEngine;

namespace ValvoVia
{
	public class LoadoutManager : Singleton<LoadoutManager>
	{
		private Loadout loadout;

		[System.Serializable] private class Loadout
		{
			public string WeaponPrimary{ get; set; }
			public string WeaponSecondary{ get; set; }

			public string Sidearm{ get; set; }
			public string Melee{ get; set; }

			public WeaponType WeaponTypeLastUsed{ get; set; }

			public string Head{ get; set; }
			public string Torso{ get; set; }
		}

		public void Init()
		{
			loadout = LoadLoadout();
		}

		public WeaponType GetWeaponTypeLastUsed()
		{
			return loadout.WeaponTypeLastUsed;
		}

		public string GetWeaponPrimary()
		{
			return loadout.WeaponPrimary;
		}

		public string GetWeaponSecondary()
		{
			return loadout.WeaponSecondary;
		}

		public string GetSidearm()
		{
			return loadout.Sidearm;
		}

		public string GetMelee()
		{
			return loadout.Melee;
		}

		public void SetWeaponTypeLastUsed(WeaponType newWeaponType)
		{
			loadout.WeaponTypeLastUsed = newWeaponType;
		}

		public void SetWeaponPrimary(string newWeapon)
		{
			loadout.WeaponPrimary = newWeapon;
		}

		public void SetWeaponSecondary(string newWeapon)
		{
			loadout.WeaponSecondary = newWeapon;
		}

		public void SetSidearm(string newWeapon)
		{
			loadout.Sidearm = newWeapon;
		}

		public void SetMelee(string newWeapon)
		{
			loadout.Melee = newWeapon;
		}

		public string GetHead()
		{
			return loadout.Head;
		}

		public void SetHead(string newHead)
		{
		    loadout.Head = newHead;
		}

		public string GetTorso()
		{
			return loadout.Torso;
		}
		
		public void SetTorso(string newTorso)
		{
			loadout.Torso = newTorso;
		}

	    private Loadout LoadLoadout()
	    {
	        // A null result builds the starting loadout: a Machete melee weapon, melee as the last
	        // type used, and every other slot empty. A record that does load is used as saved.
	        Loadout tempLoadout = (Loadout)DataManager.Load("Loadout");
	        if (tempLoadout == null)
	        {
	            tempLoadout = new Loadout();
	            tempLoadout.Melee = "Machete";
	            tempLoadout.WeaponTypeLastUsed = WeaponType.Melee;
	            tempLoadout.WeaponPrimary=string.Empty;
	            tempLoadout.WeaponSecondary=string.Empty;
	            tempLoadout.Sidearm=string.Empty;
	            tempLoadout.Head=string.Empty;
	            tempLoadout.Torso=string.Empty;
	        }
	        return tempLoadout;
	    }

		// Save Loadout state
		private void SerializeLoadout()
		{
			// Before Init loadout is null, and nothing is written.
			if(loadout != null)
			{
				DataManager.Save("Loadout", loadout);
			}
		}

		public void Save()
		{
			SerializeLoadout();
		}
	}
}
