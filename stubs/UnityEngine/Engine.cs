// Stand-in for the Unity player loop: the engine's part that the host drives. Keeps the live objects,
// runs Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy in Unity's order, coroutines,
// destroys at the end of a frame and loads a scene by asking the host's scene builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> loading;
        static string pendingLevel;

        /// <summary>The host's scene builder: creates the named scene's objects; false if it has none.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        public static string LoadedLevelName = "";
        /// <summary>Exceptions thrown by game code inside engine callbacks (logged, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static int FrameCount;

        /// <summary>A new start: every live object is gone (reads as null) and time starts again.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); startQueue.Clear(); destroyQueue.Clear(); Errors.Clear();
            pendingLevel = null; loading = null; QuitRequested = false; LoadedLevelName = ""; FrameCount = 0;
            Time.Reset(); Input.touches = new Touch[0];
        }

        public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void Register(GameObject go) { objects.Add(go); loading?.Add(go); }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject)) return AllObjects().Where(g => g.activeInHierarchy);
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        // ---- life cycle ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && loading == null && c.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            if (mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable", null);
                if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                if (nowActive) Activate(mb);
                else
                {
                    if (mb.awoken && mb.isEnabled) Call(mb, "OnDisable", null);
                    mb.coroutines.ForEach(co => co.done = true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) HierarchyActiveChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (value) Activate(mb);
            else Call(mb, "OnDisable", null);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, wasActive);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // to destroy a Transform component and logs an error instead.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.components.Remove(comp);
            }
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (wasActive && mb.isEnabled) Call(mb, "OnDisable", null);
                Call(mb, "OnDestroy", null);
                mb.coroutines.ForEach(co => co.done = true);
            }
            c.destroyed = true;
        }

        // ---- cloning (Instantiate) ----
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool deferred = loading != null;
            List<GameObject> created = new List<GameObject>();
            GameObject copy = CloneTree(source, null, map, created);
            foreach (GameObject g in created)
                foreach (Component c in g.components) RemapFields(c, map);
            if (!deferred)
                foreach (GameObject g in created)
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb) Activate(mb);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(src.name + (parent == null ? "(Clone)" : ""));
            go.tag = src.tag; go.layer = src.layer; go.active = src.active;
            map[src] = go; map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) { go.transform.SetParent(parent); go.transform.localPosition = src.transform.localPosition; go.transform.localRotation = src.transform.localRotation; }
            foreach (Component c in src.components.Skip(1))
            {
                // MemberwiseClone copies every field, serialized or not, and leaves lists and
                // other non-Object references shared with the original, unlike Unity's
                // Instantiate, which copies through serialization; RemapFields later points Object
                // references and Object arrays in the copied tree at their copies.
                Component copy = (Component)CloneMethod.Invoke(c, null);
                copy.gameObject = go;
                copy.destroyed = false;
                if (copy is MonoBehaviour mb) ResetBehaviour(mb);
                go.components.Add(copy);
                map[c] = copy;
            }
            created.Add(go);
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map, created);
            return go;
        }

        static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static void ResetBehaviour(MonoBehaviour mb)
        {
            mb.coroutines = new List<Coroutine>();
            mb.awoken = mb.started = mb.startQueued = false;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Behaviour)) continue;
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }

        // ---- messages ----
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name (as SendMessage does); false if the object has none.</summary>
        public static bool Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try
            {
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            return true;
        }

        static void Report(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { root = routine, methodName = methodName };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.waitingFor = null; co.waitUntil = -1;
            co.lastFrame = FrameCount;
            try
            {
                while (!co.done)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        if (co.stack.Count == 0) co.done = true;
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                    if (current is Coroutine other) { co.waitingFor = other; return; }
                    if (current is WaitForSeconds wait) { co.waitUntil = Time.time + wait.seconds; return; }
                    return;
                }
            }
            catch (Exception ex) { co.done = true; Report(ex); }
        }

        static bool Ready(Coroutine co)
        {
            if (co.done || co.lastFrame == FrameCount) return false;
            if (co.waitingFor is Coroutine other && !other.done) return false;
            return co.waitUntil <= Time.time;
        }

        // ---- scenes ----
        public static void LoadLevel(string name) { pendingLevel = name; }

        /// <summary>Builds a scene now: Awake and OnEnable for all its objects before any Start.</summary>
        public static void BuildScene(string name)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
            LoadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
            loading = new List<GameObject>();
            bool built = SceneBuilder != null && SceneBuilder(name);
            List<GameObject> created = loading;
            loading = null;
            // A scene the host's builder lacks is only logged: the old scene's non-persistent
            // roots are already gone and LoadedLevelName already holds the new name, whereas Unity
            // refuses to load a level that is not in the build and leaves the old scene as it was.
            if (!built) Debug.LogError("Level '" + name + "' couldn't be loaded: it is not in the host's scene table.");
            Debug.Log("Loaded scene " + name);
            // Unity runs Awake and then OnEnable for each behaviour in turn; this stub instead
            // awakes every active behaviour of the new scene first and only then calls OnEnable
            // through Activate in the second pass.
            foreach (GameObject go in created.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            foreach (GameObject go in created.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) Activate(mb);
        }

        // ---- the frame ----
        public static void Tick(float dt)
        {
            FrameCount++;
            Time.Advance(dt);
            while (startQueue.Count > 0)
            {
                List<MonoBehaviour> starts = startQueue.ToList();
                startQueue.Clear();
                foreach (MonoBehaviour mb in starts)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
            // No FixedUpdate or physics step runs in this frame, unlike Unity's loop, which runs
            // them before Update.
            List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update", null);
            foreach (MonoBehaviour mb in live)
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (Coroutine co in mb.coroutines.ToList()) if (Ready(co)) Step(co);
                mb.coroutines.RemoveAll(co => co.done);
            }
            foreach (MonoBehaviour mb in live) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate", null);
            EndOfFrame();
        }

        public static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> doomed = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in doomed) DestroyNow(o);
            }
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                BuildScene(name);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
