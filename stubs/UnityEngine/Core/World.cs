// Stand-in for UnityEngine (Unity engine): the live object registry and destruction (engine internals).
using System.Collections.Generic;
using System;

namespace UnityEngine
{
    internal static class World
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();

        public static void Register(GameObject go)
        {
            objects.Add(go);
        }

        public static List<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (!go.destroyed)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        public static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        public static void ScheduleDestroy(Object obj)
        {
            pendingDestroy.Add(obj);
        }

        // End of frame: destroy what Destroy was called on.
        public static void ProcessPendingDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!obj.destroyed)
                {
                    DestroyNow(obj);
                }
            }
        }

        public static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Lifecycle.Teardown(mb);
                }
                c.destroyed = true;
                if (c.gameObjectValue != null)
                {
                    c.gameObjectValue.components.Remove(c);
                }
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>(root.transform.SelfAndDescendants());
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed)
                    {
                        Lifecycle.Teardown(mb);
                    }
                }
            }
            Transform parent = root.transform.parentValue;
            if (parent != null)
            {
                parent.children.Remove(root.transform);
                root.transform.parentValue = null;
            }
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                objects.Remove(go);
            }
        }

        // Scene change: destroy every root not kept with DontDestroyOnLoad.
        public static void DestroySceneObjects()
        {
            foreach (GameObject go in AllObjects())
            {
                if (!go.destroyed && go.transform.parentValue == null && !go.keepOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
        }

        // Engine.Reset: drop everything without callbacks.
        public static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
        }
    }
}
