/// <summary>
/// Four platforms; NONE is value 0 and the default for unset fields.
/// </summary>
public enum AchievementPlatform
{
    NONE,
    STEAM,
    XBOX,
    PS
}
