// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes built by registered builders, loaded at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int index;
        private readonly string sceneName;

        internal Scene(int index, string name)
        {
            this.index = index;
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return sceneName == null ? -1 : index; }
        }

        public bool isLoaded
        {
            get { return sceneName != null; }
        }

        public bool IsValid()
        {
            return sceneName != null;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.index == b.index && a.sceneName == b.sceneName;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return index;
        }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static Scene active;
        private static int pendingIndex = -1;
        private static LoadSceneMode pendingMode;
        private static AsyncOperation pendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in addition: the host registers one builder per scene, in build order.
        public static void Register(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static int sceneCountInBuildSettings
        {
            get { return scenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(IndexOf(sceneName), LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadScene(IndexOf(sceneName), mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Request(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(IndexOf(sceneName), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Request(sceneBuildIndex, mode))
            {
                return null;
            }
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        private static int IndexOf(string sceneName)
        {
            for (int i = 0; i < scenes.Count; i++)
            {
                if (scenes[i].Key == sceneName)
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool Request(int index, LoadSceneMode mode)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            pendingIndex = index;
            pendingMode = mode;
            pendingOperation = null;
            return true;
        }

        internal static void ProcessPendingLoad()
        {
            if (pendingIndex < 0)
            {
                return;
            }
            AsyncOperation op = pendingOperation;
            if (op != null && !op.allowSceneActivation)
            {
                op.progress = 0.9f;
                return;
            }
            int index = pendingIndex;
            LoadSceneMode mode = pendingMode;
            pendingIndex = -1;
            pendingOperation = null;
            Scene scene = new Scene(index, scenes[index].Key);
            if (mode == LoadSceneMode.Single)
            {
                World.DestroySceneObjects();
                active = scene;
            }
            scenes[index].Value();
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                handler(scene, mode);
            }
            if (op != null)
            {
                op.Complete();
            }
        }

        internal static void ResetAll()
        {
            scenes.Clear();
            active = default(Scene);
            pendingIndex = -1;
            pendingOperation = null;
            sceneLoaded = null;
        }
    }
}
