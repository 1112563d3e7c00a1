//what OnShipUI keeps of an incoming danger: the distance band in which its indicator shows, and how long it is shown
public struct IncomingDangerInfo
{
    /// <summary>
    /// Distances are in world units from the ship; Timer counts down in seconds.
    /// </summary>
    public float MaxDistance;
    public float MinDistance;
    public float Timer;
}
