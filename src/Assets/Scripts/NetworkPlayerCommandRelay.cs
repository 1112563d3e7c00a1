using UnityEngine;
using UnityEngine.Networking;

//This script is not used anymore. It is part of the transition beetween old gamecomand File to new event-command-action structure. 
public class NetworkPlayerCommandRelay : NetworkBehaviour {

    public NetworkPlayerCommandRelay()
    {
    }

    private void UNetVersion()
    {
        
    }

    /// <summary>
    /// Writes nothing and returns false, so this behaviour sends no sync state.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool writtenAnything = false;

        return writtenAnything;
    }

    /// <summary>
    /// Matches OnSerialize: nothing is ever written, so nothing is read.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
