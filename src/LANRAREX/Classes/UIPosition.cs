/*
 * Declares five placements for UI: the four screen edges plus the centre.
 */
using UnityEngine;

namespace LANRAREX.Classes
{
    public enum UIPosition
    {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
        CENTER
    }

}
