// Stand-in for Unity's engine, written for this project: the frame loop, time, input, logging and
// scene loading. Each frame runs Start, physics, Update and the coroutines, then destroys and loads
// what was asked for during it.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        internal static readonly List<GameObject> p_objects = new List<GameObject>();

        internal static readonly List<Object> p_toDestroy = new List<Object>();

        internal static bool p_loading;

        /// <summary>
        /// False once Quit is called; the host sets it when it starts to play.
        /// </summary>
        public static bool isPlaying { get; set; } = true;

        public static int loadedLevel => SceneManager.p_loaded;

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);

        public static void LoadLevel(int index) => SceneManager.LoadScene(index);

        public static void Quit() => isPlaying = false;

        /// <summary>
        /// For the host: runs one frame at the fixed step.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.unscaledDeltaTime;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.enabled && !behaviour.p_started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.p_started = true;
                    behaviour.Send("Start");
                }
            }
            Physics.Step();
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.enabled && behaviour.p_started && behaviour.gameObject.activeInHierarchy && !behaviour.p_destroyed)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.activeInHierarchy && !behaviour.p_destroyed)
                {
                    behaviour.ResumeCoroutines();
                }
            }
            Input.p_down = false;
            foreach (Object obj in p_toDestroy.ToArray())
            {
                Kill(obj);
            }
            p_toDestroy.Clear();
            SceneManager.LoadPending();
        }

        internal static void Kill(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.p_children.ToArray())
                {
                    Kill(child.gameObject);
                }
                gameObject.transform.p_parent?.p_children.Remove(gameObject.transform);
                foreach (Component component in gameObject.p_components.ToArray())
                {
                    Kill(component);
                }
                p_objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.p_components.Remove(component);
                (component as MonoBehaviour)?.p_coroutines.Clear();
            }
            obj.p_destroyed = true;
        }

        /// <summary>
        /// Sends Awake, once, to the behaviours of an active object and its active children.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (p_loading)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!behaviour.p_awoken)
                {
                    behaviour.p_awoken = true;
                    behaviour.Send("Awake");
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime => 0.02f;

        public static float time { get; internal set; }

        public static float timeScale { get; set; } = 1;

        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool p_down;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && p_down;

        /// <summary>
        /// For the host: the left button goes down at pixel (x, y) for the next frame.
        /// </summary>
        public static void Click(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            p_down = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> p_scenes = new List<(string name, Action build)>();

        internal static int p_loaded = -1;

        static int p_pending = -1;

        /// <summary>
        /// For the host: registers a scene under the next index; build makes its objects.
        /// </summary>
        public static void AddScene(string name, Action build) => p_scenes.Add((name, build));

        /// <summary>
        /// For the host: takes a built object out of the scene, as a prefab.
        /// </summary>
        public static void Prefab(GameObject root)
        {
            foreach (Transform transform in root.GetComponentsInChildren<Transform>(true))
            {
                Application.p_objects.Remove(transform.gameObject);
            }
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int index) => p_pending = index;

        public static void LoadScene(string name) => p_pending = p_scenes.FindIndex(scene => scene.name == name);

        internal static void LoadPending()
        {
            if (p_pending < 0)
            {
                return;
            }
            p_loaded = p_pending;
            p_pending = -1;
            foreach (GameObject gameObject in Application.p_objects.ToArray())
            {
                Application.Kill(gameObject);
            }
            Application.p_loading = true;
            p_scenes[p_loaded].build();
            Application.p_loading = false;
            foreach (GameObject gameObject in Application.p_objects.ToArray())
            {
                Application.Wake(gameObject);
            }
        }
    }
}
