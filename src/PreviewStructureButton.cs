/*
 * Menu button that turns a drag into structure placement. The drag is armed on begin, BuildManager
 * spawns a preview once the pointer leaves the menu panel, and the preview then follows the
 * pointer with panning blocked until the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PreviewStructureButton : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject Prefab;
    public Image StructureIcon;
    public TextMeshProUGUI StructureLabel;

    private PreviewStructure previewStructure;

    private PreviewStructure instantiatedPreviewStructure;

    private void Awake()
    {
        previewStructure = Prefab.GetComponent<PreviewStructure>();
        if (previewStructure != null)
        {
            StructureIcon.sprite = previewStructure.SpriteIcon;
            StructureLabel.text = previewStructure.Name;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
		// Only one preview may exist at a time, so a new drag is ignored while one is pending.
		if (BuildManager.HasPreviewStructure)
			return;
		MenuPanel.Shared.StructureIconSelected = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
		// Clearing the flag first lets this spawn run once per drag, even when the raycast misses
		// and nothing is spawned.
		if (!MenuPanel.Shared.TouchIsOverPanel && MenuPanel.Shared.StructureIconSelected)
        {
			MenuPanel.Shared.StructureIconSelected = false;
			instantiatedPreviewStructure = BuildManager.Shared.SpawnPreviewStructure(Prefab);
            MenuPanel.Shared.OnInteraction(Interaction.Build);
        }

        if (instantiatedPreviewStructure != null)
        {
            instantiatedPreviewStructure.DragObject();
            CameraPan.AllowPan = false;
		}
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        MenuPanel.Shared.StructureIconSelected = false;
        // Only this reference is dropped, and the preview stays with BuildManager as its current
        // preview.
        instantiatedPreviewStructure = null;
        CameraPan.AllowPan = true;
    }

    private void OnDisable()
    {
        if (instantiatedPreviewStructure != null)
        {
	        instantiatedPreviewStructure.StartDragging = true;
        }
    }
}
