/*
 * Four setting kinds, numbered implicitly from SFX at zero to VFX.
 */
using UnityEngine;

namespace LANRAREX.Unity
{
    public enum SettingsType
    {
        SFX, BGM, VIBRATION, VFX
    }
}
