/*
 * Runs a production building that turns the goods in ProductionNeeds into its Production output
 * with the help of spawned workers. Awake hooks the interaction delegate and gives each needed
 * type a stock entry of 0. Start registers the building with GoodsManager as producer and
 * consumer, then spawns MaxWorkers units. CanProduce refuses until a worker is inside and every
 * input is in the internal stock; meanwhile it moves carried goods into that stock or sends an
 * idle worker to fetch them. Produce then spends the inputs, waits ProductionTime, pays GoldTax
 * and adds the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Factory : Workplace
{
    /// <summary>
    /// Number of units Start spawns; also the initial capacity of both worker lists.
    /// </summary>
    public int MaxWorkers;
    public Goods[] ProductionNeeds;

    public bool HasWorkersInside
    {
        get
        {
            return workersInside.Count > 0;
        }
    }

    /// <summary>
    /// Holds one key per ProductionNeeds type, added in Awake. HasInStock reads it with the
    /// indexer, so asking for any other type throws KeyNotFoundException.
    /// </summary>
    private Dictionary<GoodsType, int> internalGoodsStock;
    /// <summary>
    /// Types a worker has already been sent for. CanProduce checks it so each input is requested
    /// once, and removes the entry when that input is unloaded.
    /// </summary>
    private List<GoodsType> requestedGoods;
    /// <summary>
    /// workers lists every unit this factory spawned; workersInside is the subset currently in the
    /// building, and production needs at least one of them.
    /// </summary>
    private List<Unit> workers, workersInside;

    /// <summary>
    /// Fills the array by casting each index to GoodsType, so it relies on the enum running from 0
    /// to n-1; types the factory does not need report 0. Example: with only Wood needed and 3 in
    /// stock, every slot is 0 except Wood's, which is 3.
    /// </summary>
    public int[] GetInternalGoodsStock()
    {
        int[] stock = new int[Enum.GetValues(typeof(GoodsType)).Length];

        for (int i = 0; i < stock.Length; i++)
            stock[i] = internalGoodsStock.ContainsKey((GoodsType)i) ? internalGoodsStock[(GoodsType)i] : 0;

        return stock;
    }

    private void Awake()
    {
        Structure.OnInteractionDelegate += OnInteraction;

        workers = new List<Unit>(MaxWorkers);
        workersInside = new List<Unit>(MaxWorkers);

        internalGoodsStock = new Dictionary<GoodsType, int>(ProductionNeeds.Length);
        requestedGoods = new List<GoodsType>(ProductionNeeds.Length);

        // Every input starts at 0, so CanProduce requests each one before the first cycle.
        for (int i = 0, len = ProductionNeeds.Length; i < len; i++)
            internalGoodsStock.Add(ProductionNeeds[i].Type, 0);
    }

    private void Start()
    {
        GoodsManager.SubscribeProducer(GoldTax, new Goods(Production.Type, Production.Amount));

        GoodsManager.SubscribeConsumer(ProductionNeeds);

        // When at least MaxWorkers units are already listed, they are destroyed from the end of
        // the list before MaxWorkers new ones are spawned.
        if(workers.Count >= MaxWorkers)
            for (int i = workers.Count - 1; i >= 0; i--)
            {
                GameObject curWorker = workers[i].gameObject;

                workers.RemoveAt(i);
                Destroy(curWorker);
            }

        for (int i = 0; i < MaxWorkers; i++)
            SpawnWorkers();
    }

    public void DestroyFactory()
    {
        // Passes the same tax and output values as Start, so GoodsManager removes what was
        // registered.
        GoodsManager.UnsubscribeProducer(GoldTax, new Goods(Production.Type, Production.Amount));

        GoodsManager.UnsubscribeConsumer(ProductionNeeds);

        RemoveAllWorkers();
    }

    protected void SpawnWorkers()
    {
        Unit newWorker = Instantiate(UnitsManager.Shared.CivilianPrefab, Structure.DoorPosition, Quaternion.Euler(Vector3.forward)) .GetComponent<Unit>();

        workers.Add(newWorker);

        newWorker.Workplace = this;
        newWorker.EnterInStructure();
    }

    private void RemoveAllWorkers()
    {
        if (workers.Count > 0)
        {
            // Destroys the units before clearing both lists; workersInside only ever holds members
            // of workers, so it is cleared too.
            for (int i = workers.Count - 1; i >= 0 ; i--)
                Destroy(workers[i].gameObject);

            workers.Clear();
            workersInside.Clear();
        }
    }

    public void EnterInWorkplace(Unit unit)
    {
        // Only units spawned by this factory are taken in, and their mesh is hidden while they are
        // inside.
        if(workers.Contains(unit))
        {
            workersInside.Add(unit);

            unit.Mesh.SetActive(false);
        }
    }

    public void ExitFromWorkplace(Unit unit)
    {
        if (workersInside.Contains(unit))
        {
            workersInside.Remove(unit);

            unit.Mesh.SetActive(true);
        }
    }

    public void AddGoodsToStock(int[] goodsToAdd)
    {
        // Assigns each value by GoodsType ordinal, replacing the current count rather than adding
        // to it; an index whose type has no key creates one.
        for (int i = 0; i < goodsToAdd.Length; i++)
        {
            Debug.Log(((GoodsType)i)+": "+goodsToAdd[i]);
            internalGoodsStock[(GoodsType)i] = goodsToAdd[i];
        }
    }

    /// <summary>
    /// Returns true only when no cycle is running, a worker is inside and every input is stocked.
    /// For each missing input it first looks for a worker inside who carries it; that worker's
    /// goods are added and the call returns false, so production starts on a later call. Otherwise,
    /// if the input is not yet requested, some structure produces it and the global stock holds
    /// enough, the first inside worker with no request gets it and is reserved through
    /// GoodsManager.
    /// </summary>
    protected override bool CanProduce()
    {
        if (isProducing || !HasWorkersInside)
            return false;

        // A factory with no inputs only needs a worker inside.
        if (ProductionNeeds.Length <= 0)
            return true;

        bool hasGoodsInInternalStock = true;

        for (int i = 0, len = ProductionNeeds.Length; i < len; i++)
        {
            if (!HasInStock(ProductionNeeds[i]))
            {
                hasGoodsInInternalStock = false;

                for (int w = 0, wlen = workersInside.Count; w < wlen; w++)
                {
                    // A null entry, such as a destroyed unit, ends the check for this call.
                    if (workersInside[w]==null)
                        return false;

                    if (workersInside[w].IsInsideOfStructure && workersInside[w].HasGoodsLoaded(ProductionNeeds[i].Type, ProductionNeeds[i].Amount))
                    {
                        // Only the amount of the first Goods returned by UnloadGoods is added to
                        // this input's stock.
                        internalGoodsStock[ProductionNeeds[i].Type] += workersInside[w].UnloadGoods()[0].Amount;
                        requestedGoods.Remove(ProductionNeeds[i].Type);

                        return false;
                    }
                }

                if (!requestedGoods.Contains(ProductionNeeds[i].Type) && StructuresManager.GetStructureByGoods(ProductionNeeds[i].Type) != null)
                {
                    if(GoodsManager.HasInStock(ProductionNeeds[i].Type, ProductionNeeds[i].Amount))
                    {
                        for (int w = 0, wlen = workersInside.Count; w < wlen; w++)
                        {
                            if (workersInside[w].RequestedGoods.Count <= 0)
                            {
                                workersInside[w].RequestedGoods.Add(new Goods(ProductionNeeds[i].Type, ProductionNeeds[i].Amount));

                                GoodsManager.ReserveGoods(workersInside[w]);

                                requestedGoods.Add(ProductionNeeds[i].Type);
                                break;
                            }
                        }
                    }
                }
            }
        }

        return hasGoodsInInternalStock;
    }

    protected override IEnumerator Produce()
    {
        isProducing = true;

        // Inputs are deducted before the timer starts, so they are spent while the cycle is still
        // running.
        for (int i = 0, len = ProductionNeeds.Length; i < len; i++)
            ConsumeGoodsInStock(ProductionNeeds[i].Type, ProductionNeeds[i].Amount);
        
        do
        {
            // Adds the frame time once per frame. The do-while always runs at least one frame,
            // even when ProductionTime is 0 or less.
            ElapsedProductionTime += Time.deltaTime;
            yield return null;
        }
        while (ElapsedProductionTime < ProductionTime);

        // Without enough gold, the cycle waits with the timer full until the tax can be paid.
        while (!GoodsManager.HasInStock(GoodsType.Gold, GoldTax))
            yield return null;

        if (GoodsManager.HasInStock(GoodsType.Gold, GoldTax))
        {
            GoodsManager.GetGoods(GoodsType.Gold, GoldTax);
            GoodsManager.AddGoods(Production.Type, Production.Amount);

            // Clearing isProducing and the timer lets CanProduce allow the next cycle.
            isProducing = false;
            ElapsedProductionTime = 0;
        }
    }

    public bool HasInStock(Goods goods)
    {
        return internalGoodsStock[goods.Type] >= goods.Amount;
    }

    private void ConsumeGoodsInStock(GoodsType goodsType, int amount)
    {
        // Skips types without a key, so only listed inputs are deducted.
        if (internalGoodsStock.ContainsKey(goodsType))
            internalGoodsStock[goodsType] -= amount;
    }

    protected override void OnInteraction()
    {
        FactoryWindow.Show(this);
    }
}
