// Stand-in for UnityEngine (Unity engine): Physics.Raycast (hits nothing), Ray, RaycastHit, LayerMask, SystemInfo, AndroidJava* (throw, as in the editor).
using System;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 originValue;
        private Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            originValue = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin
        {
            get { return originValue; }
            set { originValue = value; }
        }

        public Vector3 direction
        {
            get { return directionValue; }
            set { directionValue = value.normalized; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }

        public Collider collider
        {
            // Always null in this stub, whereas in Unity it is the collider the ray struck.
            get { return null; }
        }
    }

    [Serializable]
    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask m)
        {
            return m.mask;
        }
    }

    public static class Physics
    {
        // Stand-in: there is no physics world, so every ray misses.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// deviceModel, deviceName and deviceUniqueIdentifier give fixed strings here, whereas
        /// Unity reports the values of the actual device.
        /// </summary>
        public static string deviceModel
        {
            get { return "Editor"; }
        }

        public static string deviceName
        {
            get { return "melrevex-host"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "00000000000000000000000000000001"; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("JNI: Unable to find Java class " + className + " (no Android player).");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
