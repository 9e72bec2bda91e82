// Stand-in for the rest of the Unity engine's API the scripts call (UnityEngine): Time, Application,
// PlayerPrefs (kept in one file), Debug (the console), Input, Screen, Camera, Physics (no world: no
// hit), LayerMask, Animator, AudioSource, Light, Material, Renderer, Rigidbody, Collider, Collision,
// CharacterController, Sprite and attributes. No rendering, physics or sound. The Animator switches
// states at once, so no transition is ever in progress (AnimatorTransitionInfo matches no name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time, timeScale = 1f, timeSinceLevelLoad;
        internal static void Reset() { deltaTime = time = timeSinceLevelLoad = 0; timeScale = 1f; }
        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale; time += deltaTime; timeSinceLevelLoad += deltaTime;
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    /// <summary>Kept in one JSON file (Path), written on every change so saves survive a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string path;
        public static string Path
        {
            get { return path; }
            set
            {
                path = value;
                values = value != null && File.Exists(value)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(value))
                    : new Dictionary<string, JsonElement>();
            }
        }
        static void Set(string key, object v)
        {
            values[key] = JsonSerializer.SerializeToElement(v);
            // Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save or quit.
            Save();
        }
        public static void Save() { if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values)); }
        public static void SetString(string key, string v) { Set(key, v); }
        public static void SetInt(string key, int v) { Set(key, v); }
        public static void SetFloat(string key, float v) { Set(key, v); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string def) { return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : def; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        /// <summary>
        /// Types are told only by JSON kind: a float saved as 3f is written as 3 and reads back
        /// through GetInt as 3, and any int reads through GetFloat, whereas Unity gives the default
        /// for a key saved under another type.
        /// </summary>
        public static int GetInt(string key, int def) { return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : def; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float def) { return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : def; }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the console unless the host or a test sets it.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) { Output(Convert.ToString(message)); }
        public static void LogWarning(object message) { Output("Warning: " + message); }
        public static void LogError(object message) { Output("Error: " + message); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Touches are set by the host.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static bool multiTouchEnabled = true;
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }
    /// <summary>There is no physics world: rays hit nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { hit = default(RaycastHit); return false; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from project settings; an unknown name gives
        /// -1, as in Unity.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Floor", "Barrier", "Decor", "Enemy" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
        /// <summary>A plain projection: looks along the camera's forward, 60 degrees wide.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            // The field of view is fixed at 60 degrees vertical, unlike Unity's settable
            // fieldOfView; f is (height/2)/tan 30°, about 623.5 at 720 high, so a point 10 ahead
            // and 1 right lands at (702.4, 360, 10).
            float f = Screen.height / 2f / Mathf.Sin(30f * Mathf.Deg2Rad) * Mathf.Cos(30f * Mathf.Deg2Rad);
            if (Mathf.Abs(local.z) < 1e-4f) local.z = 1e-4f;
            return new Vector3(Screen.width / 2f + local.x / local.z * f, Screen.height / 2f + local.y / local.z * f, local.z);
        }
        /// <summary>The ray from the camera through a screen point, by the same projection.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float f = Screen.height / 2f / Mathf.Sin(30f * Mathf.Deg2Rad) * Mathf.Cos(30f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((p.x - Screen.width / 2f) / f, (p.y - Screen.height / 2f) / f, 1f);
            return new Ray(transform.position, (transform.rotation * local).normalized);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
    }
    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name) { return false; }
    }
    /// <summary>
    /// Remembers parameters, triggers, layer weights and the last state crossfaded to. The controller
    /// asset is not here: the host's scene may say which state a trigger leads to and, after how
    /// long, which state follows (AddTransition).
    /// </summary>
    public class Animator : Behaviour
    {
        class Transition { public string state, next; public float length; }
        readonly Dictionary<string, Transition> transitions = new Dictionary<string, Transition>();
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public string currentState = "";
        string nextState;
        float nextAt;
        public int layerCount = 8;
        public void AddTransition(string trigger, string state, float length = 0f, string next = null)
        {
            transitions[trigger] = new Transition { state = state, length = length, next = next };
        }
        public void SetBool(string name, bool v) { parameters[name] = v; }
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Transition t;
            if (!transitions.TryGetValue(name, out t)) return;
            currentState = t.state;
            nextState = t.next;
            nextAt = Time.time + t.length;
        }
        public void SetLayerWeight(int layer, float w) { layerWeights[layer] = w; }
        public void CrossFade(string state, float duration) { currentState = state; nextState = null; }
        /// <summary>
        /// The layer argument is ignored, so every layer reports the same state, whereas Unity
        /// keeps a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            if (nextState != null && Time.time >= nextAt) { currentState = nextState; nextState = null; }
            return new AnimatorStateInfo { state = currentState };
        }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) { return new AnimatorTransitionInfo(); }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public void SetColor(string name, Color c) { properties[name] = c; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) ? (Color)v : Color.white; }
        public void SetFloat(string name, float f) { properties[name] = f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
        /// <summary>
        /// Returns the renderer's own entry directly, whereas Unity's material getter makes an
        /// instance copy on first use.
        /// </summary>
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// The ForceMode is ignored and the force is added unscaled to velocity, unlike Unity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity = velocity + force; }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }
    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class CharacterController : Collider
    {
        public Vector3 velocity;
    }
    public class Collision
    {
        public Collider collider { get; set; }
    }

    public class Sprite : Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
