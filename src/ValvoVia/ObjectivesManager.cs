/*
 * Singleton that keeps objectives in three lists (exfil, primary, secondary) and checks them as a
 * chain. Exfil needs all primaries met, and primaries need all secondaries met, so one failed
 * secondary fails every check above it. Objectives add themselves through the Register methods,
 * and the lists are only appended to here. The stored mission type decides whether SetMissionType
 * starts the mission timer and how each On... event ends or advances the scenario.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValvoVia { // singleton
    public class ObjectivesManager : Singleton<ObjectivesManager> {
        private List<Objective> exfilObjectivesList;
        private List<Objective> primaryObjectivesList;
        private List<Objective> secondaryObjectivesList;
        private MissionType missionType;
        private GameObject entrancePrefab;
        private GameObject exitPrefab;
        
        protected override void Awake() {
            base.Awake();
            // The lists are created in Awake, so Register calls must come after this singleton's
            // Awake has run.
            exfilObjectivesList = new List<Objective>();
            primaryObjectivesList = new List<Objective>();
            secondaryObjectivesList = new List<Objective>();
        }
        
        public void RegisterExfilObjective(Objective exfilObjective) {
            // There is no duplicate check: registering the same objective twice adds it twice, and
            // it is simply tested twice.
            exfilObjectivesList.Add(exfilObjective);
        }
        
        public void RegisterPrimaryObjective(Objective primaryObjective) {
            primaryObjectivesList.Add(primaryObjective);
        }
        
        public void RegisterSecondaryObjective(Objective secondaryObjective) {
            secondaryObjectivesList.Add(secondaryObjective);
        }

        public bool IsAllExfilObjectivesMet() {
            // An aborted mission is never met, whatever its objectives.
            if (Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() == false || Singleton<ScenarioManager>.Instance.GetIsAbort()) {
                return false;
            }
            // Every exfil objective is tested even after one fails, and an empty exfil list leaves
            // the result true once the primaries pass.
            bool objectivesMet = true;
            if (IsAllPrimaryObjectivesMet() == true) { //KeepAlive && Lock && (Destroy || Eliminate || Assassination || KeepAlive2)
                foreach (Objective currentObjective in exfilObjectivesList) {
                    if (currentObjective.IsObjectiveMet() == false) {
                        objectivesMet = false;
                    }
                }
            }
            else {
                objectivesMet = false;
            }
            return  objectivesMet;
        }
        
        public bool IsAllPrimaryObjectivesMet() {
            // A dead player fails the primary check at once, before any objective is asked.
            if (Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() == false) {
                return false;
            }
            bool objectivesMet = true;
            if (IsAllSecondaryObjectivesMet() == true) {
                foreach (Objective currentObjective in primaryObjectivesList) {
                    if (currentObjective.IsObjectiveMet() == false) {
                        objectivesMet = false;
                    }
                }
            }
            else {
                objectivesMet = false;
            }
            return  objectivesMet;
        }
        
        public bool IsAllSecondaryObjectivesMet() {
            // With no secondary objectives registered, the loop does nothing and the result is
            // true, so the primary check can go ahead.
            bool secondaryObjectivesMet = true;
            foreach (Objective currentObjective in secondaryObjectivesList) {
                if (currentObjective.IsObjectiveMet() == false) {
                    secondaryObjectivesMet = false;
                }
            }
            return  secondaryObjectivesMet;
        }
        
        public MissionType GetMissionType() {
            return missionType;
        }

        public void SetMissionType(MissionType assignedMissionType, int missionTimer) {
            missionType = assignedMissionType;
            
            // Every listed type except Defense starts the mission timer with the given value;
            // Defense and unlisted types leave the timer alone.
            switch (missionType) {
            case MissionType.Elimination:
                Singleton<MissionTimer>.Instance.StartTimer(missionTimer);
                break;
            case MissionType.Assassination:
                Singleton<MissionTimer>.Instance.StartTimer(missionTimer);
                break;
            case MissionType.Defense:
                break;
            case MissionType.Sabotage: // set time limit by default
                Singleton<MissionTimer>.Instance.StartTimer(missionTimer);
                break;
            case MissionType.Espionage: // set time limit by default
                Singleton<MissionTimer>.Instance.StartTimer(missionTimer);
                break;
            case MissionType.HostageRescue: // set time limit by default
                Singleton<MissionTimer>.Instance.StartTimer(missionTimer);
                break;
            default:
                break;
            }
        }

        public GameObject GetEntrancePrefab() {
            return entrancePrefab;
        }

        public GameObject GetExitPrefab() {
            return exitPrefab;
        }

        public void OnTimeUp() {
            // Both the message and EndScenario are given 0 here.
            Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Mission Time Exceeded", 0f);
            Singleton<ScenarioManager>.Instance.EndScenario(0f);
        }

        public void OnEnemyKilled() {
            // Only assassination missions react, and only while exfil has not been ordered; each
            // such kill reruns the whole primary check, secondaries included.
            if (missionType == MissionType.Assassination && Singleton<ScenarioManager>.Instance.IsExfilOrdered() == false) {
                if (IsAllPrimaryObjectivesMet() == true) {
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Target eliminated", 2f);
                    Singleton<ScenarioManager>.Instance.OrderExfil(2f);
                }
            }
        }

        public void OnAllEnemiesKilled() {
            // Elimination shows its message and passes 3 to EndScenario. Defense hands each
            // cleared wave to DefenseScenario, which decides whether it was the last one.
            switch (missionType) {
                case MissionType.Elimination:
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("All enemies eliminated", 3f);
                    Singleton<ScenarioManager>.Instance.EndScenario(3);
                    break;
                case MissionType.Defense:
                    Singleton<ScenarioManager>.Instance.GetDefenseScenario().ReportWaveDestroyed();
                    break;
            }
        }
        
        public void OnVIPKilled() {
            // Only hostage rescue treats a VIP death as the end; other mission types ignore it.
            switch (missionType) {
                case MissionType.HostageRescue:
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Survivor has died", 5.5f);
                    Singleton<ScenarioManager>.Instance.EndScenario(3.5f);
                    break;
            }
        }
        
        public void OnDefenseBreached() {
            switch (missionType) {
                // The breach first starts the scream sounds on the defense scenario, then passes
                // 0.5 to EndScenario.
                case MissionType.Defense:
                    Singleton<ScenarioManager>.Instance.GetDefenseScenario().ReportDefenseBreach();
                    Singleton<ScenarioManager>.Instance.EndScenario(0.5f);
                    break;
            }
        }
        
        public void OnBossKilled() {
            switch (missionType) {
                case MissionType.Assassination:
                    // Invincibility and a 0.65 time scale are set before EndScenario is called
                    // with 3.
                    Singleton<PlayerManager>.Instance.MakeInvincible(true);
                    Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("Boss killed", 3f);
                    Time.timeScale = 0.65f;                    
                    Singleton<ScenarioManager>.Instance.EndScenario(3);
                    break;
            }
        }

        public void CheckAreaEffectDamage(Vector3 explosionPosition, float killRadius) {
            switch (missionType) {
            case MissionType.Sabotage:
                // Only sabotage missions react to explosions. FindWithTag returns null when no
                // active object has the DestroyObjective tag, so one must exist.
                GameObject destroyObjective = GameObject.FindWithTag("DestroyObjective");
                DestroyObjective destroyObjectiveComponentInstance = destroyObjective.GetComponent<DestroyObjective>();
                if (destroyObjectiveComponentInstance.IsDestroyed() == false) {
                    Vector3 explosionToTargetDistance = destroyObjectiveComponentInstance.gameObject.transform.position - explosionPosition;
                    // Squared lengths avoid a square root. With killRadius 5 the limit is 25, so a
                    // target 4 units away (16) is hit while one exactly 5 away (25) is not.
                    float squaredDistance = explosionToTargetDistance.sqrMagnitude;
                    
                    if (squaredDistance < killRadius * killRadius) {
                        destroyObjectiveComponentInstance.AIFSM.SendEvent("toDestroy");
                    }
                }
                break;
            }
        }
    }
}
