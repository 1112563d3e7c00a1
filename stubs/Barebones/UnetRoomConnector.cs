// Stand-in for UnetRoomConnector (Barebones MasterServer UNET example), with this game's SetRoomIP: keeps what it is given; connects nowhere.
using System.Collections.Generic;
using UnityEngine;

public class UnetRoomConnector : MonoBehaviour
{
    public string RoomIp;
    public int RoomPort;
    public int RoomId;
    public Dictionary<string, string> RoomProperties;
    public string RoomScene;
    public string RoomToken;

    public void SetRoomIP(string ip, int port, int roomId, Dictionary<string, string> properties, string scene, string token)
    {
        RoomIp = ip;
        RoomPort = port;
        RoomId = roomId;
        RoomProperties = properties;
        RoomScene = scene;
        RoomToken = token;
    }
}
