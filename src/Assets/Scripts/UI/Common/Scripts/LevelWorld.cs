/// <summary>
/// Six level worlds, with default underlying values 0 (Urban) to 5 (Training).
/// </summary>
public enum LevelWorld
{
    Urban,
    Desert,
    Arctic,
    Space,
    Island,
    Training
}
