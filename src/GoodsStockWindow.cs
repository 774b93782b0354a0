/*
 * Lists the stock of every goods type, or its income and spending, and toggles between the two
 * modes. Show opens or closes the single shared window, optionally focusing the camera on a
 * marketplace. While open, Update refreshes every active indicator each frame. Scrolling is turned
 * on 0.2 s after opening and turned off, with its velocity cleared, when the window hides.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using TMPro;

public class GoodsStockWindow : MonoBehaviour {

	public static GoodsStockWindow Shared;

	public StockWindowMode Mode;
	public GameObject Content;
	public GameObject[] ButtonIcons;
	public GameObject[] TitleIcons;
	public ScrollRect ScrollRect;
	public GoodsIndicator[] GoodsIndicators;
	public AnimationClip ShowGoodsAnimation;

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
		window.OnHideWindowDelegate += OnHideWindow;
	}

	void Update ()
	{
		if (IsActive)
			UpdateLabels ();
	}

	public void ChangeMode ()
	{
		Mode = Mode == StockWindowMode.Balance ? StockWindowMode.Stock : StockWindowMode.Balance;

		// Assumes exactly two modes with indices 0 and 1. The button shows the other mode's icon,
		// and the title shows the current one.
		for (int i = 0; i < 2; i++)
		{
			ButtonIcons [i].SetActive (i != (int)Mode);
			TitleIcons [i].SetActive (i == (int)Mode);
		}

		for (int i = 0; i < GoodsIndicators.Length; i++)
		{
			if (GoodsIndicators [i].gameObject.activeSelf)
				GoodsIndicators [i].Arrows.SetActive (Mode == StockWindowMode.Balance);
		}
	}

	public void ShowWindow ()
	{
		Show ();
	}

	public static void Show (Marketplace marketplace = null)
	{
		if (GameManager.Shared.IsPaused)
			return;
		
		if (MenuPanel.NotInIdleMenu)
		{
			MenuPanel.Shared.Shake ();
			return;
		}

		// A second Show while the window is open closes it.
		if (Shared.IsActive)
		{
			Hide ();
			return;
		}

		Shared.StartShowWindowProcess (marketplace);
	}

	private void StartShowWindowProcess (Marketplace marketplace = null)
	{
		// Cancels any earlier show sequence, so two openings never overlap.
		StopAllCoroutines ();
		StartCoroutine (ProcessShowAnimation (marketplace));
	}

	IEnumerator ProcessShowAnimation (Marketplace marketplace = null)
	{
		// If the window is still open, it hides first and waits 0.2 s before showing again.
		if (IsActive)
		{
			Hide ();
			yield return new WaitForSeconds (0.2f);
		}

		// Labels are filled before the window appears, so its first visible frame already shows
		// current values.
		UpdateLabels ();
		window.ShowWindow (marketplace != null ? marketplace.transform : null, null);

		yield return new WaitForSeconds (0.2f);

		ScrollRect.vertical = true;
	}

	public static void Hide ()
	{
		Shared.window.HideWindow ();
	}

	public void OnHideWindow ()
	{
		Shared.StopAllCoroutines ();
		Shared.ScrollRect.vertical = false;
		Shared.ScrollRect.velocity = Vector2.zero;
	}

	void UpdateLabels ()
	{
		for (int i = 0; i < GoodsIndicators.Length; i++)
		{
			if (GoodsIndicators [i].gameObject.activeSelf)
				GoodsIndicators [i].UpdateLabel (Mode);
		}
	}
}
