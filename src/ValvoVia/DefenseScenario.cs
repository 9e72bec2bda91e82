using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace ValvoVia {
    /// <summary>
    /// Runs timed enemy waves against a random building; lost if any registered door target is
    /// destroyed, won after the last wave is destroyed.
    /// </summary>
    public class DefenseScenario : MonoBehaviour {
        public TriggeredSpawner defenseSpawner;
        public GameObject[] playerSpawnPoints;
        public GameObject[] buildings;
        public GameObject[] doorTargets; // prefabs of locations around the building to keep safe during waves
        public int numberOfWaves = 3;
        public float waveInterval = 15f;

        private int waveNumber;
        private float lastWaveStartTime;
        private Text textWave;
        private GameObject[] spawnPointsEnemiesArray;
        private GameObject[] startingPointsEnemiesArray;
        private bool isRunning_CoWaveCycle;
        
        public void Init(Text newTextWave) {
            textWave = newTextWave;
            Singleton<EnemiesManager>.Instance.IsDistanceCheckEnabled = false;
            int randomPlayerSpawnPointIndex = Random.Range(0, playerSpawnPoints.Length); // doesn't need to be cached
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = playerSpawnPoints[randomPlayerSpawnPointIndex].transform.rotation;
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.position = playerSpawnPoints[randomPlayerSpawnPointIndex].transform.position;
            //scenario target buildings
            int randomBuildingIndex = Random.Range(0, buildings.Length); // needs cached
            // The building is turned to a random yaw from 270 to 329 degrees, since the upper
            // bound is exclusive.
            buildings[randomBuildingIndex].transform.rotation = Quaternion.Euler(0, Random.Range(270, 330), 0);  // BuildingRed model is offset strangely & may need to be rotated further by camera
            buildings[randomBuildingIndex].SetActive(true);
            Singleton<OffScreenIndicator>.Instance.SetTarget(buildings[randomBuildingIndex]);
            foreach (GameObject doorTarget in doorTargets) {
                // Only door targets active in the scene become objectives and enemy targets.
                if (doorTarget.activeInHierarchy == true) {
                    KeepKillableAliveObjective keepKillableAliveObjective = doorTarget.GetComponent<KeepKillableAliveObjective>();
                    keepKillableAliveObjective.Register();
                    Singleton<EnemiesManager>.Instance.AddTarget(doorTarget);
                }
            }
            // Integer division gives one extra wave per 20 days, capped at 4; 45 days adds 2, so
            // the default 3 becomes 5.
            numberOfWaves += Mathf.Min(Singleton<DayAndTimeManager>.Instance.GetDaysElapsed() / 20, 4); // every 20 days, add a wave to the scenario. maxes when total waves have been scaled to 8
            Debug.Log("************************* " + Singleton<DayAndTimeManager>.Instance.GetDaysElapsed() / 20);
            waveNumber = 0;
            lastWaveStartTime = 0;
            if (isRunning_CoWaveCycle == false) {
                StartCoroutine(CoWaveCycle());
            }
        }
        
        private IEnumerator CoWaveCycle() {
            isRunning_CoWaveCycle = true;
            StartNextWave();
            while (true) {
                Debug.Log("NumberOfWaves: " + numberOfWaves + ", waveNumber: " + waveNumber);
                // Checked every 6.5 seconds, so a wave can start up to 6.5 seconds after the
                // interval runs out.
                yield return new WaitForSeconds(6.5f);
                if (Time.time > lastWaveStartTime + waveInterval) {
                    StartNextWave();
                }
                // waveNumber rises to numberOfWaves at most, so the loop stops once the final wave
                // has started.
                if (waveNumber >= numberOfWaves) { // >= because first spawn is offset to 1
                    break;
                }
            }
            isRunning_CoWaveCycle = false;
        }

        private void StartNextWave() {
            // The guard stops waveNumber climbing and announcing waves past the final one.
            if (waveNumber < numberOfWaves) { // 20170618 bug fix for extra wave message after final wave
                waveNumber++;
                textWave.text = "Wave " + waveNumber;
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("Wave " + waveNumber + " starting", 3.5f);
                defenseSpawner.ActivateCodeTriggeredEvent1();
                lastWaveStartTime = Time.time;
            }
        }

        public void ReportWaveDestroyed() {
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Wave destroyed", 3f);
            // defeat can be assigned in the TriggeredSpawner utilities after last wave, otherwise we use the total number of waves to determine if the scenario is won
            if (waveNumber >= numberOfWaves) {
                Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("All waves destroyed!", 2.5f);
                Singleton<ScenarioManager>.Instance.EndScenario(2.5f);
            }
            else {
                // Sets the clock so the next wave starts about 3 seconds later, plus polling
                // delay.
                lastWaveStartTime = Time.time - waveInterval + 3f;
            }
        }
        
        public void ReportDefenseBreach() {
            StartCoroutine(CoPlayMassacreSounds());
        }

        private IEnumerator CoPlayMassacreSounds() {
            string[] massacreSounds = new string[] { "femaleScream", "femaleScreamGawd", "maleScream" };
            Helper.Shuffle(massacreSounds); // shuffle the sound names
            foreach (string currMassacreSound in massacreSounds) { // go thru the rest in random order
                AudioManager.PlaySound(currMassacreSound);
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.07f, 0.17f));
            }
        }

        // demo code for giving players opportunities to move to another area, assumes enemies are in a prefab with empty child game objects as move points
        private void MoveEnemiesToRandomStartingPoint() {
            var enemiesList = Singleton<EnemiesManager>.Instance.GetEnemiesList();
            foreach (var currEnemy in enemiesList) {
                var randomX = UnityEngine.Random.Range(5.0f, 10.0f);
                var randomZ = UnityEngine.Random.Range(5.0f, 10.0f);
                Vector3 offsetPosition = new Vector3(randomX, 0, randomZ);
                // Needs startingPointsEnemiesArray filled; nothing in the code shown assigns it.
                Vector3 randomDestination = startingPointsEnemiesArray[UnityEngine.Random.Range(0, startingPointsEnemiesArray.Length)].transform.position + offsetPosition;
                currEnemy.GetCharacter().transform.position = randomDestination;
            }
        }
    }
}
