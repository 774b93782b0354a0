/*
 * Keeps a unit at its residence. Outside and more than 0.5 units from the door, it walks there.
 * Inside, empty-handed and with open requests, it fetches goods from a marketplace. Otherwise it
 * enters.
 */
using UnityEngine;

public class StateLiving : State
{
    public StateLiving(Unit owner) : base(owner)
    {

    }

    public override bool PassPreConditions()
    {
        if (!Owner.IsInsideOfStructure && Vector3.Distance(Owner.transform.position, Owner.Residence.Structure.DoorPosition) > 0.5f)
        {
            Owner.Brain.PushState(new StateMoving(Owner, Owner.Residence.Structure.DoorPosition));
            return false;
        }        
        
        if (Owner.IsInsideOfStructure && Owner.CarriedGoods.Length <= 0 && Owner.RequestedGoods.Count > 0)
        {
            // Residence.ProduceGold is passed as the callback, so it runs after the goods are
            // loaded.
            Owner.Brain.PushState(new StateGettingGoods(Owner, true, Owner.Residence.ProduceGold));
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
