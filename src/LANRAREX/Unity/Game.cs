using LANRAREX.Classes;

namespace LANRAREX.Unity
{
    /// <summary>
    /// Every script reaches the one game manager here: the LANRAREX_Game that the scene holds.
    /// </summary>
    public static class Game
    {
        public static LANRAREX_Game Manager { get { return UltimateGameManager.instance; } }
    }
}
