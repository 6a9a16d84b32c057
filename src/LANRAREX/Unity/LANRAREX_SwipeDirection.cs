/*
 * Swipe directions; NONE is zero, so it is the default value.
 */
using UnityEngine;

namespace LANRAREX.Unity
{
    [System.Serializable]
    public enum LANRAREX_SwipeDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }
}
