/// <summary>
/// Value type holding one ship's chosen item numbers and five stat values; as a struct, it is
/// copied whenever it is assigned or passed.
/// </summary>
public struct ShipConfig
{
    public int ShipNr;
    public int WingNr;
    public int TransNr;
    public int PlatingNr;
    public int SkinNr;
    public int PrimColorNr;
    public int SecColorNr;
    public int DecalNr;
    public int DisolveNr;
    public int GlowEdgeNr;
    public float TurningSpeed { get; set; }
    public float Acceleration { get; set; }
    public float HullStrength { get; set; }
    public int PickupStorage { get; set; }
    public float ShieldTime { get; set; }
}
