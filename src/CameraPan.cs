using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags the camera over the map in X and Z so that the ground follows the pointer.
/// </summary>
public class CameraPan : MonoBehaviour
{
    /// <summary>
    /// Switched off while the pointer is on a panel or a structure is being placed.
    /// </summary>
    public static bool AllowPan = true;

    public float ShakeDuration = 0.3f;
    public float ShakeAmount = 0.2f;

    private static CameraPan shared;
    private static bool dragging;
    private static bool isPanning;
    private Vector3 lastGroundPoint;

    /// <summary>
    /// True while a drag is moving the camera; a tap that ends a pan is no tap.
    /// </summary>
    public static bool IsPanning { get { return isPanning; } }

    private void Awake()
    {
        shared = this;
        AllowPan = true;
        ForceStopPan();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && !BlockPanManager.IsOverGUI)
        {
            dragging = true;
            lastGroundPoint = GroundPoint(Input.mousePosition);
        }

        if (!Input.GetMouseButton(0))
        {
            ForceStopPan();
            return;
        }

        if (!dragging || !AllowPan || GameManager.Shared.IsPaused)
            return;

        Vector3 delta = lastGroundPoint - GroundPoint(Input.mousePosition);
        delta.y = 0;

        if (delta.sqrMagnitude > 0.0001f)
        {
            isPanning = true;
            transform.position += delta;
        }
    }

    public static void ForceStopPan()
    {
        dragging = false;
        isPanning = false;
    }

    public static void ShakeEye()
    {
        shared.StartCoroutine(shared.Shake());
    }

    private IEnumerator Shake()
    {
        Vector3 offset = Vector3.zero;

        for (float t = 0; t < ShakeDuration; t += Time.deltaTime)
        {
            Vector2 random = Random.insideUnitCircle * ShakeAmount;
            transform.position -= offset;
            offset = new Vector3(random.x, 0, random.y);
            transform.position += offset;
            yield return null;
        }

        transform.position -= offset;
    }

    /// <summary>
    /// Where the pointer's ray meets the ground plane, y = 0.
    /// </summary>
    private Vector3 GroundPoint(Vector3 screenPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        return ray.GetPoint(-ray.origin.y / ray.direction.y);
    }
}
