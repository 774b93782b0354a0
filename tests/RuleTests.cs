/*
 * These tests call the managers, grid, pathfinder, leveling, saving and unit brains directly to
 * check single rules, including their edge and error cases. Structures are mostly placed with
 * BuildManager.ForceBuild, and short waits let their setup run before any assertion. Each test
 * starts from Game.Island(), and the Game's Dispose resets the shared world afterwards.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, with their branches and error paths.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// The path request answers through a callback, so frames run for up to one game second until
    /// it arrives. If it never arrives, path stays null and success is false.
    /// </summary>
    private static Vector3[] FindPath(Game game, Vector3 from, Vector3 to, out bool success)
    {
        Vector3[] path = null;
        bool found = false;
        Pathfinder.RequestPath(from, to, (waypoints, ok) => { path = waypoints; found = ok; });
        game.Until(() => path != null, 1);
        success = found;
        return path;
    }

    [Fact]
    public void AStarGoesAroundBlockedCellsAndFailsOnAWalledTarget()
    {
        using (var game = Game.Island())
        {
            // Seven cells at x = 0.5, from z = -2.5 to 3.5, form a wall between the two points.
            for (float z = -2.5f; z <= 3.5f; z++)
                GridManager.WorldToNodePosition(0.5f, z).Walkable = false;

            bool success;
            Vector3[] path = FindPath(game, new Vector3(-3.5f, 0, 0.5f), new Vector3(3.5f, 0, 0.5f), out success);
            Assert.True(success);
            Assert.Equal(new Vector3(3.5f, 0, 0.5f), path.Last());
            // A straight route would take 7 steps, so a longer path shows the detour. Every step
            // being exactly 1 long means the path only moves along the axes.
            Assert.True(path.Length > 7);
            Assert.All(path, point => Assert.True(GridManager.WorldToNodePosition(point).Walkable));
            for (int i = 1; i < path.Length; i++)
                Assert.Equal(1, Vector3.Distance(path[i - 1], path[i]), 3);

            // Blocking the four axis neighbours of the target walls it in, and the failed search
            // returns an empty array rather than null.
            foreach (var side in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
                GridManager.WorldToNodePosition(new Vector3(-6.5f, 0, 0.5f) + side).Walkable = false;
            path = FindPath(game, new Vector3(-3.5f, 0, 0.5f), new Vector3(-6.5f, 0, 0.5f), out success);
            Assert.False(success);
            Assert.Empty(path);
        }
    }

    [Fact]
    public void TheGridMapsPointsToCellsAndStructuresBlockTheirFootprint()
    {
        using (Game.Island())
        {
            // A point far outside the grid is clamped to its corner cell. The corner's centre at
            // (-19.5, 19.5), with x = 0 falling in column 20, means cells of size 1 spanning -20
            // to 20.
            Node corner = GridManager.WorldToNodePosition(-100, 100);
            Assert.Equal(0, corner.GridX);
            Assert.Equal(GridManager.Shared.GridSizeY - 1, corner.GridY);
            Assert.Equal(new Vector3(-19.5f, 0, 19.5f), corner.WorldPosition);
            Assert.Equal(20, GridManager.WorldToNodePosition(0, 0).GridX);
            // This cell is already blocked on the freshly loaded island.
            Assert.False(GridManager.WorldToNodePosition(-12.5f, 6.5f).Walkable);

            var position = new Vector3(5, 0, -1);
            var size = new Vector2(2, 2);
            Assert.True(GridManager.Shared.AreaIsFree(position, size));
            GridManager.SubscribeStructure(position, size);
            Assert.False(GridManager.Shared.AreaIsFree(position, size));
            // The two probe cells show which cells around (5, -1) the 2 by 2 footprint covers.
            // Unsubscribing frees the area again.
            Assert.False(GridManager.WorldToNodePosition(3.5f, 0.5f).Walkable);
            Assert.True(GridManager.WorldToNodePosition(6.5f, -0.5f).Walkable);
            GridManager.UnsubscribeStructure(position, size);
            Assert.True(GridManager.Shared.AreaIsFree(position, size));

            // A footprint at the grid's edge is accepted and blocks the corner cell.
            GridManager.SubscribeStructure(new Vector3(19, 0, 19), size);
            Assert.False(GridManager.WorldToNodePosition(19.5f, 19.5f).Walkable);
        }
    }

    [Fact]
    public void GoodsAreReservedOncePerUnitAsFarAsTheStockGoes()
    {
        using (Game.Island())
        {
            var unit = Object.Instantiate(UnitsManager.Shared.CivilianPrefab).GetComponent<Unit>();
            GoodsManager.AddGoods(GoodsType.Bread, 3);
            GoodsManager.AddGoods(GoodsType.Wood, 1);
            unit.RequestedGoods.Add(new Goods(GoodsType.Bread, 2));
            unit.RequestedGoods.Add(new Goods(GoodsType.Wood, 5));

            // The first reservation takes 2 of the 3 bread. The 5 wood asked for is more than the
            // single wood in stock, so it is not reserved. A second reservation for the same unit
            // returns false.
            Assert.True(GoodsManager.ReserveGoods(unit));
            Assert.False(GoodsManager.ReserveGoods(unit));
            Assert.Equal(1, Game.Stock(GoodsType.Bread));
            Assert.Equal(1, Game.Stock(GoodsType.Wood));
            Assert.Equal(GoodsType.Bread, GoodsManager.GetReservedGoods(unit).Single().Type);
            // Reserved goods are handed out once, and the second request for this unit returns
            // null.
            Assert.Null(GoodsManager.GetReservedGoods(unit));

            Assert.True(GoodsManager.HasInStock(GoodsType.Wood, 1));
            // Asking for more than the stock returns null and leaves the stock unchanged.
            Assert.Null(GoodsManager.GetGoods(GoodsType.Wood, 2));
            Assert.Equal(1, Game.Stock(GoodsType.Wood));

            // With no consumer, the grain balance is full at 1. A consumer of 4 makes it 0, and a
            // producer of 3 brings it to 3/4 = 0.75.
            Assert.Equal(1, GoodsManager.GetBalancePercent(GoodsType.Grain));
            GoodsManager.SubscribeConsumer(new[] { new Goods(GoodsType.Grain, 4) });
            Assert.Equal(0, GoodsManager.GetBalancePercent(GoodsType.Grain));
            GoodsManager.SubscribeProducer(2, new Goods(GoodsType.Grain, 3));
            Assert.Equal(0.75f, GoodsManager.GetBalancePercent(GoodsType.Grain));
            // The producer's first argument, 2, is added to GoldConsumption.
            Assert.Equal(2, GoodsManager.Shared.GoldConsumption);
        }
    }

    [Fact]
    public void AnExtractorProducesNoMoreThanItsFullAmount()
    {
        using (var game = Game.Island())
        {
            var mill = BuildManager.Shared.ForceBuild(BuildManager.GetPrefab("LumberMill"), new Vector3(-13, 0, 7)).GetComponent<Extractor>();
            game.Run("wait 0.1");
            // Placed at (-13, 7), the mill's amount is the full Production.Amount.
            Assert.Equal(mill.Production.Amount, mill.AmountToProduce);

            // With no tree in range it starts, pays into the tax balance and produces nothing.
            int goldConsumption = GoodsManager.Shared.GoldConsumption;
            var bare = BuildManager.Shared.ForceBuild(BuildManager.GetPrefab("LumberMill"), new Vector3(5, 0, -1)).GetComponent<Extractor>();
            game.Run("wait 0.1");
            // The mill at (5, -1) still adds its GoldTax to GoldConsumption, but it produces
            // nothing and does not start producing.
            Assert.Equal(goldConsumption + bare.GoldTax, GoodsManager.Shared.GoldConsumption);
            Assert.Equal(0, bare.AmountToProduce);
            Assert.False(bare.IsProducing);
        }
    }

    [Fact]
    public void AFactoryRequestsEachInputOnceUntilItArrives()
    {
        using (var game = Game.Island())
        {
            var bakery = BuildManager.Shared.ForceBuild(BuildManager.GetPrefab("Bakery"), new Vector3(9, 0, -5)).GetComponent<Factory>();
            game.Run("wait 0.5");
            GoodsManager.AddGoods(GoodsType.Grain, 20);
            game.Run("wait 0.5");
            // A lone bakery leaves the 20 grain untouched.
            Assert.Equal(20, Game.Stock(GoodsType.Grain));

            BuildManager.Shared.ForceBuild(BuildManager.GetPrefab("Farm"), new Vector3(-5, 0, -7));
            Unit worker = Game.All<Unit>().Single();
            // Once the farm is built, four checks one second apart each find a single request and
            // the stock at 15. The 5 grain was taken once and not requested again.
            for (int check = 0; check < 4; check++)
            {
                game.Run("wait 1");
                Assert.Single(worker.RequestedGoods);
                Assert.Equal(15, Game.Stock(GoodsType.Grain));
            }

            Assert.True(game.Until(() => bakery.IsProducing, 20));
            // The bakery runs with its internal grain used up.
            Assert.Equal(0, bakery.GetInternalGoodsStock()[(int)GoodsType.Grain]);

            // Short of the tax, the cycle waits for it, then bakes from the grain it took.
            GoodsManager.GetGoods(GoodsType.Gold, Game.Stock(GoodsType.Gold));
            game.Run("wait 9");
            Assert.True(bakery.IsProducing);
            Assert.Equal(0, Game.Stock(GoodsType.Bread));
            // With the tax paid, the bread from the grain already taken arrives within half a
            // second and the bakery stops producing.
            GoodsManager.AddGoods(GoodsType.Gold, bakery.GoldTax);
            Assert.True(game.Until(() => Game.Stock(GoodsType.Bread) == bakery.Production.Amount, 0.5f));
            Assert.False(bakery.IsProducing);
        }
    }

    [Fact]
    public void AResidenceConsumesOnlyAfterItsIntervalAndEmptiesItsStock()
    {
        using (var game = Game.Island())
        {
            var residence = BuildManager.Shared.ForceBuild(BuildManager.GetPrefab("Residence"), new Vector3(5, 0, -1)).GetComponent<Residence>();
            game.Run("wait 0.1");
            // The array fills the internal stock by goods index. The residence then holds 3 bread
            // and some stone.
            residence.AddInternalGoods(new[] { 0, 4, 0, 0, 3 });

            // The stock is untouched after 14 seconds and empty by 15.5. The consumption timer
            // then restarts below 1.
            game.Run("wait 14");
            Assert.Equal(3, residence.InternalGoodsStock[GoodsType.Bread]);
            game.Run("wait 1.5");
            Assert.Equal(0, residence.InternalGoodsStock[GoodsType.Bread]);
            Assert.Equal(0, residence.InternalGoodsStock[GoodsType.Stone]);
            Assert.True(residence.ElapsedConsumptionTime < 1);
        }
    }

    [Fact]
    public void AResidenceForcedToALevelAfterItsSetupCountsOnceAndShowsOnlyThatLevel()
    {
        using (var game = Game.Island())
        {
            var residence = BuildManager.Shared.ForceBuild(BuildManager.GetPrefab("Residence"), new Vector3(5, 0, -1)).GetComponent<Residence>();
            game.Run("wait 0.1");
            // The residence counts two units when it is built. Forcing its level afterwards leaves
            // the count at 2.
            Assert.Equal(2, UnitsManager.Shared.InGameUnit);

            residence.ForceLevelUp(3, 0);
            Assert.Equal(2, UnitsManager.Shared.InGameUnit);
            GoodsManager.SubscribeProducer(0, new Goods(GoodsType.Bread, 3));
            // With 3 bread produced, the bread balance reads 1.
            Assert.Equal(1, GoodsManager.GetBalancePercent(GoodsType.Bread));
            // Only the third mesh, the one for level 3, is shown.
            Assert.False(residence.Meshes[0].gameObject.activeSelf || residence.Meshes[1].gameObject.activeSelf);
            Assert.True(residence.Meshes[2].gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheTownRisesBySubLevelBeforeLevelAndCanBeForced()
    {
        using (Game.Island())
        {
            LevelingSystem leveling = LevelingSystem.Shared;
            // The goal rises from 4 through the two sublevels to 8. The next level-up is a whole
            // level, so the town moves to level 2, sublevel 0.
            Assert.Equal(4, leveling.UnitsToLevelUp);
            Assert.Equal(LevelUpType.Sublevel, leveling.LevelUp(false));
            Assert.Equal(LevelUpType.Sublevel, leveling.LevelUp(false));
            Assert.Equal(8, leveling.UnitsToLevelUp);
            Assert.Equal(LevelUpType.Level, leveling.LevelUp(false));
            Assert.Equal(0, leveling.CurrentSubLevel);
            Assert.Equal(2, leveling.CurrentLevel);

            leveling.ForceLevelUp(3, 0);
            Assert.Equal(3, leveling.CurrentLevel);
            Assert.Equal(0, leveling.CurrentSubLevel);
            // Forcing level 3, sublevel 0, sets the goal to 14.
            Assert.Equal(14, leveling.UnitsToLevelUp);

            // On the last sublevel there is no next step: its own minimum, never ready.
            leveling.ForceLevelUp(3, 1);
            Assert.Equal(14, leveling.UnitsToLevelUp);
            Assert.False(leveling.CheckGameUnitsNumber());
            Assert.Equal("0/14", Game.Text("units"));
        }
    }

    /// <summary>
    /// Saving to slot 1 and copying the file fills two slots. A different SaveVersion then makes
    /// LoadSaveData delete every save file and clear every slot.
    /// </summary>
    [Fact]
    public void SaveFilesOfOtherTypesAreRefusedAndAnotherVersionWipesEverySlot()
    {
        using (var game = Game.Island())
        {
            game.Run("button options", "button save", "button slot1");
            string slot1 = Path.Combine(game.Saves, "saveData0.sav");
            File.Copy(slot1, Path.Combine(game.Saves, "saveData1.sav"));

            SaveLoad.Shared.SaveVersion = 2;
            SaveLoad.Shared.LoadSaveData();
            Assert.Empty(Directory.GetFiles(game.Saves, "saveData*"));
            Assert.All(SaveLoad.Shared.SaveData, Assert.Null);

            using (FileStream file = File.Create(slot1))
                new BinaryFormatter().Serialize(file, new Goods(GoodsType.Gold, 1));
            Assert.Throws<SerializationException>(() => SaveLoad.Shared.LoadSaveData());
        }
    }

    [Fact]
    public void APreviewSnapsToOddCellsAndNeedsFreeGroundGoodsAndResources()
    {
        using (var game = Game.Island())
        {
            // A drag to (4.4, -1.6) snaps to the odd cell (5, -1). The preview stays blocked until
            // the wood arrives and a frame has run.
            game.Run("button build", "button residences", "drag residence 4.4 -1.6");
            Assert.Equal(new Vector3(5, 0, -1), BuildManager.Shared.CurrentPreviewStructure.transform.position);
            Assert.Contains("preview Residence at (5, -1) blocked", game.Show());
            GoodsManager.AddGoods(GoodsType.Wood, 10);
            game.Run("wait 0.1");
            Assert.True(BuildManager.Shared.CurrentPreviewStructure.AllowBuild);

            // (1, -5) holds the marketplace, so a preview there cannot be built.
            game.Run("button cancel", "drag residence 1 -5");
            Assert.False(BuildManager.Shared.CurrentPreviewStructure.AllowBuild);

            game.Run("button cancel", "button cancel", "button extractors", "drag lumbermill 1 -1");
            // At (1, -1) the lumbermill preview cannot be built and its percentage label reads 0%.
            Assert.False(BuildManager.Shared.CurrentPreviewStructure.AllowBuild);
            Assert.Equal("0%", Game.Text("percentage"));
        }
    }

    [Fact]
    public void ASecondManagerOrWindowDestroysItselfAndLeavesTheFirstShared()
    {
        using (var game = Game.Island())
        {
            var types = new[]
            {
                typeof(StructuresManager), typeof(LevelingSystem), typeof(SaveLoad), typeof(GridManager), typeof(Pathfinder),
                typeof(UnitsManager), typeof(WorkplaceWindow), typeof(OptionsWindow), typeof(TutorialManager),
                typeof(LanguageSystem), typeof(LevelUpWindow)
            };
            // For each manager or window, a second component leaves Shared pointing at the first.
            // After one frame the second is destroyed, and Unity's equality then treats it as
            // null.
            foreach (System.Type type in types)
            {
                object first = type.GetField("Shared").GetValue(null);
                Component second = new GameObject("Second").AddComponent(type);
                Assert.Same(first, type.GetField("Shared").GetValue(null));
                game.Player.Frame();
                Assert.True(second == null, type.Name);
            }
            // The first instances keep their state: the marketplaces are still listed and the
            // level goal is still 4.
            Assert.NotEmpty(StructuresManager.Shared.GetMarketplaces());
            Assert.Equal(4, LevelingSystem.Shared.UnitsToLevelUp);
        }
    }

    /// <summary>
    /// A state whose Process returns true counts as finished and is popped. Waiting returns false,
    /// so it stays on the stack.
    /// </summary>
    private class Finished : State
    {
        public Finished(Unit owner) : base(owner) { }

        public override bool Process() { return true; }
    }

    private class Waiting : State
    {
        public Waiting(Unit owner) : base(owner) { }

        public override bool Process() { return false; }
    }

    [Fact]
    public void TheBrainPopsFinishedStatesAndDropsItsGoal()
    {
        using (var game = Game.Island())
        {
            var unit = Object.Instantiate(UnitsManager.Shared.CivilianPrefab).GetComponent<Unit>();
            game.Run("wait 0.1");
            Assert.True(unit.Brain.IsIdle);

            // A finished state pushed on an idle brain is popped within one frame, and the brain
            // falls back to StateIdle.
            unit.Brain.PushState(new Finished(unit));
            game.Player.Frame();
            Assert.Equal("StateIdle", unit.Brain.Current);

            unit.Brain.SetGoal(new Finished(unit));
            unit.Brain.PushState(new Waiting(unit));
            game.Run("wait 0.1");
            Assert.True(unit.Brain.HasAGoal);
            // Popping the waiting state exposes the goal, which finishes and is dropped on the
            // next frame, leaving the brain idle.
            unit.Brain.PopState();
            game.Player.Frame();
            Assert.False(unit.Brain.HasAGoal);
            Assert.True(unit.Brain.IsIdle);

            // The last state popped, not a goal, leaves an empty stack that idles on the next frame.
            unit.Brain.HardClearState();
            // After a hard clear, a push and a pop leave CurrentState null until a frame runs and
            // puts the brain back in idle.
            unit.Brain.PushState(new Waiting(unit));
            unit.Brain.PopState();
            Assert.Null(unit.Brain.CurrentState);
            game.Player.Frame();
            Assert.True(unit.Brain.IsIdle);
        }
    }
}
