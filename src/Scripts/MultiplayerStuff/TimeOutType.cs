/// <summary>
/// Five values, numbered zero to four, MatchFinding to Finishing.
/// </summary>
public enum TimeOutType
{
    MatchFinding,
    LevelLoading,
    GettingLevelInfo,
    LevelStarting,
    Finishing
}
