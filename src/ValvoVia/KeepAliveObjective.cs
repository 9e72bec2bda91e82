/*
 * Primary objective that holds only while the VIP on the same object is alive; it registers itself
 * in Start, after Awake has cached that VIP.
 */
using UnityEngine;

namespace ValvoVia {
	public class KeepAliveObjective : Objective { 
		private VIP vip;

        protected override void Awake() {
            base.Awake();
            vip = GetComponent<VIP>();
        }
        
        void Start() {
            Singleton<ObjectivesManager>.Instance.RegisterPrimaryObjective(this);
        }

        public override bool IsObjectiveMet() {
            bool objectiveMet = true;
            if (vip.IsAlive() == false) {
                objectiveMet = false;
            }
            return objectiveMet;
        }
	}
}
