/*
 * Shows a selected residence's icon and the goods it consumes. Each need's fill follows the
 * residence's consumption percentage every frame while the window is open. Show toggles the window
 * for the same residence. It otherwise opens it through Window, whose callback fills in the icons
 * and selects the structure. When the window hides, the residence is cleared and every need icon
 * is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResidenceWindow : MonoBehaviour
{
	public static ResidenceWindow Shared;

	public GameObject GoodsStockIconPrefab;
	public Image StructureIcon;
	/// <summary>
	/// A fixed set of icons reused for each residence. It must hold at least as many entries as a
	/// residence has goods to consume.
	/// </summary>
	public List<GoodsNeedIcon> GoodsNeedsIcons;

	private Residence residence;
	private Window window;

	public bool IsActive { get { return window.IsActive; } }

	void Awake ()
	{
		if (Shared != null)
		{
			Destroy (gameObject);
			return;
		}

		Shared = this;
		window = transform.GetComponent<Window> ();
		window.OnHideWindowDelegate += OnHideDelegate;
	}

	void Update ()
	{
		if (IsActive)
			UpdateGoods ();
	}

	public static void Show (Residence targetResidence)
	{
		if (GameManager.Shared.IsPaused)
			return;

		if (MenuPanel.NotInIdleMenu)
		{
			MenuPanel.Shared.Shake ();
			return;
		}

		if (Shared.residence == targetResidence)
		{
			Hide ();
			return;
		}

		// Set before the show because StartShowProcess reads it right away; the window sets it again
		// once it opens.
		Shared.residence = targetResidence;
		Shared.StartShowProcess ();
	}

	private void StartShowProcess ()
	{
		// The goods and the selection are set once the window opens, as the hiding of the window
		// shown before clears them, the residence too.
		Residence targetResidence = residence;
		window.ShowWindow (residence.transform, () =>
		{
			residence = targetResidence;
			StructureIcon.sprite = residence.Structure.StructureIcon;
			SetupGoodsContainer ();
			StructuresManager.Shared.SelectStructure (residence.Structure);
		});
	}

	private void SetupGoodsContainer ()
	{
		// Activates icons 0 to N-1, where N is the residence's goods count. The rest stay hidden
		// from the last hide.
		for (int i = 0; i < residence.GoodsForConsumption.Goods.Length; i++)
		{
			GoodsNeedsIcons [i].Icon.sprite = GoodsManager.Shared.GoodsSprite [(int)residence.GoodsForConsumption.Goods [i].Type];
			GoodsNeedsIcons [i].AmountToConsumeLabel.text = "-" + residence.GoodsForConsumption.Goods [i].Amount;
			GoodsNeedsIcons [i].gameObject.SetActive (true);
		}
	}

	private void HideGoodsContainer ()
	{
		for (int i = 0; i < GoodsNeedsIcons.Count; i++)
		{
			GoodsNeedsIcons [i].gameObject.SetActive (false);
		}
	}

	private void UpdateGoods ()
	{
		for (int i = 0; i < GoodsNeedsIcons.Count; i++)
		{
			// Only active icons are read, and icon i matches goods i, so indexing the residence's
			// goods stays within range.
			if (GoodsNeedsIcons [i].gameObject.activeSelf)
				GoodsNeedsIcons [i].Fill.fillAmount = residence.GetConsumptionPercentage (residence.GoodsForConsumption.Goods [i].Type);
		}
	}

	public void OnCloseButton ()
	{
		Hide ();
	}

	public static void Hide ()
	{
		Shared.window.HideWindow ();
	}

	public void OnHideDelegate ()
	{
		// Clearing the residence here lets a later click on the same residence open the window
		// again.
		Shared.residence = null;
		HideGoodsContainer ();
	}
}
