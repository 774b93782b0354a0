/*
 * Builds a square-cell grid over the ground area and marks each cell walkable when it overlaps the
 * ground layer and no obstacle layer. It maps world positions to cells, returns straight
 * neighbours for the pathfinder, and lets structures block or free the cells under their
 * footprint. Setup computes the cell counts that CreateGrid relies on, so Awake runs them in that
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GridManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance; later ones destroy their GameObject.
    /// </summary>
    public static GridManager Shared;

    [Range(0.1f,1)]
    public float NodeRadius = 0.5f;

    public Transform Ground;
    public Vector2 WorldSize;

    public LayerMask UnwalkableMask;
    public LayerMask GroundMask;

    public bool DrawGrid;

    Node[,] grid;
    /// <summary>
    /// Last path retraced by the pathfinder, drawn blue in the editor gizmos.
    /// </summary>
    public List<Node> path;

    float nodeDiameter;
    int gridSizeX, gridSizeY;

    public float NodeDiameter
    {
        get
        {
            return nodeDiameter;
        }
    }

    public int GridSizeX
    {
        get
        {
            return gridSizeX;
        }
    }

    public int GridSizeY
    {
        get
        {
            return gridSizeY;
        }
    }

    /// <summary>
    /// Total cell count, used as the pathfinder's heap capacity.
    /// </summary>
    public int MaxSize
    {
        get
        {
            return gridSizeX * gridSizeY;
        }
    }

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Shared = this;

        Setup();
        CreateGrid();
    }

    public void Setup()
    {
        nodeDiameter = NodeRadius * 2;
        // For example, WorldSize.x 20 and radius 0.5 give a diameter of 1 and 20 columns.
        gridSizeX = Mathf.RoundToInt(WorldSize.x / nodeDiameter);
        gridSizeY = Mathf.RoundToInt(WorldSize.y / nodeDiameter);
    }

    public void CreateGrid()
    {
        grid = new Node[gridSizeX, gridSizeY];
        // Corner of the area, half its size left and back from the ground's position.
        Vector3 worldBottomLeft = Ground.position
            - Vector3.right * WorldSize.x / 2
            - Vector3.forward * WorldSize.y / 2;

        for (int x = 0; x < gridSizeX; x++)
        {
            for (int y = 0; y < gridSizeY; y++)
            {
                // Offset by the radius so each point is the cell's centre.
                Vector3 worldPoint = worldBottomLeft
                    + Vector3.right * (x * nodeDiameter + NodeRadius) 
                    + Vector3.forward * (y * nodeDiameter + NodeRadius);

                bool walkable = !(Physics.CheckSphere(worldPoint, NodeRadius, UnwalkableMask));
                // A cell is walkable only with no obstacle collider and some ground collider
                // within its radius.
                walkable = walkable && Physics.CheckSphere(worldPoint, NodeRadius, GroundMask);
                grid[x, y] = new Node(walkable, worldPoint, x, y);
            }
        }
    }

    public List<Node> GetNeighbours(Node node)
    {
        List<Node> neighbours = new List<Node>();

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0)
                    continue;

                int checkX = node.GridX + x;
                int checkY = node.GridY + y;

                // Only the four straight neighbours pass; diagonals are excluded, and edge cells
                // get two or three.
                if(checkX != node.GridX && checkY == node.GridY || checkY != node.GridY && checkX == node.GridX) //Verifica se esta em cruz
                    if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                    {
                        neighbours.Add(grid[checkX, checkY]);
                    }
            }
        }

        return neighbours;
    }

    public static Node WorldToNodePosition(float x, float z)
    {
        return WorldToNodePosition(new Vector3(x, 0, z));
    }

    public static Node WorldToNodePosition(Vector3 worldPosition)
    {
        // Measured from the world origin: with WorldSize.x 20 and 20 columns, x 0 gives 0.5, and
        // 9.5 rounds to column 10; positions outside are clamped to edge cells.
        float percentX = (worldPosition.x + Shared.WorldSize.x / 2) / Shared.WorldSize.x;
        float percentY = (worldPosition.z + Shared.WorldSize.y / 2) / Shared.WorldSize.y;
        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);

        int x = Mathf.RoundToInt((Shared.gridSizeX - 1) * percentX);
        int y = Mathf.RoundToInt((Shared.gridSizeY - 1) * percentY);

        return Shared.grid[x, y];
    }

    public static void SubscribeStructure(Vector3 structurePosition, Vector2 structureSize)
    {
        // Samples the footprint in steps of one cell diameter, edges included; a 2 by 2 structure
        // at x 5 with diameter 1 samples x 4, 5 and 6.
        Vector3 startPosition = structurePosition - Vector3.right * structureSize.x / 2 - Vector3.forward * structureSize.y / 2;
        Vector3 endPosition = structurePosition + Vector3.right * structureSize.x / 2 + Vector3.forward * structureSize.y / 2;

        for (float x = startPosition.x; x <= endPosition.x; x += Shared.nodeDiameter)
        {
            for (float z = startPosition.z; z <= endPosition.z; z += Shared.nodeDiameter)
            {
                WorldToNodePosition(x, z).Walkable = false;
            }
        }
    }

    public static void UnsubscribeStructure(Vector3 structurePosition, Vector2 structureSize)
    {
        Vector3 startPosition = structurePosition - Vector3.right * structureSize.x / 2 - Vector3.forward * structureSize.y / 2;
        Vector3 endPosition = structurePosition + Vector3.right * structureSize.x / 2 + Vector3.forward * structureSize.y / 2;

        for (float x = startPosition.x; x <= endPosition.x; x += Shared.nodeDiameter)
        {
            for (float z = startPosition.z; z <= endPosition.z; z += Shared.nodeDiameter)
            {
                // Frees every sampled cell of the footprint.
                WorldToNodePosition(x, z).Walkable = true;
            }
        }
    }

    /// <summary>
    /// Uses the same sampling as SubscribeStructure and stops at the first blocked cell.
    /// </summary>
    public bool AreaIsFree(Vector3 structurePosition, Vector2 structureSize)
    {
        Vector3 startPosition = structurePosition - Vector3.right * structureSize.x / 2 - Vector3.forward * structureSize.y / 2;
        Vector3 endPosition = structurePosition + Vector3.right * structureSize.x / 2 + Vector3.forward * structureSize.y / 2;

        for (float x = startPosition.x; x <= endPosition.x; x += Shared.nodeDiameter)
        {
            for (float z = startPosition.z; z <= endPosition.z; z += Shared.nodeDiameter)
            {
                if (!WorldToNodePosition(x, z).Walkable)
                    return false;
            }
        }

        return true;
    }

    void OnDrawGizmos()
    {
        if (!DrawGrid)
            return;

        Gizmos.DrawWireCube(Ground.position, new Vector3(WorldSize.x, 0.1f, WorldSize.y));

        if(grid != null)
        {
            foreach (Node n in grid)
            {
                // White is walkable and red blocked; membership in the last path overrides either
                // with blue.
                Gizmos.color = (n.Walkable) ? Color.white : Color.red;

                if (path != null)
                    if (path.Contains(n)) { 
                        Gizmos.color = Color.blue;
                    }

                Gizmos.DrawCube(n.WorldPosition, Vector3.one * (nodeDiameter - 0.1f));
            }
        }
    }
}
