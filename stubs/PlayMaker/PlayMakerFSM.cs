// Stand-in for the PlayMaker package: an FSM records the events it is sent. The graphs themselves are
// not here; the host's scene may bind an event name to the component methods the graph would call.
// Without its graph's states an FSM never reaches a final one: Fsm.Finished stays false.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        public bool Finished;
        internal PlayMakerFSM owner;
        public void Start() { Finished = false; }
        public void Event(string eventName) { owner.SendEvent(eventName); }
    }
}

public class PlayMakerFSM : MonoBehaviour
{
    public readonly HutongGames.PlayMaker.Fsm Fsm = new HutongGames.PlayMaker.Fsm();
    public readonly List<string> events = new List<string>();
    /// <summary>Event name to the actions its graph would run (set by the host's scene).</summary>
    public readonly Dictionary<string, Action> bindings = new Dictionary<string, Action>();

    public PlayMakerFSM() { Fsm.owner = this; }

    public void SendEvent(string eventName)
    {
        events.Add(eventName);
        Action action;
        if (bindings.TryGetValue(eventName, out action)) action();
    }

    public static void BroadcastEvent(string eventName)
    {
        foreach (PlayMakerFSM fsm in FindObjectsOfType<PlayMakerFSM>()) fsm.SendEvent(eventName);
    }
}
