/*
 * Exfil objective: a primary one is met only after it has been marked extracted, while a
 * non-primary one always counts as met. ExtractionPoint sets the extracted flag, and
 * ObjectivesManager reads the result in its exfil check.
 */
using UnityEngine;

namespace ValvoVia {
    public class ExfilObjective : Objective {
        public bool isPrimaryExfil = true;
        private bool isExtracted;

        protected override void Awake() {
            base.Awake();
        }
        
        public void Register() {
            Singleton<ObjectivesManager>.Instance.RegisterExfilObjective(this);
        }

        public bool IsPrimaryExfil() {
            return isPrimaryExfil;
        }

        public void SetIsExtracted(bool status) {
            isExtracted = status;
        }

        /// <summary>
        /// Non-primary exfils return true here, so they never block the all-exfil check.
        /// </summary>
        public override bool IsObjectiveMet() {
            bool objectiveMet = true;
            if (isPrimaryExfil == true) {
                if (isExtracted == false) {
                    objectiveMet = false;
                }
            }
            return objectiveMet;
        }
    }
}
