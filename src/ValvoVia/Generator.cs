/*
 * Runs a fuel-burning generator that powers one other object by sending it PowerUp and PowerDown
 * messages. Use plays a switch sound, and TurnOn or TurnOff runs when that sound finishes. While
 * the generator is on, CoRunning burns fuel about once a second and switches it off through Use
 * when the tank is empty. Fill takes gasoline from the player's backpack and commits it in
 * ExecuteFill after the pouring sound. The fuel level is saved under one fixed key, so every
 * Generator instance reads and writes the same entry.
 */
using UnityEngine;
using System.Collections;

namespace ValvoVia {
	public class Generator : Item, IFillable<int>, IExaminable, IUsable {
        public GameObject generatorObject;
        public GameObject poweredDevice;
		/// <summary>
		/// Fuel drops once the tick count exceeds this value. With 2, it drops on every third tick
		/// of about 0.95 seconds, so the default 90 units last roughly four minutes.
		/// </summary>
		public int fuelMultiplier = 2;
		public int maxAmount = 500;
        public float defaultMessageDuration = 2.5f;

        [System.Serializable]
        class GeneratorStorage {
            public int CurrentAmount { get; set; }
        }

        bool isOn = false;
		IEnumerator coRunning = null;
		bool isRunning_CoRunning = false;

		/// <summary>
		/// Clears the running flag so the next TurnOn can start CoRunning again.
		/// </summary>
		protected override void OnDisable() {
			base.OnDisable();

			isRunning_CoRunning = false;
		}

		GeneratorStorage generatorStorage;
		int tempAmount;
        /// <summary>
        /// Holds the switch sound while a toggle waits to complete, and afterward the most recent
        /// per-tick running sound.
        /// </summary>
        PlaySoundResult generatorSoundResult;

		public void Examine() {
            if(isOn) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator is on (gasoline " + generatorStorage.CurrentAmount + " / " + maxAmount + ")", defaultMessageDuration);
			} else {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator is off (gasoline " + generatorStorage.CurrentAmount + " / " + maxAmount + ")", defaultMessageDuration);
			}
		}

		public bool IsOn {
			get { return isOn; }
			set { isOn = value; }
		}

        /// <summary>
        /// Switching on or off takes effect when the switch sound finishes. If the on sound does not
        /// play, the generator stays off; if the off sound does not play, it switches off at once.
        /// </summary>
        public void Use() {
            if(!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;

                return;
            }

            // Starting needs fuel. An empty generator shows a message and stays off without
            // playing any sound.
            if(!isOn) {
                if(generatorStorage.CurrentAmount <= 0) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator out of gasoline (" + generatorStorage.CurrentAmount + " / " + maxAmount + ")", defaultMessageDuration);

                    return;
                }

                generatorSoundResult = AudioManager.PlaySound("generatorOn");
                if(generatorSoundResult != null && generatorSoundResult.SoundPlayed) {
                    generatorSoundResult.ActingVariation.SoundFinished += TurnOn;
                } else {
                    generatorSoundResult = null;
                }
            } else {
                generatorSoundResult = AudioManager.PlaySound("generatorOff");
                // Fuel stops burning as soon as the generator is switched off, not when the off
                // sound ends.
                if(coRunning != null) {
                    StopCoroutine(coRunning);
                    isRunning_CoRunning = false;
                }

                if(generatorSoundResult != null && generatorSoundResult.SoundPlayed) {
                    generatorSoundResult.ActingVariation.SoundFinished += TurnOff;
                } else {
                    generatorSoundResult = null;
                    TurnOff();
                }
            }
        }

        /// <summary>
        /// Handler for the on sound's SoundFinished event. It starts CoRunning only if that
        /// coroutine is not already running.
        /// </summary>
        void TurnOn() {
            if(!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;

                return;
            }

			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator on. Turret activated", defaultMessageDuration);
			isOn = true;
			poweredDevice.SendMessage("PowerUp");

            if(!isRunning_CoRunning) {
                coRunning = CoRunning();
                StartCoroutine(coRunning);
            }

            generatorSoundResult = null;
		}

        void TurnOff() {
            if(!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;

                return;
            }

			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator off. Turret deactivated", defaultMessageDuration);
			isOn = false;
			poweredDevice.SendMessage("PowerDown");

            generatorSoundResult = null;
		}

		/// <summary>
		/// When fuel reaches 0, it waits frame by frame until no fill is pending and stops the last
		/// running sound. It then calls Use, which takes the switch-off branch because isOn is
		/// still true.
		/// </summary>
		IEnumerator CoRunning() {
			isRunning_CoRunning = true;
			int ticks = 0;
			while(isOn) {
				ticks++;
				if(ticks > fuelMultiplier) {
					generatorStorage.CurrentAmount--;
					ticks = 0;
				}

				if(generatorStorage.CurrentAmount <= 0) {
					generatorStorage.CurrentAmount = 0;
					while(isOperationInProgress) {
						yield return null;
					}

					Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator out of gasoline", defaultMessageDuration);

                    if(generatorSoundResult != null) {
                        generatorSoundResult.ActingVariation.Stop();
                    }

					Use();
					break;
				}
                // Plays the running sound at this transform once per tick and keeps the result so
                // the shut-down path can stop it.
                generatorSoundResult = MasterAudio.PlaySound3DAtTransform("generator", transform);

				yield return new WaitForSeconds(0.95f);
			}
			isRunning_CoRunning = false;
		}

        /// <summary>
        /// Follows the same pattern as Gate.Repair: refuse re-entry, fix the amount, and commit
        /// only when the pour sound finishes. The amount is capped by free space, the request and
        /// the gasoline held; for example, 450 of 500 with 80 requested and 40 held gives 40.
        /// </summary>
        public void Fill(int fillAmount) {
			if(isOperationInProgress) {
				return;
			} else {
				isOperationInProgress = true;
			}

			if(!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();
				isOperationInProgress = false;

				return;
			}

			if(Singleton<PlayerManager>.Instance.GetBackpack().GetGasoline() <= 0) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You don't have any gasoline", defaultMessageDuration);
				isOperationInProgress = false;

				return;
			}

			if(generatorStorage.CurrentAmount >= maxAmount) {
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator gasoline full " + generatorStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
				isOperationInProgress = false;

				return;
			}

			tempAmount = Mathf.Min(maxAmount - generatorStorage.CurrentAmount, Mathf.Min(fillAmount, Singleton<PlayerManager>.Instance.GetBackpack().GetGasoline()));

            playSoundResult = AudioManager.PlaySound("pourIn");
            if(playSoundResult != null && playSoundResult.SoundPlayed) {
                playSoundResult.ActingVariation.SoundFinished += ExecuteFill;
            } else {
				isOperationInProgress = false;
                playSoundResult = null;
            }
		}

        /// <summary>
        /// Returns if the fill was cancelled while the sound played, for example by TurnOffAll when
        /// the player leaves the trigger.
        /// </summary>
        void ExecuteFill() {
			if(isOperationInProgress == false) {
                return;
            }

            if(!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();
				isOperationInProgress = false;

				return;
			}
			generatorStorage.CurrentAmount += tempAmount;
			Singleton<PlayerManager>.Instance.GetBackpack().DecrementGasoline(tempAmount);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetGasolineAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetGasoline());

			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator gasoline filled " + generatorStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
			if(generatorStorage.CurrentAmount >= maxAmount) {
				generatorStorage.CurrentAmount = maxAmount;
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Generator gasoline full " + generatorStorage.CurrentAmount + " / " + maxAmount, defaultMessageDuration);
			}
			isOperationInProgress = false;
			playSoundResult = null;
		}

		public override void Serialize() {
			DataManager.Save("GeneratorStorage", generatorStorage);
		}

		/// <summary>
		/// With nothing saved, the generator starts with 90 units of fuel.
		/// </summary>
		public override void Load() {
			GeneratorStorage tempGeneratorStorage = (GeneratorStorage)DataManager.Load("GeneratorStorage");
			if(tempGeneratorStorage == null) {
				tempGeneratorStorage = new GeneratorStorage();

				tempGeneratorStorage.CurrentAmount = 90;
			}

			generatorStorage = tempGeneratorStorage;
		}
	}
}
