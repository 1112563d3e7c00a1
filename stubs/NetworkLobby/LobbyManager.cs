// Stand-in for Prototype.NetworkLobby.LobbyManager (Unity "Network Lobby" asset), as LobbyMainMenu uses it: shows one panel at
// a time, keeps the back callback and the status text; starting host/client/server is UNET's NetworkManager stand-in.
using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyManager : NetworkManager
    {
        public delegate void BackButtonDelegate();

        public BackButtonDelegate backDelegate;
        public RectTransform mainMenuPanel;
        public bool isConnecting;
        public string statusInfo;
        public string hostInfo;

        protected RectTransform currentPanel;

        public void ChangeTo(RectTransform newPanel)
        {
            if (currentPanel != null)
            {
                currentPanel.gameObject.SetActive(false);
            }
            if (newPanel != null)
            {
                newPanel.gameObject.SetActive(true);
            }
            currentPanel = newPanel;
        }

        public void DisplayIsConnecting()
        {
            isConnecting = true;
        }

        public void SetServerInfo(string status, string host)
        {
            statusInfo = status;
            hostInfo = host;
        }

        public void SimpleBackClbk()
        {
            ChangeTo(mainMenuPanel);
        }

        public void StopClientClbk()
        {
            isConnecting = false;
            ChangeTo(mainMenuPanel);
        }

        public void StopServerClbk()
        {
            ChangeTo(mainMenuPanel);
        }
    }
}
