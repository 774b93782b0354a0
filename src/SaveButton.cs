/*
 * Shows one save slot. Setup reads the slot's entry from SaveLoad.Shared.SaveData and shows either
 * the free panel or a summary of goods, population and save time. TrySave saves straight into an
 * empty slot but opens OverwritePanel before replacing one. ConfirmSave writes the save, refreshes
 * the display and closes that panel.
 */
using UnityEngine;
using TMPro;

public class SaveButton : MonoBehaviour {
  [Header("Save Properties")]
  public int SaveSlot;

	[Header("GUI Components")]
	public GameObject FreeSavePanel;
  public GameObject SaveDataPanel;
  public GameObject OverwritePanel;
  public TextMeshProUGUI GoldLabel;
  public TextMeshProUGUI WoodLabel;
  public TextMeshProUGUI StoneLabel;
  public TextMeshProUGUI PopulationLabel;
  public TextMeshProUGUI TimeLabel;

	private SaveData saveData;

	public void Setup() {
		// SaveSlot counts from 1, so slot 1 reads index 0.
		saveData = SaveLoad.Shared.SaveData[SaveSlot -1];

    if(saveData == null || saveData.IsNull) {
      FreeSavePanel.SetActive(true);
      SaveDataPanel.SetActive(false);
		} else {
			PopulateLabels();
      FreeSavePanel.SetActive(false);
      SaveDataPanel.SetActive(true);
		}

    if(OverwritePanel != null)
      OverwritePanel.SetActive(false);
	}

  void PopulateLabels() {
    int[] goodsAmount = saveData.GetGoodsAmount();

    if(goodsAmount != null) {
      GoldLabel.text = goodsAmount[(int)GoodsType.Gold].ToString();
      WoodLabel.text = goodsAmount[(int)GoodsType.Wood].ToString();
      StoneLabel.text = goodsAmount[(int)GoodsType.Stone].ToString();
      PopulationLabel.text = saveData.GetPopulationAmount().ToString();
    }

    int[] time = saveData.GetTime();
    // Hour 9 and minute 5 read as "9h :5m".
    TimeLabel.text = time[0] + "h :" + time[1] + "m";
  }

  public void TrySave() {
    // Clicks are ignored while the overwrite question is open.
    if(OverwritePanel.activeSelf)
      return;

    if(saveData == null || saveData.IsNull)
      ConfirmSave();
    else
      OverwritePanel.SetActive(true);
  }

  void ShowOverwritePanel() {
    OverwritePanel.SetActive(true);
  }

  public void CancelSave() {
    OverwritePanel.SetActive(false);
  }

  public void ConfirmSave() {
    SaveLoad.Shared.Save(SaveSlot);
    Setup();
    CancelSave();
  }
}
