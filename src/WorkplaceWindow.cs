/*
 * Shows a selected workplace's icon, output and gold tax, with a production bar that the gold bar
 * mirrors each frame while open. Show toggles the window for the same workplace, or opens it
 * through Window, whose callback fills in the data. The workplace is cleared when the window
 * hides.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class WorkplaceWindow : MonoBehaviour
{
	public static WorkplaceWindow Shared;

	public Image StructureIcon;
	public Image GoodsProduceIcon;
	public Image GoodsProduceFill;
	public TextMeshProUGUI GoodsProductionLabel;
	public Image GoldConsumptionFill;
	public TextMeshProUGUI GoldConsumptionLabel;

	private Workplace workplace;
	private Window window;

	public bool IsActive { get { return window.IsActive; } }
	public StructureType CurrentStructureType { get { return workplace.Structure.Type; } }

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
		{
			GoodsProduceFill.fillAmount = workplace.ProductionProgress;
			// A progress of 1 or more shows as empty, so the bar restarts at each finished cycle.
			GoodsProduceFill.fillAmount = GoodsProduceFill.fillAmount >= 1 ? 0 : GoodsProduceFill.fillAmount;

			GoldConsumptionFill.fillAmount = GoodsProduceFill.fillAmount;
		}
	}

	public static void Show (Workplace targetWorkplace)
	{
		if (GameManager.Shared.IsPaused)
			return;

		if (MenuPanel.NotInIdleMenu)
		{
			MenuPanel.Shared.Shake ();
			return;
		}

		// `workplace` is set in OnShowCallback and cleared by OnHideDelegate, so this closes the
		// window only for the workplace being shown.
		if (Shared.workplace == targetWorkplace)
		{
			Hide ();
			return;
		}

		Shared.StartShowWindowProcess (targetWorkplace);
	}

	private void StartShowWindowProcess (Workplace targetWorkplace)
	{
		window.ShowWindow (targetWorkplace.transform, () => OnShowCallback (targetWorkplace));
	}

	public void OnShowCallback (Workplace targetWorkplace)
	{
		workplace = targetWorkplace;
		StructureIcon.sprite = workplace.Structure.StructureIcon;
		GoodsProduceIcon.sprite = GoodsManager.Shared.GoodsSprite [(int)workplace.Production.Type];

		// Extractors show their own AmountToProduce instead of Production.Amount.
		int amount = workplace.IsExtractor ? workplace.GetComponent<Extractor> ().AmountToProduce : workplace.Production.Amount;
		
		GoodsProductionLabel.text = "+" + amount;
		GoldConsumptionLabel.text =	"-" + workplace.GoldTax;
		StructuresManager.Shared.SelectStructure (workplace.Structure);
	}

	public void OnCloseButton ()
	{
		Hide ();
	}

	public void OnDestroyButton ()
	{
		// Destroys the structure, then closes the window. The hide delegate clears the reference
		// afterwards.
		workplace.Structure.DestroyStructure ();
		window.HideWindow ();
	}

	public static void Hide ()
	{
		Shared.window.HideWindow ();
	}

	public void OnHideDelegate ()
	{
		Shared.workplace = null;
	}
}
