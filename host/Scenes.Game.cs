// The host's builder for the "Game" scene, the race (see Scenes.cs).
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>"Game": built with the race issue; until then an empty scene.</summary>
        static void Game()
        {
        }
    }
}
