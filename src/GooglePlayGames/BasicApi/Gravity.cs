namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Gravity values to specify position on the screen.  If setting
    /// a popup gravity, it is highly recommended to use BOTTOM.
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// Vertical values use higher bits than horizontal ones, so one of each can be combined:
        /// BOTTOM | CENTER_HORIZONTAL = 81.
        /// </summary>
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
