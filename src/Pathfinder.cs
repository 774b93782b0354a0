/*
 * Serves path requests one at a time: each request is queued, and when no search is running the
 * next one starts an A* search over the grid in a coroutine. The result becomes waypoint positions
 * passed to that request's callback, after which the next queued request starts. Costs are stored
 * on the shared grid nodes, so only one search may run at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder : MonoBehaviour
{
    public static Pathfinder Shared;

    private struct PathRequest
    {
        public Vector3 pathStart, pathEnd;
        public Action<Vector3[], bool> callback;

        public PathRequest(Vector3 _start, Vector3 _end, Action<Vector3[], bool> _callback)
        {
            pathStart = _start;
            pathEnd = _end;
            callback = _callback;
        }
    }

    Queue<PathRequest> pathRequestQueue;
    PathRequest currentPathRequest;

    /// <summary>
    /// True from dequeuing a request until its callback returns.
    /// </summary>
    bool isProcessingPath;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Shared = this;
        pathRequestQueue = new Queue<PathRequest>();
    }

    public static void RequestPath(Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool> callback)
    {
        PathRequest newRequest = new PathRequest(pathStart, pathEnd, callback);

        Shared.pathRequestQueue.Enqueue(newRequest);
        Shared.TryProcessNext();
    }

    void TryProcessNext()
    {
        if(!isProcessingPath && pathRequestQueue.Count > 0)
        {
            currentPathRequest = pathRequestQueue.Dequeue();
            isProcessingPath = true;
            StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd);
        }
    }

    /// <summary>
    /// A request made inside the callback is only queued, since the flag is still set, and starts
    /// from the TryProcessNext call below.
    /// </summary>
    void FinishedProcessingPath(Vector3[] path, bool success)
    {
        currentPathRequest.callback(path, success);
        isProcessingPath = false;
        TryProcessNext();
    }

    void StartFindPath(Vector3 startPos, Vector3 targetPos)
    {
        StartCoroutine(FindPath(startPos, targetPos));
    }

    IEnumerator FindPath(Vector3 startPos, Vector3 targetPos)
    {
        Vector3[] waypoints = new Vector3[0];
        bool pathSuccess = false;

        Node startNode = GridManager.WorldToNodePosition(startPos);
        Node targetNode = GridManager.WorldToNodePosition(targetPos);

        // An unwalkable target is swapped for its first walkable straight neighbour; if none
        // exists the target stays and the search fails.
        if (!targetNode.Walkable)
        {
            targetNode = GetWalkableTarget(targetNode);
        }

        // Capacity equals the cell count, enough for every node.
        Heap<Node> openSet = new Heap<Node>(GridManager.Shared.MaxSize);
        HashSet<Node> closedSet = new HashSet<Node>();
        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            Node currentNode = openSet.RemoveFirst();
            closedSet.Add(currentNode);

            if (currentNode == targetNode)
            {
                pathSuccess = true;
                break;
            }

            foreach (Node neighbour in GridManager.Shared.GetNeighbours(currentNode))
            {
                if (!neighbour.Walkable || closedSet.Contains(neighbour))
                    continue;

                // A node outside this search's open set is always overwritten, so costs left from
                // an earlier search do not carry over.
                int newMovementCostToNeighbour = currentNode.G + GetDistance(currentNode, neighbour);
                if (newMovementCostToNeighbour < neighbour.G || !openSet.Contains(neighbour))
                {
                    neighbour.G = newMovementCostToNeighbour;
                    neighbour.H = GetDistance(neighbour, targetNode);
                    neighbour.Parent = currentNode;

                    if (!openSet.Contains(neighbour))
                    {
                        openSet.Add(neighbour);
                    }
                    else
                    {
                        openSet.UpdateItem(neighbour);
                    }
                }
            }
        }
        // The whole search runs within one frame; this only delays the result to the next frame.
        yield return null;
        if (pathSuccess)
        {
            waypoints = RetracePath(startNode, targetNode);
        }

        FinishedProcessingPath(waypoints, pathSuccess);
    }

    Node GetWalkableTarget(Node target)
    {
        var targetNeighbours = GridManager.Shared.GetNeighbours(target);

        for (int i = 0; i < targetNeighbours.Count; i++)
        {
            if (targetNeighbours[i].Walkable)
                return targetNeighbours[i];
        }

        return target;
    }

    /// <summary>
    /// Follows parents back from the end; the end is included and the start left out, so a start
    /// equal to the target yields an empty successful path.
    /// </summary>
    Vector3[] RetracePath(Node startNode, Node endNode)
    {
        List<Node> path = new List<Node>();
        Node currentNode = endNode;

        while (currentNode != startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.Parent;
        }
        path.Reverse();

        GridManager.Shared.path = path;

        return GetPathPositions(path);
    }

    Vector3[] GetPathPositions(List<Node> path)
    {
        Vector3[] waypoints = new Vector3[path.Count];

        for (int i = 0; i < path.Count; i++)
        {
            waypoints[i] = path[i].WorldPosition;
        }

        return waypoints;
    }

    int GetDistance(Node nodeA, Node nodeB)
    {
        int distX = Mathf.Abs(nodeA.GridX - nodeB.GridX);
        int distY = Mathf.Abs(nodeA.GridY - nodeB.GridY);

        // Straight steps cost 10 and diagonal steps 14; for example, 3 across and 1 up gives 14 +
        // 20 = 34.
        if (distX > distY)
            return 14 * distY + 10 * (distX - distY);

        return 14 * distX + 10 * (distY - distX);
    }
}
