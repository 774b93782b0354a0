/*
 * A UI pointing hand. It either sits on a GUI transform or follows a world transform by projecting
 * that position into canvas space each frame. Its z rotation is taken from Angle every frame.
 * ShowDragHand switches the Animator to a "Drag" animation, which ShowHand and HideHand turn off
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHand : MonoBehaviour 
{
    public float Angle;
    public Image Sprite;
    public Animator Animator;

    /// <summary>
    /// At most one target is set at a time; the show methods clear the other.
    /// </summary>
    private Transform GUITarget;
    private Transform WorldTarget;

    private RectTransform _rectTransform;
    private RectTransform _mainCanvas;
    
    void Awake()
    {
        _rectTransform = transform.GetComponent<RectTransform>();
        // Needs an object tagged "GameGUI" with a RectTransform to exist when this Awake runs.
        _mainCanvas = GameObject.FindGameObjectWithTag("GameGUI").GetComponent<RectTransform>();
    }

    void Update()
    {
        // Applied every frame, so a new Angle from ShowHand takes effect on the next Update.
        transform.rotation = Quaternion.Euler(0f, 0f, Angle);

        // A world target takes precedence and is re-projected each frame, so the hand follows it
        // as the camera moves.
        if(WorldTarget != null)
        {
            SetPosition(WorldTarget.position);
        }
        else if(GUITarget != null)
        {
            transform.position = GUITarget.position;
        }
    }

    public void ShowHand(Transform targetPosition, float angle, bool worldTarget = false)
    {
        // "Drag" is cleared only while the Animator is active and enabled; a hidden hand leaves it
        // untouched.
        if(Animator.isActiveAndEnabled && Animator.GetBool("Drag"))
        {
            Animator.SetBool("Drag", false);
        }

        if(worldTarget)
        {
            GUITarget = null;
            WorldTarget = targetPosition;
            SetPosition(WorldTarget.position);
        }
        else
        {
            WorldTarget = null;
            GUITarget = targetPosition;
            transform.position = GUITarget.position;
        }

        Angle = angle;

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Always points down at a GUI target; the movement comes from the Animator's "Drag" state.
    /// </summary>
    public void ShowDragHand(Transform targetPosition)
    {
        GUITarget = targetPosition;
        Angle = -90;
        gameObject.SetActive(true);
        WorldTarget = null;
        Animator.SetBool("Drag", true);
    }

    public void HideHand()
    {
        if (Animator.isActiveAndEnabled && Animator.GetBool("Drag"))
        {
            Animator.SetBool("Drag", false);
        }

        WorldTarget = null;
        GUITarget = null;
        gameObject.SetActive(false);
    }

    void SetPosition(Vector3 position)
    {
        // Maps a viewport position from 0 to 1 onto an offset from the canvas centre. On a
        // 1920×1080 canvas, a viewport point of (0.75, 0.5) gives (1440−960, 540−540) = (480, 0).
        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(position);
        Vector2 WorldObject_ScreenPosition = new Vector2(
        ((ViewportPosition.x * _mainCanvas.sizeDelta.x) - (_mainCanvas.sizeDelta.x * 0.5f)),
        ((ViewportPosition.y * _mainCanvas.sizeDelta.y) - (_mainCanvas.sizeDelta.y * 0.5f)));

        //now you can set the position of the ui element
        _rectTransform.anchoredPosition = WorldObject_ScreenPosition;
    }

    /// <summary>
    /// Applies the rotation in the editor too, where Update does not run.
    /// </summary>
    void OnDrawGizmos()
    {
        transform.rotation = Quaternion.Euler(0f, 0f, Angle);
    }
}
