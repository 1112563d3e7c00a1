// Stand-in for UNET's NetworkManager and NetworkClient (UnityEngine.Networking, deprecated): addresses kept; starting a
// client or host marks NetworkClient.active (cleared on StandIn.Host.WorldReset); nothing connects.
using StandIn;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static bool s_IsActive;

        static NetworkClient()
        {
            Host.WorldReset += () => s_IsActive = false;
        }

        public static bool active
        {
            get { return s_IsActive; }
        }

        internal static void SetActive(bool state)
        {
            s_IsActive = state;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;

        public NetworkClient StartClient()
        {
            NetworkClient.SetActive(true);
            return new NetworkClient();
        }

        public virtual NetworkClient StartHost()
        {
            StartServer();
            return StartClient();
        }

        public bool StartServer()
        {
            // Opens nothing and always reports success, unlike UNET, whose StartServer listens on
            // networkPort and returns false if that fails.
            return true;
        }

        public void StartMatchMaker()
        {
        }
    }
}
