// Stand-in for the UNET namespaces the game imports but does not call (UnityEngine.Networking.Match, .NetworkSystem).
namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    public class EmptyMessage
    {
    }
}
