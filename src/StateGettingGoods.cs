/*
 * Unit state that walks its owner to a structure, loads the goods GoodsManager reserved for it,
 * then runs an optional callback. The target is fixed at construction: either the nearest
 * marketplace or the nearest structure dealing in the first requested goods type.
 */
using UnityEngine;

public class StateGettingGoods : State
{
    private Structure targetStructure;
    private System.Action callbackToDo;

    public StateGettingGoods(Unit owner, bool needMarketplace = false, System.Action callback = null) : base(owner)
    {
        callbackToDo = callback;
        // The non-marketplace branch reads RequestedGoods[0], so it needs at least one requested
        // item.
        targetStructure = (needMarketplace) 
            ? StructuresManager.Shared.GetNearestStructure("Marketplace", Owner) 
            : StructuresManager.Shared.GetNearestStructure(StructuresManager.GetStructureByGoods(owner.RequestedGoods[0].Type).Name, Owner);
    }

    public override void Enter()
    {
        if (Owner.IsInsideOfStructure)
        {
            Owner.ExitFromStructure();
        }
    }

    public override bool PassPreConditions()
    {
        // If no structure was found, the unit skips walking and Process loads goods where it
        // stands.
        if (targetStructure == null) return true;

        if (Vector3.Distance(Owner.transform.position, targetStructure.DoorPosition) > 0.5f)
        {
            // While the unit walks, a balloon shows one requested item chosen at random.
            int index = Random.Range(0, Owner.RequestedGoods.Count);
            Owner.ShowBalloon(Owner.RequestedGoods[index]);

            Owner.Brain.PushState(new StateMoving(Owner, targetStructure.DoorPosition));
            return false;
        }
        return true;
    }

    public override bool Process()
    {
        Owner.LoadGoods(GoodsManager.GetReservedGoods(Owner));

        if (callbackToDo != null)
            callbackToDo();

        return true;
    }
}
