/*
 * Lets the player request a mission over the radio. Each use may show a video ad. If enough random
 * time has passed since the last mission, it saves the player's stats with Mission as the level to
 * load and opens the mission panel; otherwise it reports that no one is responding.
 */
using UnityEngine;

namespace ValvoVia {
    public class Radio : Item, IExaminable, IUsable {
        public float defaultMessageDuration = 3.5f;

		public float minWaitTime = 10.0f;
		public float maxWaitTime = 45.0f;
		float lastNewMissionTime = 0.0f;
		float nextMissionWaitTime = 0.0f;

		float waitTimer = 0.0f;

        public void Examine() {
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("You see an old military radio. It appears functional.", defaultMessageDuration);
		}

		public void Use() {
            if(Random.value <= 0.33f) {
                Singleton<AdManager>.Instance.ShowVideoAd();
            }

            // Ignores calls within one second of the last accepted call; after one at 10.0, calls
            // before 11.0 return. The check is skipped while waitTimer is still 0, and the ad roll
            // above happens even for ignored calls.
            if(waitTimer > 0.0f && waitTimer + 1 > Time.time) {
                return;
            }
            waitTimer = Time.time;

			bool enoughElapsedTime = true;

            Singleton<MissionManager>.Instance.SetupRandomMission();
            enoughElapsedTime = IsEnoughTimeElapsed();

            if(enoughElapsedTime) {
                AudioManager.PlaySound("garbled1");

				lastNewMissionTime = Time.time;
				nextMissionWaitTime = Random.Range(minWaitTime, maxWaitTime);

                Singleton<WeaponManager>.Instance.InterruptReload();

				Singleton<PlayerManager>.Instance.GetPlayerStats().SetLevelToLoad("Mission");
				Singleton<PlayerManager>.Instance.GetPlayerStats().Save();

				Singleton<MissionManager>.Instance.SetupRandomMission();
				Singleton<UIManager>.Instance.GetPanelManager().ShowMissionPanel(Singleton<MissionManager>.Instance.GetCurrentMissionTitle(), Singleton<MissionManager>.Instance.GetCurrentMissionDescription());
            } else {
                AudioManager.PlaySound("noResponse");
				Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplayMessage("No one seems to be responding at the moment", defaultMessageDuration);
            }
		}

        /// <summary>
        /// True only strictly after lastNewMissionTime plus a wait drawn between minWaitTime and
        /// maxWaitTime. Both start at 0, so the first use after startup succeeds.
        /// </summary>
        bool IsEnoughTimeElapsed() {
            if(lastNewMissionTime + nextMissionWaitTime < Time.time) {
                return true;
            }

            return false;
        }
    }
}
