/*
 * Singleton that glides this object to a target's position on the ground plane, then runs an
 * optional callback.
 */
using System.Collections;
using UnityEngine;

public class CameraFocus : MonoBehaviour
{
    public static CameraFocus Shared;

    public float Speed = 5; 

    private void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;
    }

    public void FocusOnTarget(Transform target, System.Action callBack = null)
    {
        // Stopping first means a new target replaces a running move, whose callback then never
        // fires.
        StopAllCoroutines();
        StartCoroutine(ProcessFocus(target, callBack));
    }

    IEnumerator ProcessFocus(Transform target, System.Action callBack)
    {
        Vector3 fromPos = transform.position;
        Vector3 toPos = target.position;
        toPos.y = 0;

        float t = 0;
        do
        {
            // t reaches 1 after about 1/Speed seconds, so with Speed 5 the move takes roughly 0.2
            // s.
            t += Time.deltaTime * Speed;
            transform.position = Vector3.Lerp(fromPos, toPos, t);
            yield return null;
        }
        while (t < 1);
        transform.position = toPos;
        callBack?.Invoke();
    }
}
