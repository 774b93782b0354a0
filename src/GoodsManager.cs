/*
 * Singleton store of goods that keeps one stock entry per goods type, removes and adds amounts
 * through static calls, and mirrors the first three types on UI labels. Units can reserve goods,
 * which leave stock at once and are held per unit until collected. Per-type production and
 * consumption totals and a gold tax total change through subscribe and unsubscribe pairs and are
 * read back as a balance ratio.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class GoodsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static GoodsManager Shared;

    public TextMeshProUGUI[] MainGoodsLabels;
    public Sprite[] GoodsSprite;

    /// <summary>
    /// Indexed by (int)GoodsType; SetupGoods fills slot i with type i.
    /// </summary>
    private Goods[] inStock;
    /// <summary>
    /// Goods already deducted from stock, held per unit until GetReservedGoods hands them over.
    /// </summary>
    private Dictionary<Unit, Goods[]> reservation; 

    private int[] goodsConsumption;
    private int[] goodsProduction;

    private int goldConsumption;

    public int GoldConsumption
    {
        get
        {
            return goldConsumption;
        }
    }

    private void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Shared = this;

        reservation = new Dictionary<Unit, Goods[]>();

        // SetupGoods must come first, because AddGoods indexes inStock.
        SetupGoods();
        AddInitialResources();
    }

    private void Start()
    {
        UpdateMainLabel((int)(GoodsType.Wood));
        UpdateMainLabel((int)(GoodsType.Stone));
        UpdateMainLabel((int)(GoodsType.Gold));
    }

    void AddInitialResources()
    {
        AddGoods(GoodsType.Gold, 5000);
    }

    void SetupGoods()
    {
        // Sized from the enum's name count and filled by casting each index, so the enum values
        // must run from zero without gaps.
        inStock = new Goods[System.Enum.GetNames(typeof(GoodsType)).Length];

        for (int i = 0; i < inStock.Length; i++)
        {
            inStock[i] = new Goods((GoodsType)i, 0);
        }

        goodsConsumption = new int[inStock.Length];
        goodsProduction = new int[inStock.Length];
    }

    //STOCK CONTROL

    public static int CheckStockAmount(GoodsType goods) {
        return Shared.inStock[(int)goods].Amount;
    }

    public static bool HasInStock(GoodsType goods, int amountDesired) {
        // For example, a stock of 5 allows 5 but not 6.
        return Shared.inStock[(int)goods].Amount - amountDesired >= 0;
    }

    public int[] GoodsAmountInStock()
    {
        var arr = new int[inStock.Length];

        for (int i = 0; i < inStock.Length; i++)
        {
            arr[i] = inStock[i].Amount;
        }

        return arr;
    }

    /// <summary>
    /// Copies amounts by index without refreshing the labels.
    /// </summary>
    public void SetGoods(int[] amount)
    {
        for (int i = 0; i < amount.Length; i++)
        {
            inStock[i].Amount = amount[i];
        }
    }

    public static Goods GetGoods(GoodsType goods, int amount) {

        // Short stock returns null and leaves the stock untouched.
        if (!HasInStock(goods, amount))
            return null;

        Shared.inStock[(int)goods].Amount -= amount;
        Shared.UpdateMainLabel((int)goods);

        return new Goods(goods, amount);
    }

    public static void AddGoods(GoodsType goods, int amount)
    {

        Shared.inStock[(int)goods].Amount += amount;
        Shared.UpdateMainLabel((int)goods);
    }

    void UpdateMainLabel(int goodsIndex)
    {
        // Only the first three types have main labels; other indices are ignored.
        if (goodsIndex < 0 || goodsIndex > 2)
            return;

        MainGoodsLabels[goodsIndex].text = CheckStockAmount((GoodsType)goodsIndex).ToString();
    }

    //RESERVE

    public static bool ReserveGoods(Unit unit)
    {
        var goodsToReserve = new List<Goods>();

        // Each requested item fully in stock is taken and short items are skipped, so a
        // reservation can be partial. A unit that already holds a reservation gets nothing taken
        // and false.
        for (int i = 0; i < unit.RequestedGoods.Count; i++)
        {
            if (HasInStock(unit.RequestedGoods[i].Type, unit.RequestedGoods[i].Amount) && !Shared.reservation.ContainsKey(unit))
            {
                goodsToReserve.Add(GetGoods(unit.RequestedGoods[i].Type, unit.RequestedGoods[i].Amount));
            }
        }

        if (goodsToReserve.Count > 0)
        {
            Shared.reservation.Add(unit, goodsToReserve.ToArray());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hands over the unit's goods once and removes the entry; a second call returns null.
    /// </summary>
    public static Goods[] GetReservedGoods(Unit unit)
    {
        if (Shared.reservation.ContainsKey(unit))
        {
            var goods = Shared.reservation[unit];
            Shared.reservation.Remove(unit);
            return goods;
        }

        return null;
    }

    //STATISTICS

    public static void SubscribeConsumer(Goods[] goodsToConsume)
    {
        for (int i = 0; i < goodsToConsume.Length; i++)
        {
            Shared.goodsConsumption[(int)goodsToConsume[i].Type] += goodsToConsume[i].Amount;
        }
    }

    /// <summary>
    /// Cancels SubscribeConsumer only when given the same amounts.
    /// </summary>
    public static void UnsubscribeConsumer(Goods[] goodsToConsume)
    {
        for (int i = 0; i < goodsToConsume.Length; i++)
        {
            Shared.goodsConsumption[(int)goodsToConsume[i].Type] -= goodsToConsume[i].Amount;
        }
    }

    public static void SubscribeProducer(int goldTax, Goods goodsToProduce)
    {
        Shared.goldConsumption += goldTax;
        Shared.goodsProduction[(int)goodsToProduce.Type] += goodsToProduce.Amount;
    }

    public static void UnsubscribeProducer(int goldTax, Goods goodsToProduce)
    {
        Shared.goldConsumption -= goldTax;
        Shared.goodsProduction[(int)goodsToProduce.Type] -= goodsToProduce.Amount;
    }

    /// <summary>
    /// For example, production 3 and consumption 4 give 0.75; production covering consumption,
    /// including both at zero, gives 1.
    /// </summary>
    public static float GetBalancePercent(GoodsType goodsType)
    {
        var consumption = Shared.goodsConsumption[(int)goodsType];
        var production = Shared.goodsProduction[(int)goodsType];

        if (production >= consumption)
            return 1;

        if (production <= 0)
            return 0;

        // Reached only with production positive and below consumption, so the divisor is never
        // zero.
        return (float)production / consumption;
    }

    public static int GetTotalProduction(GoodsType goodsType)
    {
        return Shared.goodsProduction[(int)goodsType];
    }

    public static int GetTotalConsumption(GoodsType goodsType)
    {
        return Shared.goodsConsumption[(int)goodsType];
    }
}
