// Stand-in for the Unity engine (UnityEngine), not Unity itself: the frame loop and the calls the
// host makes (the host builds the scenes, feeds touches and contacts, and shows what is reported).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode[] keysUp = new KeyCode[0];
        internal static float time;
        static string s_pendingLevel;
        static bool s_additive;

        /// <summary>Seconds per frame, before Time.timeScale.</summary>
        public static float Step = 1f / 60f;
        /// <summary>Layer names by number, for LayerMask.NameToLayer.</summary>
        public static readonly string[] Layers = new string[32];
        /// <summary>Builds the named scene when a level loads.</summary>
        public static Action<string> BuildScene = name => { };
        /// <summary>Scene loads, sounds, ad calls, opened URLs, quit and script exceptions.</summary>
        public static Action<string> Report = text => { };
        /// <summary>Exceptions thrown by script messages; Unity logs them and goes on.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested;
        /// <summary>The file PlayerPrefs.Save writes; none when null.</summary>
        public static string PrefsFile;
        /// <summary>The labels GUI.Label drew in the last frame.</summary>
        public static readonly List<string> Labels = new List<string>();

        /// <summary>Active scene objects, prefabs left out.</summary>
        public static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.gone && g.activeInHierarchy).ToList();
        }

        /// <summary>Takes a host-made object and its children out of the scene, as a prefab.</summary>
        public static GameObject Prefab(GameObject root)
        {
            objects.Remove(root);
            foreach (Transform child in root.transform.children) Prefab(child.gameObject);
            return root;
        }

        /// <summary>Builds the named level at once, as the first scene.</summary>
        public static void Load(string level)
        {
            s_pendingLevel = level;
            s_additive = false;
            LoadPending();
        }

        internal static void RequestLoad(string level, bool additive)
        {
            s_pendingLevel = level;
            s_additive = additive;
        }

        /// <summary>Reads the PlayerPrefs file, and has Save write it from now on.</summary>
        public static void OpenPrefs(string path)
        {
            PrefsFile = path;
            if (File.Exists(path)) PlayerPrefs.Read(File.ReadAllLines(path));
        }

        /// <summary>Two objects touch: each gets OnCollisionEnter with the other.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            Vector3 va = a.rigidbody != null ? a.rigidbody.velocity : Vector3.zero;
            Vector3 vb = b.rigidbody != null ? b.rigidbody.velocity : Vector3.zero;
            foreach (var c in a.components.ToArray()) Send(c, "OnCollisionEnter", new Collision { gameObject = b, impactForceSum = va - vb });
            foreach (var c in b.components.ToArray()) Send(c, "OnCollisionEnter", new Collision { gameObject = a, impactForceSum = vb - va });
        }

        /// <summary>One frame: Awake, Start, FixedUpdate and physics, Update, coroutines, OnGUI, destroys, level load.</summary>
        public static void Frame(Touch[] frameTouches = null, params KeyCode[] frameKeysUp)
        {
            touches = frameTouches ?? new Touch[0];
            keysUp = frameKeysUp;
            time += Time.deltaTime;
            Wake();
            foreach (var b in Behaviours()) if (!b.started && b.enabled && Alive(b)) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                foreach (var body in Live().Select(g => g.rigidbody).Where(r => r != null)) body.Step(Time.deltaTime);
            }
            Broadcast("Update");
            foreach (var r in routines.ToArray())
            {
                if (!Alive(r.owner)) routines.Remove(r);
                else if (r.resumeAt <= time) { routines.Remove(r); Run(r); }
            }
            Labels.Clear();
            Broadcast("OnGUI");
            var dying = doomed.ToList();
            doomed.Clear();
            Kill(dying);
            touches = new Touch[0];
            keysUp = new KeyCode[0];
            LoadPending();
        }

        /// <summary>Forgets every object, time, input, prefs, report and the ad SDK's state.</summary>
        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); routines.Clear(); Errors.Clear(); Labels.Clear();
            time = 0; Time.timeScale = 1; s_pendingLevel = null; QuitRequested = false; PrefsFile = null;
            Application.loadedLevelName = string.Empty;
            AudioListener.pause = false; AudioListener.volume = 1;
            PlayerPrefs.Read(new string[0]);
            BxLib.BxAds.BxAds.s_instance = null;
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.gameObject.gone && b.gameObject.activeInHierarchy && objects.Contains(b.gameObject);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        // Sends a message to every started, enabled behaviour still alive when its turn comes.
        static void Broadcast(string message)
        {
            foreach (var b in Behaviours()) if (b.started && b.enabled && Alive(b)) Send(b, message);
        }

        internal static void Wake()
        {
            foreach (var b in Behaviours()) if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
        }

        internal static void Run(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e) { Fail(r.owner, "coroutine", e); return; }
            var wait = r.body.Current as WaitForSeconds;
            r.resumeAt = time + (wait != null ? wait.seconds : 0);
            routines.Add(r);
        }

        // Every OnDestroy runs before any of the objects is gone, so they can still find each other.
        static void Kill(IEnumerable<GameObject> roots)
        {
            var all = new List<GameObject>();
            foreach (var root in roots) Gather(root, all);
            foreach (var b in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToArray()) Send(b, "OnDestroy");
            foreach (var go in all)
            {
                go.gone = true;
                objects.Remove(go);
            }
            foreach (var root in roots) root.transform.Attach(null);
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            if (go.gone || all.Contains(go)) return;
            all.Add(go);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, all);
        }

        static void LoadPending()
        {
            string level = s_pendingLevel;
            if (level == null) return;
            s_pendingLevel = null;
            if (!s_additive)
            {
                Kill(objects.Where(g => g.transform.parent == null && !g.kept).ToList());
                Labels.Clear();
                Application.loadedLevelName = level;
            }
            Report("scene: " + level);
            BuildScene(level);
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), message);
            if (m == null) return;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Fail(target, message, e.InnerException); }
        }

        static void Fail(Component target, string message, Exception e)
        {
            string text = e.GetType().Name + " in " + target.GetType().Name + "." + message + ": " + e.Message;
            Errors.Add(text + "\n" + e.StackTrace);
            Report("exception: " + text);
        }

        static MethodInfo Method(Type type, string message)
        {
            string key = type.FullName + "." + message;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (message == "OnCollisionEnter" ? 1 : 0));
            methods[key] = found;
            return found;
        }
    }
}
