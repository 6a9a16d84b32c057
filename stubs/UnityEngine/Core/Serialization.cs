// Stand-in for UnityEngine (Unity engine): what Unity's serializer does for scripts: default-filled fields and Instantiate's deep copy (engine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ScriptSerializer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        public static readonly Assembly StubAssembly = typeof(Object).Assembly;

        // Engine types whose own state is handled by the cloner itself.
        private static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
        }

        public static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            // Every struct counts as serializable here. Unity serializes a custom struct only when
            // it carries [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // An array of arrays passes here because the element check recurses, and so does a
                // List whose element is an array or List. Unity does not serialize jagged arrays
                // or nested containers.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return IsSerializableClass(t);
        }

        private static bool IsSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // Serialized fields; with copyState, every field that an engine stand-in type declares.
        private static IEnumerable<FieldInfo> Fields(Type type, bool copyState)
        {
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                bool all = copyState && t.Assembly == StubAssembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (all ? !f.IsStatic && !f.IsLiteral : IsSerializedField(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // AddComponent: strings, lists, arrays, events and [Serializable] classes are never left null.
        public static void FillDefaults(object target)
        {
            FillDefaults(target, 0);
        }

        private static void FillDefaults(object target, int depth)
        {
            Type type = target.GetType();
            // Nesting stops after depth 7 here, whereas Unity's serialization depth limit is 10.
            if (type.Assembly == StubAssembly || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in Fields(type, false))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, NewInstance(ft));
                }
                else if (IsSerializableClass(ft))
                {
                    object value = NewInstance(ft);
                    f.SetValue(target, value);
                    FillDefaults(value, depth + 1);
                }
            }
        }

        // Copies the fields of one component onto its clone. Engine stand-in types copy all their state,
        // game scripts their serialized fields (as Unity does).
        public static void CopyFields(object source, object target, Cloner cloner)
        {
            foreach (FieldInfo f in Fields(source.GetType(), true))
            {
                f.SetValue(target, cloner.Copy(f.GetValue(source)));
            }
        }

        public static object NewObjectFor(Type t)
        {
            return NewInstance(t);
        }
    }

    internal sealed class Cloner
    {
        private readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original.destroyed)
            {
                throw new MissingReferenceException("The object of type '" + original.GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                // MemberwiseClone shares every reference-type field with the original, such as a
                // list or an array. Unity's Instantiate of such an asset duplicates its serialized
                // data.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Cloner cloner = new Cloner();
            GameObject clone = cloner.CloneTree(source);
            cloner.CopyAll();
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            Transform st = source.transform;
            if (parent != null)
            {
                t.parentValue = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            foreach (GameObject go in t.SelfAndDescendants())
            {
                World.Register(go);
            }
            Lifecycle.ActivateTree(clone);
            return (Object)cloner.map[original];
        }

        private GameObject CloneTree(GameObject source)
        {
            Transform st = source.transform;
            Transform t = (Transform)ScriptSerializer.NewObjectFor(st.GetType());
            GameObject go = new GameObject(source.name, t);
            map[source] = go;
            map[st] = t;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            t.localPositionValue = st.localPositionValue;
            t.localRotationValue = st.localRotationValue;
            t.localScaleValue = st.localScaleValue;
            foreach (Component c in source.components)
            {
                if (c == st || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)ScriptSerializer.NewObjectFor(c.GetType());
                map[c] = copy;
                go.AttachComponent(copy);
            }
            foreach (Transform child in st.children)
            {
                GameObject childClone = CloneTree(child.gameObject);
                childClone.transform.parentValue = t;
                t.children.Add(childClone.transform);
            }
            return go;
        }

        private void CopyAll()
        {
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                Component c = pair.Key as Component;
                if (c == null)
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)pair.Value).enabledValue = b.enabledValue;
                }
                ScriptSerializer.CopyFields(c, pair.Value, this);
            }
        }

        // Deep copy of a field value: references into the cloned tree point at the clones.
        public object Copy(object value)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            // The map keeps shared references shared: the same [Serializable] object held by two
            // fields becomes one shared copy, and a cycle ends instead of recursing. Unity treats
            // plain serialized classes as values, so each field would get its own copy.
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            Type t = value.GetType();
            if (value is Object || t.IsValueType || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                map[value] = copy;
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Copy(source.GetValue(i)), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in source)
                {
                    copy.Add(Copy(item));
                }
                return copy;
            }
            bool stubType = t.Assembly == ScriptSerializer.StubAssembly;
            if (stubType || (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"))))
            {
                object copy = ScriptSerializer.NewObjectFor(t);
                map[value] = copy;
                ScriptSerializer.CopyFields(value, copy, this);
                return copy;
            }
            return value;
        }
    }
}
