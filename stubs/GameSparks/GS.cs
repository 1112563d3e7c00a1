// Stand-in for GameSparks.Core.GS (GameSparks SDK): the service's state flags, which the host sets through GSHost.
namespace GameSparks.Core
{
    public static class GS
    {
        /// <summary>
        /// Starts true in this stub; the GameSparks SDK reports false until it has connected.
        /// </summary>
        public static bool Available { get; internal set; } = true;

        public static bool Authenticated { get; internal set; }
    }
}
