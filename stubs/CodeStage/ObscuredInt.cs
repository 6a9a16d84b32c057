// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredInt, a plain int wrapper (no encryption).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public static ObscuredInt operator ++(ObscuredInt obscured)
        {
            return new ObscuredInt(obscured.value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt obscured)
        {
            return new ObscuredInt(obscured.value - 1);
        }

        public override string ToString()
        {
            return value.ToString();
        }

        /// <summary>
        /// Only the plain and format-string ToString forms exist here; the toolkit's type also has
        /// overloads taking an IFormatProvider.
        /// </summary>
        public string ToString(string format)
        {
            return value.ToString(format);
        }
    }
}
