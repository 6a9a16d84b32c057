// Stand-in for UnityEngine (Unity engine): Bounds and RectOffset (plain value holders).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }
    }

    [Serializable]
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public int top { get; set; }

        public int bottom { get; set; }
    }
}
