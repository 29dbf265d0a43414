// Stand-in for Unity (UnityEngine): the player loop and the static services the game calls.
// Unity itself cannot run here; a host (example/ or a test) drives this loop:
//   Engine.Step() / Engine.Run(seconds)   one fixed 0.02 s frame / frames for that long
//   Resources.Add(path, go)               registers a prefab (an asset: no Awake/Start/Update, not found by Find)
//   Engine.AddScene(name, builder)        the builder stands in for the scene file that Application.LoadLevel loads
//   Engine.PressKey(key)                  a key down for the next frame
//   Engine.Reset()                        an empty world, for the next test
// No rendering and no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingLevel;
        static Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

        public static void AddScene(string sceneName, Action builder)
        {
            scenes[sceneName] = builder;
        }

        public static void PressKey(KeyCode key)
        {
            Input.pressed[key] = Time.frameCount + 1;
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)(seconds / frameTime + 0.5f); frame > 0; frame--)
            {
                Step();
            }
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            if (pendingLevel != null)
            {
                LoadPendingLevel();
            }
            StartNewComponents();
            // Runs exactly once every frame, with deltaTime 0.02 times timeScale, so at timeScale
            // 0 it still runs with deltaTime 0; Unity calls FixedUpdate zero or more times per
            // frame as scaled time builds up, and never while timeScale is 0.
            ForEachLive("FixedUpdate");
            DG.Tweening.Tween.StepAll(true);
            ForEachLive("Update");
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                invoke.time -= Time.deltaTime;
                if (invoke.time <= 0 && invokes.Remove(invoke) && invoke.owner != null)
                {
                    Call(invoke.owner, invoke.method, null);
                }
            }
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in coroutines.ToArray())
            {
                // A coroutine resumes on every frame whatever it yields; Unity waits on a yielded
                // WaitForSeconds or nested coroutine.
                if (routine.Key == null || !routine.Key.gameObject.activeInHierarchy || !routine.Value.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }
            DG.Tweening.Tween.StepAll(false);
            ForEachLive("LateUpdate");
            // what was made this frame starts before the host acts between frames, as in Unity before the physics step
            StartNewComponents();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyTree(go);
            }
            Resources.assets.Clear();
            scenes.Clear();
            invokes.Clear();
            coroutines.Clear();
            DG.Tweening.Tween.tweens.Clear();
            pendingLevel = null;
            Application.loadedLevelName = "";
            Time.timeScale = 1;
        }

        static void LoadPendingLevel()
        {
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyTree(go);
                }
            }
            Application.loadedLevelName = level;
            Action builder;
            // A name with no builder still empties the world and becomes loadedLevelName; Unity
            // logs an error for a level missing from the build and keeps the current scene.
            if (scenes.TryGetValue(level, out builder))
            {
                builder();
            }
        }

        static void StartNewComponents()
        {
            bool found = true;
            while (found)
            {
                found = false;
                foreach (GameObject go in objects.ToArray())
                {
                    found |= AwakeTree(go);
                }
                foreach (MonoBehaviour b in LiveBehaviours(false))
                {
                    if (!b.started && b.awoken && b.gameObject.activeInHierarchy && b.enabled)
                    {
                        b.started = true;
                        found = true;
                        Call(b, "Start", null);
                    }
                }
            }
        }

        internal static bool AwakeTree(GameObject go)
        {
            bool found = false;
            if (go.isAsset || !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    found = true;
                    Call(b, "Awake", null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                found |= AwakeTree(child.gameObject);
            }
            return found;
        }

        static List<MonoBehaviour> LiveBehaviours(bool startedOnly)
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (go.isAsset || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enabled && (b.started || !startedOnly))
                    {
                        live.Add(b);
                    }
                }
            }
            return live;
        }

        static void ForEachLive(string methodName)
        {
            foreach (MonoBehaviour b in LiveBehaviours(true))
            {
                if (b != null && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, methodName, null);
                }
            }
        }

        // Unity finds its messages by name, at any visibility.
        internal static void Call(MonoBehaviour target, string methodName, object value)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + methodName;
            MethodInfo[] found;
            if (!methods.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                methods[key] = found;
            }
            MethodInfo chosen = null;
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
                {
                    chosen = m;
                    break;
                }
                if (ps.Length == 0 && chosen == null)
                {
                    chosen = m;
                }
            }
            if (chosen == null)
            {
                return;
            }
            try
            {
                // A message declared as IEnumerator, such as an IEnumerator Start, is called here
                // but its iterator is never advanced, so its body does not run; Unity runs such a
                // Start as a coroutine.
                chosen.Invoke(target, chosen.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                // as Unity does: the error is logged and the frame goes on
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                DestroyTree(child.gameObject);
            }
        }

        internal static GameObject FindObject(Predicate<GameObject> match)
        {
            foreach (GameObject go in objects)
            {
                if (!go.isAsset && go.activeInHierarchy && match(go))
                {
                    return go;
                }
            }
            return null;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static int frameCount;

        /// <summary>
        /// Always 0.02 here; in Unity it is the real time since the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.frameTime; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }

    public static class Application
    {
        public static string loadedLevelName = "";

        // as in Unity, the new level is loaded at the start of the next frame
        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, GameObject prefab)
        {
            MarkAsset(prefab);
            assets[path] = prefab;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            Engine.objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                MarkAsset(child.gameObject);
            }
        }

        public static Object Load(string path)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }

    public static class PlayerPrefs
    {
        // nothing in the game saves a preference, so none is ever found: Unity's default, 0
        public static int GetInt(string key)
        {
            return 0;
        }
    }

    public enum KeyCode
    {
        Q
    }

    public static class Input
    {
        internal static Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return pressed.TryGetValue(key, out frame) && frame == Time.frameCount;
        }
    }
}
