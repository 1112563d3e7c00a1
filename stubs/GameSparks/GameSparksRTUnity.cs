// Stand-in for GameSparksRTUnity (GameSparks real-time SDK for Unity): a session that keeps its configuration and handlers,
// records the packets sent (GSHost.SentPackets) and connects nowhere; the host calls the handlers through GSHost.
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;

public class GameSparksRTUnity : MonoBehaviour
{
    private static GameSparksRTUnity instance;

    private Action<int> onPlayerConnect;
    private Action<int> onPlayerDisconnect;
    private Action<bool> onReady;
    private Action<RTPacket> onPacket;

    public static GameSparksRTUnity Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GameSparksRTUnity");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GameSparksRTUnity>();
            }
            return instance;
        }
    }

    public int? PeerId { get; internal set; }

    public void Configure(FindMatchResponse response, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<RTPacket> onPacket)
    {
        GSHost.RTConfiguration = response;
        this.onPlayerConnect = onPlayerConnect;
        this.onPlayerDisconnect = onPlayerDisconnect;
        this.onReady = onReady;
        this.onPacket = onPacket;
    }

    /// <summary>
    /// Only GSHost.RTConnected changes here, and no handler runs, so onReady and onPlayerConnect
    /// fire only when the host calls Ready and PlayerConnected, while the SDK calls them itself
    /// after connecting.
    /// </summary>
    public void Connect()
    {
        GSHost.RTConnected = true;
    }

    public void Disconnect()
    {
        GSHost.RTConnected = false;
    }

    public int SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, params int[] targetPlayers)
    {
        GSHost.SentPackets.Add((opCode, intent, data, targetPlayers));
        return 1;
    }

    internal void Receive(RTPacket packet)
    {
        if (onPacket != null)
        {
            onPacket(packet);
        }
    }

    internal void Ready(bool ready)
    {
        if (onReady != null)
        {
            onReady(ready);
        }
    }

    internal void PlayerConnected(int peerId)
    {
        if (onPlayerConnect != null)
        {
            onPlayerConnect(peerId);
        }
    }

    internal void PlayerDisconnected(int peerId)
    {
        if (onPlayerDisconnect != null)
        {
            onPlayerDisconnect(peerId);
        }
    }
}
