/// <summary>
/// Four structure kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum StructureType
{
    Residence,
    LumberMill,
    Farm,
    Bakery
}
