// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredFloat, a plain float wrapper (no encryption).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        /// <summary>
        /// Nothing here reports tampering, as the toolkit's cheating detector would for its type.
        /// </summary>
        private float value;

        private ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat obscured)
        {
            return obscured.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
