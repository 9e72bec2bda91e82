/*
 * Keeps the player's owned weapons, armor and ammo counts in three dictionaries keyed by item ids
 * from ArmsManifest, loading them once from DataManager under "Arsenal". Init must run before
 * anything else, since every lookup and update reads the live maps, which stay null until then.
 * Product ids are turned into item ids through ArmsManifest, then checked or changed in the
 * matching map. Save points the persisted Arsenal at the live maps and writes it. From then on,
 * the two share the same dictionaries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ValvoVia;
using UnityEngine;

namespace ValvoVia
{
	public class ArsenalManager : Singleton<ArsenalManager>
	{
		/// <summary>
		/// Live inventory maps: the two equipment maps store a product id per item id, and the ammo
		/// map stores a count per ammo item id. They are null until Init.
		/// </summary>
		Dictionary<int, string> _weaponItemIdProdIdHash;
		Dictionary<int, string> _armorItemIdProdIdHash;
		Dictionary<int, int> _ammoItemIdQuantityHash;

		/// <summary>
		/// After Init this holds copies of the loaded maps. After a MarkDirty call or Save it holds
		/// the live dictionaries themselves, so later edits reach it without another MarkDirty.
		/// </summary>
		Arsenal savedArsenal;
		bool isInitialized = false;

		/// <summary>
		/// Serializable record that carries all three maps under the single "Arsenal" key.
		/// </summary>
		[System.Serializable] private class Arsenal
		{
			public Dictionary<int, string> weaponItemIdProdIdHash = new Dictionary<int, string>();
			public Dictionary<int, string> armorItemIdProdIdHash = new Dictionary<int, string>();
			public Dictionary<int, int> ammoItemIdQuantityHash = new Dictionary<int, int>();
		}

		public void Init()
		{
			if(!isInitialized)
			{
				savedArsenal = (Arsenal)DataManager.Load("Arsenal");

				if (savedArsenal != null)
				{
					// The copy constructors keep edits away from the loaded object until MarkDirty
					// or Save swaps in the live maps.
					_weaponItemIdProdIdHash = new Dictionary<int, string>(savedArsenal.weaponItemIdProdIdHash);
					_armorItemIdProdIdHash = new Dictionary<int, string>(savedArsenal.armorItemIdProdIdHash);
					_ammoItemIdQuantityHash = new Dictionary<int, int>(savedArsenal.ammoItemIdQuantityHash);
				}
				else
				{
					// When Load returns null, the arsenal starts empty.
					savedArsenal = new Arsenal();

					_weaponItemIdProdIdHash = new Dictionary<int, string>();
					_armorItemIdProdIdHash = new Dictionary<int, string>();
					_ammoItemIdQuantityHash = new Dictionary<int, int>();

					// The three placeholder products are marked purchased in DBManager, and the
					// empty arsenal is written at once. StockpileManager selects these same ids
					// when a slot holds nothing.
					SIS.DBManager.SetToPurchased("NOPRIMARY");
					SIS.DBManager.SetToPurchased("NOSIDEARM");
					SIS.DBManager.SetToPurchased("NOARMOR");

					Save();
				}

				isInitialized = true;
			}
		}

		// Get the first itemId that matches the productId
		public int GetFirstInvItemIdOfWeaponProdId(string productId)
		{
			// Linear scan in Dictionary enumeration order, which is not guaranteed to follow
			// insertion. If several item ids share a product, the one returned is whichever the
			// enumeration reaches first. Returns -1 when none match.
			foreach (KeyValuePair<int, string> pair in _weaponItemIdProdIdHash)
			{
				if (pair.Value.Equals(productId))
				{
					return pair.Key;
				}
			}

			return -1;
		}

		// Get the first itemId that matches the productId
		public int GetFirstInvItemIdOfArmorProdId(string productId)
		{
			foreach (KeyValuePair<int, string> pair in _armorItemIdProdIdHash)
			{
				if (pair.Value.Equals(productId))
				{
					return pair.Key;
				}
			}

			return -1;
		}

		public void AddWeaponProdIdToArsenal(string weapProdId)
		{
			int weapItemId = Singleton<ArmsManifest>.Instance.GetWeaponItemIdOfProdId(weapProdId);

			try
			{
				// The indexer read throws KeyNotFoundException when the id is absent, and the
				// catch is the add path. If the item id is already present nothing changes, even
				// when its stored product id differs.
				string productCheck = _weaponItemIdProdIdHash[weapItemId];
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
				_weaponItemIdProdIdHash.Add(weapItemId, weapProdId);
			}
		}

		public void AddArmorProdIdToArsenal(string armorProdId)
		{
			int armorItemId = Singleton<ArmsManifest>.Instance.GetArmorItemIdOfProdId(armorProdId);

			try
			{
				// Same add-if-absent pattern as the weapon map.
				string productCheck = _armorItemIdProdIdHash[armorItemId];
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
				_armorItemIdProdIdHash.Add(armorItemId, armorProdId);
			}
		}

		public void SetAmmoQuantByWeaponProdId(string productId, int newAmmoQuantity)
		{
			int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(productId);

			try
			{
				// The Dictionary indexer setter adds or overwrites, so this replaces the count
				// outright. For example, 0 stores 0 rather than removing the entry.
				_ammoItemIdQuantityHash[ammoItemId] = newAmmoQuantity;
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
				_ammoItemIdQuantityHash.Add(ammoItemId, newAmmoQuantity);
			}
		}

		public int GetQuantityOfAmmoItemId(int itemId)
		{
			// An absent id returns 0, the same as a stored zero.
			int quantity = 0;

			try
			{
				quantity = _ammoItemIdQuantityHash[itemId];
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
			}

			return quantity;
		}

		public int GetQuantityOfAmmoProductId(string productId)
		{
			int quantity = 0;

			try
			{
				// The manifest call sits inside the try, so a KeyNotFoundException it raises also
				// yields 0.
				int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfAmmoProdId(productId);
				quantity = _ammoItemIdQuantityHash[ammoItemId];
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
			}

			return quantity;
		}

		public int GetQuantityOfAmmoWeaponProdId(string productId)
		{
			int quantity = 0;

			try
			{
				int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(productId);
				quantity = _ammoItemIdQuantityHash[ammoItemId];
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
			}

			return quantity;
		}

		public int DecrementAmmoQuantByWeaponProdId(string productId, int ammoCount = 1)
		{
			int newQuantity = 0;

			try
			{
				int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(productId);
				// An absent entry returns 0 and leaves the map unchanged. A stored 10 with
				// ammoCount 3 stores and returns 7.
				int quantity = _ammoItemIdQuantityHash[ammoItemId];
				newQuantity = quantity - ammoCount;
				_ammoItemIdQuantityHash[ammoItemId] = newQuantity;

				Debug.Log(Singleton<WeaponManager>.Instance.GetActiveWeapon().productId + " ammo: " + GetQuantityOfAmmoWeaponProdId(Singleton<WeaponManager>.Instance.GetActiveWeapon().productId));
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
			}

			return newQuantity;
		}

		// This function increments the quantity of ammo associated with a weaponProdId. If that productId 
		// does not exist, it will add the productId to the hash.
		public int IncrementQuantityOfAmmoByWeaponProdId(string weaponProdId, int ammoCount = 1)
		{
			int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfWeaponProdId(weaponProdId);

			int newQuantity = 0;

			try
			{
				// A stored 12 with ammoCount 30 gives 42. An absent entry is created holding 30.
				int quantity = _ammoItemIdQuantityHash[ammoItemId];
				newQuantity = quantity + ammoCount;
				_ammoItemIdQuantityHash[ammoItemId] = newQuantity;
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
				newQuantity = ammoCount;
				_ammoItemIdQuantityHash.Add(ammoItemId, newQuantity);
			}

			return newQuantity;
		}

		// This function increments the quantity of ammo associated with a productId. If that productId 
		// does not exist, it will add the productId to the hash.
		public int IncrementQuantityOfAmmoProdId(string productId, int ammoCount = 1)
		{
			// Same arithmetic as the weapon-based version, but the ammo item id comes from the
			// ammo product id itself.
			int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfAmmoProdId(productId);

			int newQuantity = 0;

			try
			{
				int quantity = _ammoItemIdQuantityHash[ammoItemId];
				newQuantity = quantity + ammoCount;
				_ammoItemIdQuantityHash[ammoItemId] = newQuantity;
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
				newQuantity = ammoCount;
				_ammoItemIdQuantityHash.Add(ammoItemId, newQuantity);
			}

			return newQuantity;
		}

		public int DecrementQuantityOfAmmoProdId(string productId, int ammoCount = 1)
		{
			int ammoItemId = Singleton<ArmsManifest>.Instance.GetAmmoItemIdOfAmmoProdId(productId);

			int newQuantity = 0;

			try
			{
				// A stored 5 with ammoCount 2 stores 3. An absent entry is created at 0 instead of
				// a negative count.
				int quantity = _ammoItemIdQuantityHash[ammoItemId];
				newQuantity = quantity - ammoCount;
				_ammoItemIdQuantityHash[ammoItemId] = newQuantity;
			}
			catch(System.Collections.Generic.KeyNotFoundException kNFE)
			{
				kNFE.ToString();
				newQuantity = 0;
				_ammoItemIdQuantityHash.Add(ammoItemId, newQuantity);
			}

			return newQuantity;
		}


		// Mark arsenal data to be saved
		public void MarkDirtyArsenalAmmo()
		{
			// Assigns the reference, not a copy, so the saved record and the live map become one
			// object.
			savedArsenal.ammoItemIdQuantityHash = _ammoItemIdQuantityHash;
		}

		// Mark arsenal data to be saved
		public void MarkDirtyArsenalWeapons()
		{
			savedArsenal.weaponItemIdProdIdHash = _weaponItemIdProdIdHash;
		}

		// Mark arsenal data to be saved
		public void MarkDirtyArsenalArmor()
		{
			savedArsenal.armorItemIdProdIdHash = _armorItemIdProdIdHash;
		}

		// Save Arsenal state.
		public void SerializeArsenal()
		{
			// Before Init savedArsenal is null, so nothing is written.
			if(savedArsenal != null)
			{
				DataManager.Save("Arsenal", savedArsenal);
			}
		}

		public void Save()
		{
			if(savedArsenal != null)
			{
				// All three references are synced before serializing, so the file holds the
				// current maps.
				MarkDirtyArsenalAmmo();
				MarkDirtyArsenalArmor();
				MarkDirtyArsenalWeapons();

				SerializeArsenal();
			}
		}
	}
}
