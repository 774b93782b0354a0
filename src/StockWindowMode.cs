/// <summary>
/// The stock window's icon arrays are indexed by these values.
/// </summary>
public enum StockWindowMode
{
    Stock = 0,
    Balance = 1
}
