/*
 * Workplace counterpart of the living state. It walks the unit to the workplace door and enters.
 * At a factory, when the unit is inside, empty-handed and has open requests, it first fetches
 * goods.
 */
using UnityEngine;

public class StateWorking : State
{
    public StateWorking(Unit owner) : base(owner)
    {

    }

    public override bool PassPreConditions()
    {
        if (!Owner.IsInsideOfStructure && Vector3.Distance(Owner.transform.position, Owner.Workplace.Structure.DoorPosition) > 0.5f)
        {
            Owner.Brain.PushState(new StateMoving(Owner, Owner.Workplace.Structure.DoorPosition));
            return false;
        }

        if (Owner.IsInsideOfStructure && Owner.Workplace.IsFactory && Owner.CarriedGoods.Length <= 0 && Owner.RequestedGoods.Count > 0)
        {
            // There is no marketplace and no callback here, so goods come from the nearest
            // structure dealing in RequestedGoods[0].
            Owner.Brain.PushState(new StateGettingGoods(Owner, false, null));
            return false;
        }   
        
        return true;
    }

    public override bool Process()
    {
        if (!Owner.IsInsideOfStructure)
        {
            Owner.EnterInStructure();
        }

        return true;
    }
}
