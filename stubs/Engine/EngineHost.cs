// Stand-in for Unity's player loop and scene loading (UnityEngine.SceneManagement); EngineHost is the host's API, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<Component> allComponents = new List<Component>();
        internal static readonly List<GameObject> sceneRoots = new List<GameObject>();
        internal static bool building;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, int frame)> destroys = new List<(Object, int)>();
        static string pendingScene, activeScene = "";
        static GameObject prefabRoot;
        internal static int frame;
        static bool afterPhysics;

        public static bool QuitRequested { get; internal set; }
        internal static string ActiveScene => activeScene;

        public static Transform PrefabRoot
        {
            get
            {
                if (!prefabRoot)
                {
                    prefabRoot = new GameObject("Prefabs");
                    prefabRoot.SetActive(false);
                }
                return prefabRoot.transform;
            }
        }

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        // Runs a scene builder with lifecycle calls held back, then wakes what it made that is active.
        static void Build(Action builder)
        {
            var before = new HashSet<GameObject>(allObjects);
            building = true;
            try
            {
                builder();
            }
            finally
            {
                building = false;
            }
            foreach (var g in allObjects.Where(g => !before.Contains(g)).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb && g.activeInHierarchy)
                    {
                        mb.Activate();
                    }
        }

        /// <summary>
        /// Each call is one frame with exactly one FixedUpdate and one physics step, unlike Unity,
        /// which runs FixedUpdate zero or more times per frame depending on elapsed time.
        /// </summary>
        public static void Frame()
        {
            afterPhysics = false;
            if (pendingScene != null)
            {
                LoadNow();
            }
            RunStarts();
            Tick("FixedUpdate");
            Physics.Step();
            afterPhysics = true;
            RunCoroutines(true);
            RunStarts();
            Tick("Update");
            RunCoroutines(false);
            foreach (var d in destroys.Where(d => d.frame <= frame).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            frame++;
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < n && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (var g in allObjects.ToList())
            {
                if (g)
                {
                    DestroyNow(g);
                }
            }
            allObjects.Clear();
            allComponents.Clear();
            sceneRoots.Clear();
            destroys.Clear();
            scenes.Clear();
            prefabRoot = null;
            pendingScene = null;
            activeScene = "";
            frame = 0;
            QuitRequested = false;
            PlayerPrefs.DeleteAll();
            InputSystem.InputSystem.ResetControls();
            Physics.Reset();
            Steamworks.SteamUserStats.Reset();
        }

        public static List<T> Live<T>() where T : Component =>
            allComponents.OfType<T>().Where(c => c && c.gameObject.activeInHierarchy).ToList();

        internal static void SendToScripts(GameObject go, string message, object arg)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                mb.Message(message, arg);
            }
        }

        static List<MonoBehaviour> Scripts() => Live<MonoBehaviour>();

        static void RunStarts()
        {
            foreach (var mb in Scripts())
            {
                StartOnce(mb);
            }
        }

        static void StartOnce(MonoBehaviour mb)
        {
            if (mb.live && !mb.started && mb)
            {
                mb.started = true;
                mb.Message("Start");
            }
        }

        // Scripts made during this pass get their Start before their first FixedUpdate or Update.
        static void Tick(string message)
        {
            foreach (var mb in Scripts())
                if (mb.live && mb)
                {
                    StartOnce(mb);
                    mb.Message(message);
                }
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var root in sceneRoots.ToList())
            {
                if (root != prefabRoot)
                {
                    DestroyNow(root);
                }
            }
            destroys.RemoveAll(d => !d.obj);
            activeScene = name;
            Build(scenes[name]);
        }

        internal static void ActivateTree(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb && g.activeInHierarchy)
                {
                    mb.Activate();
                }
            }
            foreach (var child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf && g.activeInHierarchy)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        internal static void DeactivateTree(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.live)
                {
                    mb.Disable();
                }
                mb.StopAllCoroutines();
            }
            foreach (var child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateTree(child.gameObject);
                }
            }
        }

        /// <summary>
        /// The delay becomes a whole number of frames rounded up, unlike Unity, which measures a
        /// delayed Destroy in seconds of game time.
        /// </summary>
        internal static void ScheduleDestroy(Object obj, float t) =>
            destroys.Add((obj, frame + (int)Math.Ceiling(t / Time.fixedDeltaTime - 1e-4)));

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToList())
                {
                    DestroyComponent(c, active);
                }
                if (g.transform.parent != null)
                {
                    g.transform.parent.children.Remove(g.transform);
                }
                sceneRoots.Remove(g);
                allObjects.Remove(g);
                g.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live)
                {
                    mb.Disable();
                }
                mb.StopAllCoroutines();
                if (mb.awoken)
                {
                    mb.Message("OnDestroy");
                }
            }
            c.destroyed = true;
            allComponents.Remove(c);
        }

        // Runs a coroutine to its next yield and records when it resumes.
        internal static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.stopped)
            {
                return;
            }
            if (!more)
            {
                c.owner.coroutines.Remove(c);
                return;
            }
            var y = c.routine.Current;
            c.waitFixed = y is WaitForFixedUpdate;
            // WaitForSeconds resumes after a whole number of frames, at least one, unlike Unity,
            // which waits in scaled seconds.
            c.resumeFrame = c.waitFixed ? (afterPhysics ? frame + 1 : frame)
                : y is WaitForSeconds w ? frame + Math.Max(1, (int)Math.Ceiling(w.seconds / Time.fixedDeltaTime - 1e-4)) : frame + 1;
        }

        static void RunCoroutines(bool fixedPhase)
        {
            foreach (var mb in Scripts())
                foreach (var c in mb.coroutines.ToList())
                    if (!c.stopped && c.waitFixed == fixedPhase && c.resumeFrame <= frame && mb.gameObject.activeInHierarchy)
                    {
                        Advance(c);
                    }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// In this stub a Scene holds only its name, unlike Unity's Scene, which also exposes
        /// buildIndex, isLoaded and more.
        /// </summary>
        public string name { get; internal set; }
    }

    /// <summary>
    /// Empty in this stub. Unity's AsyncOperation reports isDone and progress, and loads over
    /// several frames; here the scene loads on the next Frame, just as LoadScene does.
    /// </summary>
    public class AsyncOperation
    {
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.ActiveScene };
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
            return new AsyncOperation();
        }
    }
}
