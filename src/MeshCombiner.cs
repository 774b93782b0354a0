/*
 * Merges every active child mesh, this object's own included, into one new mesh on this object's
 * MeshFilter, hiding the source objects and optionally destroying them.
 */
using UnityEngine;

public class MeshCombiner : MonoBehaviour
{
    public void Combine(bool destroyChildrens = false)
    {
        var meshFilters = GetComponentsInChildren<MeshFilter>();

        var combineArr = new CombineInstance[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            combineArr[i].mesh = meshFilters[i].sharedMesh;
            combineArr[i].transform = meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.SetActive(false);
        }

        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combineArr, true);
        // The loop above also hid this object if it carries a MeshFilter, so it is shown again.
        transform.gameObject.SetActive(true);

        if (destroyChildrens)
        {
            // This object's own filter is among them, and stays.
            for (int i = meshFilters.Length - 1; i >= 0; i--)
            {
                if (meshFilters[i].gameObject != gameObject)
                    DestroyImmediate(meshFilters[i].gameObject);
            }
        }
    }
}
