// Stand-in for the Master Audio package: no sound is heard. A played sound is a SoundGroupVariation
// that "plays" for a short fixed time on the frame loop and then raises SoundFinished, so the game's
// timed actions complete. Each play is printed to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundGroupVariation
{
    public string soundName;
    public Transform transform;
    public bool isPlaying = true;
    /// <summary>No audio source plays here.</summary>
    public AudioSource VarAudio;
    public event Action SoundFinished;

    internal void Finish()
    {
        if (!isPlaying) return;
        isPlaying = false;
        Action finished = SoundFinished;
        SoundFinished = null;
        finished?.Invoke();
    }
    /// <summary>Stops it; SoundFinished is not raised.</summary>
    public void Stop() { Stop(false); }
    public void Stop(bool stopEndDetection) { isPlaying = false; SoundFinished = null; }
}

public class PlaySoundResult
{
    public bool SoundPlayed;
    public SoundGroupVariation ActingVariation;
}

public class MasterAudio : MonoBehaviour
{
    /// <summary>How long every sound plays, in game seconds.</summary>
    public const float SoundLength = 0.5f;
    public static float MasterVolumeLevel = 1f;
    public static float PlaylistMasterVolume = 1f;
    public static readonly List<SoundGroupVariation> Playing = new List<SoundGroupVariation>();
    /// <summary>Every sound name played, in order (what the console shows).</summary>
    public static readonly List<string> Played = new List<string>();
    static MasterAudio runner;

    /// <summary>
    /// The volume and pitch arguments are ignored here; in Master Audio they scale the sound's
    /// volume and set its pitch.
    /// </summary>
    public static PlaySoundResult PlaySound(string soundName, float volumePercentage = 1f, float? pitch = null)
    {
        return Play(soundName, "", null);
    }
    public static PlaySoundResult PlaySound3DAtTransform(string soundName, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null)
    {
        return Play(soundName, " at " + sourceTrans.name, sourceTrans);
    }
    public static void PlaySoundAndForget(string soundName) { Play(soundName, "", null); }
    public static void PlaySound3DAtTransformAndForget(string soundName, Transform sourceTrans) { PlaySound3DAtTransform(soundName, sourceTrans); }
    public static void PlaySound3DFollowTransformAndForget(string soundName, Transform sourceTrans) { Play(soundName, " following " + sourceTrans.name, sourceTrans); }
    public static void PlaySound3DAtVector3AndForget(string soundName, Vector3 position) { Play(soundName, " at " + position, null); }

    static PlaySoundResult Play(string soundName, string where, Transform source)
    {
        SoundGroupVariation v = new SoundGroupVariation { soundName = soundName, transform = source };
        Playing.Add(v);
        Played.Add(soundName);
        Debug.Log("Sound: " + soundName + where);
        if (runner == null)
        {
            GameObject go = new GameObject("MasterAudio");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<MasterAudio>();
        }
        runner.StartCoroutine(runner.FinishLater(v));
        return new PlaySoundResult { SoundPlayed = true, ActingVariation = v };
    }

    IEnumerator FinishLater(SoundGroupVariation v)
    {
        yield return new WaitForSeconds(SoundLength);
        Playing.Remove(v);
        v.Finish();
    }

    public static void StopAllOfSound(string soundName)
    {
        foreach (SoundGroupVariation v in Playing.ToArray()) if (v.soundName == soundName) { v.Stop(); Playing.Remove(v); }
    }
    public static void StopAllSoundsOfTransform(Transform sourceTrans)
    {
        foreach (SoundGroupVariation v in Playing.ToArray()) if (v.transform == sourceTrans) { v.Stop(); Playing.Remove(v); }
    }
    public static void StopSoundGroupOfTransform(Transform sourceTrans, string soundName)
    {
        foreach (SoundGroupVariation v in Playing.ToArray()) if (v.transform == sourceTrans && v.soundName == soundName) { v.Stop(); Playing.Remove(v); }
    }
    public static void StopEverything()
    {
        foreach (SoundGroupVariation v in Playing.ToArray()) v.Stop();
        Playing.Clear();
    }
    /// <summary>
    /// Only logs the name here, whereas Master Audio starts the named playlist playing.
    /// </summary>
    public static void StartPlaylist(string playlistName) { Debug.Log("Playlist: " + playlistName); }
}
