/*
 * Fronts the audio library with a static mute switch and saved volume settings. Init loads the
 * stored volumes or defaults and applies them to the library's master and playlist levels. If
 * nothing had been stored it writes the defaults back, and it does all this only once per
 * instance. The static play helpers return early, or return null, while muted, whereas the stop
 * helpers always pass through. The volume setters change the live level and the in-memory settings
 * but persist nothing until Save is called.
 */
using UnityEngine;

namespace ValvoVia {
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Marked serializable so DataManager's binary serialization can store it.
        /// </summary>
        [System.Serializable]
        class AudioParameters
        {
            public float VolumeSFX { get; set; }
            public float VolumeMusic { get; set; }
        }

        /// <summary>
        /// Static, so it is shared by every instance. Only Mute sets it true, and only the first
        /// Init on an instance clears it.
        /// </summary>
        static bool isMute = false;
        AudioParameters audioParameters;
        bool isSaved;
        bool isInitialized = false;

        public void Init()
        {
            if (!isInitialized)
            {
                Load();
                // Because this clears the flag, a Mute issued before Init is undone here.
                isMute = false;
                MasterAudio.MasterVolumeLevel = audioParameters.VolumeSFX;
                MasterAudio.PlaylistMasterVolume = audioParameters.VolumeMusic;

                // isSaved is false only when Load found nothing stored, so the defaults are
                // written once and are found on the next launch.
                if (!isSaved)
                {
                    Save();
                }
                isInitialized = true;
            }

        }

        public static void Mute()
        {
            AudioManager.isMute = true;
        }

        /// <summary>
        /// Requires Init or Load to have run first, since audioParameters is only assigned in Load.
        /// </summary>
        public void SetVolumeSFX(float volumeLevel)
        {
            audioParameters.VolumeSFX = volumeLevel;
            MasterAudio.MasterVolumeLevel = volumeLevel;
        }

        public void SetVolumeMusic(float volumeLevel)
        {
            audioParameters.VolumeMusic = volumeLevel;
            MasterAudio.PlaylistMasterVolume = volumeLevel;
        }

        public static float GetVolumeSFX()
        {
            return MasterAudio.MasterVolumeLevel;
        }

        public static float GetVolumeMusic()
        {
            return MasterAudio.PlaylistMasterVolume;
        }

        public static void PlaySoundConnection(string soundName)
        {
            if (AudioManager.isMute) return;
            MasterAudio.PlaySoundAndForget(soundName);
        }

        /// <summary>
        /// While muted, callers get null instead of a result and must check for it.
        /// </summary>
        public static PlaySoundResult PlaySound(string soundName)
        {
            if (AudioManager.isMute) return null;
            return MasterAudio.PlaySound(soundName, 1f);
        }

        public static PlaySoundResult PlaySound(string soundName, float pitch)
        {
            if (AudioManager.isMute) return null;
            return MasterAudio.PlaySound(soundName, 1f, pitch);
        }

        public static void PlaySoundOnGameObject(string soundName, GameObject targetGameObject)
        {
            if (AudioManager.isMute) return;
            MasterAudio.PlaySound3DAtTransformAndForget(soundName, targetGameObject.transform);
        }

        /// <summary>
        /// Returns the AudioSource of the variation that actually played, so the caller can hold on
        /// to that one voice or stop it.
        /// </summary>
        public static AudioSource PlayCappedSoundAtGameObjectLocation(string soundName, GameObject targetGameObject)
        {
            if (AudioManager.isMute) return null;
            return MasterAudio.PlaySound3DAtTransform(soundName, targetGameObject.transform).ActingVariation.VarAudio;
        }

        public static AudioSource PlayCappedSound(string soundName)
        {
            if (AudioManager.isMute) return null;
            return MasterAudio.PlaySound(soundName).ActingVariation.VarAudio;
        }

        /// <summary>
        /// The stop helpers ignore the mute flag, so sounds can still be stopped while muted.
        /// </summary>
        public static void StopAllSounds()
        {
            MasterAudio.StopEverything();
        }

        public static void StopSound(string soundName)
        {
            MasterAudio.StopAllOfSound(soundName);
        }

        public static void StopSoundOnGameObject(GameObject targetGameObject)
        {
            MasterAudio.StopAllSoundsOfTransform(targetGameObject.transform);
        }

        public static void StopSoundOfTransform(string soundName, Transform targetTransform)
        {
            MasterAudio.StopSoundGroupOfTransform(targetTransform, soundName);
        }

        public static void PlaySoundAtGameObjectTransform(string soundName, Transform targetTransform)
        {
            if (AudioManager.isMute) return;
            MasterAudio.PlaySound3DAtTransformAndForget(soundName, targetTransform);
        }

        public static void PlaySoundAtGameObjectFollowTransform(string soundName, Transform targetTransform)
        {
            if (AudioManager.isMute) return;
            MasterAudio.PlaySound3DFollowTransformAndForget(soundName, targetTransform);
        }

        public static void PlaySoundAtLocation(string soundName, Vector3 targetLocation)
        {
            if (AudioManager.isMute) return;
            MasterAudio.PlaySound3DAtVector3AndForget(soundName, targetLocation);
        }

        public void Serialize()
        {
            DataManager.Save("AudioParameters", audioParameters);
        }

        public void Load()
        {
            // An absent key makes DataManager.Load return null, which selects the defaults: 1 for
            // SFX and 0.65 for music.
            AudioParameters ap = (AudioParameters)DataManager.Load("AudioParameters");
            if (ap == null)
            {
                ap = new AudioParameters();
                ap.VolumeSFX = 1f;
                ap.VolumeMusic = 0.65f;
                this.isSaved = false;
            }
            else
            {
                this.isSaved = true;
            }
            audioParameters = ap;
        }

        /// <summary>
        /// Only writes what is currently in audioParameters, including any changes made by the
        /// volume setters.
        /// </summary>
        public void Save()
        {
            Serialize();
        }
    }
}
