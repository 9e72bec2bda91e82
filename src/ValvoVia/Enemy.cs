/*
 * Holds per-enemy state: its look, a hit-point value, whether it is alive, a throttled
 * muzzle-flash effect and sporadic voice sounds. SetAppearance chooses headwrap, helmet and vest
 * from whatever maxHitPoints holds when it runs, or from a reputation table for bosses. HeadShot,
 * Hit and ProcessKilled report to the EnemiesManager only while the enemy is alive. ProcessKilled
 * clears that flag, so later calls after a death report nothing more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ValvoVia {
    public class Enemy : MonoBehaviour {
        public GameObject bloodSplatter;
        public GameObject head;
        public GameObject headwrap;
        public GameObject helmet;
        public GameObject vest;
        public bool isBoss;
        public PlayMakerFSM enemyAIFSM; //set by spawner
        public GameObject character;
        public GameObject muzzleFlash;
        public Material[] materials;

        private Vector3 initialMuzzleFlashScale;
        private EnemyType enemyType;
        /// <summary>
        /// Defaults to 1, which falls into the headwrap-only branch of SetAppearance unless
        /// SetMaxHitPoints or RaiseMaxHitPoints changed it first.
        /// </summary>
        private float maxHitPoints = 1f;
        private bool isAlive;
        private float timeOfDeath;

        private bool isRunning_CoMuzzleFlash;
        private float timerMuzzleFlash;
        private float timerSpinMuzzleFlash;
        private float timeLastVoice;

        void Awake() {
            // Cached once so each flash frame scales from the prefab's own scale instead of
            // compounding the previous random scale.
            initialMuzzleFlashScale = muzzleFlash.transform.localScale;
        }

        void OnEnable() {
            // Reset on every enable so a reused instance counts as alive again, and can flash
            // again after a disable stopped its flash coroutine.
            isAlive = true;
            isRunning_CoMuzzleFlash = false;
        }

        // called by prefab EnemyType spawner
        public void SetAppearance() {
            // set a personalized look
            if (materials.Length > 0) {
                // Only bosses get the first material on helmet and vest; other enemies keep the
                // materials they already have.
                if (isBoss == true) {
                    helmet.renderer.material = materials[0];
                    vest.renderer.material = materials[0];
                }
            }

            // set vest and headwrap visibility
            if (isBoss == true) { // killable, configured in unity
                headwrap.SetActive(false);
                helmet.SetActive(true);
                vest.SetActive(true);

                int playerReputation = Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation();
                                
                // Boss hit points step up with player reputation. For example, reputation 20 fails
                // the <=5 and <15 tests and gets 8, and reputation 50 or more gets 15.
                if (playerReputation <= 5) {
                    maxHitPoints = 2f;
                } else if (playerReputation < 15) {
                    maxHitPoints = 4f;
                } else if (playerReputation < 25) {
                    maxHitPoints = 8f;
                } else if (playerReputation < 35) {
                    maxHitPoints = 10f;
                } else if (playerReputation < 50) {
                    maxHitPoints = 12f;
                } else {
                    maxHitPoints = 15f;
                }
                
            }
            else if (maxHitPoints > 5f) { // need 6+ shots
                enemyType = EnemyType.HeavilyArmored;
                headwrap.SetActive(false);
                helmet.SetActive(true);
                vest.SetActive(true);
            }
            else if (maxHitPoints > 3f) { // need 4-5 shots
                enemyType = EnemyType.Armored;
                headwrap.SetActive(true);
                helmet.SetActive(false);
                vest.SetActive(true);
            }
            else { // normal 1-3 shots
                headwrap.SetActive(true);
                helmet.SetActive(false);
                vest.SetActive(false);
            }
        }

        public bool IsBoss() {
            return isBoss;
        }

        public GameObject GetCharacter() {
            return character;
        }

        public float GetMaxHitPoints() {
            Debug.Log("Enemy GetMaxHitPoints called!. Value is " + maxHitPoints);
            return maxHitPoints;
        }

        public void SetMaxHitPoints(float max) {
            maxHitPoints = max;
        }

        public void RaiseMaxHitPoints(float addAmount) {
            maxHitPoints += addAmount;
        }

        // called by spawned enemy (child of WeaponGameObject) when player fires the weapon
        public bool ShowMuzzleFlash() {
            if (muzzleFlash == null) {
                return false;
            }
            // Each call refills the timer to 0.35 s. If a flash is already running, that coroutine
            // just runs longer, so rapid fire keeps one flash going instead of stacking
            // coroutines.
            timerMuzzleFlash = 0.35f;
            if (isRunning_CoMuzzleFlash == false) {
                StartCoroutine(CoMuzzleFlash());
            }
            return true;
        }

        private IEnumerator CoMuzzleFlash() {
            isRunning_CoMuzzleFlash = true;
            // The timer drops by frame time each frame; 0.35 s at 60 fps lasts about 21 frames.
            while (timerMuzzleFlash > 0) {
                timerMuzzleFlash -= Time.deltaTime;
                muzzleFlash.transform.localScale = initialMuzzleFlashScale * Random.Range(0.95f, 1.25f); // squish for AK47, etc.
                // spin for murderMachine. currently disabled for the SMG as it looks silly
                if ((Time.time > timerSpinMuzzleFlash + .5f) && Random.Range(0, 10) > 5) {
                    if (muzzleFlash.name.Equals("MuzzleFlashSMG") == false) {
                        muzzleFlash.transform.Rotate(0f, Random.Range(-50f, 50f), 0f);
                    }
                    timerSpinMuzzleFlash = Time.time;
                }
                yield return null;
            }
            muzzleFlash.SetActive(false);
            // Clearing the flag lets the next ShowMuzzleFlash start a fresh coroutine.
            isRunning_CoMuzzleFlash = false;
        }

        // called by Killable.cs
        public void HeadShot() {
            // The isAlive guard keeps shots on a dead body from adding headshot or hit counts in
            // the manager.
            if (isAlive == true) {
                Debug.Log("Enemy headshot!");
                PlaySound("headshot");
                PlaySporadicSound("enemyDie");
                Singleton<EnemiesManager>.Instance.ReportHeadShot();
                Singleton<EnemiesManager>.Instance.ReportEnemyHit();
            }
        }

        public float Hit() {
            if (isAlive == true) {
                Debug.Log("Enemy hit!");
                PlaySporadicSound("enemyHit");
                Singleton<EnemiesManager>.Instance.ReportEnemyHit();
            }
            // Returned whether or not the enemy is alive, so the caller always gets the value from
            // GetCurrentPlayerDamagePP.
            return Singleton<EnemiesManager>.Instance.GetCurrentPlayerDamagePP();
        }

        public void PlaySporadicSound(string soundName) {
            // A voice line needs at least 0.35 s since the last one and then a coin flip, since
            // Random.Range(0, 2) yields only 0 or 1.
            if ((Time.time > timeLastVoice + .35f) && Random.Range(0, 2) == 0) {
                AudioManager.PlaySoundOnGameObject(soundName, character);
                timeLastVoice = Time.time;
            }
        }

        public void PlaySound(string soundName) {
            AudioManager.PlayCappedSoundAtGameObjectLocation(soundName, character);
        }

        public void ProcessKilled(GameObject riflePlaceholder) {
            // isAlive turns false first, so repeat calls for the same death skip the kill report
            // and the weapon drop until OnEnable or SetIsAlive sets it again.
            if (isAlive == true) {
                isAlive = false;
                timeOfDeath = Time.time;

                Singleton<EnemiesManager>.Instance.ReportEnemyKilled();
                riflePlaceholder.SetActive(false);
                // The carried rifle placeholder is hidden and an AK47 is spawned at it, with an
                // int third argument drawn from 3 to 18 because the upper bound is exclusive.
                WeaponSpawner.instance.Spawn("AK47", riflePlaceholder, Random.Range(3, 19));
            }
        }

        public bool IsAlive() {
            return isAlive;
        }

        public void SetIsAlive(bool status) {
            isAlive = status;
        }

        public float GetTimeOfDeath() {
            return timeOfDeath;
        }
    }
}
