/*
 * Moves this rect transform onto Anchor's position every frame so it tracks the anchor.
 */
using UnityEngine;

public class UpdateBackgroundPosition : MonoBehaviour 
{
	public RectTransform Anchor;

	private RectTransform rectTransform;

	void Start () 
	{
		rectTransform = transform.GetComponent<RectTransform>();
	}

	void Update () 
	{
		rectTransform.position = Anchor.position;
	}
}
