/// <summary>
/// Five compile-time string constants, achievement_1 to achievement_5; const values are copied into
/// callers when they compile.
/// </summary>
public static class GPGSIds
{
    public const string achievement_5 = "ACHIEVEMENT_5_ID";
    public const string achievement_1 = "ACHIEVEMENT_1_ID";
    public const string achievement_2 = "ACHIEVEMENT_2_ID";
    public const string achievement_3 = "ACHIEVEMENT_3_ID";
    public const string achievement_4 = "ACHIEVEMENT_4_ID";
}
