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
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static Scene active;
        private static int pendingIndex = -1;
        private static AsyncOperation pendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in addition: the host registers one builder per scene, in build order.
        public static void Register(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            Request(IndexOf(sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Request(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Request(IndexOf(sceneName)))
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

        private static bool Request(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                // An unknown scene name reaches this check as index -1, so the log shows "-1".
                // Unity's message for a bad name quotes the name itself.
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            pendingIndex = index;
            pendingOperation = null;
            return true;
        }

        // End of frame: destroy what is not kept, build the scene, tell the listeners.
        internal static void ProcessPendingLoad()
        {
            if (pendingIndex < 0)
            {
                return;
            }
            int index = pendingIndex;
            AsyncOperation op = pendingOperation;
            pendingIndex = -1;
            pendingOperation = null;
            Scene scene = new Scene(index, scenes[index].Key);
            World.DestroySceneObjects();
            active = scene;
            scenes[index].Value();
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                handler(scene, LoadSceneMode.Single);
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
