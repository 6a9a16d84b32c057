// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredVector3, a plain Vector3 wrapper (no encryption).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector3
    {
        private Vector3 value;

        private ObscuredVector3(Vector3 value)
        {
            this.value = value;
        }

        /// <summary>
        /// Only z is exposed; the toolkit's type also offers x and y.
        /// </summary>
        public float z
        {
            get { return value.z; }
            set { this.value.z = value; }
        }

        public static implicit operator ObscuredVector3(Vector3 value)
        {
            return new ObscuredVector3(value);
        }

        public static implicit operator Vector3(ObscuredVector3 obscured)
        {
            return obscured.value;
        }
    }
}
