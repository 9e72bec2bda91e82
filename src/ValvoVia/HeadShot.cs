/*
 * Passes a headshot to the enemy's PlayMaker state machine as the toGetHeadShot event.
 */
using UnityEngine;

namespace ValvoVia {
    public class HeadShot : MonoBehaviour {
        public PlayMakerFSM enemyAIFSM; //set by spawner

        public void ProcessHeadShot() {
            enemyAIFSM.Fsm.Event("toGetHeadShot");
        }
    }
}
