/*
 * Primary objective met while the Killable on the same object keeps its hit points above zero. It
 * registers only when Register is called, as DefenseScenario does for each active door target.
 */
using UnityEngine;

namespace ValvoVia {
    public class KeepKillableAliveObjective : Objective {
        private Killable killable;

        protected override void Awake() {
            base.Awake();
            killable = GetComponent<Killable>();
        }
        
        public void Register() {
            Singleton<ObjectivesManager>.Instance.RegisterPrimaryObjective(this);
        }

        public override bool IsObjectiveMet() {
            bool objectiveMet = true;
            if (killable.CurrentHitPoints <= 0) {
                objectiveMet = false;
            }
            return objectiveMet;
        }
    }
}
