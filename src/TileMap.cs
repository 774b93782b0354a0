/*
 * An editor-side tile grid. OnDrawGizmos keeps a BoxCollider sized Width by Height and draws grid
 * lines TileRadius apart, centred on the object. Reset clears Positions and deletes every child.
 * Combine merges all child tile meshes into one new "Terrain" object with a MeshCollider and
 * deactivates the source tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileMap : MonoBehaviour 
{
    public int Width = 100;

    public int Height = 100;

    public int TileRadius = 1;

    public LayerMask GroundLayer;

    public LayerMask TileLayer;

    public Color GridColor = Color.white;

    public GameObject[] TilePrefabs;

    /// <summary>
    /// Reset clears this list; nothing in this class adds to it.
    /// </summary>
    public List<Vector3> Positions;

    private Transform myTransform;

    private BoxCollider boxCollider;

    public Transform MyTransform
    {
        get
        {
            if(myTransform == null)
            {
                myTransform = transform.GetComponent<Transform>();
            }

            return this.transform;
        }
    }

    public void Reset()
    {
        Positions.Clear();

        // Iterates backwards because DestroyImmediate removes each child at once, which would
        // shift the indices of the children after it.
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    void OnDrawGizmos()
    {
        // Gizmos are drawn by the editor scene view, so the collider is resized while editing, not
        // only in play mode.
        SetupBoxCollider();
        DrawGrid();
    }

    void SetupBoxCollider()
    {
        if(boxCollider == null)
        {
            boxCollider = transform.GetComponent<BoxCollider>();
        }

        // Only x and z follow Width and Height; y is fixed at 1.
        if(boxCollider.size.x != Width || boxCollider.size.z != Height)
        {
            boxCollider.size = new Vector3(Width, 1, Height);
        }
    }

    void DrawGrid()
    {
        // Non-positive sizes draw nothing. Both loops advance by TileRadius, which must be
        // positive for them to end.
        if (Width <= 0 || Height <= 0)
            return;

        Gizmos.color = GridColor;

        // Width / 2 and Height / 2 are integer divisions. With Height 100 and TileRadius 1, lines
        // run from z-50 to z+50, giving 101 lines; with Height 101 the span is still ±50.
        for (float i = MyTransform.position.z - Height / 2; i <= MyTransform.position.z + Height / 2; i += TileRadius)
        {
            Gizmos.DrawLine(new Vector3(MyTransform.position.x - Width / 2, MyTransform.position.y, i), new Vector3(MyTransform.position.x + Width / 2, MyTransform.position.y, i));
        }

        for (float i = MyTransform.position.x - Width / 2; i <= MyTransform.position.x + Width / 2; i += TileRadius)
        {
            Gizmos.DrawLine(new Vector3(i, MyTransform.position.y, MyTransform.position.z - Height / 2), new Vector3(i, MyTransform.position.y, MyTransform.position.z + Height / 2));
        }
    }

    public void Combine()
    {
        // By default GetComponentsInChildren skips inactive objects, so tiles deactivated by an
        // earlier Combine are not merged again.
        MeshFilter[] meshFilters = this.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        for(int i = 0; i < meshFilters.Length; ++i)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            // The source tiles are hidden so they do not render on top of the merged mesh.
            meshFilters[i].gameObject.SetActive(false);
        }

        GameObject go = new GameObject("Terrain");
        var r = go.AddComponent<MeshRenderer>();
        // The whole merged mesh takes the first tile's material.
        r.sharedMaterial = meshFilters[0].GetComponent<MeshRenderer>().sharedMaterial;

        var mf = go.AddComponent<MeshFilter>();
        mf.sharedMesh = new Mesh();
        mf.sharedMesh.name = "Terrain";
        // Each piece is baked with its localToWorldMatrix. The new object sits at the origin with
        // no rotation, so the vertices land where the tiles were. Passing true merges everything
        // into one submesh for the single material.
        mf.sharedMesh.CombineMeshes(combine, true);
        mf.sharedMesh.Optimize();
        
        MeshCollider mc = go.AddComponent<MeshCollider>();
        mc.sharedMesh = mf.sharedMesh;
    }
}
