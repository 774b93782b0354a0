/// <summary>
/// Index into MultiLanguage.Text.
/// </summary>
public enum Language
{
    English = 0,
    Portuguese = 1
}
