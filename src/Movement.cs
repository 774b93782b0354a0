using UnityEngine;

/// <summary>
/// Walks the unit along the waypoints the Pathfinder returns, in game time, facing where it goes.
/// </summary>
public class Movement : MonoBehaviour
{
    public delegate void OnMovementFinished();
    public OnMovementFinished OnMovementFinishedDelegate;

    public float Speed = 3;

    private Vector3[] path;
    private int targetIndex;
    private bool isMoving;

    /// <summary>
    /// True from MoveTo until the unit arrives or its path fails.
    /// </summary>
    public bool IsMoving { get { return isMoving; } }

    public void MoveTo(Vector3 target)
    {
        isMoving = true;
        path = null;
        Pathfinder.RequestPath(transform.position, target, OnPathFound);
    }

    private void OnPathFound(Vector3[] waypoints, bool success)
    {
        // A failed search ends the move where the unit stands.
        if (!success)
        {
            FinishMovement();
            return;
        }

        path = waypoints;
        targetIndex = 0;
    }

    private void Update()
    {
        if (!isMoving || path == null)
            return;

        if (targetIndex >= path.Length)
        {
            FinishMovement();
            return;
        }

        Vector3 waypoint = path[targetIndex];
        waypoint.y = transform.position.y;

        transform.LookAt(waypoint);
        transform.position = Vector3.MoveTowards(transform.position, waypoint, Speed * Time.deltaTime);

        if (transform.position == waypoint)
            targetIndex++;
    }

    /// <summary>
    /// The handlers of this move are called once and dropped, so each move has only its own.
    /// </summary>
    private void FinishMovement()
    {
        isMoving = false;
        path = null;

        OnMovementFinished finished = OnMovementFinishedDelegate;
        OnMovementFinishedDelegate = null;

        if (finished != null)
            finished();
    }
}
