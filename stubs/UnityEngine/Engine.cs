// Stand-in for the Unity engine: the frame loop that calls the behaviours, with Time, Input, Screen
// and Application. The host (the example, the tests) drives it with Engine.Frame and Engine.Run.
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
        internal class Pending { public MonoBehaviour owner; public string method; public double due; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public object wait; public double due; public int frame; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Pending> invokes = new List<Pending>();
        static List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static double clock, fixedClock;
        static int frameCount;

        /// <summary>True once Application.Quit has been called: the host's loop ends.</summary>
        public static bool quit { get; internal set; }

        /// <summary>An empty scene at time 0, with no levels, input or GUI left over.</summary>
        public static void Reset()
        {
            objects.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear();
            clock = fixedClock = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Application.levels.Clear();
            Application.loadedLevel = 0;
            Application.pendingLevel = -1;
            Physics.Clear();
            Input.Clear();
            GUI.Begin();
            GUI.End();
            quit = false;
        }

        /// <summary>Runs frames of 1/60 s of real time for that long, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++) Frame();
        }

        /// <summary>One frame of 1/60 s of real time, scaled by Time.timeScale.</summary>
        public static void Frame()
        {
            frameCount++;
            // Each frame advances exactly timeScale/60 s, unlike Unity, where deltaTime follows
            // the real clock; at timeScale 1 with fixedDeltaTime 0.02, the loop below gives 50
            // FixedUpdate passes in every 60 frames.
            double step = Time.timeScale / 60.0;
            clock += step;
            while (fixedClock + Time.fixedDeltaTime <= clock + 1e-9)
            {
                fixedClock += Time.fixedDeltaTime;
                Time.time = (float)fixedClock;
                Time.deltaTime = Time.fixedDeltaTime;
                StartNew();
                CallAll("FixedUpdate");
                Physics.Step();
            }
            Time.time = (float)clock;
            Time.deltaTime = (float)step;
            StartNew();
            CallAll("Update");
            foreach (Pending invoke in invokes.Where(p => p.due <= clock).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner) Call(invoke.owner, invoke.method, null);
            }
            ResumeAll(r => !(r.wait is WaitForEndOfFrame) && r.frame < frameCount && r.due <= clock);
            DestroyPending();
            GUI.Begin();
            CallAll("OnGUI");
            GUI.End();
            ResumeAll(r => r.wait is WaitForEndOfFrame);
            DestroyPending();
            Application.LoadPending();
            Input.Clear();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>())
                .Where(b => b.enabled).ToList();
        }

        static void StartNew()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                if (behaviour && behaviour.enabled) Call(behaviour, method, null);
            }
        }

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!methods.ContainsKey(key))
            {
                methods[key] = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name);
            }
            return methods[key];
        }

        /// <summary>Calls a message by name, passing its value when the method takes one; a method that
        /// returns IEnumerator runs as a coroutine. False when the behaviour has no such method.</summary>
        internal static bool Call(MonoBehaviour behaviour, string name, object value)
        {
            MethodInfo method = Find(behaviour.GetType(), name);
            if (method == null) return false;
            int parameters = method.GetParameters().Length;
            if (parameters == 1 && value == null) return true;
            object result;
            try
            {
                result = method.Invoke(behaviour, parameters == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator) behaviour.StartCoroutine((IEnumerator)result);
            return true;
        }

        internal static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.owner || !routine.steps.MoveNext()) return;
            routine.wait = routine.steps.Current;
            routine.frame = frameCount;
            routine.due = routine.wait is WaitForSeconds ? clock + ((WaitForSeconds)routine.wait).seconds : 0;
            routines.Add(routine);
        }

        static void ResumeAll(Func<Routine, bool> due)
        {
            foreach (Routine routine in routines.Where(due).ToList()) Resume(routine);
        }

        static void DestroyPending()
        {
            foreach (Object obj in destroyQueue.ToList())
            {
                if (!obj) continue;
                GameObject go = obj as GameObject;
                if (go)
                {
                    go.transform.SetParent(null);
                    DestroyTree(go);
                }
                else
                {
                    obj.destroyed = true;
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
            destroyQueue.Clear();
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) DestroyTree(child.gameObject);
        }

        internal static void DestroyAll()
        {
            foreach (GameObject go in objects.ToList()) DestroyTree(go);
            destroyQueue.Clear(); invokes.Clear(); routines.Clear();
            Physics.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    /// <summary>The host presses buttons and holds axes; "Mouse0" is mouse button 0.</summary>
    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>The button is down during the next frame only.</summary>
        public static void Press(string name) { down.Add(name); }

        /// <summary>The axis holds the value until it is changed.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        /// <summary>
        /// A button name that was never pressed just reads false here, whereas Unity throws for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("Mouse" + button); }
        /// <summary>
        /// An axis that was never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis not set up; the value is also returned as set, with none of the easing Unity
        /// applies to keyboard axes.
        /// </summary>
        public static float GetAxis(string name) { return axes.ContainsKey(name) ? axes[name] : 0; }

        internal static void Clear() { down.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1024 by 768 that nothing here changes, unlike Unity, where these report the real
        /// screen size.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
        public static bool showCursor = true;
        public static bool lockCursor;
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, OSXWebPlayer, WindowsWebPlayer }

    public static class Application
    {
        internal static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static int pendingLevel = -1;
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        /// <summary>
        /// Fixed to LinuxPlayer whatever the host runs on, unlike Unity, which reports the running
        /// platform.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int loadedLevel { get; internal set; }

        /// <summary>Where the game keeps its files; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        /// <summary>Registers a level that the host builds in code; its index is its load order.</summary>
        public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void LoadLevel(int index) { pendingLevel = index; }
        /// <summary>
        /// An unknown name gives index -1 and nothing loads, silently, whereas Unity logs an error
        /// for a level not in its build settings.
        /// </summary>
        public static void LoadLevel(string name) { LoadLevel(levels.FindIndex(l => l.Key == name)); }

        /// <summary>
        /// Only sets the flag that the host's loop checks, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }

        /// <summary>At the end of the frame: every object is destroyed and the level is built.</summary>
        internal static void LoadPending()
        {
            if (pendingLevel < 0) return;
            loadedLevel = pendingLevel;
            pendingLevel = -1;
            Engine.DestroyAll();
            levels[loadedLevel].Value();
        }
    }
}
