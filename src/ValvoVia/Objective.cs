using UnityEngine;

namespace ValvoVia {
    /// <summary>
    /// Base class for objectives
    /// </summary>

    public abstract class Objective : MonoBehaviour {
        /// <summary>
        /// Derived objectives can set this; 0 or less turns the time check off.
        /// </summary>
        protected float timeLimit;
        private float timerStart;

        protected virtual void Awake() {
            timeLimit = 300; // 5 minutes
            // Timing starts at Awake, not when the objective is registered.
            timerStart = Time.time;
        }
        
        // assignment in subclasses can be done manually in Unity with script enabled in editor mode
        // placeholder in case we figure out how to make them do it at runtime
        public virtual void SetObjective() {

        }
        
        public abstract bool IsObjectiveMet();

        protected bool IsObjectiveOnTime() {
            bool isOnTime = true;
            // Example: with a 300 limit and Awake at 10 seconds, the objective is late after 310
            // seconds.
            if (timeLimit > 0 && Time.time - timerStart > timeLimit) {
                isOnTime = false;
            }
            return isOnTime;
        }
    }
}
