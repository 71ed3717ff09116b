// Stand-in for Unity's player loop: frames, scenes, destroys, and the hooks the host console and tests use (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// One frame loop with a fixed step of game time. A frame runs, in order: the `first` action
    /// (console input), Start of behaviours not started yet, FixedUpdate, Update (Start first for
    /// ones enabled since), coroutines due, <see cref="Tick"/>, WaitForEndOfFrame coroutines,
    /// destroys that are due, async scene loads, then a pending LoadScene.
    /// Rules: Destroy always waits for the end of a frame — when called outside a frame, the end of
    /// the next frame. LoadScene inside a frame waits for the end of that frame; outside a frame it
    /// loads at once. Nothing reads the wall clock.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Raised once per frame after Updates and coroutines, before the end-of-frame destroys.</summary>
        public static event Action Tick;
        public static bool QuitRequested;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Action<string> Log = Console.WriteLine;

        internal static int frameCount;
        internal static double now, levelLoadTime;
        internal static bool inFrame, pastEndOfFrame;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        static readonly Queue<string> pendingScenes = new Queue<string>();
        static bool loadingScene;

        // ---------------- frames ----------------

        public static void Frame() => Frame(null);

        /// <summary>Runs one frame; `first` runs at its start, as the event system's input handling does.</summary>
        public static void Frame(Action first)
        {
            if (inFrame) { Debug.LogError("EngineLoop.Frame called inside a frame"); return; }
            inFrame = true;
            pastEndOfFrame = false;
            frameCount++;
            now += FrameTime;
            Input.BeginFrame();
            try
            {
                if (first != null) Guard(first);
                foreach (MonoBehaviour mb in behaviours.ToArray()) StartIfDue(mb);
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.onEnabledCalled && mb.started) Messages.Send(mb, "FixedUpdate");
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    StartIfDue(mb);
                    if (mb.onEnabledCalled && mb.started) Messages.Send(mb, "Update");
                }
                Coroutines.Resume(false);
                if (Tick != null)
                    foreach (Action a in Tick.GetInvocationList()) Guard(a);
                pastEndOfFrame = true;
                Coroutines.Resume(true);
                RunDueDestroys();
                var finished = new List<AsyncOperation>();
                foreach (AsyncOperation op in asyncOps.ToArray()) if (op.Advance()) finished.Add(op);
                RunSceneLoads();
                foreach (AsyncOperation op in finished) Guard(op.RaiseCompleted);
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
        }

        static void StartIfDue(MonoBehaviour mb)
        {
            if (!mb.onEnabledCalled || mb.started || mb.destroyed) return;
            mb.started = true;
            Messages.Send(mb, "Start");
        }

        /// <summary>Runs frames for that much game time (at least one); stops after the frame in which Application.Quit was called.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < n; i++)
            {
                bool quitBefore = QuitRequested;
                Frame();
                if (QuitRequested && !quitBefore) break;
            }
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception ex) { LogException(ex); }
        }

        internal static void LogException(Exception ex)
        {
            // The game's own frames only: reflection and stand-in frames are left out.
            IEnumerable<string> lines = (ex.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd())
                .Where(l => l.Length > 0 && !l.Contains("System.Reflection") && !l.Contains("InvokeStub_") && !l.Contains(" UnityEngine."));
            Log?.Invoke("[Error] " + ex.GetType().Name + ": " + ex.Message + string.Concat(lines.Take(6).Select(l => "\n" + l)));
        }

        // ---------------- scenes ----------------

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static bool HasScene(string name)
        {
            if (scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        internal static void LoadScene(string name)
        {
            if (!HasScene(name)) return;
            pendingScenes.Enqueue(name);
            if (!inFrame && !loadingScene) RunSceneLoads();
        }

        static void RunSceneLoads()
        {
            if (loadingScene) return;
            loadingScene = true;
            try
            {
                for (int guard = 0; pendingScenes.Count > 0 && guard < 16; guard++)
                {
                    string name = pendingScenes.Dequeue();
                    foreach (GameObject root in Roots())
                        if (!root.dontDestroy) DestroyNow(root);
                    levelLoadTime = now;
                    Guard(scenes[name]);
                }
            }
            finally { loadingScene = false; }
        }

        // ---------------- objects ----------------

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Live root objects (scene and DontDestroyOnLoad), in creation order.</summary>
        public static List<GameObject> Roots() =>
            objects.Where(g => !g.destroyed && g.transform.parentT == null && !g.isAsset).ToList();

        /// <summary>Every live scene object, depth first from the roots.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in Roots())
                foreach (GameObject g in Walk(root)) yield return g;
        }

        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (g.destroyed) yield break;
            yield return g;
            foreach (Transform c in g.transform.children.ToArray())
                foreach (GameObject d in Walk(c.go)) yield return d;
        }

        internal static int RootIndex(GameObject go) => Roots().IndexOf(go);

        internal static void SetRootIndex(GameObject go, int index)
        {
            List<GameObject> roots = Roots();
            roots.Remove(go);
            objects.Remove(go);
            if (index >= roots.Count) objects.Add(go);
            else objects.Insert(objects.IndexOf(roots[Math.Max(index, 0)]), go);
        }

        /// <summary>
        /// '/'-joined names from a root; active or inactive; null when missing. `name#n` is the n-th
        /// (from 1) of the same-named siblings; a plain name, the first that the rest of the path is under.
        /// </summary>
        public static GameObject FindPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            return Descend(Roots(), path.Trim('/').Split('/'), 0);
        }

        static GameObject Descend(IEnumerable<GameObject> candidates, string[] parts, int i)
        {
            string name = parts[i];
            int hash = name.LastIndexOf('#'), nth = 0, seen = 0;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            foreach (GameObject g in candidates.ToList())
            {
                if (g.destroyed || g.name != name || (nth > 0 && ++seen != nth)) continue;
                GameObject found = i + 1 == parts.Length ? g : Descend(g.transform.children.Select(c => c.go), parts, i + 1);
                if (found != null || nth > 0) return found;
            }
            return null;
        }

        internal static void AddBehaviour(MonoBehaviour mb, bool sync)
        {
            behaviours.Add(mb);
            if (sync) mb.Sync();
        }

        /// <summary>Runs Awake/OnEnable/OnDisable as the subtree's active state now asks.</summary>
        internal static void SyncTree(GameObject g)
        {
            if (g == null) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.go == g) mb.Sync();
            foreach (Transform ch in g.transform.children.ToArray())
                if (ch.go.transform.parentT == g.transform) SyncTree(ch.go);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroys.Add((obj, now + t));
        }

        static void RunDueDestroys()
        {
            for (int guard = 0; guard < 16; guard++)
            {
                var due = pendingDestroys.Where(p => p.due <= now + 1e-6).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.due <= now + 1e-6);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj) => DestroyNow(obj, true);

        static void DestroyNow(Object obj, bool callbacks)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            switch (obj)
            {
                case GameObject g:
                    if (callbacks)
                    {
                        List<MonoBehaviour> mbs = Walk(g).SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList();
                        foreach (MonoBehaviour mb in mbs)
                            if (mb.onEnabledCalled && !mb.destroyed) { mb.onEnabledCalled = false; Messages.Send(mb, "OnDisable"); }
                        foreach (MonoBehaviour mb in mbs)
                            if (mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
                    }
                    if (g.destroyed) return;
                    g.transform.parentT?.children.Remove(g.transform);
                    g.transform.parentT = null;
                    MarkDestroyed(g);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m && callbacks)
                    {
                        if (m.onEnabledCalled) { m.onEnabledCalled = false; Messages.Send(m, "OnDisable"); }
                        if (m.awoken) Messages.Send(m, "OnDestroy");
                    }
                    c.destroyed = true;
                    c.go?.components.Remove(c);
                    if (c is MonoBehaviour mb2) { behaviours.Remove(mb2); Coroutines.StopAll(mb2); }
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { behaviours.Remove(mb); Coroutines.StopAll(mb); }
            }
            foreach (Transform ch in g.transform.children.ToArray()) MarkDestroyed(ch.go);
        }

        // ---------------- tests ----------------

        /// <summary>
        /// For tests: destroys every object at once (DontDestroyOnLoad and prefab assets too; no
        /// game callbacks run), drops pending coroutines, destroys and loads, sets time back to 0,
        /// reseeds Random, clears keys and the Resources cache. Keeps registered scenes, Tick
        /// subscribers, Log and ResourcesRoot.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null) DestroyNow(g, false);
            foreach (GameObject g in objects.ToArray()) MarkDestroyed(g);
            objects.Clear();
            behaviours.Clear();
            Coroutines.running.Clear();
            pendingDestroys.Clear();
            pendingScenes.Clear();
            asyncOps.Clear();
            frameCount = 0;
            now = levelLoadTime = 0;
            inFrame = pastEndOfFrame = loadingScene = false;
            QuitRequested = false;
            Random.InitState(Random.DefaultSeed);
            Input.Clear();
            Resources.ClearCache();
            PlayerPrefs.Invalidate();
            EventSystem.Clear();
            hovered = null;
        }

        // ---------------- console ----------------

        public static void PressKey(KeyCode k) => Input.Press(k);

        /// <summary>
        /// Clicks an object as the mouse would: within one frame, pointer enter, down, up, click and
        /// exit go to the nearest object (itself or a parent) with a handler for each — Button and
        /// Toggle handle the click themselves (Button invokes onClick when interactable and enabled)
        /// — and the mouse button reads as pressed and released. A null object clicks on nothing.
        /// </summary>
        public static void Click(GameObject go)
        {
            Input.Click();
            Frame(() =>
            {
                if (go == null) return;
                if (!go.activeInHierarchy) { Debug.LogWarning("click: " + go.name + " is not active"); return; }
                EventSystem.lastClicked = go;
                var data = new PointerEventData(EventSystem.current) { position = new Vector2(go.transform.position.x, go.transform.position.y) };
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerEnterHandler);
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerExitHandler);
            });
        }

        static GameObject hovered;

        /// <summary>Moves the pointer onto an object: in one frame, pointer exit to the one hovered before, then pointer enter to this one.</summary>
        public static void Hover(GameObject go)
        {
            Frame(() =>
            {
                if (!go.activeInHierarchy) { Debug.LogWarning("hover: " + go.name + " is not active"); return; }
                var data = new PointerEventData(EventSystem.current) { position = new Vector2(go.transform.position.x, go.transform.position.y) };
                if (hovered != null && hovered != go) ExecuteEvents.ExecuteHierarchy(hovered, data, ExecuteEvents.pointerExitHandler);
                hovered = go;
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerEnterHandler);
            });
        }

        /// <summary>One line: the object's name and its components' visible values.</summary>
        public static string Describe(GameObject go)
        {
            if (go == null) return "(destroyed)";
            var sb = new StringBuilder(go.name);
            if (!go.activeSelf) sb.Append(" (inactive)");
            foreach (Component c in go.components)
            {
                if (c.destroyed || c is Transform) continue;
                sb.Append(" [");
                switch (c)
                {
                    case Text t: sb.Append("Text \"").Append(t.text.Replace("\n", "\\n")).Append('"'); break;
                    case Image i:
                        sb.Append("Image ").Append(i.sprite == null ? "-" : i.sprite.name);
                        if (i.fillAmount != 1f) sb.Append(" fill=").Append(i.fillAmount.ToString("0.##"));
                        break;
                    case Slider s: sb.Append("Slider ").Append(s.value.ToString("0.##")); break;
                    case Toggle tg: sb.Append("Toggle ").Append(tg.isOn ? "on" : "off"); break;
                    case InputField f: sb.Append("InputField \"").Append(f.text).Append('"'); break;
                    case Button b: sb.Append("Button"); if (!b.interactable) sb.Append(" interactable=false"); break;
                    case Spine.Unity.SkeletonGraphic sg: sb.Append("SkeletonGraphic ").Append(sg.skeletonDataAsset == null ? "-" : sg.skeletonDataAsset.name); break;
                    default: sb.Append(c.GetType().Name); break;
                }
                if (c is Behaviour be && !be.enabled) sb.Append(" disabled");
                sb.Append(']');
            }
            return sb.ToString();
        }
    }
}
