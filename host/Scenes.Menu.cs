// The host's builder for the "Menu" scene (see Scenes.cs).
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>"Menu": built with the Menu issue; until then an empty scene.</summary>
        static void Menu()
        {
        }
    }
}
