/*
 * Runs a Workplace that produces its output with no inputs and no worker check. Awake hooks the
 * interaction delegate, Start registers it with GoodsManager, and DestroyProducer removes that
 * registration. Produce counts frame time up to ProductionTime. Then, when GoldTax gold is in
 * stock, it pays the tax, adds Production to the stock and resets for the next cycle.
 */
using System.Collections;
using UnityEngine;

public class Producer : Workplace
{
    private void Awake()
    {
        Structure.OnInteractionDelegate += OnInteraction;
    }

    private void Start()
    {
        GoodsManager.SubscribeProducer(GoldTax, new Goods(Production.Type, Production.Amount));
    }

    public void DestroyProducer()
    {
        GoodsManager.UnsubscribeProducer(GoldTax, new Goods(Production.Type, Production.Amount));
    }    

    protected override bool CanProduce()
    {
        if (isProducing)
            return false;

        return true;
    }

    protected override IEnumerator Produce()
    {
        isProducing = true;

        do
        {
            ElapsedProductionTime += Time.deltaTime;
            yield return null;
        }
        while (ElapsedProductionTime < ProductionTime);

        if (GoodsManager.HasInStock(GoodsType.Gold, GoldTax))
        {
            GoodsManager.GetGoods(GoodsType.Gold, GoldTax);
            GoodsManager.AddGoods(Production.Type, Production.Amount);

            isProducing = false;
            ElapsedProductionTime = 0;
        }
    }

    protected override void OnInteraction()
    {
        WorkplaceWindow.Show(this);
    }

}
