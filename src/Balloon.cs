using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled icon over a unit for the goods it carries home or goes to fetch.
/// </summary>
public class Balloon : MonoBehaviour
{
    public Image Icon;
    public GameObject CarriedArrow;
    public GameObject RequestedArrow;
    public WorldPositioner Positioner;
    public Vector3 Offset = new Vector3(0, 2, 0);

    /// <summary>
    /// dir 1 marks goods carried home, -1 goods requested.
    /// </summary>
    public void Show(Unit unit, Sprite icon, int dir)
    {
        Icon.sprite = icon;
        CarriedArrow.SetActive(dir > 0);
        RequestedArrow.SetActive(dir < 0);

        Positioner.Setup(unit.transform, Offset);
    }

    public void Hide()
    {
        Positioner.Setup(null, Offset);
        transform.GetComponent<PoolItem>().Despawn();
    }
}
