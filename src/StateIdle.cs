/*
 * Default unit state that waits until movement stops, then pushes a working state if the unit has
 * a workplace, or else a living state if it has a residence. A workplace wins when both are set.
 */
using UnityEngine;

public class StateIdle : State
{
    public StateIdle(Unit owner) : base(owner){}

    public override bool PassPreConditions()
    {
        return !Owner.Movement.IsMoving;
    }

    public override bool Process()
    {
        if (Owner.HasWorkplace)
        {
            Owner.Brain.PushState(new StateWorking(Owner));
        }
        else if (Owner.HasResidence)
        {
            Owner.Brain.PushState(new StateLiving(Owner));
        }

        // This always returns false, so this state never reports itself finished.
        return false;
    }

    private Vector3 GetRandomPosition()
    {
        Vector2 rndPos = Random.insideUnitCircle * Random.Range(2, 5);
        Vector3 newPos = Owner.transform.position;
        newPos.x += rndPos.x;
        newPos.z += rndPos.y;

        return newPos;
    }
}
