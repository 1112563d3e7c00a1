/*
 * Points the room connector at a game server, passing a fixed property map, scene name and token
 * along with the address and room id. Start builds the map and the token, so the Update trigger
 * and the SetIP_Port handler both depend on Start having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetIPToGameServer : MonoBehaviour
{
    [SerializeField] UnetRoomConnector roomConnector;
    [SerializeField] InputField _IPField;
    [SerializeField] InputField _portField;
    [SerializeField] InputField _roomID;

    [SerializeField] string ip;
    [SerializeField] int port;
    [SerializeField] int roomID;
    [SerializeField] bool overwrite;

    private Dictionary<string, string> _propereties;
    private string _token;
    // Use this for initialization
    void Start()
    {
        // Both entries are passed unchanged on every SetRoomIP call.
        _propereties = new Dictionary<string, string>();

        _propereties.Add("msf.mapName", "RealScene");
        _propereties.Add(" msf.sceneName", "MenuSceneMulit");

        _token = "ROOM_TOKEN_PLACEHOLDER";
    }

    void Update()
    {
        // This is a one-shot inspector trigger, cleared right after the call.
        if (overwrite == true)
        {
            roomConnector.SetRoomIP(ip, port, roomID, _propereties, "MenuSceneMulit", _token);
            overwrite = false;
        };
    }

    public void SetIP_Port()
    {
        // Both the port text and the room id text go through Convert.ToInt32, which throws on
        // empty or non-numeric input.
        roomConnector.SetRoomIP(_IPField.text, System.Convert.ToInt32(_portField.text), System.Convert.ToInt32(_roomID.text), _propereties, "MenuSceneMulit", _token);
    }
}
