// The scene table: one builder per scene name. A builder creates the game's real objects as the
// loaded scene would and sets only the inspector values the code needs; Wire fills the remaining
// single references. No Unity scene files exist.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ValvoVia;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene and SceneBase share the World builder. The village and island scenes run World
        /// first and then add their site. The two loading entries pass Loading the name of the
        /// scene that comes next. Keys are matched case-sensitively.
        /// </summary>
        static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "Bootstrap", Bootstrap },
            { "LoadingMainMenu", LoadingMainMenu },
            { "MainMenu", MainMenu },
            { "LoadingScreen", LoadingScreen },
            { "Scene", World },
            { "SceneBase", World },
            { "SceneVillage", () => { World(); EspionageSite(); } },
            { "SceneIsland", () => { World(); SabotageSite(); } },
            { "MissionBoard", MissionBoard },
            { "MissionBriefing", MissionBriefing },
            { "LoadingMissionDebrief", () => Loading("MissionDebrief") },
            { "MissionDebrief", MissionDebriefScreen },
            { "Store", StoreScreen },
            { "LoadingLoadout", () => Loading("Loadout") },
            { "Loadout", Loadout },
        };

        /// <summary>Builds the named scene; false when the table has no such scene.</summary>
        public static bool Build(string name)
        {
            Action builder;
            // An unknown name builds nothing, takes no snapshot and wires nothing.
            if (!table.TryGetValue(name, out builder)) return false;
            // Every object that exists before the build is remembered, so Wire gets only the
            // objects the builder added, and objects left from earlier scenes are not rewired.
            HashSet<GameObject> before = new HashSet<GameObject>(Engine.AllObjects());
            builder();
            Wire(Engine.AllObjects().Where(g => !before.Contains(g)).ToList());
            return true;
        }

        /// <summary>Clears the static state a new start must not inherit.</summary>
        public static void ResetStatics()
        {
            PoolBoss.Clear();
            LevelSettings.spawnedItemsRemaining.Clear();
            // Stop drops each sound's SoundFinished handlers, and the pending finish then returns
            // early, so no callback from the old run fires in the new one. Played is cleared after
            // this, so the new run's list starts empty.
            MasterAudio.StopEverything();
            MasterAudio.Played.Clear();
            SIS.IAPManager.products.Clear();
        }

        // ---- helpers ----
        static GameObject Obj(string name, Transform parent = null)
        {
            // With no parent the object stays at the scene root.
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        static Text Label(string name, Transform parent, string text)
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// <summary>
        /// A null public field of a Component or GameObject type gets the scene's existing component of
        /// that game type (its own object's first), else a new child object (named as the field) with that component. Arrays and
        /// strings left unset are empty, as the inspector leaves them.
        /// </summary>
        static void Wire(List<GameObject> created)
        {
            // The queue starts with every game-assembly component on the new objects. Components
            // the loop adds itself are appended, so their fields are wired in the same pass.
            // Components from other assemblies are never queued.
            Queue<Component> queue = new Queue<Component>(created.SelectMany(g => g.GetComponents<Component>()).Where(IsGameType));
            while (queue.Count > 0)
            {
                Component c = queue.Dequeue();
                // GetFields with these flags also returns inherited public fields. Non-public
                // fields and properties are left unchanged.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Fields declared outside the game assembly are skipped, even on a game
                    // component.
                    if (f.DeclaringType.Assembly != Game.GameAssembly) continue;
                    // A live object set by the builder is kept. The Unity bool conversion counts a
                    // destroyed object as unset, so that field is filled again.
                    if (f.GetValue(c) is UnityEngine.Object existing && existing) continue;
                    Type ft = f.FieldType;
                    // As Unity's serializer: an unset array, list or string is empty, not null.
                    if (f.GetValue(c) == null && ft.IsArray) { f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                    if (f.GetValue(c) == null && ft == typeof(string)) { f.SetValue(c, ""); continue; }
                    // A GameObject field that reaches this line is unset, and it always gets a new
                    // child named after the field; no existing object is searched for.
                    if (ft == typeof(GameObject)) { f.SetValue(c, Obj(f.Name, c.transform)); continue; }
                    // Non-component types, interfaces and abstract component types stay as they
                    // are, since AddComponent cannot create them.
                    if (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                    // Fields typed from a UnityEngine namespace, including UnityEngine.UI, are
                    // never reused. For example, a Text field on an object that already has a Text
                    // still gets a new child with its own Text.
                    bool engineType = ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine");
                    // Other types are looked for first on the component's own object, taking the
                    // first match in component order, subclasses included.
                    Component value = engineType ? null : c.GetComponents<Component>().FirstOrDefault(ft.IsInstanceOfType);
                    // Only game-assembly types fall back to a search of the whole scene, older
                    // objects included. A type from another library that is not on the object gets
                    // a new child.
                    if (value == null && ft.Assembly == Game.GameAssembly) value = FindAny(ft);
                    if (value == null)
                    {
                        GameObject child = Obj(f.Name, c.transform);
                        // A Transform cannot be added as a component, so the child's own transform
                        // is used.
                        value = ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                        // Queued so that the new component's own null fields get wired in turn.
                        if (IsGameType(value)) queue.Enqueue(value);
                    }
                    f.SetValue(c, value);
                }
            }
        }

        /// <summary>
        /// The game's own scripts are told apart by their assembly.
        /// </summary>
        static bool IsGameType(Component c) { return c.GetType().Assembly == Game.GameAssembly; }

        /// <summary>
        /// Scans every object, not only the new ones, and returns the first component of type t or
        /// a subclass, or null when there is none.
        /// </summary>
        static Component FindAny(Type t)
        {
            return Engine.AllObjects().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(t.IsInstanceOfType);
        }

        // ---- boot and menus ----
        static void Bootstrap()
        {
            // Only the objects are created here; Wire fills every field.
            Add<ValvoVia.Bootstrap>("Bootstrap");
            Add<DataManager>("DataManager");
            Add<SIS.DBManager>("DBManager");
            Add<LevelLoader>("LevelLoader");
            Add<GlobalGameManager>("GlobalGameManager");
            Add<VoiceManager>("VoiceManager");
            Add<ArmsManifest>("ArmsManifest");
            Add<AdManager>("AdManager");
            Add<MilitaryQuotes>("MilitaryQuotes");
        }

        static void LoadingMainMenu()
        {
            // Tells the loader which scene to open next; the label is the text shown while
            // loading.
            Add<BootStrapper>("BootStrapper").sceneNameToLoad = "MainMenu";
            Label("LoadingText", null, "Loading...");
        }

        static void LoadingScreen()
        {
            Add<ValvoVia.LoadingScreen>("LoadingScreen");
            Label("LoadingText", null, "Loading...");
        }

        static void MainMenu()
        {
            Add<AudioManager>("AudioManager");
            Add<MusicManager>("MusicManager");
            Add<DayAndTimeManager>("DayAndTimeManager");
            PlayerStats stats = Add<PlayerStats>("PlayerStats");
            MainMenuManager menu = Add<MainMenuManager>("MainMenuManager");
            Transform canvas = Obj("Canvas").transform;
            // Set directly to the stats created just above.
            menu.playerStats = stats;
            menu.menuPanel = Obj("MenuPanel", canvas);
            Label("ButtonPlay", menu.menuPanel.transform, "Play");
            Label("ButtonOptions", menu.menuPanel.transform, "Options");
            // Restart starts out disabled and greyed. Its button, label and image each get
            // ChangeAlpha(white, 0.25), which is (1, 1, 1, 0.25).
            Button restart = Add<Button>("ButtonRestart", menu.menuPanel.transform);
            menu.buttonRestartConfirm = restart;
            restart.interactable = false;
            menu.textButtonRestartConfirm = Label("TextRestart", restart.transform, "Restart");
            menu.textButtonRestartConfirm.color = Helper.ChangeAlpha(Color.white, 0.25f);
            // The image goes on the button's own object, while the label sits on a child.
            menu.imageButtonRestartConfirm = restart.gameObject.AddComponent<Image>();
            menu.imageButtonRestartConfirm.color = Helper.ChangeAlpha(Color.white, 0.25f);
            // The quit control is a plain GameObject, not a Button.
            menu.buttonQuit = Obj("ButtonQuit", canvas);
            Label("TextQuit", menu.buttonQuit.transform, "Quit");
            menu.restartConfirmPanel = Obj("RestartPanel", canvas);
            Label("TextRestartConfirm", menu.restartConfirmPanel.transform, "Restart from day 0 with reputation 1?");
            // The confirm, restarted and quit panels start inactive.
            menu.restartConfirmPanel.SetActive(false);
            menu.restartedPanel = Obj("RestartedPanel", canvas);
            Label("TextRestarted", menu.restartedPanel.transform, "Game restarted");
            menu.restartedPanel.SetActive(false);
            menu.quitPanel = Obj("QuitPanel", canvas);
            Label("TextQuitConfirm", menu.quitPanel.transform, "Exit the game?");
            menu.quitPanel.SetActive(false);
            menu.optionsPanel = OptionsPanel(canvas);
            GameObject cube = Obj("Cube");
            cube.AddComponent<MeshRenderer>();
            cube.AddComponent<CubeColorRotator>();
        }

        static OptionsPanel OptionsPanel(Transform parent)
        {
            // Both sliders are created by the builder, so Wire keeps them.
            OptionsPanel options = Add<OptionsPanel>("OptionsPanel", parent);
            options.sfxSlider = Add<Slider>("SliderSFX", options.transform);
            options.musicSlider = Add<Slider>("SliderMusic", options.transform);
            // The listeners are attached before any value is set. A Slider only fires when its
            // clamped value changes, so with the default range setting 0.5 calls
            // SetVolumeSFX(0.5), setting 2 calls it with 1, and setting the same value twice calls
            // nothing the second time.
            options.sfxSlider.onValueChanged.AddListener(options.SetVolumeSFX);
            options.musicSlider.onValueChanged.AddListener(options.SetVolumeMusic);
            // The panel starts inactive.
            options.gameObject.SetActive(false);
            return options;
        }
    }
}
