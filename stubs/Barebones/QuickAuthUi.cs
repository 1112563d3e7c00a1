// Stand-in for Barebones.MasterServer.QuickAuthUi (Barebones MasterServer): a guest-access click is counted; nothing logs in.
using UnityEngine;

namespace Barebones.MasterServer
{
    public class QuickAuthUi : MonoBehaviour
    {
        public int GuestAccessClicks;

        public void OnGuestAccessClick()
        {
            GuestAccessClicks++;
        }
    }
}
