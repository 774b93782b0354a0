/*
 * Shows a structure preview that follows the pointer on a grid until placed, coloured AllowedColor
 * or BlockedColor depending on whether it may be built there. Each frame, Update rechecks the
 * goods cost against GoodsManager. While the preview is being dragged, DragObject snaps its
 * position, asks GridManager whether the footprint is free and runs the CheckConditions hook that
 * subclasses override. Build fires the animator's Build trigger. OnBuildAnimationFinished then
 * places the final prefab, calls the OnBuild hook, charges the cost and destroys the preview.
 * Mouse handlers start and stop dragging and turn camera panning off meanwhile.
 */
using System.Collections;
using UnityEngine;

public class PreviewStructure : MonoBehaviour
{
    public GameObject FinalStructurePrefab;
    public string Name;
    public bool StartDragging;

    public MeshRenderer[] Meshes;
    public SpriteRenderer Decal;

    public Color AllowedColor;
    public Color BlockedColor;

    public AudioSource ImpactAudio;

    private Animator animator;
    /// <summary>
    /// passConditions is only refreshed while dragging; hasGoodsInStocks is refreshed every frame.
    /// </summary>
    private bool passConditions, hasGoodsInStocks;
    /// <summary>
    /// Starts true, so Update moves a new preview with the pointer from its first frame.
    /// </summary>
    private bool isBeingDragged = true;

    private bool allowedBuildArea = true;
    private Vector2 size;

    protected Structure structureToBuild;
    private Color currentColor;
    private Sprite spriteIcon;

    /// <summary>
    /// All three must hold. allowedBuildArea and passConditions keep their last values while the
    /// preview is not being dragged.
    /// </summary>
    public bool AllowBuild
    {
        get
        {
            return allowedBuildArea && passConditions && hasGoodsInStocks;
        }
    }

    public Structure StructureToBuild
    {
        get
        {
            // Falls back to the prefab's component when read before SetupPreviewStructure has set
            // the field.
            return structureToBuild == null ? FinalStructurePrefab.GetComponent<Structure>() : structureToBuild;
        }
    }

    public Sprite SpriteIcon
    {
        get
        {
            return spriteIcon == null ? StructureToBuild.StructureIcon : spriteIcon;
        }
    }

    public bool IsBeingDragged
    {
        get
        {
            return isBeingDragged;
        }
        set
        {
            isBeingDragged = value;
        }
    }

    private void Awake()
    {
        animator = transform.GetComponent<Animator>();

        SetupPreviewStructure();
    }

    public void SetupPreviewStructure()
    {
        ChangeMeshesColor(AllowedColor);

        structureToBuild = FinalStructurePrefab.GetComponent<Structure>();
        spriteIcon = structureToBuild.StructureIcon;
        // The footprint is the structure size plus one cell on each axis, rounded up: Size (2,
        // 2.5) becomes (3, 4).
        size = structureToBuild.Size + new Vector2(1, 1);

        size.x = Mathf.CeilToInt(size.x);
        size.y = Mathf.CeilToInt(size.y);

        currentColor = AllowedColor;
    }   

    private void Update()
    {
        CheckGoodsStocks();

        if (isBeingDragged)
            DragObject();

        Color curColor = AllowBuild ? AllowedColor : BlockedColor;
        
        // Materials are recoloured only when the build state changes, not every frame.
        if(curColor != currentColor)
        {
            currentColor = curColor;
            ChangeMeshesColor(currentColor);
        }
    }

    public void PlayImpactAudio()
    {
        ImpactAudio.Play();
    }

    protected virtual bool CheckConditions()
    {
        return true;
    }

    public void Build()
    {
        animator.SetTrigger("Build");
    }

    public void OnBuildAnimationFinished()
    {
        Structure structure = Instantiate(FinalStructurePrefab, transform.position, transform.rotation).GetComponent<Structure>();        

        OnBuild(structure);

        // Costs are taken after the final structure exists, read from the new instance.
        for (int i = 0, len = structure.GoodsCost.Length; i < len; i++)
            GoodsManager.GetGoods(structure.GoodsCost[i].Type, structure.GoodsCost[i].Amount);

        // The string must match DestroyWithDelay's name; the preview is removed 0.05 seconds later
        // rather than in this frame.
        StartCoroutine("DestroyWithDelay");
    }

    IEnumerator DestroyWithDelay()
    {
        yield return new WaitForSeconds(0.05f);
        Destroy(gameObject);
    }

    public virtual void OnBuild(Structure structure)
    {
    }

    public virtual void OnCancel()
    {
    }

    public void ShakeCamera()
    {
        CameraPan.ShakeEye();
    }

    private void OnMouseOver()
    {
        // StartDragging lets a hover pick up the preview once; it is cleared so later hovers don't
        // restart dragging.
        if (StartDragging && !isBeingDragged)
        {
            StartDragging = false;
            isBeingDragged = true;
            CameraPan.AllowPan = false;
        }
    }

    private void OnMouseDrag()
    {
        isBeingDragged = true;
        CameraPan.AllowPan = false;
    }

    private void OnMouseUp()
    {
        if (isBeingDragged)
            isBeingDragged = false;

        CameraPan.AllowPan = true;
    }

    public void DragObject()
    {
        // The preview's depth along the camera's forward axis. It is passed as z so
        // ScreenToWorldPoint returns a point at the preview's own distance from the camera.
        float distance_to_screen = Vector3.Dot(transform.position - Camera.main.transform.position, Camera.main.transform.forward);

        Vector3 pos_move = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance_to_screen);

        Vector3 pos = Camera.main.ScreenToWorldPoint(pos_move);
        pos.x = Snap(pos.x);
        // Keeps the preview on the ground plane.
        pos.y = 0;
        pos.z = Snap(pos.z);

        transform.position = pos;

        allowedBuildArea = GridManager.Shared.AreaIsFree(pos, size);

        passConditions = CheckConditions();

        // Dragging ends when no key or button is held on desktop, or no touch is present on
        // mobile, and panning is allowed again.
        if ((!Application.isMobilePlatform && !Input.anyKey) || (Application.isMobilePlatform && Input.touchCount <= 0))
        {
            isBeingDragged = false;
            CameraPan.AllowPan = true;
        }
    }

    /// <summary>
    /// Rounds to the nearest integer and moves even results up by one, so positions always land on
    /// odd coordinates: 4.4 gives 5, 2.6 gives 3, and -2 gives -1.
    /// </summary>
    private float Snap(float value)
    {
        int num = Mathf.RoundToInt(value); // change to int
        num = num % 2 == 0 ? num + 1 : num; // verify is impar number
        return num;
    }

    private void ChangeMeshesColor(Color color)
    {
        foreach (MeshRenderer mesh in Meshes)
        {
            mesh.material.color = color;
            mesh.material.SetColor("_EmissionColor", color);
        }

        Decal.color = color;
    }

    public void CheckGoodsStocks()
    {
        hasGoodsInStocks = HasGoodsInStock();
    }

    public bool HasGoodsInStock()
    {
        if (structureToBuild == null)
            structureToBuild = FinalStructurePrefab.GetComponent<Structure>();

        // Fails on the first cost whose full amount GoodsManager does not hold; a structure with
        // no costs passes.
        for (int i = 0; i < structureToBuild.GoodsCost.Length; i++)
        {
            if (!GoodsManager.HasInStock(structureToBuild.GoodsCost[i].Type, structureToBuild.GoodsCost[i].Amount))
                return false;
        }

        return true;
    }
}
