/*
 * Shows the details of one selected factory: its icon, the goods it consumes, what it produces and
 * its gold tax. Show toggles the single shared window and hands a callback to Window, which fills
 * in the data once other windows have closed and the camera has focused. While open, Update drives
 * two fills. The production and gold bars follow the factory's progress. The need icons and arrow
 * animate only while the factory has workers inside and is producing. Need icons are created per
 * open and destroyed when the window hides.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;

public class FactoryWindow : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own GameObject.
	/// </summary>
	public static FactoryWindow Shared;

	public GameObject GoodsNeedIconPrefab;
	public Transform GoodsNeedIconsPanel;
	public Image Arrow;
	public Image StructureIcon;
	public Image GoodsProduceIcon;
	public Image GoodsProduceFill;
	public TextMeshProUGUI GoodsProductionLabel;
	public Image GoldConsumptionFill;
	public TextMeshProUGUI GoldConsumptionLabel;

	private Factory factory;
	private List<GoodsNeedIcon> goodsNeedIcons;
	private Window window;

	//Animations
	private float fillAmount;
	/// <summary>
	/// Direction of the needs animation: true grows the fill from 0 towards 1, false shrinks it
	/// from 1 towards 0.
	/// </summary>
	private bool isTopDown;

	public bool IsActive { get { return window.IsActive; } }
	public StructureType CurrentStructureType { get { return factory.Structure.Type; } }

	void Awake ()
	{
		if (Shared != null)
		{
			Destroy (gameObject);
			return;
		}

		Shared = this;
		goodsNeedIcons = new List<GoodsNeedIcon> ();
		window = transform.GetComponent<Window> ();
		window.OnHideWindowDelegate += OnHideDelegate;
	}

	void Update ()
	{
		if (IsActive)
		{
			UpdateProducerFillAmount ();

			if (factory.HasWorkersInside && factory.IsProducing)
				ProcessFillsAnimation ();
		}
	}

	private void UpdateProducerFillAmount ()
	{
		GoodsProduceFill.fillAmount = factory.ProductionProgress;
		// A progress of 1 or more is shown as empty, so the bar restarts at a finished cycle
		// instead of staying full; for example, 1.0 becomes 0 and 0.4 stays 0.4.
		GoodsProduceFill.fillAmount = GoodsProduceFill.fillAmount >= 1 ? 0 : GoodsProduceFill.fillAmount;

		GoldConsumptionFill.fillAmount = GoodsProduceFill.fillAmount;
	}

	public static void Show (Factory targetFactory)
	{
		if (GameManager.Shared.IsPaused)
			return;

		if (MenuPanel.NotInIdleMenu)
		{
			MenuPanel.Shared.Shake ();
			return;
		}

		// `factory` is set only in OnShowCallback and cleared only in Hide, so clicking the
		// factory whose data is shown closes the window instead of reopening it.
		if (Shared.factory == targetFactory)
		{
			Hide ();
			return;
		}

		Shared.StartShowWindowProcess (targetFactory);
	}

	private void StartShowWindowProcess (Factory targetFactory)
	{
		window.ShowWindow (targetFactory.transform, () => OnShowCallback (targetFactory));
	}

	public void OnShowCallback(Factory targetFactory)
	{
		factory = targetFactory;

		isTopDown = true;
		fillAmount = 0f;

		StructureIcon.sprite = factory.Structure.StructureIcon;

		// Adds one icon per production need. OnHideDelegate destroys them all, so each open starts
		// from an empty panel.
		for (int i = 0; i < factory.ProductionNeeds.Length; i++)
			SetupGoodsNeedIcons (factory.ProductionNeeds [i]);


		Arrow.fillOrigin = (int)(isTopDown ? Image.OriginHorizontal.Left : Image.OriginHorizontal.Right);
		GoodsProduceIcon.sprite = GoodsManager.Shared.GoodsSprite [(int)factory.Production.Type];

		UpdateProducerFillAmount ();
		UpdateNeedsFillAmount ();

		GoodsProductionLabel.text = "+" + factory.Production.Amount;
		GoldConsumptionLabel.text =	"-" + factory.GoldTax;

		StructuresManager.Shared.SelectStructure (factory.Structure);
	}

	public void OnCloseButton ()
	{
		Hide ();
	}

	public void OnDestroyButton ()
	{
		factory.Structure.DestroyStructure ();
		window.HideWindow ();
	}

	public static void Hide ()
	{
		Shared.factory = null;
		Shared.window.HideWindow ();
	}

	public void OnHideDelegate ()
	{
		for (int i = 0; i < goodsNeedIcons.Count; i++)
			Destroy (goodsNeedIcons [i].gameObject);

		goodsNeedIcons.Clear ();
	}

	private void SetupGoodsNeedIcons (Goods good)
	{
		var goodsNeedIcon = Instantiate (GoodsNeedIconPrefab).GetComponent<GoodsNeedIcon> ();
		goodsNeedIcon.transform.SetParent (GoodsNeedIconsPanel);
		goodsNeedIcon.transform.localScale = Vector3.one;
		goodsNeedIcon.Icon.sprite = GoodsManager.Shared.GoodsSprite [(int)good.Type];
		goodsNeedIcon.AmountToConsumeLabel.text = "-" + good.Amount;
		goodsNeedIcons.Add (goodsNeedIcon);
	}

	private void ProcessFillsAnimation ()
	{
		// Mathf.Lerp(0, 1, x) clamps x to 0..1 and returns it, so each frame moves the fill by
		// deltaTime / 2.5, and a full sweep takes about 2.5 seconds. At 60 fps that is about
		// 0.0067 per frame.
		fillAmount += isTopDown ? Mathf.Lerp (0, 1, Time.deltaTime / 2.5f) : -Mathf.Lerp (0, 1, Time.deltaTime / 2.5f);

		// At the end of a sweep, the direction flips and the fill snaps to the new start. The fill
		// origins swap sides, so the bar appears to keep moving the same way. The early return
		// skips redrawing on that frame.
		if (Checked ())
		{
			isTopDown = !isTopDown;
			fillAmount = isTopDown ? 0 : 1;

			for (int i = 0; i < goodsNeedIcons.Count; i++)
				goodsNeedIcons [i].Fill.fillOrigin = (int)(isTopDown ? Image.OriginHorizontal.Right : Image.OriginHorizontal.Left);

			Arrow.fillOrigin = (int)(isTopDown ? Image.OriginHorizontal.Left : Image.OriginHorizontal.Right);

			return;
		}

		UpdateNeedsFillAmount ();
	}

	private void UpdateNeedsFillAmount ()
	{
		for (int i = 0; i < goodsNeedIcons.Count; i++)
			goodsNeedIcons [i].Fill.fillAmount = fillAmount;

		Arrow.fillAmount = fillAmount;
	}

	private bool Checked ()
	{
		// True once the fill has reached or passed the end for the current direction: 1 when
		// growing, 0 when shrinking.
		return isTopDown ? fillAmount >= 1 : fillAmount <= 0;
	}
}
