using UnityEngine;

/// <summary>
/// One cell of GridManager's grid, with the A* costs of the last search that reached it.
/// </summary>
public class Node : IHeapItem<Node>
{
    public bool Walkable;
    public Vector3 WorldPosition;
    public int GridX;
    public int GridY;

    public int G;
    public int H;
    public Node Parent;

    private int heapIndex;

    public Node(bool walkable, Vector3 worldPosition, int gridX, int gridY)
    {
        Walkable = walkable;
        WorldPosition = worldPosition;
        GridX = gridX;
        GridY = gridY;
    }

    public int F
    {
        get
        {
            return G + H;
        }
    }

    public int HeapIndex
    {
        get
        {
            return heapIndex;
        }
        set
        {
            heapIndex = value;
        }
    }

    /// <summary>
    /// The lower F comes first, and on equal F the lower H.
    /// </summary>
    public int CompareTo(Node other)
    {
        int compare = F.CompareTo(other.F);

        if (compare == 0)
            compare = H.CompareTo(other.H);

        return -compare;
    }
}
