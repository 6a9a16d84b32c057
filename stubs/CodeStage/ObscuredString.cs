// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredString, a plain string wrapper (no encryption).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Two instances compared with == are compared by reference here; the toolkit compares their
    /// text.
    /// </summary>
    [Serializable]
    public sealed class ObscuredString
    {
        private string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value is null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString obscured)
        {
            return obscured is null ? null : obscured.value;
        }
    }
}
