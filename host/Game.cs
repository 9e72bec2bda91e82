// The host's game: starts the engine stand-in on a data folder, builds scenes from the scene table,
// steps frames, and does what a player's touch would (call a button, enter a trigger, hit a target).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public class Game
    {
        public const float FrameStep = 0.05f;
        public static readonly Assembly GameAssembly = typeof(ValvoVia.DataManager).Assembly;

        public Game(string dataDir, int? seed = null)
        {
            Directory.CreateDirectory(dataDir);
            Engine.Reset();
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            PlayerPrefs.Path = Path.Combine(dataDir, "PlayerPrefs.json");
            SIS.DBManager.Reload();
            Scenes.ResetStatics();
            Engine.SceneBuilder = Scenes.Build;
        }

        public bool Quit { get { return Engine.QuitRequested; } }
        public string SceneName { get { return Engine.LoadedLevelName; } }

        /// <summary>Loads a scene now (the first scene, or a screen no code loads).</summary>
        public void Load(string scene)
        {
            Engine.BuildScene(scene);
            Wait(FrameStep);
        }

        /// <summary>Runs frames of FrameStep until the seconds have passed (real time; paused game time stays).</summary>
        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Tick(FrameStep);
        }

        /// <summary>The first active component of that type; else the first of an object of that name.</summary>
        public static Component Find(string typeName)
        {
            List<Component> active = Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).ToList();
            return active.FirstOrDefault(c => c.GetType().Name == typeName)
                ?? active.FirstOrDefault(c => c.gameObject.name == typeName && !(c is Transform))
                ?? active.FirstOrDefault(c => c.gameObject.name == typeName);
        }

        static Type FindType(string typeName)
        {
            return GameAssembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).FirstOrDefault(t => t.Name == typeName);
        }

        /// <summary>Calls "Type.Method" with the arguments (a button, slider or other UI event).</summary>
        public object Call(string target, params string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            Component c = Find(typeName);
            // Found by the object's name: the component of that object that has the method.
            if (c != null && c.GetType().Name != typeName)
                c = c.gameObject.GetComponents<Component>().FirstOrDefault(x => x.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Any(mi => mi.Name == methodName)) ?? c;
            Type type = c != null ? c.GetType() : FindType(typeName);
            if (type == null) throw new ArgumentException("no " + typeName + " in the scene");
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Where(x => x.Name == methodName && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
                .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m == null) throw new ArgumentException("no " + target + " taking " + args.Length + " arguments");
            if (!m.IsStatic && c == null) throw new ArgumentException("no active " + typeName + " in the scene");
            ParameterInfo[] ps = m.GetParameters();
            object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            object result;
            try { result = m.Invoke(m.IsStatic ? null : c, values); }
            catch (TargetInvocationException ex) { Engine.Errors.Add(ex.InnerException); Debug.LogError(ex.InnerException.ToString()); return null; }
            if (result is System.Collections.IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            Engine.EndOfFrame();
            return result;
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            if (typeof(GameObject) == t) return GameObject.Find(s);
            if (t == typeof(Vector2)) { string[] xy = s.Split(','); return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)); }
            throw new ArgumentException("can't pass " + t.Name);
        }

        public static GameObject Player
        {
            get { return GameObject.FindGameObjectsWithTag("Player").FirstOrDefault(g => g.GetComponent<Collider>() != null); }
        }

        /// <summary>The player's collider (or that of the object named by who) enters that object's trigger.</summary>
        public void Enter(string typeName, string who = null) { Touch(typeName, "OnTriggerEnter", who); }
        /// <summary>The player's collider (or that of the object named by who) leaves that object's trigger.</summary>
        public void Exit(string typeName, string who = null) { Touch(typeName, "OnTriggerExit", who); }

        void Touch(string typeName, string message, string who)
        {
            Component c = Find(typeName);
            if (c == null) throw new ArgumentException("no active " + typeName + " in the scene");
            GameObject mover = who == null ? Player : Find(who)?.gameObject;
            if (who != null && mover == null) throw new ArgumentException("no active " + who + " in the scene");
            Collider moverCollider = mover == null ? null : mover.GetComponent<Collider>();
            foreach (MonoBehaviour mb in c.gameObject.GetComponents<MonoBehaviour>()) Engine.Call(mb, message, moverCollider);
            // As in Unity, the mover's own scripts hear of the contact too, with the other collider.
            Collider other = c.GetComponent<Collider>();
            if (mover != null && other != null && mover != c.gameObject)
                foreach (MonoBehaviour mb in mover.GetComponents<MonoBehaviour>()) Engine.Call(mb, message, other);
            Engine.EndOfFrame();
        }

        /// <summary>A projectile's damage to that object's Killable.</summary>
        public void Hit(string typeName, int damage)
        {
            Component c = Find(typeName);
            if (c == null) throw new ArgumentException("no active " + typeName + " in the scene");
            Killable k = c.GetComponent<Killable>() ?? c.GetComponentInChildren<Killable>();
            if (k == null) throw new ArgumentException(typeName + " has no Killable");
            try { k.TakeDamage(damage); }
            catch (Exception ex) { Engine.Errors.Add(ex); Debug.LogError(ex.ToString()); }
            Engine.EndOfFrame();
        }

        /// <summary>One touch at screen point x,y that moves by dx,dy over ten frames: Began, Moved, Ended.</summary>
        public void Drag(float x, float y, float dx, float dy)
        {
            const int steps = 10;
            TouchFrame(TouchPhase.Began, x, y, 0, 0);
            for (int i = 1; i <= steps; i++) TouchFrame(TouchPhase.Moved, x + dx * i / steps, y + dy * i / steps, dx / steps, dy / steps);
            TouchFrame(TouchPhase.Ended, x + dx, y + dy, 0, 0);
            Input.touches = new UnityEngine.Touch[0];
        }

        static void TouchFrame(TouchPhase phase, float x, float y, float dx, float dy)
        {
            Input.touches = new[] { new UnityEngine.Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), deltaTime = FrameStep, phase = phase } };
            Engine.Tick(FrameStep);
        }

        /// <summary>
        /// The scene name, every active Text and UILabel as "object: text", each Slider's value and
        /// Toggle's state, the main camera's turn and the off-screen marker while it is shown.
        /// </summary>
        public string Screen()
        {
            List<string> lines = new List<string> { "scene: " + SceneName };
            foreach (GameObject g in Engine.AllObjects().Where(g => g.activeInHierarchy))
            {
                foreach (UnityEngine.UI.Text t in g.GetComponents<UnityEngine.UI.Text>()) if (t.enabled && t.text.Length > 0) lines.Add(g.name + ": " + t.text);
                foreach (UILabel l in g.GetComponents<UILabel>()) if (l.enabled && l.text.Length > 0) lines.Add(g.name + ": " + l.text);
                foreach (UnityEngine.UI.Slider s in g.GetComponents<UnityEngine.UI.Slider>()) lines.Add(g.name + ": " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
                foreach (UnityEngine.UI.Toggle t in g.GetComponents<UnityEngine.UI.Toggle>()) lines.Add(g.name + ": " + (t.isOn ? "on" : "off"));
            }
            Camera camera = Camera.main;
            if (camera != null)
            {
                Vector3 turn = camera.transform.eulerAngles;
                lines.Add("camera: yaw " + (int)Math.Round(turn.y) + ", pitch " + (int)Math.Round(turn.x > 180 ? turn.x - 360 : turn.x));
            }
            ValvoVia.OffScreenIndicator marker = UnityEngine.Object.FindObjectOfType<ValvoVia.OffScreenIndicator>();
            if (marker != null && marker.imageOffScreenIndicator.gameObject.activeInHierarchy)
            {
                Transform arrow = marker.imageOffScreenIndicator.transform;
                lines.Add(string.Format(CultureInfo.InvariantCulture, "marker: at {0:0}, {1:0}, angle {2:0}", arrow.localPosition.x, arrow.localPosition.y, arrow.localEulerAngles.z));
            }
            return string.Join("\n", lines);
        }
    }
}
