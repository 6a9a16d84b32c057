// Stand-in for UnityEngine (Unity engine): script messages (Awake, OnEnable, Start, Update, ...) and AddComponent (engine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name with no parameters (or one, when oneArg), private ones too.
        public static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            MethodInfo found;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out found))
                {
                    return found;
                }
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            lock (methodCache)
            {
                methodCache[key] = found;
            }
            return found;
        }

        private static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && !mb.destroyed)
                {
                    Coroutines.Start(mb, routine, m.Name);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (ArgumentException)
            {
                Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": wrong argument type.");
                return null;
            }
        }

        // Calls a message with no arguments, if the script has it.
        public static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m != null)
            {
                Invoke(mb, m, null);
            }
        }

        // For StartCoroutine(string) and Invoke: returns the method's result without starting it.
        public static object CallByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m == null || value == null)
            {
                m = FindMethod(mb.GetType(), name, 0) ?? m;
            }
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        public static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool any = false;
            // Scripts on an inactive object still get the message in this stub, unlike Unity,
            // which sends no messages to inactive objects.
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                MethodInfo m = null;
                if (value != null)
                {
                    m = FindMethod(mb.GetType(), name, 1);
                }
                if (m == null)
                {
                    m = FindMethod(mb.GetType(), name, 0);
                }
                if (m == null && value == null)
                {
                    m = FindMethod(mb.GetType(), name, 1);
                }
                if (m == null)
                {
                    continue;
                }
                any = true;
                object[] args = null;
                if (m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                Invoke(mb, m, args);
            }
            return any;
        }

        public static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            if (type == typeof(RectTransform))
            {
                return ReplaceWithRectTransform(go);
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (needed != null && !needed.IsAbstract && go.GetComponent(needed) == null)
                    {
                        AddComponent(go, needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            ScriptSerializer.FillDefaults(c);
            go.AttachComponent(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.activeInHierarchy)
            {
                Awaken(mb);
            }
            return c;
        }

        private static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            RectTransform existing = go.transform as RectTransform;
            if (existing != null)
            {
                return existing;
            }
            Transform old = go.transform;
            RectTransform rt = new RectTransform();
            rt.localPositionValue = old.localPositionValue;
            rt.localRotationValue = old.localRotationValue;
            rt.localScaleValue = old.localScaleValue;
            rt.parentValue = old.parentValue;
            if (old.parentValue != null)
            {
                int index = old.parentValue.children.IndexOf(old);
                old.parentValue.children[index] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.parentValue = rt;
                rt.children.Add(child);
            }
            int at = go.components.IndexOf(old);
            old.destroyed = true;
            go.components.Remove(old);
            go.AttachComponent(rt);
            go.components.Remove(rt);
            go.components.Insert(at, rt);
            return rt;
        }

        // Awake then OnEnable, as when a script first becomes active.
        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.onEnableCalled && !mb.destroyed && mb.gameObjectValue.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        // OnDisable and OnDestroy before an object goes away.
        public static void Teardown(MonoBehaviour mb)
        {
            if (mb.tornDown)
            {
                return;
            }
            mb.tornDown = true;
            Disable(mb);
            if (mb.awakened)
            {
                Call(mb, "OnDestroy");
            }
            Coroutines.Stop(mb, c => true);
            Invokes.Cancel(mb, null);
        }

        // Awake every script of a fresh tree that is active (after Instantiate).
        public static void ActivateTree(GameObject root)
        {
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        public static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && go.activeInHierarchy)
                {
                    Awaken(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    Disable(mb);
                    Coroutines.Stop(mb, r => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        public static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.awakened || !mb.gameObjectValue.activeInHierarchy)
            {
                return;
            }
            if (mb.enabledValue)
            {
                Awaken(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        private static List<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in World.AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.enabledValue)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        public static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in LiveScripts())
                {
                    if (!mb.started && mb.awakened && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        again = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        // Update, FixedUpdate, LateUpdate on every started, active and enabled script.
        public static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in LiveScripts())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Call(mb, message);
                }
            }
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
