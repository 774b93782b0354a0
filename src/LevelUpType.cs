/// <summary>
/// Three values, Nothing, Sublevel and Level, numbered 0 to 2.
/// </summary>
public enum LevelUpType
{
    Nothing,
    Sublevel,
    Level
}
