// Stand-in for UNET's NetworkBehaviour and attributes (UnityEngine.Networking, deprecated): nothing connects; an object
// is a local player only if the host sets its m_IsLocalPlayer field.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        private bool m_IsLocalPlayer;

        public bool isLocalPlayer
        {
            get { return m_IsLocalPlayer; }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

    public class NetworkWriter
    {
    }

    public class NetworkReader
    {
    }

    public class NetworkConnection
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientCallbackAttribute : Attribute
    {
    }
}
