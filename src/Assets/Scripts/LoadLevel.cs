using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;





/// <summary>
/// Load level. attached as a component to the Lobby Manager gameObject
/// </summary>
public class LoadLevel : MonoBehaviour
{
    /// <summary>
    /// Empty constructor; the class declares no fields or behaviour of its own.
    /// </summary>
    public LoadLevel()
    {
    }
}
