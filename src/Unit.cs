/*
 * MonoBehaviour for one unit. It holds the unit's goods, residence and workplace, and gets its
 * Brain and Movement from the same GameObject in Awake. Being inside a structure is encoded as the
 * Mesh object being inactive. Goods come in through LoadGoods, which shows a balloon, and leave
 * through UnloadGoods, which also clears the request list. The unit holds at most one balloon from
 * BalloonsManager at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit : MonoBehaviour
{
    public GameObject Mesh;
    public List<Goods> RequestedGoods;

    private Movement movement;
    private Brain brain;
    private List<Goods> carriedGoods;    
    private Balloon currentBalloon;

    public Movement Movement { get { return movement; } }
    public Residence Residence { get; set; }
    public bool HasResidence { get { return Residence != null; } }
    public Factory Workplace { get; set; }
    public bool HasWorkplace { get { return Workplace != null; } }
    public bool IsInsideOfStructure { get { return !Mesh.activeSelf; } }
    public Brain Brain { get { return brain; } }
    /// <summary>
    /// This returns a new array, so callers cannot add or remove carried goods through it.
    /// </summary>
    public Goods[] CarriedGoods { get { return carriedGoods.ToArray(); } }

    private void Awake()
    {
        carriedGoods = new List<Goods>();
        movement = transform.GetComponent<Movement>();
        brain = transform.GetComponent<Brain>();
    }

    void Start()
    {
        transform.SetParent(UnitsManager.Shared.transform);
    }

    public void LoadGoods(Goods[] goods)
    {
        carriedGoods.AddRange(goods);
        // This reads goods[0], so it expects a non-empty array. Loaded goods use dir 1, while
        // requests shown elsewhere use the default of -1.
        ShowBalloon(goods[0], 1);
    }

    public void ShowBalloon(Goods goods, int dir = -1)
    {
        if (currentBalloon != null)
        {
            HideBalloon();
        }

        currentBalloon = BalloonsManager.RequestBalloon();
        // The goods type's enum value is used as the index into GoodsSprite.
        currentBalloon.Show(this, GoodsManager.Shared.GoodsSprite[(int)goods.Type], dir);
    }

    public void HideBalloon()
    {
        if (currentBalloon != null)
        {
            currentBalloon.Hide();
            currentBalloon = null;
        }
    }

    public Goods[] UnloadGoods()
    {
        if (carriedGoods.Count > 0)
        {
            HideBalloon();

            // Goods are copied before Clear so the returned array survives the reset. When nothing
            // is carried, null is returned instead.
            List<Goods> cachedGoods = new List<Goods>(carriedGoods);
            carriedGoods.Clear();
            RequestedGoods.Clear();

            return cachedGoods.ToArray();
        }

        return null;
    }

    public bool HasGoodsLoaded(GoodsType goodsType, int amount)
    {
        // A single carried entry must hold the amount, since amounts are not summed. For example,
        // two wood entries of 3 do not satisfy an amount of 5.
        if (carriedGoods.Count <= 0) return false;

        for (int i = 0; i < carriedGoods.Count; i++)
        {
            if (carriedGoods[i].Type == goodsType && carriedGoods[i].Amount >= amount)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasGoodsLoaded()
    {
        return carriedGoods.Count >= 1;
    }

    public void EnterInStructure()
    {
        // Residence takes priority over workplace, and ExitFromStructure checks them in the same
        // order.
        if (HasResidence)
        {
            Residence.EnterInResidence(this);
        }
        else if (HasWorkplace)
        {
            Workplace.EnterInWorkplace(this);
        }
    }

    public void ExitFromStructure()
    {
        if (HasResidence)
        {
            Residence.ExitFromResidence(this);
        }
        else if (HasWorkplace)
        {
            Workplace.ExitFromWorkplace(this);
        }
    }
}
