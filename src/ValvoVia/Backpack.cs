/*
 * Holds the player's counts of water, food, wood, gasoline and batteries, each capped by a public
 * maximum, and persists them through DataManager under one key. Init must run first: it loads the
 * saved counts or the starting amounts, and until then every getter and setter would touch an
 * unloaded store. Setters clamp to 0..max, increments add only up to the cap, and decrements
 * remove only what is held. Water and battery changes also reach PlayerManager's dehydration check
 * and the flashlight's clicker brightness before the count changes.
 */
using UnityEngine;
using AssemblyCSharp;

namespace ValvoVia
{
	public class Backpack : MonoBehaviour 
	{
	/// <summary>
	/// Marked serializable; Save hands it to DataManager, and Load casts what DataManager returns
	/// back to this type.
	/// </summary>
	[System.Serializable]
	private class BackpackStorage
	 	{
		public int Water { get; set; }
		public int Food { get; set; }
		public int Wood { get; set; }
		public int Gasoline { get; set; }
		public int Batteries { get; set; }
		}

	public int maxWater = 100;
	public int maxFood = 200;
	public int maxWood = 500;
	public int maxGasoline = 300;
	public int maxBatteries = 60;

	private BackpackStorage backpackStorage;
		
		
	public void Init()
	{
			backpackStorage = Load();

		// All five counts go to the HUD here; later changes made through this class do not update
		// it, so callers refresh the HUD themselves, as the flashlight does for batteries.
		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetFoodAmount(backpackStorage.Food);
		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWoodAmount(backpackStorage.Wood);
		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWaterAmount(backpackStorage.Water);
		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetGasolineAmount(backpackStorage.Gasoline);
		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetBatteriesAmount(backpackStorage.Batteries);


		Singleton<PlayerManager>.Instance.CheckForDehydration(backpackStorage.Water);
	}

		/// <summary>
		/// Runs before the battery count changes, so it sees the old value: when the backpack was
		/// empty and the change adds batteries, the flashlight clicker is set back to bright.
		/// DecrementBatteries does not call it.
		/// </summary>
		private void BatteryCheck(int amount)
			{
			if(backpackStorage.Batteries <= 0 && amount > 0)
				{
				Singleton<PlayerManager>.Instance.GetFlashlight().SetDimSetting(true);
				}
			}

		/// <summary>
		/// Sends the expected new water level to the dehydration check before the count changes,
		/// but from an empty backpack only the change itself is sent: with Water 10, removing 3
		/// sends 7, while with Water 0 it sends -3.
		/// </summary>
		private void WaterCheck(int amount)
			{
			if(backpackStorage.Water <= 0)
				{
				Singleton<PlayerManager>.Instance.CheckForDehydration(amount);
				}
			else
				{
				Singleton<PlayerManager>.Instance.CheckForDehydration(backpackStorage.Water+amount);
				}
			}



		public int GetWater()
		{
		return backpackStorage.Water;
		}

	public int GetFood()
	{
			return backpackStorage.Food;
		}

	public int GetWood()
	{
			return backpackStorage.Wood;
		}

	public int GetGasoline()
	{
			return backpackStorage.Gasoline;
		}

	public int GetBatteries()
	{
			return backpackStorage.Batteries;
	}
		
	public void SetWater(int amount)
	{
			// The check sees the raw amount as the new level; the stored value is then clamped to
			// 0..maxWater.
			Singleton<PlayerManager>.Instance.CheckForDehydration(amount);
		backpackStorage.Water = Mathf.Clamp(amount, 0, maxWater);
	}

	public void SetFood(int amount)
	{
			backpackStorage.Food = Mathf.Clamp(amount, 0, maxFood);
	}

	public void SetWood(int amount)
	{
			backpackStorage.Wood = Mathf.Clamp(amount, 0, maxWood);
	}

	public void SetGasoline(int amount)
	{
			backpackStorage.Gasoline =Mathf.Clamp(amount, 0, maxGasoline);
	}

	public void SetBatteries(int amount)
	{
			BatteryCheck(amount);
			backpackStorage.Batteries = Mathf.Clamp(amount, 0, maxBatteries);
	}

	public void IncrementWater(int amount)
	{
			WaterCheck(amount);
			// Adds at most the room left under the cap: with Water 90 and maxWater 100, adding 25
			// adds 10 and leaves 100.
			backpackStorage.Water += Mathf.Min(amount, maxWater-backpackStorage.Water);
	}

	public void IncrementFood(int amount)
	{
		backpackStorage.Food += Mathf.Min(amount, maxFood-backpackStorage.Food);
	}

	public void IncrementWood(int amount)
	{
			backpackStorage.Wood += Mathf.Min(amount, maxWood-backpackStorage.Wood);
	}

	public void IncrementGasoline(int amount)
	{
			backpackStorage.Gasoline += Mathf.Min(amount, maxGasoline-backpackStorage.Gasoline);
	}

	public void IncrementBatteries(int amount)
	{
			BatteryCheck(amount);
			backpackStorage.Batteries += Mathf.Min(amount, maxBatteries-backpackStorage.Batteries);
	}

	public void DecrementWater(int amount = 1)
	{

			WaterCheck(-amount);
			// Removes at most what is held, so the count stops at 0: with Water 5, removing 8
			// removes 5 and leaves 0, while the dehydration check has already been sent -3.
			backpackStorage.Water -= Mathf.Min(amount, backpackStorage.Water);
	}

	public void DecrementFood(int amount = 1)
	{
			backpackStorage.Food -= Mathf.Min(amount, backpackStorage.Food);
	}

	public void DecrementWood(int amount = 1)
	{
			backpackStorage.Wood -= Mathf.Min(amount, backpackStorage.Wood);
	}
		
	public void DecrementGasoline(int amount = 1)
	{
			backpackStorage.Gasoline -= Mathf.Min(amount, backpackStorage.Gasoline);
	}

	public void DecrementBatteries(int amount = 1)
	{
			backpackStorage.Batteries -= Mathf.Min(amount, backpackStorage.Batteries);
	}

		private BackpackStorage Load()
		{
			// A null result means nothing was saved yet, so the backpack starts with fixed
			// starting amounts.
			BackpackStorage storage =(BackpackStorage)DataManager.Load("BackpackStorage");

			if(storage == null)
			{
		    storage = new BackpackStorage();

	    	storage.Water = 23;
	    	storage.Food = 16;
	    	storage.Wood = 41;
	    	storage.Gasoline = 15;
	    	storage.Batteries = 3;
			}

	    return storage;
		}
		
		private void SerializeBackpackStorage()
		{
			// Skips a Save that comes before Init, when nothing has been loaded.
			if(backpackStorage != null)
			{
			DataManager.Save("BackpackStorage", backpackStorage);
			}
		}
		
		public void Save()
		{
			SerializeBackpackStorage();
		}
	}
}
