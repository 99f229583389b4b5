// Part of the UnityEngine stand-in (no Unity counterpart class): StandIn.Engine, the host's handle on the
// engine. It keeps every object, runs the frame loop in Unity's order (Start, FixedUpdate, Update, tweens,
// coroutines, Invokes, LateUpdate, OnRenderObject, OnGUI, end-of-frame destruction, level loads), the
// Awake/OnEnable/OnDisable/OnDestroy lifecycle, and the player log.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UObject = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        // ---- host API ----

        // Called with a level name to create that scene's objects; Awake/OnEnable of what it creates run after it returns.
        public static Action<string> SceneBuilder;

        // The player log: Debug.Log/print lines, "Error: ..." lines, "Loaded level: X", and the "Sound:"/"GUI:" lines.
        public static List<string> Log = new List<string>();
        public static event Action<string> Logged;
        public static bool QuitRequested;

        public static void Write(string line)
        {
            Log.Add(line);
            Action<string> handler = Logged;
            if (handler != null) handler(line);
        }

        // Forgets every object (silently: no OnDisable/OnDestroy), time, log, pending loads, invokes and coroutines.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            levelIndex.Clear();
            pendingLevel = null;
            building = false;
            suspend = 0;
            fixedTime = 0;
            Time.Reset();
            Application.levelName = "";
            QuitRequested = false;
            Log.Clear();
            Services.Reset();
            Tweens.Reset();
        }

        // Loads the first scene at once (no OnLevelWasLoaded, as in Unity).
        public static void Start(string level) { LoadNow(level, false); }

        public static void Frame()
        {
            Time.frames++;
            // Every frame advances game time by the same Time.Step rather than by measured real
            // time, so deltaTime is always Time.Step times timeScale, unlike Unity's, which
            // follows the real frame time.
            Time.unscaledDelta = Time.Step;
            Time.delta = Time.Step * Time.scale;
            Time.now += Time.delta;
            Time.realNow += Time.Step;

            Guard(Services.BeginFrame, "Services.BeginFrame");
            RunStarts();
            // Fixed steps follow scaled time: one per frame at timeScale 1, none while paused.
            fixedTime += Time.delta;
            // At most 10 fixed steps run in one frame, and any time left over stays in fixedTime
            // for later frames. Unity instead limits catch-up through Time.maximumDeltaTime.
            for (int n = 0; n < 10 && fixedTime >= Time.fixedDeltaTime - 1e-6; n++)
            {
                fixedTime -= Time.fixedDeltaTime;
                Phase("FixedUpdate");
            }
            Phase("Update");
            Guard(Tweens.Update, "Tweens.Update");
            RunCoroutines();
            RunInvokes();
            Phase("LateUpdate");
            Phase("OnRenderObject");
            // OnGUI is sent once per frame to each running behaviour, whereas Unity calls it
            // several times a frame, once per GUI event such as layout and repaint.
            Phase("OnGUI");
            Guard(Services.EndFrame, "Services.EndFrame");
            EndOfFrame();
        }

        // Frames until that much game time has passed (unscaled steps while timeScale is 0); at least one frame.
        public static void Run(float seconds)
        {
            double elapsed = 0;
            do
            {
                Frame();
                elapsed += Time.delta > 0f ? Time.delta : Time.unscaledDelta;
            } while (elapsed < seconds - 1e-6 && !QuitRequested);
        }

        // A root object outside every scene: never updated, found or awoken, kept across loads; an Instantiate original.
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.prefabRoot = true;
            return g;
        }

        // Scene objects active in the hierarchy, in creation order (a copy).
        internal static IEnumerable<GameObject> ActiveObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (GameObject g in objects)
                    if (!g.destroyed && g.activeInHierarchy) list.Add(g);
                return list;
            }
        }

        // ---- state ----

        static readonly List<GameObject> objects = new List<GameObject>();         // creation order, prefabs too
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly Dictionary<string, int> levelIndex = new Dictionary<string, int>();
        static string pendingLevel;
        static bool building;    // the scene builder is running: Awake/OnEnable wait
        internal static int suspend;  // Instantiate is cloning: Awake/OnEnable wait
        static long serial;
        static double fixedTime;
        const double Eps = 1e-5;

        sealed class PendingInvoke { public MonoBehaviour target; public string method; public double due; public int frame; }
        sealed class PendingDestroy { public UObject target; public double due; }

        static bool Suspended { get { return building || suspend > 0; } }

        internal static void Register(GameObject g)
        {
            g.serial = ++serial;
            objects.Add(g);
        }

        internal static void RegisterComponent(Component c)
        {
            c.serial = ++serial;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null) behaviours.Add(mb);
        }

        // ---- lifecycle ----

        static void Guard(Action action, string what)
        {
            try { action(); }
            catch (Exception ex) { Write("Error: " + ex.GetType().Name + ": " + OneLine(ex.Message) + " (" + what + ")"); }
        }

        internal static void LogException(Exception ex, object target, string method)
        {
            string script = target == null ? "?" : target.GetType().Name;
            Write("Error: " + ex.GetType().Name + ": " + OneLine(ex.Message) + " (" + script + "." + method + ")");
        }

        static string OneLine(string s) { return s == null ? "" : s.Replace("\r", " ").Replace("\n", " "); }

        // Awake (or EngineAwake) once, then OnEnable when enabled; only while the object is active.
        static void Wake(Component c)
        {
            if (c.destroyed || (object)c.gameObject == null || !c.gameObject.activeInHierarchy) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if ((object)mb != null) Messages.Call(mb, "Awake");
                else
                {
                    try { c.EngineAwake(); }
                    catch (Exception ex) { LogException(ex, c, "Awake"); }
                }
            }
            Behaviour b = c as Behaviour;
            if ((object)b != null && b.enabledFlag && !b.liveEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.liveEnabled = true;
                if ((object)mb != null) Messages.Call(mb, "OnEnable");
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.liveEnabled) return;
            b.liveEnabled = false;
            MonoBehaviour mb = b as MonoBehaviour;
            if ((object)mb != null) Messages.Call(mb, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!Suspended) Wake(c);
        }

        static void Activate(GameObject g)
        {
            if (Suspended) return;
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                Wake(c);
            }
        }

        // OnDisable for the enabled behaviours; their coroutines stop.
        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if ((object)b != null) Disable(b);
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null) StopCoroutines(mb);
            }
        }

        // After g's activeSelf or parent changed: OnEnable/OnDisable (and first Awake) down the subtree.
        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was == now) return;
            var all = new List<GameObject>();
            g.Collect(all);
            if (now)
            {
                foreach (GameObject o in all)
                    if (o.activeInHierarchy) Activate(o);
            }
            else
            {
                foreach (GameObject o in all)
                    if (ActiveUpTo(o, g)) Deactivate(o);
            }
        }

        // o and its parents below top are activeSelf: o was active when top was.
        static bool ActiveUpTo(GameObject o, GameObject top)
        {
            for (Transform t = o.transform; (object)t != null && !ReferenceEquals(t.gameObject, top); t = t.parentTransform)
                if (!t.gameObject.activeSelfFlag) return false;
            return true;
        }

        internal static void ActiveChangedMany(List<GameObject> all, List<bool> before)
        {
            for (int i = 0; i < all.Count; i++)
                if (before[i] && !all[i].activeInHierarchy) Deactivate(all[i]);
            for (int i = 0; i < all.Count; i++)
                if (!before[i] && all[i].activeInHierarchy) Activate(all[i]);
        }

        internal static void ActivateTree(GameObject root)
        {
            var all = new List<GameObject>();
            root.Collect(all);
            foreach (GameObject o in all)
                if (o.activeInHierarchy) Activate(o);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || (object)b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabledFlag) Wake(b);
            else Disable(b);
        }

        // After a scene builder: Awake/OnEnable for everything waiting, in creation order.
        static void WakePending()
        {
            var list = new List<Component>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    Behaviour b = c as Behaviour;
                    if (!c.awoken || ((object)b != null && b.enabledFlag && !b.liveEnabled)) list.Add(c);
                }
            }
            list.Sort((a, b) => a.serial.CompareTo(b.serial));
            foreach (Component c in list) Wake(c);
        }

        static bool Running(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.started && mb.enabledFlag && mb.gameObject.activeInHierarchy;
        }

        // Start before the first update; behaviours made by a Start get theirs in the same pass.
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || mb.destroyed || !mb.enabledFlag || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    any = true;
                    Messages.Call(mb, "Start");
                }
                if (!any) break;
            }
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Running(mb)) Messages.Call(mb, message);
        }

        // ---- coroutines ----

        internal static bool CanRunCoroutine(MonoBehaviour owner)
        {
            return !owner.destroyed && (object)owner.gameObject != null && owner.gameObject.activeInHierarchy;
        }

        // Runs the first step at once; later steps in the coroutine pass of later frames.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!CanRunCoroutine(owner))
            {
                Write("Error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            if (routine == null) return null;
            var c = new Coroutine { owner = owner, routine = routine, method = method ?? MethodName(routine) };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // "<DoFade>d__12" -> "DoFade"
        static string MethodName(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int open = n.IndexOf('<'), close = n.IndexOf('>');
            return open == 0 && close > 1 ? n.Substring(1, close - 1) : n;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception ex)
            {
                c.done = true;
                LogException(ex, c.owner, c.method);
                return;
            }
            object y = c.routine.Current;
            c.resumeFrame = Time.frames + 1;
            c.resumeTime = -1;
            c.waitFor = null;
            WaitForSeconds w = y as WaitForSeconds;
            Coroutine other = y as Coroutine;
            if (w != null) c.resumeTime = Time.now + w.seconds;
            else if (other != null && other != c) { c.waitFor = other; c.resumeFrame = 0; }
        }

        // A coroutine waiting for another resumes in the same pass as the other one finishes.
        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!CanRunCoroutine(c.owner)) { c.done = true; continue; }
                if (c.waitFor != null)
                {
                    if (!c.waitFor.done) continue;
                }
                else
                {
                    if (Time.frames < c.resumeFrame) continue;
                    if (c.resumeTime >= 0 && Time.now < c.resumeTime - Eps) continue;
                }
                c.steppedFrame = Time.frames;
                Step(c);
            }
            for (bool more = true; more; )
            {
                more = false;
                foreach (Coroutine c in coroutines.ToArray())
                    if (!c.done && c.waitFor != null && c.waitFor.done && c.steppedFrame != Time.frames && CanRunCoroutine(c.owner))
                    {
                        c.steppedFrame = Time.frames;
                        Step(c);
                        more = true;
                    }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        // ---- Invoke ----

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float time)
        {
            if (Messages.Find(target.GetType(), method, 0) == null)
            {
                Write("Error: Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new PendingInvoke { target = target, method = method, due = Time.now + time, frame = Time.frames });
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            foreach (PendingInvoke i in invokes)
                if (ReferenceEquals(i.target, target) && i.method == method) return true;
            return false;
        }

        // Due invokes run (also on disabled behaviours and inactive objects, as in Unity), never in the frame they were made.
        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (Time.frames <= i.frame || Time.now < i.due - Eps) continue;
                invokes.Remove(i);
                Messages.Call(i.target, i.method);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(UObject target, float delay)
        {
            destroys.Add(new PendingDestroy { target = target, due = delay > 0f ? Time.now + delay : double.MinValue });
        }

        static void EndOfFrame()
        {
            FlushDestroys();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadNow(level, true);
            }
        }

        // Destroys what is due; also right after a scene's Awake, so what Awake destroys never starts.
        static void FlushDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = new List<PendingDestroy>();
                foreach (PendingDestroy d in destroys)
                    if (d.target.destroyed || d.due <= Time.now + Eps) due.Add(d);
                if (due.Count == 0) break;
                foreach (PendingDestroy d in due) destroys.Remove(d);
                foreach (PendingDestroy d in due) DestroyNow(d.target);
            }
        }

        static void DestroyNow(UObject target)
        {
            if (target.destroyed) return;
            GameObject g = target as GameObject;
            if ((object)g != null) { DestroyObject(g); return; }
            if (target is Transform)
            {
                Write("Error: Can't destroy Transform component of '" + target.name + "'.");
                return;
            }
            Component c = target as Component;
            if ((object)c != null) { DestroyComponent(c); return; }
            target.destroyed = true;
        }

        // The whole subtree: OnDisable for enabled behaviours, OnDestroy for awoken ones, then gone.
        static void DestroyObject(GameObject g)
        {
            var all = new List<GameObject>();
            g.Collect(all);
            foreach (GameObject o in all)
                foreach (Component c in o.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if ((object)b != null) Disable(b);
                }
            foreach (GameObject o in all)
                foreach (Component c in o.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.awoken) Messages.Call(mb, "OnDestroy");
                }
            foreach (GameObject o in all)
            {
                foreach (Component c in o.components)
                {
                    c.destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null) { StopCoroutines(mb); behaviours.Remove(mb); }
                }
                o.destroyed = true;
                objects.Remove(o);
            }
            g.transform.DetachFromParent();
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if ((object)b != null) Disable(b);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && mb.awoken) Messages.Call(mb, "OnDestroy");
            c.destroyed = true;
            // No RequireComponent check is made, so a component that another one requires is
            // removed anyway. Unity refuses to destroy such a component and logs an error instead.
            if ((object)c.gameObject != null) c.gameObject.components.Remove(c);
            if ((object)mb != null) { StopCoroutines(mb); behaviours.Remove(mb); }
        }

        // ---- levels ----

        internal static void RequestLoad(string level) { pendingLevel = level; }

        // Destroys every scene root not kept with DontDestroyOnLoad, builds the level, wakes it, and (for
        // Application.LoadLevel) sends OnLevelWasLoaded(index) to every behaviour.
        static void LoadNow(string level, bool notify)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && (object)g.transform.parentTransform == null && !g.prefabRoot && !g.dontDestroyOnLoad)
                    DestroyObject(g);
            int index;
            if (!levelIndex.TryGetValue(level, out index))
            {
                // Indices are handed out in the order levels are first loaded, starting at 0, so
                // OnLevelWasLoaded gets that number rather than the build-settings index Unity
                // passes. For example, Start("Main") gives 0 and a later load of "sft_portal"
                // gives 1. A level loaded again keeps its first index, and Reset clears the table.
                index = levelIndex.Count;
                levelIndex[level] = index;
            }
            Application.levelName = level;
            Time.levelLoadAt = Time.now;
            building = true;
            try
            {
                if (SceneBuilder != null) SceneBuilder(level);
            }
            catch (Exception ex)
            {
                Write("Error: " + ex.GetType().Name + ": " + OneLine(ex.Message) + " (SceneBuilder." + level + ")");
            }
            finally
            {
                building = false;
            }
            WakePending();
            FlushDestroys();
            Write("Loaded level: " + level);
            if (!notify) return;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    Messages.CallWith(mb, "OnLevelWasLoaded", index, true);
        }
    }
}
