namespace LANRAREX.Classes
{
    /// <summary>
    /// BASE marks a module not yet given its kind; the others are the manager's nine modules.
    /// </summary>
    public enum MODULE_TYPE
    {
        BASE,
        Analytics,
        API,
        Audio,
        Cryptography,
        Data,
        Profile,
        Store,
        UI,
        Utility
    }

    public enum OS_TYPE
    {
        ANDROID,
        IOS,
        EDITOR,
        PC
    }

    /// <summary>
    /// FREE is no contest carrier. The names are matched, lower-cased, inside the carrier name
    /// and shown to the player as the carrier's name.
    /// </summary>
    public enum TELCO_TYPE
    {
        FREE,
        Celcom,
        XL,
        Dialog
    }
}
