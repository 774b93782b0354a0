/*
 * One-shot move state. The first Process call subscribes to the owner's movement-finished event
 * and calls MoveTo, and Process returns true only after that event fires.
 */
using UnityEngine;

public class StateMoving : State
{
    private Vector3 positionToMove;
    private bool movementFinished;
    private bool requestedMovement;

    public StateMoving(Unit owner, Vector3 targetPosition) : base(owner)
    {
        positionToMove = targetPosition;
    }

    public override bool PassPreConditions()
    {
        return !Owner.Movement.IsMoving;
    }

    public override bool Process()
    {
        // The flag stops repeated Process calls from subscribing again and restarting the move.
        if (!requestedMovement)
        {
            requestedMovement = true;
            Owner.Movement.OnMovementFinishedDelegate += OnMovementFinished;
            Owner.Movement.MoveTo(positionToMove);
        }

        return movementFinished;
    }

    public void OnMovementFinished()
    {
        movementFinished = true;
    }
}
