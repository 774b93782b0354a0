/*
 * Persists across scenes to carry a chosen save slot from the title scene into the game scene.
 * Title buttons set SlotToLoad, start the title fade and load scene 1 once it completes. On
 * arrival the slot, if any, is handed to SaveLoad and GUIManager's fade is triggered.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadMesseger : MonoBehaviour {
  public SaveButton[] SaveButtons;

  private bool loadStarted = false;

  /// <summary>
  /// -1 means no slot chosen: only a slot from 1 up is loaded when scene 1 opens.
  /// </summary>
  public int SlotToLoad = -1;

  void Awake() {
    DontDestroyOnLoad(gameObject);
  }

  void Start() {
    for(int i = 0; i < SaveButtons.Length; i++) {
    	 SaveButtons[i].Setup();
    }
  }

  void Update() {
    // X wipes every slot that has a button, rereads the files and refreshes the buttons.
    if(Input.GetKeyDown(KeyCode.X)) {
      for(int i = 0; i < SaveButtons.Length; i++) {
        SaveLoad.Shared.DeleteData(i + 1);
      }

      SaveLoad.Shared.LoadSaveData();

      for(int i = 0; i < SaveButtons.Length; i++) {
        SaveButtons[i].Setup();
      }
    }
  }

  void OnLevelWasLoaded(int level) {
    if(level == 0) {
      SlotToLoad = -1;
      Time.timeScale = 1;
    } else if(level == 1) {
      if(SlotToLoad > 0)
        SaveLoad.Shared.Load(SlotToLoad);

      GUIManager.Shared.FadeOut();
    }
  }

  public void StartNewGame() {
    TitleScreenGUI.Shared.SetAnimatorStatus(-1);
    StartCoroutine(WaitForFade());
  }

  public void LoadGame(SaveButton saveButton) {
    // Only slots showing save data load, and loadStarted blocks repeated clicks.
    if(saveButton.SaveDataPanel.activeSelf && !loadStarted) {
      loadStarted = true;
      SlotToLoad = saveButton.SaveSlot;
      TitleScreenGUI.Shared.SetAnimatorStatus(-1);
      StartCoroutine(WaitForFade());
    }
  }

  IEnumerator WaitForFade() {
     while(!TitleScreenGUI.Shared.FadeComplete) {
       yield return null;
     }

     SceneManager.LoadScene(1);
  }
}
