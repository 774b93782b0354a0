/*
 * Holds the fill bar, icon and amount label of one goods need entry, which the factory and
 * residence windows fill in.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class GoodsNeedIcon : MonoBehaviour {

	public Image Fill;
	public Image Icon;
	public TextMeshProUGUI AmountToConsumeLabel;
}
