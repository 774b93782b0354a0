/*
 * Colours and animates the three cost labels of a structure to show which of them the current
 * stock cannot cover. SetColors picks a normal or blocked colour for each cost. PopBalloons pulses
 * the balloon of each cost that is short.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesDebtPanel : MonoBehaviour {

	public static ResourcesDebtPanel Shared;

	public TextMeshProUGUI GoldLabel;
	public TextMeshProUGUI WoodLabel;
	public TextMeshProUGUI StoneLabel;
	public RectTransform GoldBalloon;
	public RectTransform WoodBalloon;
	public RectTransform StoneBalloon;
	public Color NormalColor;
	public Color BlockedColor;

	void Awake ()
	{
		if (Shared != null)
		{
			Destroy (this.gameObject);
			return;
		}

		Shared = this;
	}

	public void SetColors (Structure structure)
	{
		// Cost entries are read by position: index 0 drives wood, 1 stone and 2 gold. GoodsCost
		// must keep that order.
		WoodLabel.color = GoodsManager.HasInStock (structure.GoodsCost [0].Type, structure.GoodsCost [0].Amount) ? NormalColor : BlockedColor;
		StoneLabel.color = GoodsManager.HasInStock (structure.GoodsCost [1].Type, structure.GoodsCost [1].Amount) ? NormalColor : BlockedColor;
		GoldLabel.color = GoodsManager.HasInStock (structure.GoodsCost [2].Type, structure.GoodsCost [2].Amount) ? NormalColor : BlockedColor;
	}

	public void PopBalloons (Structure structure)
	{
		// Stops pulses still running from an earlier call so that two coroutines never scale the
		// same balloon, and brings every balloon back to its normal size.
		StopAllCoroutines ();
		WoodBalloon.localScale = StoneBalloon.localScale = GoldBalloon.localScale = Vector3.one;

		if (!GoodsManager.HasInStock (structure.GoodsCost [0].Type, structure.GoodsCost [0].Amount))
			StartCoroutine (PopBalloon (WoodBalloon));

		if (!GoodsManager.HasInStock (structure.GoodsCost [1].Type, structure.GoodsCost [1].Amount))
			StartCoroutine (PopBalloon (StoneBalloon));

		if (!GoodsManager.HasInStock (structure.GoodsCost [2].Type, structure.GoodsCost [2].Amount))
			StartCoroutine (PopBalloon (GoldBalloon));
	}

	IEnumerator PopBalloon (RectTransform balloon)
	{
		// Each call makes three pulses, each growing to 1.15 scale and back.
		for (int i = 0; i < 3; i++)
		{
			float t = 0;
			Vector3 from = Vector3.one;
			Vector3 to = new Vector3 (1.15f, 1.15f, 1f);

			do
			{
				// t grows by ten times deltaTime, so each half-pulse lasts about 0.1 s, and a full
				// pop about 0.6 s. Lerp clamps t, so the last step lands exactly on the target
				// scale.
				t += Time.deltaTime * 10f;
				balloon.localScale = Vector3.Lerp (from, to, t);

				yield return null;
			}
			while (t <= 1);

			t = 0f;
			from = new Vector3 (1.15f, 1.15f, 1f);
			to = Vector3.one;

			do
			{
				t += Time.deltaTime * 10f;
				balloon.localScale = Vector3.Lerp (from, to, t);

				yield return null;
			}
			while (t <= 1);
		}
	}
}
