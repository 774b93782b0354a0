/*
 * Placement preview for an extractor. It highlights the trees or rocks within the extractor's
 * Range and shows their count as a percentage of BestEnviromentsAmount. Placement is allowed only
 * when at least one is found. Highlights go back to white before each new search and when the
 * preview is built or cancelled.
 */
using TMPro;
using UnityEngine;

public class PreviewExtractor : PreviewStructure
{
    public TextMeshPro PercentageLabel;
    private Extractor extractorToBuild;
    private Enviroment[] enviroments;

    protected override bool CheckConditions()
    {
        // Must run before enviroments is replaced; otherwise the previous highlights stay cyan.
        ChangeEnviromentsColor(Color.white);

        if (extractorToBuild == null)
            extractorToBuild = structureToBuild.GetComponent<Extractor>();

        // Wood producers look for trees; any other output looks for rocks.
        enviroments = Extractor.GetEnviromentsInRange(transform.position, extractorToBuild.Range, extractorToBuild.Production.Type == GoodsType.Wood ? EnviromentType.Tree : EnviromentType.Rock);

        ChangeEnviromentsColor(Color.cyan);
        UpdateLabel();

        return enviroments!=null && enviroments.Length>0;
    }

    private void UpdateLabel()
    {
        if(enviroments == null || enviroments.Length <= 0)
        {
            PercentageLabel.text = "0%";
            return;
        }

        // Example: 3 found with BestEnviromentsAmount 4 gives 75%; 6 found gives 150, which is
        // capped to 100%.
        int perc = (int)((float)enviroments.Length / extractorToBuild.BestEnviromentsAmount * 100);
        perc = perc >= 100 ? 100 : perc;

        PercentageLabel.text = perc.ToString()+"%";
    }

    private void ChangeEnviromentsColor(Color color)
    {
        if (enviroments != null && enviroments.Length > 0)
        {
            for (int i = 0, len = enviroments.Length; i < len; i++)
            {
                enviroments[i].GetComponent<MeshRenderer>().material.color = color;
            }
        }
    }

    public override void OnBuild(Structure structure)
    {
        ChangeEnviromentsColor(Color.white);
    }

    public override void OnCancel()
    {
        ChangeEnviromentsColor(Color.white);
    }
}
