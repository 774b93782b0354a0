/*
 * Lists the goods cost of a structure being placed and shows a debt panel. While the panel is
 * shown, its colours are updated every frame from the current stock.
 */
using UnityEngine;
using TMPro;

public class PositioningPanel : MonoBehaviour {

	public TextMeshProUGUI[] GoodsNeedsLabels;
	public Animator DebtPanelAnimator;

	private bool isActive;
	private Structure currentStructure;

	void Update ()
	{
		// Recolours every frame, so the labels follow stock changes while the panel is shown.
		if (isActive && currentStructure != null)
			ResourcesDebtPanel.Shared.SetColors (currentStructure);
	}

	public void SetupPanel (Structure structure)
	{
		SetupGoodsLabels (structure);
	}

	public void ShowDebtPanel ()
	{
		// The animator's Show flag marks whether the panel is already shown, so repeated calls do
		// nothing.
		if (DebtPanelAnimator.GetBool ("Show"))
			return;
		
		DebtPanelAnimator.SetBool ("Show", true);
		isActive = true;
	}

	public void HideDebtPanel ()
	{
		if (!DebtPanelAnimator.GetBool ("Show"))
			return;

		DebtPanelAnimator.SetBool ("Show", false);
		isActive = false;
		currentStructure = null;
	}

	private void SetupGoodsLabels (Structure structure)
	{
		currentStructure = structure;

		// Needs at least three cost entries, written to the labels in the same order.
		for (int i = 0; i < 3; i++)
		{
			GoodsNeedsLabels [i].text = "-" + structure.GoodsCost [i].Amount;
		}
	}
}
