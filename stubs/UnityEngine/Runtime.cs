// Stand-in for the engine's player loop: scripts' messages (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy), coroutines, Invoke, the tweens, plain 2D trigger and collision messages,
// Destroy and scene loading at the end of a frame. A frame is 1/60 s. The example drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    // Counts unscaled time, so it ends while the time scale is 0.
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal float until;
        internal int frame;
    }

    public static class Runtime
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour, string, float)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string sceneToLoad;
        static bool building;

        public static int frame;
        public static bool quit;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        // Everything printed: Debug.Log, addresses, ads, analytics, game services, billing, popups.
        public static readonly List<string> log = new List<string>();
        public static readonly List<string> errors = new List<string>();
        public static Action<string> output = Console.WriteLine;

        public static void Print(string line) { log.Add(line); output?.Invoke(line); }
        internal static void Error(Exception e) { errors.Add(e.ToString()); Print("Exception: " + e); }

        public static string sceneName;
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // A template outside every scene, as a prefab: its scripts never wake, its copies do.
        public static GameObject Prefab(string name) { var go = new GameObject(name); go.prefab = true; return go; }

        // Builds a scene, then wakes what it holds; the scene's objects get Start before the next frame.
        public static void Build(Action build)
        {
            building = true;
            try { build(); } finally { building = false; }
            foreach (var go in roots.ToArray()) Refresh(go);
        }

        internal static void LoadScene(string name) => sceneToLoad = name;

        public static IEnumerable<GameObject> Objects()
        {
            IEnumerable<GameObject> Walk(Transform t) => new[] { t.gameObject }.Concat(t.children.ToArray().SelectMany(Walk));
            return roots.ToArray().SelectMany(r => Walk(r.transform));
        }

        public static IEnumerable<T> Find<T>() =>
            Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled);

        // Sends Awake, OnEnable and OnDisable down the hierarchy as objects become active or not.
        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active && !mb.awoken) { mb.awoken = true; mb.Send("Awake"); }
                // Awake may have turned the object off, so activity is read again.
                bool should = mb.enabled && go.activeInHierarchy;
                if (should && !mb.live)
                {
                    mb.live = true;
                    mb.Send("OnEnable");
                    if (!mb.started && !mb.startQueued) { mb.startQueued = true; pendingStart.Add(mb); }
                }
                else if (!should && mb.live)
                {
                    mb.live = false;
                    mb.StopAllCoroutines();
                    mb.Send("OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Error(e); return; }
            co.wait = co.routine.Current;
            co.frame = frame;
            if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
            if (co.wait is WaitForSecondsRealtime r) co.until = frame * FrameTime + r.seconds;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.until - 1e-5f;
                case WaitForSecondsRealtime _: return frame * FrameTime >= co.until - 1e-5f;
                case Coroutine other: return other.done;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        // Runs one frame.
        public static void Step()
        {
            frame++;
            if (WWW.pending > 0) System.Threading.Thread.Sleep(16);
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            while (pendingStart.Count > 0)
            {
                var starts = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in starts)
                {
                    mb.startQueued = false;
                    if (mb.live && !mb.started)
                    {
                        mb.started = true;
                        if (mb.Send("Start") is IEnumerator e) mb.StartCoroutine(e);
                    }
                }
            }

            Physics();

            foreach (var mb in Find<MonoBehaviour>().ToArray()) if (mb.live) mb.Send("Update");

            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.frame < frame && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var inv in invokes.ToArray())
            {
                if (Time.time < inv.Item3 - 1e-5f) continue;
                invokes.Remove(inv);
                if (inv.Item1 && inv.Item1.live) inv.Item1.Send(inv.Item2);
            }

            DG.Tweening.DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);

            foreach (var o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();

            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                foreach (var go in roots.ToArray()) if (!go.lasting && !go.prefab) DestroyNow(go);
                sceneName = name;
                if (scenes.TryGetValue(name, out var build)) Build(build);
                else Print("Scene '" + name + "' couldn't be loaded");
            }
            keysBefore.Clear(); keysBefore.UnionWith(keys);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.SetActive(false);
                foreach (var c in go.components) { if (c is MonoBehaviour mb && mb.awoken) mb.Send("OnDestroy"); c.destroyed = true; }
                colliders.RemoveAll(c => c.gameObject == (object)go);
                var p = go.transform.m_Parent;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.live) { mb.live = false; mb.StopAllCoroutines(); mb.Send("OnDisable"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is Collider2D col) colliders.Remove(col);
            }
        }

        static bool Eligible(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        // A pair that starts overlapping sends OnTriggerEnter2D (either is a trigger) or
        // OnCollisionEnter2D to both objects; one that stops sends OnTriggerExit2D. A pair whose
        // object goes inactive or whose collider is disabled is dropped without a message.
        static void Physics()
        {
            touching.RemoveWhere(p => !Eligible(p.Item1) || !Eligible(p.Item2));
            var live = colliders.Where(Eligible).ToArray();
            var pos = live.Select(c => (Vector2)c.transform.position).ToArray();
            var rad = live.Select(c => c.WorldRadius).ToArray();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    var key = (a, b);
                    bool now = Vector2.Distance(pos[i], pos[j]) < rad[i] + rad[j];
                    bool was = touching.Contains(key);
                    if (now == was) continue;
                    if (!Eligible(a) || !Eligible(b)) { touching.Remove(key); continue; }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (now)
                    {
                        touching.Add(key);
                        if (trigger) { Message(a, "OnTriggerEnter2D", b); Message(b, "OnTriggerEnter2D", a); }
                        else
                        {
                            Message(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                            Message(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                        }
                    }
                    else
                    {
                        touching.Remove(key);
                        if (trigger) { Message(a, "OnTriggerExit2D", b); Message(b, "OnTriggerExit2D", a); }
                    }
                }
        }

        static void Message(Collider2D to, string message, object arg)
        {
            foreach (var c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.live) mb.Send(message, arg);
        }

        // Sends a message to every live script, as the engine does on quitting or pausing.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Find<MonoBehaviour>().ToArray()) if (mb.live) mb.Send(message, args);
        }

        // Forgets every object, scene, key, tween and logged line, so a test starts clean.
        public static void Reset()
        {
            foreach (var go in Objects().ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            roots.Clear(); colliders.Clear(); coroutines.Clear(); pendingStart.Clear(); invokes.Clear();
            toDestroy.Clear(); touching.Clear(); scenes.Clear(); keys.Clear(); keysBefore.Clear(); log.Clear(); errors.Clear();
            sceneToLoad = null; sceneName = null; quit = false; frame = 0;
            Time.time = 0; Time.timeScale = 1;
            DG.Tweening.DOTween.KillAll();
            PlayerPrefs.Reload();
            IronSource.Reset(); UM_GameServiceManager.Reset(); UM_InAppPurchaseManager.Reset(); MNPopup.Reset();
        }
    }
}
