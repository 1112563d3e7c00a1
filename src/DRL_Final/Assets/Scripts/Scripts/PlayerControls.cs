/// <summary>
/// Two control schemes; VehicleControl.InputMode starts as ANTIGRAV_RACER_CONTROL.
/// </summary>
public enum PlayerControls
{
    ANTIGRAV_RACER_CONTROL,
    MOTORCYLE_CONTROL
}
