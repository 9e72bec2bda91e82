/*
 * Ends the scenario when a collider with an ExfilObjective enters and exfil is authorized. The
 * objective must be primary, and every exfil objective must be met, which in turn requires all
 * primary and secondary ones.
 */
using UnityEngine;

namespace ValvoVia {
    public class ExtractionPoint : MonoBehaviour {
        void OnTriggerEnter (Collider collider) {
            ExfilObjective exfilObjective = collider.gameObject.GetComponent<ExfilObjective>();
            if (exfilObjective != null && IsExfilAuthorized(exfilObjective) == true) { // check if is target
                Singleton<ScenarioManager>.Instance.EndScenario(0f);
            }
        }

        private bool IsExfilAuthorized(ExfilObjective exfilObjective) {
            bool isExfilAuthorized = exfilObjective.IsPrimaryExfil();
            if (isExfilAuthorized == true) {
                if (Singleton<ScenarioManager>.Instance.IsGameOver() == false && Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() == true) {
                    // Extraction is marked before the all-met check so this exfil's own
                    // IsObjectiveMet can pass. It is marked only while the game is not over and
                    // the player lives.
                    exfilObjective.SetIsExtracted(true);
                }
                isExfilAuthorized = Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet();
            }
            else {
                Debug.Log(exfilObjective.gameObject.name + " not primary exfil.");
            }
            return  isExfilAuthorized;
        }
    }
}
