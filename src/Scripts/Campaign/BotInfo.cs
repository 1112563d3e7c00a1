/*
 * Holds one bot's position, score, name and vehicle configuration string.
 */
using System;

[Serializable]
public struct BotInfo
{
    public int Position;
    public int Score;
    public string Name;
    public string VehicleConfig;
}
