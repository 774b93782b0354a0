/*
 * Models a house that keeps one civilian, adds gold production to ResidencesManager, consumes the
 * goods LevelingSystem sets for its Level and SubLevel, and climbs levels while satisfied.
 * SetupResidence runs once and registers with ResidencesManager, UnitsManager and GoodsManager.
 * Each unpaused frame, Update measures satisfaction from the global stock, advances the
 * consumption timer and, while every good is at least 90% satisfied, advances the level-up timer.
 * Every change to Level or SubLevel unsubscribes from the managers first and subscribes again
 * afterwards, so each manager sees the same values going out as came in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Residence : MonoBehaviour
{
    public Animator Animator;
    public Transform[] Meshes;
    public AlertsIcons AlertsIcons;

    public AudioSource LevelUpAudio;

    /// <summary>
    /// GoldAmountToProduce is indexed by Level - 1 here and in ResidencesManager, so it needs one
    /// entry per level reached.
    /// </summary>
    [Header("Gold Production:")]    
    public int[] GoldAmountToProduce;


    [Header("Consumption:")]
    public float TimeForConsumption;
    /// <summary>
    /// One entry per GoodsType from setup. Goods carried home land here, and Consume empties it.
    /// </summary>
    private Dictionary<GoodsType, int> internalGoodsStock;
        
    /// <summary>
    /// Satisfaction per GoodsType from 0 to 1. It is refreshed each frame for the current
    /// consumption goods only; other types keep their last value.
    /// </summary>
    private Dictionary<GoodsType, float> consumptionPercentage;
    private GoodsForConsumption currentGoodsForConsumption;

    /// <summary>
    /// myCivilian is the single unit this house spawns; myCivilianInside is set only while that
    /// unit is in the house.
    /// </summary>
    private Unit myCivilian, myCivilianInside;

    /// <summary>
    /// Added to UnitsManager on setup and removed on teardown, although only one civilian object is
    /// spawned.
    /// </summary>
    public int CivilliansCapacity = 2;
    private Structure structure;

    /// <summary>
    /// Keeps Start and ForceLevelUp from registering twice; ForceLevelUp clears it to run setup
    /// again.
    /// </summary>
    private bool setuped;

    [Header("Level Settings:")]
    public int Level = 1;

    public int SubLevel { get; set; }

    /// <summary>
    /// Which mercadories internal stock it has.
    /// </summary>
    public Dictionary<GoodsType, int> InternalGoodsStock
    {
        get
        {
            return internalGoodsStock;
        }
    }

    public Structure Structure
    {
        get
        {
            return structure;
        }
    }

    public bool HasCiviliansInside
    {
        get
        {
            return myCivilianInside != null;
        }
    }

    public GoodsForConsumption GoodsForConsumption
    {
        get
        {
            return currentGoodsForConsumption;
        }
    }

    /// <summary>
    /// How many seconds residence elapsed to consume.
    /// </summary>
    public float ElapsedConsumptionTime { get; set; }

    /// <summary>
    /// How many seconds residence elapsed to level up.
    /// </summary>
    public float ElapsedTimeToLevelUp { get; set; }

    /// <summary>
    /// How many seconds residence needed to level up.
    /// </summary>
    public float TimeToLevelUp = 120;

    private void Awake()
    {
        structure = transform.GetComponent<Structure>();
        structure.OnInteractionDelegate += OnInteraction;
    }

    private void Start()
    {
        SetupResidence();
    }

    public void SetupResidence(bool setSubLevel=true)
    {
        if (setuped)
            return;

        setuped = true;

        ResidencesManager.SubscribeResidence(this);

        // Fills both dictionaries by enum ordinal, so every GoodsType has an entry and later
        // indexer reads never miss.
        int goodsEnumLen = System.Enum.GetNames(typeof(GoodsType)).Length;

        internalGoodsStock = new Dictionary<GoodsType, int>();
        consumptionPercentage = new Dictionary<GoodsType, float>();

        for (int i = 0; i < goodsEnumLen; i++)
        {
            internalGoodsStock.Add((GoodsType)i, 0);
            consumptionPercentage.Add((GoodsType)i, 0);
        }

        for (int i = 0; i < CivilliansCapacity; i++)
            UnitsManager.AddUnit();

        SpawnCivilian();

        // A new house starts at sublevel 0 once the game is past level 1, otherwise at the current
        // global sublevel.
        if (setSubLevel)
            SubLevel = LevelingSystem.Shared.CurrentLevel > 1 ? 0 : LevelingSystem.Shared.CurrentSubLevel;

        currentGoodsForConsumption = LevelingSystem.Shared.GoodsForResidenceConsumption(Level, SubLevel);
        GoodsManager.SubscribeConsumer(currentGoodsForConsumption.Goods);
    }

    private void Update()
    {
        if (GameManager.Shared.IsPaused)
            return;

        UpdateConsumptionPercentage();

        ProcessConsumption();

        // The level-up timer only advances while the house is satisfied and holds its value
        // otherwise. Past TimeToLevelUp, it asks LevelingSystem every frame and resets only when a
        // level up is allowed.
        if (IsFullySatisfed())
        {
            if (ElapsedTimeToLevelUp <= TimeToLevelUp)
                ElapsedTimeToLevelUp += Time.deltaTime;
            else
            {
                if (LevelingSystem.Shared.AllowLevelUp(this))
                {
                    ElapsedTimeToLevelUp = 0;
                    LevelUp();
                }
            }
        }
    }

    public void DestroyResidence()
    {
        ResidencesManager.UnsubscribeResidence(this);

        GoodsManager.UnsubscribeConsumer(currentGoodsForConsumption.Goods);

        RemoveAllCivilians();
    }

    #region Level Up
    /// <summary>
    /// Example, with 2 sublevels for level 1: a level 1 house at SubLevel 1 while the game is at
    /// level 2 first moves to SubLevel 2, then on the next call takes a full level up. A house at
    /// the global level but behind its sublevel catches up. Only a house already at the global
    /// level and sublevel pushes LevelingSystem forward, following the type it returns.
    /// </summary>
    public void LevelUp()
    {
        // Verify if has reached the maximum level
        if (Level >= 3 && SubLevel >= LevelingSystem.Shared.GetSpecificSubLevelAmount(3))
            return;

        // Verify if residence is below current level
        if (Level < LevelingSystem.Shared.CurrentLevel)
        {
            if (SubLevel + 1 <= LevelingSystem.Shared.GetSpecificSubLevelAmount(Level))
                DoSubLevelUp();
            else
                DoLevelUp();

            return;
        }
        else if (Level == LevelingSystem.Shared.CurrentLevel && SubLevel + 1 <= LevelingSystem.Shared.CurrentSubLevel)
        {
            DoSubLevelUp();
            return;
        }

        LevelUpType type = LevelingSystem.Shared.LevelUp();

        // Any other LevelUpType value leaves the house unchanged.
        switch (type)
        {
            case LevelUpType.Sublevel:
                DoSubLevelUp();
                break;
            case LevelUpType.Level:
                DoLevelUp();
                break;
        }
    }

    public void PlayLevelUpAudio()
    {
        if(GameManager.Shared.SFX)
            LevelUpAudio.Play();
    }

    private void DoSubLevelUp()
    {
        // Gold production depends only on Level, so ResidencesManager is not touched here; only
        // the goods registration is swapped around the increment.
        GoodsManager.UnsubscribeConsumer(currentGoodsForConsumption.Goods);

        SubLevel++;
        currentGoodsForConsumption = LevelingSystem.Shared.GoodsForResidenceConsumption(Level, SubLevel);

        GoodsManager.SubscribeConsumer(currentGoodsForConsumption.Goods);
    }

    private void DoLevelUp()
    {
        // Unsubscribing before Level++ removes the old level's gold amount, and subscribing
        // afterwards adds the new one: for example, 5 out and 8 in when the first two
        // GoldAmountToProduce entries are 5 and 8.
        ResidencesManager.UnsubscribeResidence(this);
        GoodsManager.UnsubscribeConsumer(currentGoodsForConsumption.Goods);

        SubLevel = 0;
        Level++;
        currentGoodsForConsumption = LevelingSystem.Shared.GoodsForResidenceConsumption(Level, 0);

        ResidencesManager.SubscribeResidence(this);
        GoodsManager.SubscribeConsumer(currentGoodsForConsumption.Goods);

        // Starts the animation and sound after a random delay of 0.1 to 1 second.
        StartCoroutine(DelayedLevelUpAnimation(Random.Range(0.1f, 1f)));
    }

    IEnumerator DelayedLevelUpAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);

        Animator.SetTrigger("LevelUp");
        PlayLevelUpAudio();
    }

    public void ForceLevelUp(int level, int subLevel)
    {
        // Removed under the old level's gold amount before Level changes; SetupResidence then
        // subscribes it again with the new amount. A residence already set up also drops its old
        // goods and units, which setup adds again.
        ResidencesManager.UnsubscribeResidence(this);

        if (setuped)
        {
            GoodsManager.UnsubscribeConsumer(currentGoodsForConsumption.Goods);

            for (int i = 0; i < CivilliansCapacity; i++)
                UnitsManager.RemoveUnit();
        }

        SubLevel = subLevel;
        Level = level;

        setuped = false;
        // Passing false keeps the SubLevel just assigned instead of deriving it from
        // LevelingSystem.
        SetupResidence(false);

        LevelUpMesh();
    }

    public void LevelUpMesh()
    {
        // Hides the lower levels' meshes and shows the current one; Level must be between 1 and
        // Meshes.Length.
        for (int i = 0; i < Level - 1; i++)
            Meshes[i].gameObject.SetActive(false);
        Meshes[Level - 1].gameObject.SetActive(true);
    }
    #endregion

    #region Goods Stocks
    public void AddInternalGoods(int[] values)
    {
        // Adds by GoodsType ordinal; values must not be longer than the enum, since the indexer
        // throws on a missing key.
        for (int i = 0, len = values.Length; i < len; i++)
            internalGoodsStock[(GoodsType)i] += values[i];
    }
    #endregion

    #region Consumption
    /// <summary>
    /// True when every current consumption good is at least 90% satisfied; an empty list counts as
    /// satisfied.
    /// </summary>
    private bool IsFullySatisfed()
    {
        for (int i = 0; i < currentGoodsForConsumption.Goods.Length; i++)
        {
            if (consumptionPercentage[currentGoodsForConsumption.Goods[i].Type] < .9f)
                return false;
        }

        return true;
    }

    private void UpdateConsumptionPercentage()
    {
        for (int i = 0; i < currentGoodsForConsumption.Goods.Length; i++)
            consumptionPercentage[currentGoodsForConsumption.Goods[i].Type] =  CalculateConsumptionPercentage(currentGoodsForConsumption.Goods[i].Type);
    }

    /// <summary>
    /// Get how much the residence was satisfed with the overall goods consumption.
    /// </summary>
    /// <param name="goodsType"></param>
    /// <returns></returns>
    public float GetConsumptionPercentage(GoodsType goodsType)
    {
        return consumptionPercentage[goodsType];        
    }

    /// <summary>
    /// Verify if can consume goods and then consume them, with specific time between consumption.
    /// </summary>
    private void ProcessConsumption()
    {
        // Once the interval has passed, the timer stops. The house then tries every frame, and
        // only Consume resets the timer.
        if(ElapsedConsumptionTime <= TimeForConsumption)
            ElapsedConsumptionTime += Time.deltaTime;
        else if (ElapsedConsumptionTime >= TimeForConsumption && CanConsume())
            Consume();
    }

    /// <summary>
    /// Check if residence has one of consumption goods in its internal stock and if not, request in marketplace.
    /// </summary>
    /// <returns></returns>
    private bool CanConsume()
    {
        if (!HasCiviliansInside)
            return false;

        // Any single consumption good held in full in the internal stock is enough.
        for (int i = 0, len = currentGoodsForConsumption.Goods.Length; i < len; i++)
        {
            if (HasInInternalStock(currentGoodsForConsumption.Goods[i]))
                return true;
        }

        // try get in civillian loaded goods.
        if (myCivilian.IsInsideOfStructure && myCivilian.HasGoodsLoaded())
        {
            // Everything the civilian carries goes into the internal stock and counts as
            // consumable at once, whatever the goods are.
            Goods[] goodsLoaded = myCivilian.UnloadGoods();
            for (int i = 0, len = goodsLoaded.Length; i < len; i++)
            {
                internalGoodsStock[goodsLoaded[i].Type] += goodsLoaded[i].Amount;
            }

            return true;
        }

        // If not, request from marketplace.
        if (!StructuresManager.Shared.HasMarketplace)
        {
            // Alert icon 0 stays shown while no marketplace exists and is hidden once one does.
            if(!AlertsIcons.IconIsActive(0))
                AlertsIcons.ShowIcon(0);

            return false;
        }
        else if(StructuresManager.Shared.HasMarketplace && AlertsIcons.IconIsActive(0))
            AlertsIcons.HideIcon();

        // Requests every consumption good that GoodsManager holds in full and reserves it for the
        // civilian. The house still returns false until the goods are carried in.
        List<Goods> goods = new List<Goods>();
        for (int i = 0; i < currentGoodsForConsumption.Goods.Length; i++)
            if(GoodsManager.HasInStock(currentGoodsForConsumption.Goods[i].Type, currentGoodsForConsumption.Goods[i].Amount))
                goods.Add(new Goods(currentGoodsForConsumption.Goods[i].Type, currentGoodsForConsumption.Goods[i].Amount));

        if(goods.Count>0)
        {
            myCivilian.RequestedGoods.AddRange(goods);

            GoodsManager.ReserveGoods(myCivilian);
        }

        return false;
    }

    /// <summary>
    /// Verify if residence has goods in internal stock by specific type and amount.
    /// </summary>
    /// <param name="goods"></param>
    /// <returns></returns>
    public bool HasInInternalStock(Goods goods)
    {
        return internalGoodsStock[goods.Type] >= goods.Amount;
    }

    private void Consume()
    {
        // Resets the timer and empties the stock of every type, not only the goods that were
        // needed.
        ElapsedConsumptionTime = 0;

        int goodsEnumLen = System.Enum.GetNames(typeof(GoodsType)).Length;

        for (int i = 0; i < goodsEnumLen; i++)
            internalGoodsStock[(GoodsType)i] = 0;
    }
        
    public void ProduceGold()
    {
        // Adds the per-level amount directly; it is the same value ResidencesManager counts for
        // this house.
        GoodsManager.AddGoods(GoodsType.Gold, GoldAmountToProduce[Level -1]);
    }

    /// <summary>
    /// Compares the global stock with this house's required amount and clamps the result to 0..1.
    /// Needing 4 with 3 in stock gives 0.75, and 10 in stock gives 1. Types the house does not
    /// consume give 0.
    /// </summary>
    private float CalculateConsumptionPercentage(GoodsType goods)
    {
        int consumpAmount = GetGoodsConsumption(goods);

        if (consumpAmount <= 0)
            return 0;

        float hasInStock = GoodsManager.CheckStockAmount(goods);

        if (hasInStock <= 0)
            return 0;
        else if (hasInStock >= consumpAmount)
            return 1f;
        else
            return hasInStock / consumpAmount;
    }

    private int GetGoodsConsumption(GoodsType goods)
    {
        for (int i = 0; i < currentGoodsForConsumption.Goods.Length; i++)
            if (currentGoodsForConsumption.Goods[i].Type == goods)
                return currentGoodsForConsumption.Goods[i].Amount;

        return 0;
    }

    #endregion

    #region Civilians
    protected void SpawnCivilian()
    {
        // Spawns at most one civilian, at the structure's door, and puts it inside straight away.
        if (myCivilian != null)
            return;

        myCivilian = Instantiate(UnitsManager.Shared.CivilianPrefab, Structure.DoorPosition, Quaternion.Euler(Vector3.forward)).GetComponent<Unit>();
        myCivilian.Residence = this;
        EnterInResidence(myCivilian);
    }

    private void RemoveAllCivilians()
    {
        if (myCivilian != null)
        {
            // Mirrors AddUnit in setup: one unit for each of CivilliansCapacity.
            for (int i = 0; i < CivilliansCapacity; i++)
                UnitsManager.RemoveUnit();

            Destroy(myCivilian.gameObject);
            myCivilian = null;
            myCivilianInside = null;
        }
    }

    public void EnterInResidence(Unit unit)
    {
        // Only this house's own civilian enters, and only when none is already inside.
        if(myCivilianInside == null && myCivilian == unit)
        {
            myCivilianInside = myCivilian;
            myCivilian.Mesh.SetActive(false);
        }
    }

    public void ExitFromResidence(Unit unit)
    {
        if(myCivilianInside!=null && myCivilianInside==unit)
        {
            myCivilianInside = null;
            unit.Mesh.SetActive(true);
        }
    }    
    #endregion

    /// <summary>
    /// When gameobject in scene is clicked.
    /// </summary>
    public void OnInteraction()
    {
        ResidenceWindow.Show(this);
    }
}
