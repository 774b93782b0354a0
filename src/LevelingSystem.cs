using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the town level, 1 to 3, and its sublevel; each level has its own sublevel array whose
/// entries unlock content.
/// </summary>
public class LevelingSystem : MonoBehaviour
{
    public static LevelingSystem Shared; 

    public int CurrentLevel = 1;
    public int CurrentSubLevel;

    public SubLevelProperties[] Level1Properties;
    public SubLevelProperties[] Level2Properties;
    public SubLevelProperties[] Level3Properties;

    private List<SubLevelProperties[]> levelsProperties;

    /// <summary>
    /// Civilians needed for the next step: the next sublevel's minimum, or the next level's first
    /// sublevel at the last sublevel; at the very last sublevel, its own minimum.
    /// </summary>
    public int UnitsToLevelUp
    {
        get
        {
            if (CurrentSubLevel < levelsProperties[CurrentLevel - 1].Length - 1)
                return levelsProperties[CurrentLevel - 1][CurrentSubLevel+1].MinCivilians;
            else if (CurrentLevel < levelsProperties.Count)
                return levelsProperties[CurrentLevel][0].MinCivilians;
            else
                return CiviliansCap;
        }
    }

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Shared = this;
        // Index is level minus one; the list holds the same array references as the inspector
        // fields.
        levelsProperties = new List<SubLevelProperties[]>(3)
        {
            Level1Properties,
            Level2Properties,
            Level3Properties
        };
    }

    /// <summary>
    /// Level 3 always refuses. A residence behind the town's level or sublevel may catch up;
    /// otherwise the civilian count decides.
    /// </summary>
    public bool AllowLevelUp(Residence residence)
    {
        if (CurrentLevel >= 3)
        {
            return false;
        }

        if (residence.Level < CurrentLevel)
        {
            return true;
        }

        if (residence.Level == CurrentLevel && residence.SubLevel < CurrentSubLevel)
        {
            return true;
        }

        return CheckGameUnitsNumber();
    }

    /// <summary>
    /// Same threshold as UnitsToLevelUp, compared against units in game; false at the very last
    /// sublevel.
    /// </summary>
    public bool CheckGameUnitsNumber()
    {
        if (CurrentSubLevel < levelsProperties[CurrentLevel - 1].Length - 1)
            return UnitsManager.Shared.InGameUnit >= levelsProperties[CurrentLevel - 1][CurrentSubLevel + 1].MinCivilians;
        else if (CurrentLevel < levelsProperties.Count)
            return UnitsManager.Shared.InGameUnit >= levelsProperties[CurrentLevel][0].MinCivilians;
        else
            return false;
    }

    /// <summary>
    /// Calls LevelUp without windows until the exact pair is reached. The pair must exist and lie
    /// ahead of the current one, or the loop does not end.
    /// </summary>
    public void ForceLevelUp(int desiredLevel, int desiredSubLevel)
    {
        while (CurrentLevel != desiredLevel || CurrentSubLevel != desiredSubLevel)
        {
            LevelUp(false);
        }
    }

    /// <summary>
    /// Run the level up function
    /// </summary>
    /// <returns>Whether a sublevel or a level was gained, or nothing at the last level</returns>
    public LevelUpType LevelUp(bool showWindow = true)
    {
        // Sublevels rise first. Only past the last sublevel does the level rise, with the sublevel
        // reset to 0.
        if (CurrentSubLevel < levelsProperties[CurrentLevel - 1].Length - 1)
        {
            CurrentSubLevel++;

            Unlock();

            if (showWindow)
                LevelUpWindow.Shared.Show(SubLevelProperties);

            return LevelUpType.Sublevel;
        }

        // At level 3 the sublevel stays as it is and Nothing is returned.
        if (CurrentLevel >= 3)
            return LevelUpType.Nothing;

        CurrentSubLevel = 0;

        CurrentLevel++;

        Unlock();

        if (showWindow)
            LevelUpWindow.Shared.Show(SubLevelProperties);

        return LevelUpType.Level;
    }

    void Unlock()
    {
        // Activates the objects listed for the sublevel just reached, skipping null entries.
        var properties = SubLevelProperties;

        for (int i = 0; i < properties.StructuresToUnlock.Length; i++)
        {
            if (properties.StructuresToUnlock[i] != null)
                properties.StructuresToUnlock[i].SetActive(true);
        }

        for (int i = 0; i < properties.GoodsToUnlock.Length; i++)
        {
            if (properties.GoodsToUnlock[i] != null)
                properties.GoodsToUnlock[i].SetActive(true);
        }

        UnitsManager.Shared.UpdateUnitsLabel();
    }

    /// <summary>
    /// Return the goods consumed by residences at the given level and sublevel
    /// </summary>
    public GoodsForConsumption GoodsForResidenceConsumption(int level, int sublevel)
    {
        return levelsProperties[level-1][sublevel].GoodsToResidencesConsume;
    }

    /// <summary>
    /// Returns the highest sublevel index, not the count: 4 entries give 3.
    /// </summary>
    public int GetSpecificSubLevelAmount(int level)
    {
        return levelsProperties[level-1].Length-1;
    }

    public SubLevelProperties SubLevelProperties
    {
        get { return levelsProperties[CurrentLevel - 1][CurrentSubLevel]; }
    }

    public int CiviliansCap
    {
        get { return levelsProperties[CurrentLevel-1][CurrentSubLevel].MinCivilians; }
    }
}
