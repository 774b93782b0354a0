/*
 * Singleton that keeps the binary save files under Application.persistentDataPath: mainData.sav
 * for audio settings, and one file for each of three slots numbered from 1. Awake reads every slot
 * into SaveData and wipes them all if any carries another Version. Save snapshots the session into
 * a slot, rereads the slots and blocks further saves for three seconds. Load waits until
 * GameManager exists, then rebuilds the session from that slot. Every read passes through
 * SaveFileBinder, which refuses types outside its list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

public class SaveLoad : MonoBehaviour {
  public static SaveLoad Shared;
  public int SaveVersion = 1;
  public MainData MainData;
  public SaveData[] SaveData;
  public Animator SaveConfirmationWindow;

  bool gameLoaded = false;
  bool delay;

  void Awake() {
    // A second instance destroys its own object, so the first one stays in Shared.
    if(Shared != null) {
      Destroy(this.gameObject);
      return;
    }

    Shared = this;

    LoadSaveData();
  }

  void Start() {
    OnLevelLoad();
  }

 void OnLevelLoad() {
    if(SceneManager.GetActiveScene().buildIndex == 1) {
      StartCoroutine(WaitForLevel());
    }
  }

  IEnumerator WaitForLevel() {
    // After two seconds in scene 1 with nothing loaded, a new game is set up. The fade runs only
    // when there is no LoadMesseger to trigger it, audio is switched on when no main data file
    // exists, and the tutorial starts at step 0.
    yield return new WaitForSeconds(2);

    if(!gameLoaded) {
      LoadMesseger loadMesseger = FindObjectOfType<LoadMesseger>();

      if(loadMesseger == null)
        GUIManager.Shared.FadeOut();

      if(!LoadMainData() && GameManager.Shared != null) {
        GameManager.Shared.Music = true;
        GameManager.Shared.SFX = true;
      }

      if(TutorialManager.Shared != null) {
        TutorialManager.Shared.DoTutorial = true;
        TutorialManager.Shared.LoadTutorial(0);
      }
    }
  }

  public bool LoadMainData() {
    string mainDataFilePath = Application.persistentDataPath + "/mainData.sav";

    if(File.Exists(mainDataFilePath)) {
      // The binder limits what can be read from the file to the listed save types.
      BinaryFormatter binary = new BinaryFormatter { Binder = new SaveFileBinder() };
      MainData mainData;
      using(FileStream fStream = File.Open(mainDataFilePath, FileMode.Open))
        mainData = (MainData)binary.Deserialize(fStream);

      mainData.LoadMainData();

      return true;
    }

    return false;
  }

  public MainData GetMainData() {
    string mainDataFilePath = Application.persistentDataPath + "/mainData.sav";

    if(File.Exists(mainDataFilePath)) {
      BinaryFormatter binary = new BinaryFormatter { Binder = new SaveFileBinder() };
      MainData mainData;
      using(FileStream fStream = File.Open(mainDataFilePath, FileMode.Open))
        mainData = (MainData)binary.Deserialize(fStream);

      return mainData;
    }

    return null;
  }

  public void SaveMainData() {
    string mainDataFilePath = Application.persistentDataPath + "/mainData.sav";

    if(File.Exists(mainDataFilePath))
      File.Delete(mainDataFilePath);

    // The binder's BindToType is used only when reading, so writing creates the formatter without
    // it.
    BinaryFormatter binary = new BinaryFormatter();
    FileStream fStream = File.Create(mainDataFilePath);
    MainData = new MainData();
    MainData.WriteMainData();
    binary.Serialize(fStream, MainData);
    fStream.Close();
  }

  public void LoadSaveData() {
    // Index i holds slot i + 1, and a missing file leaves null.
    SaveData = new SaveData[3];
    SaveData[0] = GetSaveData(1);
    SaveData[1] = GetSaveData(2);
    SaveData[2] = GetSaveData(3);

    for(int i = 0; i < 3; i++) {
      // A single version mismatch wipes all three files, so every entry reads back null. Example:
      // with SaveVersion 2, a slot written at version 1 clears slots 1 to 3.
      if(SaveData[i] != null && SaveData[i].Version != SaveVersion) {
        DeleteData(1);
        DeleteData(2);
        DeleteData(3);

        SaveData = new SaveData[3];
        SaveData[0] = GetSaveData(1);
        SaveData[1] = GetSaveData(2);
        SaveData[2] = GetSaveData(3);
        return;
      }

    }
  }

  public bool SaveExist(int slot) {
    if(slot <= 0 || slot > 3) {
      return false;
    }
    return SaveData[slot - 1] != null;
  }

  public void Save(int slot) {
    // Saves made within three seconds of the previous one are ignored.
    if(delay) return;

    // Slot 1 is stored as saveData0.sav and slot 3 as saveData2.sav.
    string saveDataFilePath = Application.persistentDataPath + "/saveData" + (slot - 1) + ".sav";

    if(File.Exists(saveDataFilePath))
      File.Delete(saveDataFilePath);

    BinaryFormatter binary = new BinaryFormatter();
    FileStream fStream = File.Create(saveDataFilePath);

    SaveData saveData = new SaveData();
    saveData.WriteGameData(SaveVersion);

    binary.Serialize(fStream, saveData);
    fStream.Close();

    SaveConfirmationWindow.SetTrigger("Show");

    // Rereads the slots so SaveButton.Setup sees the new record.
    LoadSaveData();

    StartCoroutine(StartDelay());
  }

  IEnumerator StartDelay() {
    delay = true;
    yield return new WaitForSeconds(3f);
    delay = false;
  }

  public void DeleteData(int slot) {
    string saveDataFilePath = Application.persistentDataPath + "/saveData" + (slot - 1) + ".sav";

    if(File.Exists(saveDataFilePath))
      File.Delete(saveDataFilePath);
  }

  public void Load(int slot) {
    StartCoroutine(WaitForLevel(slot));
  }

  IEnumerator WaitForLevel(int slot) {
    while(GameManager.Shared == null) {
      yield return null;
    }

    // gameLoaded is set only after a file is read, and it makes the timed new-game setup skip if
    // that has not yet run; the fade runs either way.
    if(!gameLoaded) {
      string saveDataFilePath = Application.persistentDataPath + "/saveData" + (slot - 1) + ".sav";

      if(File.Exists(saveDataFilePath)) {
        BinaryFormatter  binary = new BinaryFormatter { Binder = new SaveFileBinder() };
        SaveData saveData;
        using(FileStream fStream = File.Open(saveDataFilePath, FileMode.Open))
          saveData = (SaveData)binary.Deserialize(fStream);

        saveData.LoadGameData();

        gameLoaded = true;
      }
    }

    GUIManager.Shared.FadeOut();
  }

  SaveData GetSaveData(int slot) {
    string saveDataFilePath = Application.persistentDataPath + "/saveData" + (slot - 1) + ".sav";

    if(File.Exists(saveDataFilePath)) {
      BinaryFormatter binary = new BinaryFormatter { Binder = new SaveFileBinder() };
      SaveData saveData;
      using(FileStream fStream = File.Open(saveDataFilePath, FileMode.Open))
        saveData = (SaveData)binary.Deserialize(fStream);

      return saveData;
    }

    return null;
  }

  class SaveFileBinder : SerializationBinder {
    static readonly HashSet<string> allowedTypes = new HashSet<string> {
      "MainData", "SaveData", "GoodsData", "StructureData", "ResidenceData", "WorkplaceData",
      "System.Int32", "System.Single", "System.Boolean", "System.String"
    };

    public override Type BindToType(string assemblyName, string typeName) {
      string baseTypeName = typeName;
      // Array type names are checked by their element name, so "ResidenceData[]" is checked as
      // "ResidenceData".
      int arrayIndex = baseTypeName.IndexOf('[');

      if(arrayIndex >= 0)
        baseTypeName = baseTypeName.Substring(0, arrayIndex);

      if(!allowedTypes.Contains(baseTypeName))
        throw new SerializationException("Unexpected type in save file: " + typeName);

      // Listed names resolve in the assembly named by the stream; any other name has already
      // thrown above.
      return Type.GetType(typeName + ", " + assemblyName);
    }
  }
}
