// Stand-in for Barebones.MasterServer.ConnectionToMaster (Barebones MasterServer), with this game's SetIP_Port: keeps the address; connects nowhere.
using UnityEngine;

namespace Barebones.MasterServer
{
    public class ConnectionToMaster : MonoBehaviour
    {
        public string ServerIp = "127.0.0.1";
        public int ServerPort = 5000;

        public void SetIP_Port(string ip, int port)
        {
            ServerIp = ip;
            ServerPort = port;
        }
    }
}
