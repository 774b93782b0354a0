/// <summary>
/// Ids passed to MenuPanel.OnInteraction.
/// </summary>
public static class Interaction
{
    /// <summary>
    /// A build icon was dragged onto the map: the build panel goes to positioning.
    /// </summary>
    public const int Build = 1;
}
