/// <summary>
/// Values run from 0 without gaps, as the stock arrays are indexed by them; wood, stone and gold
/// come first, in the order of the main labels and of every structure's cost.
/// </summary>
public enum GoodsType
{
    Wood,
    Stone,
    Gold,
    Grain,
    Bread
}
