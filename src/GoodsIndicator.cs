/*
 * Displays one kind of goods in the stock window, either its stock amount or its income and
 * spending, as the window's mode selects. The label and arrow objects are switched only when the
 * mode changes, while the text values are refreshed on every call.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class GoodsIndicator : MonoBehaviour {

	public GoodsType GoodsToUpdate;
	public Image GoodsIcon;
	public GameObject Arrows;
	public TextMeshProUGUI GoodsLabel;
	public TextMeshProUGUI IncomingLabel;
	public TextMeshProUGUI OutComingLabel;

	private StockWindowMode currentMode;

	void Start ()
	{
		GoodsIcon.sprite = GoodsManager.Shared.GoodsSprite [(int)GoodsToUpdate];
		currentMode = StockWindowMode.Stock;
	}

	public void SetupGoodsIndicator (Goods goods)
	{
		GoodsIcon.sprite = GoodsManager.Shared.GoodsSprite [(int)goods.Type];
		GoodsLabel.text = goods.Amount.ToString ();
	}

	public void UpdateLabel (StockWindowMode mode)
	{
		// Shows the stock label in Stock mode and the arrows in Balance mode. It toggles them only
		// on a change, so per-frame calls only rewrite text.
		if (currentMode != mode)
		{
			GoodsLabel.gameObject.SetActive (mode == StockWindowMode.Stock);
			Arrows.SetActive(mode == StockWindowMode.Balance);
			currentMode = mode;
		}

		switch (mode)
		{
		case StockWindowMode.Stock:
			GoodsLabel.text = GoodsManager.CheckStockAmount (GoodsToUpdate).ToString ();
			break;
		case StockWindowMode.Balance:
			// Gold income comes from residences and its spending from the goods manager. Every
			// other goods type uses the goods manager's production and consumption totals.
			if (GoodsToUpdate == GoodsType.Gold)
			{
				IncomingLabel.text = ResidencesManager.Shared.GoldProduction.ToString ();
				OutComingLabel.text = GoodsManager.Shared.GoldConsumption.ToString ();
			}
			else
			{
				IncomingLabel.text = GoodsManager.GetTotalProduction (GoodsToUpdate).ToString ();
				OutComingLabel.text = GoodsManager.GetTotalConsumption (GoodsToUpdate).ToString ();
			}
			break;
		}
	}
}
