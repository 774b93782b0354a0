/*
 * Serializable records behind the save files. MainData copies the music and sound-effect switches
 * from GameManager and back. SaveData snapshots a session: version, tutorial state, level, the
 * non-static residences, workplaces and marketplaces, goods stock, population and the time of
 * saving. LoadGameData rebuilds the structures through BuildManager and then restores goods, level
 * and tutorial. StructureData keeps a position, and ResidenceData and WorkplaceData add each
 * building's progress to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class MainData {
  /// <summary>
  /// BinaryFormatter stores private fields of [Serializable] classes too, so these need no public
  /// access.
  /// </summary>
  bool playAudio;
  bool playMusic;
  bool showTutorial;

  public bool GetSFX() {
    return playAudio;
  }

  public bool GetMusic() {
    return playMusic;
  }

  public void WriteMainData() {
    playAudio = GameManager.Shared.SFX;
    playMusic = GameManager.Shared.Music;
  }

  public void LoadMainData() {
    GameManager.Shared.Music = GetMusic();
    GameManager.Shared.SFX = GetSFX();
  }
}

[Serializable]
public class SaveData {
  /// <summary>
  /// The defaults mark an unwritten record. WriteGameData sets the version and clears IsNull, and
  /// SaveLoad drops every slot whose Version differs from its SaveVersion.
  /// </summary>
  public int Version = -1;
  public bool IsNull = true;

  ResidenceData[] residenceData;
  WorkplaceData[] workplaceData;
  StructureData[] marketplaceData;
  GoodsData goodsData;
  int level;
  int sublevel;
  int population;
  int hour;
  int min;
  int tutorialIndex;
  bool doTutorial;

  public void WriteGameData(int version) {
    Version = version;
    doTutorial = TutorialManager.Shared.DoTutorial;
    tutorialIndex = TutorialManager.Shared.CurrentTutorialIndex;
    IsNull = false;

    level = LevelingSystem.Shared.CurrentLevel;
    sublevel = LevelingSystem.Shared.CurrentSubLevel;

    WriteResidencesData();
    WriteWorkplacesData();
    WriteMarketplaceData();
    WriteGoodsData();

    // Stores the UTC wall-clock time of the save, read once.
    DateTime now = DateTime.UtcNow;
    hour = now.Hour;
    min = now.Minute;
  }

  void WriteResidencesData() {
    Residence[] residences = StructuresManager.Shared.GetResidences();

    if(residences != null && residences.Length > 0) {
      // The array matches all residences, but entries for static ones stay null and
      // ReadResidencesData skips them. Example: residences A, static B and C give [A, null, C].
      residenceData = new ResidenceData[residences.Length];

      for(int i = 0; i < residenceData.Length; i++) {
        if(!residences[i].Structure.IsStaticStructure)
          residenceData[i] = new ResidenceData(residences[i]);
      }
    }
  }

  void WriteWorkplacesData() {
    Workplace[] workplaces = StructuresManager.Shared.GetWorkplaces();

    if(workplaces != null && workplaces.Length > 0) {
      // A lone static workplace leaves workplaceData null. With more workplaces, static entries
      // stay null and are skipped on load.
      if(workplaces.Length == 1) {
        if(workplaces[0].Structure.IsStaticStructure)
          return;
      }
      workplaceData = new WorkplaceData[workplaces.Length];

      for(int i = 0; i < workplaceData.Length; i++) {
        if(!workplaces[i].Structure.IsStaticStructure) {
          workplaceData[i] = new WorkplaceData(workplaces[i]);
        }        
      }
    }
  }

  void WriteMarketplaceData() {
    Marketplace[] marketplaces = StructuresManager.Shared.GetMarketplaces();

    if(marketplaces != null && marketplaces.Length > 0) {
      // Marketplaces are gathered in a list so only non-static ones are stored, and
      // marketplaceData stays null when there are none.
      List<StructureData> structureData = new List<StructureData>();

      for(int i = 0; i < marketplaces.Length; i++) {
        if(!marketplaces[i].Structure.IsStaticStructure)
          structureData.Add(new StructureData(marketplaces[i].transform.position));
      }

      if(structureData.Count > 0) {
        marketplaceData = new StructureData[structureData.Count];
        Array.Copy(structureData.ToArray(), marketplaceData, structureData.Count);
      }
    }
  }

  void WriteGoodsData() {
    // GoodsData copies the stock array, so later stock changes leave the save unchanged.
    goodsData = new GoodsData(GoodsManager.Shared.GoodsAmountInStock());
    // Population is read from UnitsManager alongside the goods.
    population = UnitsManager.Shared.InGameUnit;
  }

  public int[] GetGoodsAmount() {
    return goodsData.GoodsAmount;
  }

  public int GetPopulationAmount() {
    return population;
  }

  public int[] GetTime() {
    // Element 0 is the hour and element 1 is the minute.
    return new int[2] { hour, min };
  }

  /// <summary>
  /// Structures are rebuilt first, then the goods stock, then the level; tutorial state is set only
  /// when a TutorialManager exists.
  /// </summary>
  public void LoadGameData() {
    ReadResidencesData();
    ReadWorkplacesData();
    ReadMarketplacesData();
    ReadGoodsData();

    LevelingSystem.Shared.ForceLevelUp(level, sublevel);

    if(TutorialManager.Shared != null) {
      TutorialManager.Shared.DoTutorial = doTutorial;
      TutorialManager.Shared.LoadTutorial(tutorialIndex);
    }
  }

  void ReadResidencesData() {
    if(residenceData == null || residenceData.Length <= 0)
      return;

    // Every residence uses the same prefab, and each is force-built at its stored position before
    // its saved state is applied.
    GameObject prefab = BuildManager.GetPrefab("Residence");

    for(int i = 0; i < residenceData.Length; i++) {
      if(residenceData[i] == null)
        continue;

      Residence residence = BuildManager.Shared.ForceBuild(prefab, residenceData[i].Position).GetComponent<Residence>();

      residenceData[i].SetupResidence(residence);
    }
  }

  void ReadWorkplacesData() {
    if(workplaceData == null || workplaceData.Length <= 0)
      return;

    for(int i = 0; i < workplaceData.Length; i++) {
      if(workplaceData[i] == null)
        continue;

      // Workplaces find their prefab by the structure name stored when saving.
      GameObject prefab = BuildManager.GetPrefab(workplaceData[i].WorkplaceName);
      Workplace workplace = BuildManager.Shared.ForceBuild(prefab, workplaceData[i].Position).GetComponent<Workplace>();

      workplaceData[i].SetupWorkplace(workplace);
    }
  }

  void ReadMarketplacesData() {
    if(marketplaceData == null || marketplaceData.Length <= 0)
      return;

    GameObject prefab = BuildManager.GetPrefab("Marketplace");

    for(int i = 0; i < marketplaceData.Length; i++) {
      // Marketplaces store only a position, so nothing is applied after building.
      BuildManager.Shared.ForceBuild(prefab, marketplaceData[i].Position);
    }
  }

  void ReadGoodsData() {
    if(goodsData == null)
      return;

    goodsData.SetupGoods();
  }
}

[Serializable]
public class GoodsData {
  public int[] GoodsAmount;

  public GoodsData(int[] amount) {
     GoodsAmount = new int[amount.Length];
     Array.Copy(amount, GoodsAmount, amount.Length);
  }

  public void SetupGoods() {
    GoodsManager.Shared.SetGoods(GoodsAmount);
  }
}

[Serializable]
public class StructureData {
  /// <summary>
  /// The position is kept as three floats, a type the SaveFileBinder accepts, and is rebuilt as a
  /// Vector3 on read.
  /// </summary>
  float x;
  float y;
  float z;

  public Vector3 Position {get {return new Vector3(x, y, z);} }

  public StructureData(Vector3 position) {
    x = position.x;
    y = position.y;
    z = position.z;
  }
}

[Serializable]
public class ResidenceData : StructureData {
  int level;
  int subLevel;
  float elapsedConsumptionTime;
  float elapsedTimeToLevelUp;
  int[] internalGoodsStock;

  public ResidenceData(Residence residence) : base(residence.transform.position) {
    level = residence.Level;
    subLevel = residence.SubLevel;
    elapsedConsumptionTime = residence.ElapsedConsumptionTime;
    elapsedTimeToLevelUp = residence.ElapsedTimeToLevelUp;
    // The stock's Values are copied in their enumeration order, and AddInternalGoods receives them
    // in that order.
    internalGoodsStock = new int[residence.InternalGoodsStock.Values.Count];
    residence.InternalGoodsStock.Values.CopyTo(internalGoodsStock, 0);

  }

  public void SetupResidence(Residence residence) {
    residence.ElapsedTimeToLevelUp = elapsedTimeToLevelUp;
    residence.ElapsedConsumptionTime = elapsedConsumptionTime;
    residence.ForceLevelUp(level, subLevel);
    residence.AddInternalGoods(internalGoodsStock);
  }
}

[Serializable]
public class WorkplaceData : StructureData {
  public string WorkplaceName;
  float elapsedProductionTime;
  bool isProducing;

  public WorkplaceData(Workplace workplace) : base(workplace.transform.position) {
    WorkplaceName = workplace.Structure.Name;
    elapsedProductionTime = workplace.ElapsedProductionTime;
    isProducing = workplace.IsProducing;
  }

  public void SetupWorkplace(Workplace workplace) {
    workplace.ElapsedProductionTime = elapsedProductionTime;
    // A cycle that was running when saved comes back as ForceProduce.
    workplace.ForceProduce = isProducing;
  }
}
