/*
 * Runs a flashlight that drains one unit of charge per second from a saved battery and refills it
 * by taking batteries from the backpack. ClickSwitch starts or stops the draining coroutine, and
 * the isRunning flag keeps at most one copy running. The charge and whether it was discharging are
 * persisted through DataManager, so Init can show a light that was on when saved as switched on
 * again. The clicker image's alpha shows whether any charge or spare batteries remain.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using AssemblyCSharp;

namespace ValvoVia
{
	public class Flashlight : MonoBehaviour 
	{
	[System.Serializable]
	private class DBattery
		{
			public int ChargeRemaining { get; set; }
			/// <summary>
			/// Set on each pass of the draining loop and cleared by Extinguish; Init reads it back
			/// to decide whether the light was on when saved.
			/// </summary>
			public bool isDischarging { get; set; }
		}

	public Light lightSource;

	public Toggle toggleButton;

	public int chargePerBattery = 20;

		public Image clickerImage;

		private DBattery dBattery;
		private bool isTurnedOn;

	private IEnumerator coFlashlightProcess;

		private bool isRunning_CoFlashlightProcess;


		/// <summary>
		/// Deactivating the object ends its coroutines without their last lines running, so the
		/// flag is cleared here to let ClickSwitch start a new one.
		/// </summary>
		private void OnDisable()
			{
			isRunning_CoFlashlightProcess = false;
			}

		private bool isInitialized;

	public void Init()
		{
		if(!isInitialized)
			{

		dBattery = Load();

		if(Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() && dBattery.isDischarging)
			{
			toggleButton.isOn = true;
			}
		else
			{
			CheckDimSetting();
			}

			isInitialized = true;

			}

		}
		
	public void ClickSwitch(bool isOn)
		{
			if(isOn)
			{
			// Switching on while the coroutine still runs leaves it running rather than starting a
			// second one.
			if(!isRunning_CoFlashlightProcess)
				{
			isTurnedOn = true;
			coFlashlightProcess = CoFlashlightProcess();
			StartCoroutine(coFlashlightProcess);
				}
			}
		else
			{
			if(isTurnedOn)
				{
				// Switching off stops the coroutine at once instead of waiting for its loop to see
				// isTurnedOn false.
				Extinguish(true);

				isTurnedOn = false;
				}
			}
		}

	private IEnumerator CoFlashlightProcess()
		{
		isRunning_CoFlashlightProcess = true;
		
		lightSource.gameObject.SetActive(true);

		while(isTurnedOn)
			{
			// Refills only when the charge is spent and the backpack still holds a battery; the
			// HUD battery count is updated here because Backpack does not do it.
			if(dBattery.ChargeRemaining <= 0)
				{
				if(Singleton<PlayerManager>.Instance.GetBackpack().GetBatteries() > 0)
					{
					Singleton<PlayerManager>.Instance.GetBackpack().DecrementBatteries(1);
					
					Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetBatteriesAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetBatteries());

					dBattery.ChargeRemaining = chargePerBattery;
					}

					CheckDimSetting();

					// Still empty means no battery was available: the switch is reset and the loop
					// ends, falling through to Extinguish.
					if(dBattery.ChargeRemaining <= 0)
						{
						Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Flashlight batteries depleted", 2.5f);


						isTurnedOn = false;
						toggleButton.isOn = false;
						
					break;
					}

				}

			dBattery.isDischarging = true;

			yield return new WaitForSeconds(1);
			
			// The charge drops after each one-second wait, so with chargePerBattery 20 a fresh
			// battery gives about 20 seconds of light.
			dBattery.ChargeRemaining --;
			}

		Extinguish();

		isRunning_CoFlashlightProcess = false;
		}

		private void CheckDimSetting()
			{
			// Dims only when both the backpack and the loaded battery are empty.
			if(Singleton<PlayerManager>.Instance.GetBackpack().GetBatteries() <= 0 && dBattery.ChargeRemaining <= 0)
				{
				SetDimSetting(false);
				}
			}

		/// <summary>
		/// Backpack calls this with true when batteries are added to an empty backpack.
		/// </summary>
		public void SetDimSetting(bool isBright)
			{
			if(isBright)
			{
			clickerImage.color = Helper.ChangeAlpha(clickerImage.color, 0.75f);	
			}
			else
			{
			clickerImage.color = Helper.ChangeAlpha(clickerImage.color, 0.25f);
			}
			}
		
	private void Extinguish(bool isStopCoroutine = false)
		{
		if(isStopCoroutine)
			{
			// StopAllCoroutines stops every coroutine on this behaviour, not only the draining
			// one.
			StopAllCoroutines();
			isRunning_CoFlashlightProcess = false;
			}

		// Cleared so that a save taken now restores the light as off.
		dBattery.isDischarging = false;
		lightSource.gameObject.SetActive(false);
		}
		

		private DBattery Load()
		{
			DBattery battery =(DBattery)DataManager.Load("DBattery");

		// With nothing saved, the battery starts full and not discharging.
		if(battery == null)
			{
		battery = new DBattery();
		battery.isDischarging = false;
		battery.ChargeRemaining = chargePerBattery;
			}

		return battery;
		}

		private void Serialize()
		{
		if(dBattery != null)
			{
			DataManager.Save("DBattery", dBattery);
		    }
		}
		
	public void Save()
		{
		Serialize();
		}
	}
}
