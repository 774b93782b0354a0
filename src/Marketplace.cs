using UnityEngine;

/// <summary>
/// Residências precisam do Marketplace para buscarem as mercadorias de consumo, caso não exista o Marketplace no jogo, a residência poderá entrar em desgraça.
/// </summary>
public class Marketplace : MonoBehaviour
{
    private Structure structure;

    public Structure Structure
    {
        get
        {
            return structure;
        }
    }

    private void Awake()
    {
        structure = transform.GetComponent<Structure>();
        structure.OnInteractionDelegate += OnInteraction;
    }

    public void OnInteraction()
    {
        GoodsStockWindow.Show(this);
    }
}
