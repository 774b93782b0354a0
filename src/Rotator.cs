/*
 * Rotates the object every frame by Axis times Speed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    public Vector3 Axis;
    [SerializeField]
    public float Speed;

    void Update()
    {
        transform.Rotate(Axis * Speed * Time.deltaTime);
    }
}
