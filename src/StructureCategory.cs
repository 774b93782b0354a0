/// <summary>
/// Each build panel's value is its index in MenuPanel.StructuresPanel plus one.
/// </summary>
public enum StructureCategory
{
    Nothing = 0,
    ShowResidencesPanel = 1,
    ShowExtractorsPanel = 2,
    ShowProducersPanel = 3,
    ShowFactoriesPanel = 4
}
