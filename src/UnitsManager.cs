/*
 * Scene singleton that counts the units in play and shows the count as current/needed, next to a
 * ready icon driven by LevelingSystem. The first instance claims Shared in Awake, and later ones
 * destroy their GameObject. The static AddUnit and RemoveUnit need Shared to be set.
 */
using UnityEngine;
using TMPro;

public class UnitsManager : MonoBehaviour
{
    public static UnitsManager Shared;

    public GameObject CivilianPrefab;
    public TextMeshProUGUI UnitsLabel;
    public GameObject ReadyIcon;

    private int inGameUnits;
    public int InGameUnit { get { return inGameUnits; } }

    private void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }

        Shared = this;
    }

    private void Start()
    {
        UpdateUnitsLabel();
    }

    public static void AddUnit()
    {
        Shared.inGameUnits++;
        Shared.UpdateUnitsLabel();
    }

    public static void RemoveUnit()
    {
        Shared.inGameUnits--;
        Shared.UpdateUnitsLabel();
    }

    public void UpdateUnitsLabel()
    {
        ReadyIcon.SetActive(LevelingSystem.Shared.CheckGameUnitsNumber());
        // For example, 3 units with 10 needed to level up reads "3/10".
        UnitsLabel.text = inGameUnits + "/" + LevelingSystem.Shared.UnitsToLevelUp;
    }
}
