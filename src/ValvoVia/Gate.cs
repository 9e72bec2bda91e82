/*
 * Drives a repairable, openable gate whose hit points live in a Killable and whose angle and hit
 * points are saved under gateName. Init loads the saved stats and shows either the intact gate or
 * the broken model. Use flips a direction flag that a single coroutine follows frame by frame.
 * Repair fixes an amount but applies it only when the construction sound finishes, through
 * ExecuteRepair. Break swaps in the broken model and cancels the coroutine, the sound and any
 * pending repair. Init must run first, since gateStats stays null until Load.
 */
using UnityEngine;
using System.Collections;

namespace ValvoVia {
    public class Gate : Item, IRepairable<int>, IExaminable, IUsable {
        public float defaultMessageDuration = 2.5f;
        public float repairTimer = 2.0f;

        /// <summary>
        /// The saved state for one gate. CoOpenGate writes GateYRotation on every frame of
        /// movement, so Serialize saves whatever angle the gate has reached.
        /// </summary>
        [System.Serializable]
        class GateStats {
            public float GateYRotation { get; set; }
            public int Hitpoints { get; set; }
        }

        public string gateName;
        public GameObject gateObject;
        public GameObject brokenGateObject;
        public Transform woodPieces;
        /// <summary>
        /// Prevents a second CoOpenGate from starting. It is cleared when the coroutine exits, by
        /// Break and by OnDisable.
        /// </summary>
        bool isRunning_CoOpenGate = false;
        IEnumerator coOpenGate = null;
        bool isOpening = false;
        float gateDisableTimer = 0.0f;
        public Killable killable;

        GateStats gateStats;
        /// <summary>
        /// The repair amount chosen by Repair and applied later by ExecuteRepair. The
        /// isOperationInProgress guard stops another Repair from overwriting it while one is
        /// pending.
        /// </summary>
        int tempAmount;

        /// <summary>
        /// Unlike the base Init, this copies the saved hit points into killable and restores the
        /// visible state. Zero or fewer hit points means the gate was destroyed: the broken model
        /// is shown, Use is disabled and the angle is reset, so a repaired gate starts closed.
        /// </summary>
        public override void Init() {
            if(!isInitialized) {
                Load();
                killable.CurrentHitPoints = gateStats.Hitpoints;
                if(gateStats.Hitpoints <= 0) {
                    gateObject.SetActive(false);
                    brokenGateObject.SetActive(true);
                    Singleton<UIManager>.Instance.HideMenuUseButton();
                    isUseEnabled = false;

                    gateStats.GateYRotation = 0.0f;
                } else {
                    transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, gateStats.GateYRotation, transform.localEulerAngles.z);

                    // Above 5 degrees counts as open, the same threshold CoOpenGate uses when
                    // closing. The tag is cleared and the next Use will close the gate.
                    if(gateStats.GateYRotation > 5.0f) {
                        gateObject.tag = "Untagged";
                        isOpening = true;
                    }

                    isUseEnabled = true;
                    Singleton<UIManager>.Instance.ShowMenuUseButton();
                }

                isInitialized = true;
            }
        }

        protected override void OnDisable() {
            base.OnDisable();

            isRunning_CoOpenGate = false;
        }

        public float GetGateYRotation() {
            return gateStats.GateYRotation;
        }

		public void Examine() {
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Gate " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);
		}

        /// <summary>
        /// Flips the direction first. If the coroutine is already running, the gate just reverses
        /// mid-swing instead of a second coroutine starting.
        /// </summary>
        public void Use() {
			if(!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();

				return;
			}
            isOpening = !isOpening;

            if(!isRunning_CoOpenGate) {
                coOpenGate = CoOpenGate();
                StartCoroutine(coOpenGate);
            }
		}

		/// <summary>
		/// Opening eases toward 75 but stops at 70, so it arrives in a finite number of frames;
		/// from 0 the first steps give 3.75, then 7.31. Closing eases toward 0 at 20% per frame,
		/// for example 70, 56, 44.8, and snaps to 0 once at or below 5.
		/// </summary>
		IEnumerator CoOpenGate() {
            isRunning_CoOpenGate = true;

			while(true) {
                if(isOpening) {
                    gateObject.tag = "Untagged";

                    if(gateStats.GateYRotation < 70.0f) {
                        gateStats.GateYRotation = Mathf.Lerp(gateStats.GateYRotation, 75.0f, 0.05f);
                        transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, gateStats.GateYRotation, transform.localEulerAngles.z);
                    } else {
                        gateStats.GateYRotation = 70.0f;
                        break;
                    }
                } else if(!isOpening) {
                    if(gateStats.GateYRotation > 5.0f) {
                        gateStats.GateYRotation = Mathf.Lerp(gateStats.GateYRotation, 0.0f, 0.2f);
                        transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, gateStats.GateYRotation, transform.localEulerAngles.z);
                    } else {
                        gateStats.GateYRotation = 0.0f;
                        // The Barrier tag comes back only if the gate finishes closing while the
                        // player is in the base; otherwise the gate stays untagged.
                        if(Singleton<BaseManager>.Instance.GetIsPlayerInBase()) {
                            gateObject.tag = "Barrier";
                        }
                        break;
                    }
                }

                yield return null;
            }

            // Applies the snapped 70 or 0, because the final loop pass changed only gateStats.
            transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, gateStats.GateYRotation, transform.localEulerAngles.z);

            isRunning_CoOpenGate = false;
        }

        /// <summary>
        /// Refuses re-entry while a repair is pending. Every early exit below clears the flag
        /// again, so the next attempt is not blocked.
        /// </summary>
        public void Repair(int repairPoints) {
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

            if(Singleton<PlayerManager>.Instance.GetBackpack().GetWood() <= 0) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You don't have any wood", defaultMessageDuration);
                isOperationInProgress = false;

                return;
            }

            if(killable.CurrentHitPoints >= killable.maxHitPoints.Value) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Gate fully repaired " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);
                isOperationInProgress = false;

                return;
            }

            // Repair is capped by missing hit points, the requested amount and wood held. Example:
            // 60 of 100 hit points, request 50, 30 wood gives 30.
            tempAmount = Mathf.Min(killable.maxHitPoints.Value - killable.CurrentHitPoints, Mathf.Min(repairPoints, Singleton<PlayerManager>.Instance.GetBackpack().GetWood()));

            // Nothing is repaired here. The amount is applied only when the sound's SoundFinished
            // event runs ExecuteRepair; if the sound did not play, the pending state is dropped
            // and nothing changes.
            playSoundResult = AudioManager.PlaySound("construction");
            if(playSoundResult != null && playSoundResult.SoundPlayed) {
                playSoundResult.ActingVariation.SoundFinished += ExecuteRepair;
            } else {
                isOperationInProgress = false;
                playSoundResult = null;
            }
		}

        /// <summary>
        /// Returns when the repair was cancelled while the sound played, for example by TurnOffAll
        /// after the player left the trigger, or by Break.
        /// </summary>
        void ExecuteRepair() {
            if(isOperationInProgress == false) {
                return;
            }

            if(!gameObject.activeInHierarchy) {
                Singleton<UIManager>.Instance.HideMenu();
                isOperationInProgress = false;

                return;
            }

            killable.AddHitPoints(tempAmount);
            Singleton<PlayerManager>.Instance.GetBackpack().DecrementWood(tempAmount);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWoodAmount(Singleton<PlayerManager>.Instance.GetBackpack().GetWood());

            // An inactive gateObject means the gate was broken. Any successful repair brings it
            // back closed and usable, tagged Barrier only if the player is in the base.
            if(!gateObject.activeSelf) {
                transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, 0.0f, transform.localEulerAngles.z);
                gateStats.GateYRotation = 0.0f;
                isOpening = false;
                gateObject.SetActive(true);
                brokenGateObject.SetActive(false);

                isUseEnabled = true;
                Singleton<UIManager>.Instance.ShowMenuUseButton();

                if(Singleton<BaseManager>.Instance.GetIsPlayerInBase()) {
                    gateObject.tag = "Barrier";
                } else {
                    gateObject.tag = "Untagged";
                }
            }

            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Gate repaired " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);

            // Clamps to the maximum, which IncrementMax may have lowered since Repair computed the
            // amount.
            if(killable.CurrentHitPoints >= killable.maxHitPoints.Value) {
                killable.CurrentHitPoints = killable.maxHitPoints.Value;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Gate fully repaired " + killable.CurrentHitPoints + " / " + killable.maxHitPoints.Value, defaultMessageDuration);
            }

            isOperationInProgress = false;
            playSoundResult = null;
        }

        /// <summary>
        /// Shifts the maximum by a signed amount but never below 1; for example, a maximum of 100
        /// with -150 gives 1. Current hit points are left unchanged.
        /// </summary>
        public void IncrementMax(int hitPoints) {
            killable.maxHitPoints.Value = Mathf.Max(killable.maxHitPoints.Value + hitPoints, 1);
        }

        /// <summary>
        /// Clears the pending flag before stopping the sound, so no repair lands on the destroyed
        /// gate. It also stops the swing coroutine so the hidden gate is not rotated or retagged.
        /// </summary>
        public void Break() {
            if(isOperationInProgress) {
                isOperationInProgress = false;
            }

            gateObject.SetActive(false);
            brokenGateObject.SetActive(true);

            if(playSoundResult != null) {
                playSoundResult.ActingVariation.Stop();
                playSoundResult = null;
            }

            if(isRunning_CoOpenGate) {
                if(coOpenGate != null) {
                    StopCoroutine(coOpenGate);
                }

                isRunning_CoOpenGate = false;
            }

            AudioManager.PlaySound("wood_breaking");
            PoolBoss.SpawnInPool(woodPieces, gateObject.transform.position, gateObject.transform.rotation);
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Gate destroyed", defaultMessageDuration);
            Singleton<UIManager>.Instance.HideMenuUseButton();
            isUseEnabled = false;
        }

        /// <summary>
        /// Copies hit points from killable first, because gateStats.Hitpoints is otherwise read
        /// only in Init and not kept current.
        /// </summary>
        public override void Serialize() {
            gateStats.Hitpoints = killable.CurrentHitPoints;
            DataManager.Save(gateName, gateStats);
        }

        /// <summary>
        /// With nothing saved under gateName, the gate starts closed with 100 hit points.
        /// </summary>
        public override void Load() {
            GateStats tempGateStats = (GateStats)DataManager.Load(gateName);
            if(tempGateStats == null) {
                tempGateStats = new GateStats();

                tempGateStats.GateYRotation = 0.0f;
                tempGateStats.Hitpoints = 100;
            }

            gateStats = tempGateStats;
        }
    }
}
