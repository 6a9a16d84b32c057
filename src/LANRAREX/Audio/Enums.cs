/*
 * Two enums: eight sound effects, and the background music for the menu and the game.
 */
namespace LANRAREX.Audio
{
    public enum SFX
    {
        SELECT,
        ACCEPT,
        COUNTDOWN,
        COUNTDOWNEND,
        HEALTHCOLLECT,
        NITROCOLLECT,
        VEHICLESTATS,
        VEHICLESWIPE
    }

    public enum BGM
    {
        MENU,
        GAME
    }
}
