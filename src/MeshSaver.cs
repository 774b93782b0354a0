/*
 * Holds a single MeshFilter reference set in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class MeshSaver : MonoBehaviour
{
    public MeshFilter meshFilter;
}
