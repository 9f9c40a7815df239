// Stand-in for the Unity engine's player loop (UnityEngine), written for this project: the one entry
// point a host (or test) drives: Frame, scene loading, Reset, and the quit flag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a simulated player loop over shared static lists that GameObject fills as objects are
    /// built and scripts attached, with Refresh calling Awake, OnEnable and OnDisable as objects or
    /// enabled flags change. Destroy requests wait in a queue until the end of Frame, while
    /// DestroyNow ends scripts at once, OnDisable before OnDestroy, and drops them from every list.
    /// Message methods are found by reflection and cached per type.
    /// </summary>
    public static class Host
    {
        /// <summary>Called by SceneManager.LoadScene(index) after the old scene's objects are gone: the host builds that scene.</summary>
        public static Action<int> onLoadScene;

        /// <summary>Set by Application.Quit().</summary>
        public static bool quitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();   // live objects, in creation order
        internal static readonly List<Transform> roots = new List<Transform>();       // top-level transforms, in sibling order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int frameCount, phase;

        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float due; }

        /// <summary>Advances one frame: Time, Starts, Updates, coroutines, Invokes, LateUpdates, end-of-frame coroutines, Destroys.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            var list = behaviours.ToArray();
            foreach (var mb in list)
                if (!mb.started && mb.awoken && IsActiveAndEnabled(mb))
                {
                    mb.started = true;
                    var start = FindMethod(mb.GetType(), "Start");
                    if (start != null && Call(mb, start) is IEnumerator routine) mb.StartCoroutine(routine);
                }
            CallAll(list, "Update");
            RunCoroutines(false);
            RunInvokes();
            CallAll(list, "LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>For tests: destroys every object, drops pending work, and sets Time, Input, Application and the stand-ins' records back to their start.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root.go);
            objects.Clear(); roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            frameCount = 0; phase = 0;
            quitRequested = false;
            onLoadScene = null;
            Time.ResetAll();
            Input.ResetAll();
            PlayerPrefs.Forget();
            Application.isEditor = false;
            Analytics.Analytics.ResetAll();
            SmartConsole.Clear();
        }

        /// <summary>
        /// The old objects go and onLoadScene runs at once here, while Unity finishes a LoadScene
        /// during the next frame.
        /// </summary>
        internal static void LoadScene(int index)
        {
            foreach (var root in roots.ToArray())
                if (!root.go.dontDestroyOnLoad) DestroyNow(root.go);
            Time.timeSinceLevelLoad = 0;
            onLoadScene?.Invoke(index);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            roots.Add(go.tr);
        }

        internal static IEnumerable<T> FindLive<T>()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                foreach (var c in go.components.ToArray()) if (c is T t) yield return t;
            }
        }

        static bool IsActiveAndEnabled(MonoBehaviour mb) => !mb.destroyed && mb.enabledFlag && mb.go != null && mb.go.activeInHierarchy;

        // Brings a script's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null) return;
            if (!mb.go.activeInHierarchy)
            {
                StopCoroutines(mb);
                if (mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
                Refresh(mb);
                return;
            }
            if (mb.enabledFlag != mb.onEnabled)
            {
                mb.onEnabled = mb.enabledFlag;
                CallMessage(mb, mb.onEnabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (var go in root.Subtree().ToArray())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Refresh(mb);
        }

        static void CallAll(MonoBehaviour[] list, string message)
        {
            foreach (var mb in list)
                if (mb.started && IsActiveAndEnabled(mb)) CallMessage(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            phase++;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || c.owner.go == null || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                else Call(inv.owner, m);
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || pendingDestroy.Any(o => ReferenceEquals(o, obj))) return;
            pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.Subtree().ToList();
                    var scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                    Ending(scripts);
                    go.tr.Siblings().Remove(go.tr);
                    foreach (var g in all)
                    {
                        g.destroyed = true;
                        foreach (var c in g.components) c.destroyed = true;
                        objects.Remove(g);
                    }
                    Forget(scripts);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component comp:
                    var own = comp is MonoBehaviour mb ? new List<MonoBehaviour> { mb } : new List<MonoBehaviour>();
                    Ending(own);
                    comp.destroyed = true;
                    comp.go?.components.Remove(comp);
                    Forget(own);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        // OnDisable (where OnEnable ran) then OnDestroy (where Awake ran).
        static void Ending(List<MonoBehaviour> scripts)
        {
            foreach (var mb in scripts)
            {
                StopCoroutines(mb);
                if (mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
            }
            foreach (var mb in scripts)
                if (mb.awoken) CallMessage(mb, "OnDestroy");
        }

        static void Forget(List<MonoBehaviour> scripts)
        {
            foreach (var mb in scripts)
            {
                mb.destroyed = true;
                behaviours.Remove(mb);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                StopCoroutines(mb);
            }
        }

        // ---- Messages: found by name, public or not, on the class or its bases; cached per type ----

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        static void CallMessage(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m);
        }

        // Like Unity, an exception in a script is logged and the loop goes on.
        internal static object Call(MonoBehaviour mb, MethodInfo m)
        {
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
