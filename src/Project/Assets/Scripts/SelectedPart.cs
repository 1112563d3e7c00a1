/// <summary>
/// Enumerates a part choice: None, or Ship, Wing, Trans or Plating.
/// </summary>
public enum SelectedPart
{
    None,
    Ship,
    Wing,
    Trans,
    Plating
}
