namespace Melrevex
{
    /// <summary>
    /// Declaration order matches the vehicle panel indices that ReviveManager casts to it.
    /// </summary>
    public enum VehicleType
    {
        FERRARI,
        MCLAREN,
        LAMBORGHINI,
        DODGE,
        LAMBORGHINIGT,
        MCLARENGT,
        KOENIGSEGGCCGT
    }

    public enum VehicleColor
    {
        CHOICE_ONE,
        CHOICE_TWO,
        CHOICE_THREE,
        CHOICE_FOUR
    }

    public enum MenuState
    {
        SPLASH,
        GARAGE,
        SHOP,
        SETTINGS,
        RANKING,
        HELP,
        LINK
    }

    /// <summary>
    /// The kinds of AI driver a level lists; AIManager keys its AI players by them.
    /// </summary>
    public enum Personality
    {
        CAUTIOUS,
        STEADY,
        AGGRESSIVE
    }

    /// <summary>
    /// A waypoint's turn; AI cars boost at CENTER waypoints.
    /// </summary>
    public enum Direction
    {
        LEFT,
        CENTER,
        RIGHT
    }
}
