/*
 * Holds the player's components as a scene-wide singleton, sets them up once, and runs the timed
 * loops that drain water and turn food into health. Init initializes each component and starts
 * CoInit. After a five-second delay, CoInit starts the hunger and thirst coroutines, and their
 * running flags keep either from being started twice. The thirst loop spends one water every 40
 * seconds. The hunger loop heals one hit point per food every 1.5 seconds while the player is
 * hurt. Both loops refresh the HUD counts on each pass. Other code reaches the components through
 * the getters and saves them through the Save methods.
 */
using UnityEngine;

namespace ValvoVia {
    public class PlayerManager : Singleton<PlayerManager> {

        public Player player;
        public Killable playerKillable;
        public PlayerStats playerStats;
        public Wallet wallet;
        public Backpack backpack;
        public Flashlight flashlight;

        private System.Collections.IEnumerator coHungerProcess;
        private System.Collections.IEnumerator coThirstProcess;

        /// <summary>
        /// Set by each loop on entry and cleared on exit or when this component is disabled; CoInit
        /// checks them before starting a loop.
        /// </summary>
        private bool isRunning_CoHungerProcess;
        private bool isRunning_CoThirstProcess;
        private bool isInitialized;

        /// <summary>
        /// Checked at the top of each loop pass; setting one to false ends that loop after its
        /// current wait finishes.
        /// </summary>
        public bool isTurnOnHunger = true;
        public bool isTurnOnThirst = true;

        public void Init() {
            // Initialize the character

            if (!isInitialized) {
                // The player is set up before playerStats, whose Init calls into the player
                // through this singleton.
                player.Init();
                playerStats.Init();
                wallet.Init();
                backpack.Init();
                flashlight.Init();

                // Wait a bit before starting the processes for hunger and thirst
                StartCoroutine(CoInit());

                // Marks setup as done, so later calls to Init do nothing even before the delayed
                // loops start.
                isInitialized = true;
            } 
        }

        private System.Collections.IEnumerator CoInit() {
            // Wait 5 seconds
            yield return new WaitForSeconds(5f);

            if (!isRunning_CoHungerProcess) {
                coHungerProcess = CoHungerProcess();
                StartCoroutine(coHungerProcess);
            }

            if (!isRunning_CoThirstProcess) {
                coThirstProcess = CoThirstProcess();
                StartCoroutine(coThirstProcess);
            }
        }

        private void OnDisable() {
            isRunning_CoHungerProcess = false;
            isRunning_CoThirstProcess = false;
        }

        public void RefreshUILifebar() {
            // Casting to float keeps the ratio fractional: 100 of 200 hit points gives 0.5 rather
            // than the integer 0.
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetLifeAmount((float)playerKillable.CurrentHitPoints / playerKillable.maxHitPoints.Value);
        }

        public void MakeInvincible(bool status) {
            playerKillable.isInvincible = status;
        }

        private System.Collections.IEnumerator CoThirstProcess() {
            isRunning_CoThirstProcess = true;

            while (isTurnOnThirst) {
                // Wait for 40s
                yield return new WaitForSeconds(40f);

                // Water never goes below zero here. At one unit per 40 seconds, 10 water lasts 400
                // seconds.
                if (backpack.GetWater() > 0) {
                    backpack.DecrementWater(1);
                }

                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWaterAmount(backpack.GetWater());
            }

            isRunning_CoThirstProcess = false;
        }

        /// <summary>
        /// Sets walking and attacking speeds from a water amount. At zero or less they become 3 and
        /// 3 and a message shows for 7.5 seconds; otherwise they become 5 and 4.
        /// </summary>
        public void CheckForDehydration(int amount) {
            // Make the character slower on low water

            if (amount <= 0) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("You are dehydrated", 7.5f);
                Singleton<characterMove>.Instance.moveSpeed = 3f;
                Singleton<characterMove>.Instance.attackingMoveSpeed = 3f;
                Singleton<characterMove>.Instance.ApplyNewMoveSpeed();
            } else {
                Singleton<characterMove>.Instance.moveSpeed = 5f;
                Singleton<characterMove>.Instance.attackingMoveSpeed = 4f;
                Singleton<characterMove>.Instance.ApplyNewMoveSpeed();
            }
        }

        private System.Collections.IEnumerator CoHungerProcess() {
            isRunning_CoHungerProcess = true;

            while (isTurnOnHunger) {
                yield return new WaitForSeconds(1.5f);

                // Healing happens only while the player is hurt and has food, and costs one food
                // per hit point. For example, 20 missing hit points take 30 seconds and 20 food.
                if (playerKillable.CurrentHitPoints < playerKillable.maxHitPoints.Value) {
                    // Check for food
                    if (backpack.GetFood() > 0) {
                        playerKillable.CurrentHitPoints++;
                        
                        // Copies the new hit points into PlayerStats so the saved value matches
                        // the Killable.
                        Singleton<PlayerManager>.Instance.GetPlayerStats().SetCurrentHitpoints(playerKillable.CurrentHitPoints);
                        Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetLifeAmount((float)playerKillable.CurrentHitPoints / playerKillable.maxHitPoints.Value);
                        backpack.DecrementFood(1);
                    }
                }

                // The food count is refreshed on every pass, whether or not healing happened.
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetFoodAmount(backpack.GetFood());
            }

            isRunning_CoHungerProcess = false;
        }

        public void CalculateRandomLosses() {
            // Integer Random.Range excludes the upper bound, so chance runs from 0 to 99 and each
            // decrement below from 1 to 19.
            int chance = Random.Range(0, 100);
            int savedStat = 0;
            int decrement = 0;

            // The thresholds nest, so a lower roll loses more kinds of supply. For example, chance
            // 25 loses wood, gasoline and food but not water or cash. A roll of 50 or more loses
            // nothing yet still shows the closing message.
            if (chance < 50) {
                savedStat = backpack.GetWood();
                decrement = Random.Range(1, 20);
                backpack.DecrementWood(decrement);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWoodAmount(backpack.GetWood());
                // The log reads the backpack again to compare the rolled amount with the real
                // drop, which differs if the backpack limits the decrement.
                Debug.Log("Lost " + decrement + " wood, in actuality: " + (savedStat - backpack.GetWood()));
            }

            if (chance < 40) {
                savedStat = backpack.GetGasoline();
                decrement = Random.Range(1, 20);
                backpack.DecrementGasoline(decrement);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetGasolineAmount(backpack.GetGasoline());
                Debug.Log("Lost " + decrement + " gasoline, in actuality: " + (savedStat - backpack.GetGasoline()));
            }

            if (chance < 30) {
                savedStat = backpack.GetFood();
                decrement = Random.Range(1, 20);
                backpack.DecrementFood(decrement);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetFoodAmount(backpack.GetFood());
                Debug.Log("Lost " + decrement + " food, in actuality: " + (savedStat - backpack.GetFood()));
            }

            if (chance < 20) {
                savedStat = backpack.GetWater();
                decrement = Random.Range(1, 20);
                backpack.DecrementWater(decrement);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetWaterAmount(backpack.GetWater());
                Debug.Log("Lost " + decrement + " water, in actuality: " + (savedStat - backpack.GetWater()));
            }

            if (chance < 10) {
                savedStat = Singleton<PlayerManager>.Instance.GetWallet().GetCash();
                decrement = Random.Range(1, 20); 
                Singleton<PlayerManager>.Instance.GetWallet().DecrementCash(decrement);
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCashAmount(Singleton<PlayerManager>.Instance.GetWallet().GetCash());
                Debug.Log("Lost " + decrement + " cash, in actuality: " + (savedStat - Singleton<PlayerManager>.Instance.GetWallet().GetCash()));
            }
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You may have lost some supplies and/or cash.", 3.5f);
        }
        
        public Player GetPlayer() {
            return player;
        }

        public PlayerStats GetPlayerStats() {
            return playerStats;
        }

        public Backpack GetBackpack() {
            return backpack;
        }

        public Wallet GetWallet() {
            return wallet;
        }

        public Flashlight GetFlashlight() {
            return flashlight;
        }
        
        /// <summary>
        /// Saves each component in the same order that Init sets them up.
        /// </summary>
        public void SaveAll() {
            player.Save();
            playerStats.Save();
            wallet.Save();
            backpack.Save();
            flashlight.Save();
        }

        public void SaveFlashlight() {
            flashlight.Save();
        }

        public void SaveBackpack() {
            backpack.Save();
        }

        public void SaveWallet() {
            wallet.Save();
        }

        public void SavePlayerStats() {
            playerStats.Save();
        }

        public void SavePlayer() {
            player.Save();
        }
    }
}
