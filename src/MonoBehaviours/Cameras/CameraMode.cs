/// <summary>
/// Six camera modes; NORMAL, with value 0, is the default for unset fields.
/// </summary>
public enum CameraMode
{
    NORMAL,
    BUMPER,
    FAR,
    HOOD,
    FRONT,
    STAY
}
