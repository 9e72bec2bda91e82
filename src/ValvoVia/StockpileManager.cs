/*
 * Runs the equipment store screen. ShowStore copies the wallet's cash into DBManager funds, blocks
 * input, selects placeholder products for empty slots, and refreshes the ammo rows before showing
 * the window. While enabled, shop selection and purchase events route to Equip and Purchase. These
 * update LoadoutManager or ArsenalManager according to the current category and set IsModified.
 * CloseStore rebuilds weapons and armor, saves the arsenal, loadout and player, and copies funds
 * back to the wallet, but only once initialized and only if something changed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ValvoVia;
using SIS;
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
	public class StockpileManager : Singleton<StockpileManager>
	{
		protected override void Awake()
		{
			base.Awake();
		}

		public GameObject storeWindow;

		/// <summary>
		/// Reset on ShowStore and set by every Equip or Purchase. It gates the save work in
		/// CloseStore.
		/// </summary>
		public bool IsModified{ get; set; }

		/// <summary>
		/// ShowStore clears this to empty, and Equip and Purchase act only when it names a matching
		/// category. Until SetCategory runs, they just set IsModified.
		/// </summary>
		string categoryName = string.Empty;

		private bool isInitialized = false;

		private void OnEnable()
		{
			ShopManager.itemSelectedEvent += Equip;
			IAPManager.purchaseSucceededEvent += Purchase;
		}

		private void OnDisable()
		{
			ShopManager.itemSelectedEvent -= Equip;
			IAPManager.purchaseSucceededEvent -= Purchase;
		}

		public void Init()
		{
			if(!isInitialized)
			{
				// isInitialized is still false here, so CloseStore skips its save branch and only
				// hides the window and restores input.
				CloseStore();

				Weapon activePrimaryWeapon = Singleton<WeaponManager>.Instance.GetPrimaryWeapon();
				Weapon activeSidearm = Singleton<WeaponManager>.Instance.GetSidearm();

				if (activePrimaryWeapon != null)
				{
					// Marks the weapons currently held as selected so the shop opens with them
					// chosen.
					DBManager.SetToSelected(activePrimaryWeapon.productId, true);
				}
				if (activeSidearm != null)
				{
					DBManager.SetToSelected(activeSidearm.productId, true);
				}

				characterMove.Instance.ApplyNewMoveSpeed();

				isInitialized = true;
			}
		}

		public void ShowStore()
		{
			DBManager.SetFunds("cash", Singleton<PlayerManager>.Instance.GetWallet().GetCash());

			Singleton<WeaponManager>.Instance.InterruptReload();

			Input.multiTouchEnabled = false;
			IsModified = false;

			UIManager.Instance.GetPanelManager().HideHUDPanel(0f);
			UIManager.Instance.EnableInputControls(false);

			// Each default selects NOPRIMARY, NOSIDEARM or NOARMOR only when no equipped item of
			// that kind is already selected.
			SelectDefaultPrimary();
			SelectDefaultSidearm();
			SelectDefaultArmor();

			ShopManager.SetItemState();

			SetCategory(string.Empty);

			storeWindow.SetActive(true);

			RefreshContainers();
		}

		public void CloseStore()
		{
			Input.multiTouchEnabled = true;

			if(isInitialized && IsModified)
			{
				Singleton<WeaponManager>.Instance.Reset();
				Singleton<ArmorManager>.Instance.AssignArmor();

				characterMove.Instance.ApplyNewMoveSpeed();

				ArsenalManager.Instance.Save();
				LoadoutManager.Instance.Save();

				Singleton<PlayerManager>.Instance.GetWallet().SetCash(DBManager.GetFunds("cash"));
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());


				Singleton<PlayerManager>.Instance.SaveAll();
			}

			storeWindow.SetActive(false);

			UIManager.Instance.EnableInputControls(true);
			UIManager.Instance.GetPanelManager().ShowHUDPanel(1f);
		}

		void SelectDefaultArmor()
		{
			bool isArmorEquipped = false;

			foreach (Armor armor in Singleton<CarriedEquipmentManager>.Instance.GetEquippedArmorList ())
			{
				if(DBManager.isSelected(armor.productId))
				{
					isArmorEquipped = true;
					break;
				}
			}

			if(!isArmorEquipped)
			{
				DBManager.SetToSelected("NOARMOR", true);
			}
		}

		void SelectDefaultSidearm()
		{
			bool isSidearmEquipped = false;

			// Only a selected pistol suppresses the NOSIDEARM default.
			foreach (Weapon weap in CarriedEquipmentManager.Instance.GetEquippedWeaponsList ())
			{
				if(weap.GetIsPistol() && DBManager.isSelected(weap.productId))
				{
					isSidearmEquipped = true;
					break;
				}
			}

			if(!isSidearmEquipped)
			{
				DBManager.SetToSelected ("NOSIDEARM", true);
			}
		}

		void SelectDefaultPrimary()
		{
			bool isPrimaryEquipped = false;

			foreach (Weapon weap in CarriedEquipmentManager.Instance.GetEquippedWeaponsList ())
			{
				if(!weap.GetIsPistol() && DBManager.isSelected(weap.productId))
				{
					isPrimaryEquipped = true;
					break;
				}
			}

			if(!isPrimaryEquipped)
			{
				DBManager.SetToSelected ("NOPRIMARY", true);
			}
		}

		public void RefreshContainers()
		{
			foreach (KeyValuePair<string, int> pair in ArmsManifest.instance.GetAmmoProdIdItemIdTable())
			{
				string productId = pair.Key;

				RefreshIAPItem(productId);
			}
		}

		public void RefreshIAPItem(string productId)
		{
			IAPItem iapItem = ShopManager.GetIAPItem(productId);

			if (iapItem != null)
			{
				iapItem.title.text = ArmsManifest.instance.GetNameOfAmmoProdId(productId) + " (" + ArsenalManager.Instance.GetQuantityOfAmmoProductId(productId) + " owned)";
				// The buy button hides once the count reaches the maximum. For example, 90 owned
				// of 90 hides it, and 60 of 90 shows it.
				if(ArsenalManager.Instance.GetQuantityOfAmmoProductId(productId) >= ArmsManifest.instance.GetMaxOfAmmoProdId(productId))
				{
					iapItem.buyButton.gameObject.SetActive(false);
				}
				else
				{
					iapItem.buyButton.gameObject.SetActive(true);
				}
			}
		}

		public void SetCategory(string newCategoryName)
		{
			categoryName = newCategoryName;
		}

		void Purchase(string productId)
		{
			// Every purchase marks the visit as modified, so closing copies the funds back; a bought
			// ammo pack goes into the arsenal.
			IsModified = true;
			if(categoryName.Equals("Supplies"))
			{
				ArsenalManager.Instance.IncrementQuantityOfAmmoProdId(productId, ArmsManifest.instance.GetPackOfAmmoProdId(productId));
				RefreshIAPItem(productId);
			}
		}

		public void Equip(string productId)
		{
			IsModified = true;

			switch(categoryName)
			{
			case "WeaponPrimary":
				
				// Clearing the primary sets the last-used type to the sidearm if one is set, and
				// to melee if not.
				if(productId.Equals("NOPRIMARY"))
				{
					UIManager.Instance.SoundChime();

					LoadoutManager.Instance.SetWeaponPrimary(string.Empty);
					if(!LoadoutManager.Instance.GetSidearm().Equals(string.Empty))
					{
						LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.Sidearm);
					}
					else
					{
						LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.Melee);
					}
				}
				else
				{
					AudioManager.PlaySound("pump1");
					LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.PrimaryWeapon);
					LoadoutManager.Instance.SetWeaponPrimary(productId);
				}

				break;

			case "Sidearm":

				if(productId.Equals("NOSIDEARM"))
				{
					UIManager.Instance.SoundChime();

					LoadoutManager.Instance.SetSidearm(string.Empty);
					if(!LoadoutManager.Instance.GetWeaponPrimary().Equals(string.Empty))
					{
						LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.PrimaryWeapon);
					}
					else
					{
						LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.Melee);
					}
				}
				else
				{
					AudioManager.PlaySound("pump1");
					Debug.Log("Setting LoadoutManager " + productId);
					LoadoutManager.Instance.SetWeaponTypeLastUsed(WeaponType.Sidearm);
					LoadoutManager.Instance.SetSidearm(productId);
				}

				break;

			case "Armor":

				AudioManager.PlaySound("rustle");

				if(productId.Equals("NOARMOR"))
				{
					// Armor updates the torso slot only. Head is left as it was.
					LoadoutManager.Instance.SetTorso(string.Empty);
				}
				else
				{
					LoadoutManager.Instance.SetTorso(productId);
				}

				break;

			// Supply items are handled by Purchase, so selecting one here changes nothing beyond
			// IsModified.
			case "Supplies":
				break;
			}
			
		}
	}
}
