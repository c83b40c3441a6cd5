// Stand-in for UnityEngine.SceneManagement (engine core). A scene is what the host's builder for its
// name creates; loading destroys what is not DontDestroyOnLoad, runs the builder the next frame and
// sends sceneLoaded. Async loads stop at progress 0.9 while allowSceneActivation is false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene.</summary>
    public struct Scene
    {
        private readonly int m_handle;

        internal Scene(int handle)
        {
            m_handle = handle;
        }

        public string name
        {
            get { return SceneManager.StandInName(m_handle); }
        }
    }

    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>Loads scenes by name.</summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_pending = new List<KeyValuePair<string, AsyncOperation>>();
        private static int s_nextHandle = 1;
        private static int s_activeHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static int StandInLoadingHandle
        {
            get { return s_activeHandle; }
        }

        /// <summary>Stand-in only: the host registers a scene with what builds it.</summary>
        public static void StandInRegister(string sceneName, Action builder)
        {
            s_builders[sceneName] = builder;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_activeHandle);
        }

        public static void LoadScene(string sceneName)
        {
            Enqueue(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // An operation is returned even for a name that was never registered, where Unity
            // returns null; Enqueue then queues nothing, so this operation is never finished.
            AsyncOperation op = new AsyncOperation();
            Enqueue(sceneName, op);
            return op;
        }

        private static void Enqueue(string sceneName, AsyncOperation op)
        {
            if (sceneName == null || !s_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            s_pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
        }

        /// <summary>Called at the start of each frame: finishes the loads that are due.</summary>
        internal static void StandInProcessPending()
        {
            foreach (KeyValuePair<string, AsyncOperation> entry in s_pending.ToArray())
            {
                AsyncOperation op = entry.Value;
                if (op != null)
                {
                    if (op.progress < 0.9f)
                    {
                        // Progress rises by a fixed 0.3 each frame until it is capped at 0.9,
                        // instead of following real loading as in Unity.
                        op.StandInProgress = Math.Min(0.9f, op.progress + 0.3f);
                        continue;
                    }
                    if (!op.allowSceneActivation)
                    {
                        continue;
                    }
                }
                s_pending.Remove(entry);
                Load(entry.Key);
                op?.StandInFinish();
            }
        }

        private static void Load(string sceneName)
        {
            foreach (GameObject root in GameObject.Roots().Where(g => !g.m_dontDestroy).ToArray())
            {
                root.DestroyNow();
            }
            s_activeHandle = s_nextHandle++;
            s_names[s_activeHandle] = sceneName;
            Debug.Log("[scene] " + sceneName + " t=" + Time.realtimeSinceStartup.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            Time.StandInLevelLoaded();
            s_builders[sceneName]();
            // Every load here is a Single load: unlike Unity, there is no additive loading, so
            // sceneLoaded always reports LoadSceneMode.Single.
            sceneLoaded?.Invoke(new Scene(s_activeHandle), LoadSceneMode.Single);
        }

        internal static string StandInName(int handle)
        {
            return s_names.TryGetValue(handle, out string n) ? n : "";
        }

        internal static void StandInReset()
        {
            s_pending.Clear();
            s_builders.Clear();
            s_names.Clear();
            s_activeHandle = 0;
            sceneLoaded = null;
        }
    }
}
