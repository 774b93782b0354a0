/*
 * Keeps a UI element over a world point each frame by converting the target's offset position
 * through the main camera into coordinates on the GameGUI canvas.
 */
using UnityEngine;

public class WorldPositioner : MonoBehaviour 
{
    public Transform Target;

	public Vector3 TargetOffset;

    private RectTransform _rectTransform;
    private RectTransform _mainCanvas;

	void Awake ()
	{
		_rectTransform = transform.GetComponent<RectTransform> ();
		_mainCanvas = GameObject.FindGameObjectWithTag ("GameGUI").GetComponent<RectTransform> ();
	}

    void Update()
    {
        if (Target != null)
		    SetPosition(Target.position + TargetOffset);
    }

    public void SetPosition(Vector3 position)
    {
		var screenPoint = Camera.main.WorldToViewportPoint (position);

		// Maps viewport 0..1 onto the canvas size and shifts it by half, giving a position
		// relative to the canvas centre. For example, on a 1920-wide canvas, x 0.75 gives 1440 -
		// 960 = 480.
		var canvasPoint = new Vector2 (screenPoint.x * _mainCanvas.sizeDelta.x - _mainCanvas.sizeDelta.x * 0.5f,
				screenPoint.y * _mainCanvas.sizeDelta.y - _mainCanvas.sizeDelta.y * 0.5f);
		_rectTransform.anchoredPosition = canvasPoint;
    }

	public void Setup (Transform target, Vector3 offset)
	{
		TargetOffset = offset;
		Target = target;
	}
}
