/*
 * Reports pointer activity on a UI element to BlockPanManager so camera panning stays blocked
 * while the pointer is over or dragging it. Entering or dragging subscribes this object; exiting,
 * clicking, pressing or releasing unsubscribes it unless a drag is in progress, and ending a drag
 * always unsubscribes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlockPanHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerUpHandler,  IPointerDownHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler 
{
	/// <summary>
	/// Set during a drag so pointer exit, up, down or click keep the subscription until OnEndDrag
	/// clears it.
	/// </summary>
	private bool beingDragged;

	public void OnPointerEnter(PointerEventData eventData)
	{
		BlockPanManager.Shared.Subscribe( this.gameObject );

		//We stop touch pan when we are the GUI
		CameraPan.ForceStopPan ();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if( !beingDragged )
		{
			BlockPanManager.Shared.Unsubscribe( this.gameObject );
		}

	}

	public void OnDrag(PointerEventData eventData) 
	{
		beingDragged = true;
		BlockPanManager.Shared.Subscribe( this.gameObject );
	}

	public void OnEndDrag(PointerEventData eventData) 
	{
		beingDragged = false;

		BlockPanManager.Shared.Unsubscribe( this.gameObject );
	}

	public void OnPointerClick(PointerEventData eventData) 
	{
		if( !beingDragged )
		{
			BlockPanManager.Shared.Unsubscribe( this.gameObject );
		}
	}

	public void OnPointerUp(PointerEventData eventData) 
	{
		if( !beingDragged )
		{
			BlockPanManager.Shared.Unsubscribe( this.gameObject );
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if( !beingDragged )
		{
			BlockPanManager.Shared.Unsubscribe( this.gameObject );
		}
	}
}
