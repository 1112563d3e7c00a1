//Xbox streaming install: on a Windows build every scene is installed
public static class XBOXManager
{
    /// <summary>
    /// Returns true for any build index, valid or not, so callers never wait on an install.
    /// </summary>
    public static bool IsSceneInstalled(int buildIndex)
    {
        return true;
    }
}
