/// <summary>
/// Lists six camera states: menu rotation, three zoom-ins, two zoom-outs.
/// </summary>
public enum camState
{
    MenuRotating,
    ZoomInPlatingPositioning,
    ZoomInTransPosistioning,
    ZoomInWingPositioning,
    ZoomOutCustomizationPositioning,
    ZoomOutOnlinePositioning
}
