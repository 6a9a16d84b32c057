// Stand-in for UnityEngine (Unity engine): Transform (hierarchy and real position/rotation/scale maths).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue = Vector3.zero;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentValue != null)
                {
                    t = t.parentValue;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue)
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            bool rootKeep = root.gameObject.keepOnLoad;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            go.keepOnLoad = newParent == null && rootKeep;
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleValue = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            Lifecycle.HierarchyActivationChanged(go, wasActive);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public int GetSiblingIndex()
        {
            // A root always gives 0 here and SetSiblingIndex leaves roots alone, whereas Unity
            // orders root objects within their scene.
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null)
            {
                return;
            }
            List<Transform> list = parentValue.children;
            list.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > list.Count)
            {
                index = list.Count;
            }
            list.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string n)
        {
            string[] parts = n.Split('/');
            Transform t = this;
            foreach (string part in parts)
            {
                Transform found = null;
                foreach (Transform child in t.children)
                {
                    if (child.gameObject.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return gameObject;
            foreach (Transform child in children.ToArray())
            {
                foreach (GameObject go in child.SelfAndDescendants())
                {
                    yield return go;
                }
            }
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value.Normalized(); }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScaleValue;
                Transform t = parentValue;
                while (t != null)
                {
                    s = Vector3.Scale(s, t.localScaleValue);
                    t = t.parentValue;
                }
                return s;
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Transform t = this;
            while (t != null)
            {
                p = t.localRotationValue * Vector3.Scale(t.localScaleValue, p) + t.localPositionValue;
                t = t.parentValue;
            }
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentValue != null)
            {
                p = parentValue.InverseTransformPoint(p);
            }
            Vector3 q = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
            return new Vector3(Div(q.x, localScaleValue.x), Div(q.y, localScaleValue.y), Div(q.z, localScaleValue.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }

    public partial class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Independent of anchoredPosition and sizeDelta here; in Unity, setting offsetMin or
        /// offsetMax moves and resizes the rectangle.
        /// </summary>
        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }

        public Rect rect
        {
            // Assumes a centred pivot and anchors at one point; Unity's rect also depends on the
            // pivot, the anchors and the parent's size.
            get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
