using UnityEngine;

namespace ValvoVia {
	/// <summary>
	/// The radio voice lines of a mission; silent while voice is disabled. Persistent from the
	/// boot scene, where Bootstrap uses it before the menu loads.
	/// </summary>
	public class VoiceManager : MonoBehaviour {
		public static VoiceManager instance;
		private bool isVoiceEnabled;
		private bool isInitialized;

		void Awake() {
			if (instance == null) {
				instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (instance != this) {
				Destroy(gameObject);
			}
		}

		public void Init() {
			if (!isInitialized) {
				isVoiceEnabled = false;
				isInitialized = true;
			}
		}

		public void EnableVoice(bool status) {
			isVoiceEnabled = status;
		}

		public void PlayMissionBriefing(MissionType missionType, Resistance resistance, int durationSeconds) {
			PlayVoice("voiceBriefing" + missionType);
		}

		public void PlayExtraction(int secondsLeft) {
			PlayVoice("voiceExtraction");
		}

		public void PlayMissionSuccess() {
			PlayVoice("voiceMissionSuccess");
		}

		public void PlayMissionFailure(int secondsLeft) {
			PlayVoice(secondsLeft <= 0 ? "voiceTimeUp" : "voiceMissionFailure");
		}

		private void PlayVoice(string soundName) {
			if (isVoiceEnabled) {
				AudioManager.PlaySound(soundName);
			}
		}
	}
}
