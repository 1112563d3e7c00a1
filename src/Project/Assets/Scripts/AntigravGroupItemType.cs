/// <summary>
/// Two item groups, Configuration as 0 and Appearence as 1.
/// </summary>
public enum AntigravGroupItemType
{
    Configuration,
    Appearence
}
