/// <summary>
/// Scenery kinds, Tree and Rock, held in Enviroment's Type field.
/// </summary>
public enum EnviromentType
{
    Tree,
    Rock
}
