/*
 * Each test plays the game through the Game helper's text commands (button, wait, drag, tap, pan,
 * key) and then checks the outcome in the Shared singletons, the stock and the visible text
 * labels. Every test opens its own Game in a using block, so Dispose resets the engine and deletes
 * the save folder before the next test. Most tests start from Game.Island(), which presses play,
 * waits three seconds and, unless asked otherwise, declines the tutorial. Goods are often added
 * straight through GoodsManager, so that only the behaviour under test goes through the menus.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// One test a job, played through the example's scenes and commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// With the tutorial not declined, the island keeps its yes/no buttons and the guide label. It
    /// starts with zero wood and stone, and music and sound effects are on and playing.
    /// </summary>
    [Fact]
    public void NewGameFromTheTitleLoadsTheIslandWithSoundOnAndTheTutorialAsking()
    {
        using (var game = Game.Island(tutorial: true))
        {
            string screen = game.Show();
            Assert.StartsWith("island", screen);
            Assert.True(GameManager.Shared.Music && GameManager.Shared.SFX);
            Assert.True(GameManager.Shared.MusicSource.isPlaying);
            Assert.Contains("buttons: options build stock yes no", screen);
            Assert.Contains("Welcome to", Game.Text("guide"));
            Assert.Equal("0", Game.Text("wood"));
            Assert.Equal("0", Game.Text("stone"));
        }
    }

    [Fact]
    public void LoadingASlotFromTheTitleBringsBackStructuresGoodsLevelAndTutorialStep()
    {
        using (var game = Game.Island(tutorial: true))
        {
            // Two yeses move the tutorial on before the lumber mill is built, a sublevel is forced
            // and seven stone is added. The whole state then goes into slot 1.
            game.Run("button yes", "button yes");
            game.Build("extractors", "lumbermill", -13, 1);
            LevelingSystem.Shared.LevelUp(false);
            GoodsManager.AddGoods(GoodsType.Stone, 7);
            game.Run("button options", "button save", "button slot1");

            // A fresh start of the player, with the slot saved: load1 is the first command.
            var player = new Player(TextWriter.Null);
            // The second Player shares the process, so PERSISTENT_DATA_PATH still points at
            // game.Saves and it reads the slot just written. A two-second wait lets the island
            // load.
            player.Execute("button load1");
            player.Execute("wait 2");
            // Structure<Extractor>() picks the only extractor that is not a static structure,
            // which is the mill built at (-13, 1).
            Assert.Equal(new Vector3(-13, 0, 1), game.Structure<Extractor>().transform.position);
            Assert.Equal(7, Game.Stock(GoodsType.Stone));
            Assert.Equal(1, LevelingSystem.Shared.CurrentSubLevel);
            // The restored tutorial resumes at index 3, with Tut004_ShowExtractorPanel at the head
            // of its queue.
            Assert.Equal(3, TutorialManager.Shared.CurrentTutorialIndex);
            Assert.IsType<Tut004_ShowExtractorPanel>(TutorialManager.Shared.TutorialsQueue[0]);

            // The hand points down at the lumber mill, which the camera brought to the middle.
            Assert.True(TutorialManager.Shared.Hand.gameObject.activeSelf);
            Assert.Equal(-90, TutorialManager.Shared.Hand.Angle);
            // An Angle of -90 turns the hand clockwise by a quarter turn, so its up axis (0, 1, 0)
            // becomes (1, 0, 0). The tolerance absorbs float rounding from the rotation.
            Assert.True(Vector3.Distance(Vector3.right, TutorialManager.Shared.Hand.transform.up) < 0.001f);
            Assert.Equal(Vector2.zero, ((RectTransform)TutorialManager.Shared.Hand.transform).anchoredPosition);
        }
    }

    [Fact]
    public void XOnTheTitleWipesEverySlot()
    {
        using (var game = Game.Island())
        {
            // Saving to slot 1 writes saveData0.sav, so the files count from zero. Quitting and
            // confirming returns to the title.
            game.Run("button options", "button save", "button slot1", "button back", "button quit", "button confirmquit", "wait 1");
            // Copying the file to saveData2.sav fills the third slot with the same save, which the
            // title then shows with its 5000 gold.
            File.Copy(Path.Combine(game.Saves, "saveData0.sav"), Path.Combine(game.Saves, "saveData2.sav"));
            game.Run("button play", "wait 3", "button options", "button quit", "button confirmquit", "wait 1");
            Assert.Equal("5000", Game.Text("load3-gold"));

            // The X key on the title removes every saveData file, and both the first and third
            // load slots then show their "Empty" label.
            game.Run("key X");
            Assert.Empty(Directory.GetFiles(game.Saves, "saveData*"));
            Assert.Equal("Empty", Game.Text("load1-empty"));
            Assert.Equal("Empty", Game.Text("load3-empty"));
        }
    }

    [Fact]
    public void TheTitleIslandButtonsGlideTheCamera()
    {
        using (var game = new Game())
        {
            // A fresh Game stays on the title. The about button glides the camera to x = 60 and
            // the loads button to x = -60, each within one second.
            game.Run("button about", "wait 1");
            Assert.Equal(new Vector3(60, 0, 0), Camera.main.transform.position);
            game.Run("button loads", "wait 1");
            Assert.Equal(new Vector3(-60, 0, 0), Camera.main.transform.position);
        }
    }

    [Fact]
    public void BuildingThroughTheMenuPaysTheCostAndBlocksTheCellsOnlyWithTheGoods()
    {
        using (var game = Game.Island())
        {
            // Confirming without the wood leaves the menu in its positioning state and builds
            // nothing.
            game.Run("button build", "button residences", "drag residence 5 -1", "button confirm");
            Assert.IsType<MenuStatePositioning>(MenuPanel.Shared.CurrentState);
            Assert.Empty(Game.All<Residence>());

            GoodsManager.AddGoods(GoodsType.Wood, 10);
            game.Run("wait 0.1", "button confirm");
            // Once the goods are in, a confirm starts a camera move away from the origin within a
            // second. After one more second the camera is back at zero and the menu is idle.
            Assert.True(game.Until(() => Camera.main.transform.position != Vector3.zero, 1));
            game.Run("wait 1");
            Assert.Equal(Vector3.zero, Camera.main.transform.position);
            Assert.IsType<MenuStateIdle>(MenuPanel.Shared.CurrentState);
            Assert.Equal(new Vector3(5, 0, -1), Game.All<Residence>().Single().transform.position);
            // The residence costs 10 wood and 50 gold: the stock goes from 10 to 0 wood and from
            // 5000 to 4950 gold, and its cell stops being walkable.
            Assert.Equal(0, Game.Stock(GoodsType.Wood));
            Assert.Equal(4950, Game.Stock(GoodsType.Gold));
            Assert.False(GridManager.WorldToNodePosition(5, -1).Walkable);
        }
    }

    [Fact]
    public void ALumberMillProducesWoodByItsTreesAndPaysItsTax()
    {
        using (var game = Game.Island())
        {
            game.Build("extractors", "lumbermill", -13, 1);
            var mill = game.Structure<Extractor>();
            // At (-13, 1) the mill's AmountToProduce is 5. The first cycle brings in 5 wood within
            // nine seconds.
            Assert.Equal(5, mill.AmountToProduce);

            Assert.True(game.Until(() => Game.Stock(GoodsType.Wood) > 0, 9));
            Assert.Equal(5, Game.Stock(GoodsType.Wood));
            // Gold drops by 105. The 5 is the tax, the same amount the refill below has to supply
            // before the next cycle can run.
            Assert.Equal(5000 - 100 - 5, Game.Stock(GoodsType.Gold));

            // Short of the tax, a full cycle waits for it and then produces.
            GoodsManager.GetGoods(GoodsType.Gold, Game.Stock(GoodsType.Gold));
            // With no gold, a full nine-second cycle adds no wood. Within half a second of 5 gold
            // arriving, the mill produces the next 5 wood and spends all of that gold.
            game.Run("wait 9");
            Assert.Equal(5, Game.Stock(GoodsType.Wood));
            GoodsManager.AddGoods(GoodsType.Gold, 5);
            Assert.True(game.Until(() => Game.Stock(GoodsType.Wood) == 10, 0.5f));
            Assert.Equal(0, Game.Stock(GoodsType.Gold));
        }
    }

    [Fact]
    public void AFarmProducesGrainOnItsTimer()
    {
        using (var game = Game.Island())
        {
            GoodsManager.AddGoods(GoodsType.Wood, 10);
            game.Build("producers", "farm", -5, -7);
            // Build already waits one second after the confirm. No grain has appeared about 7
            // seconds after the confirm, and 5 grain has appeared by about 9.5 seconds.
            game.Run("wait 6");
            Assert.Equal(0, Game.Stock(GoodsType.Grain));
            game.Run("wait 2.5");
            Assert.Equal(5, Game.Stock(GoodsType.Grain));
        }
    }

    [Fact]
    public void ABakeryWorkerFetchesGrainFromTheFarmAndTheBakeryBakesBread()
    {
        using (var game = Game.Island())
        {
            // The 20 wood pays for both buildings. The single unit with a workplace is the
            // bakery's worker.
            GoodsManager.AddGoods(GoodsType.Wood, 20);
            game.Build("factories", "bakery", 9, -5);
            game.Build("producers", "farm", -5, -7);
            Unit worker = Game.All<Unit>().Single(unit => unit.HasWorkplace);

            Assert.True(game.Until(() => worker.Movement.IsMoving, 12));
            // The worker sets off within 12 seconds and loads 5 grain within 3 units of the farm
            // at (-5, -7). Within 20 more seconds the stock holds 5 bread.
            Assert.True(game.Until(() => worker.HasGoodsLoaded(GoodsType.Grain, 5), 10));
            Assert.True(Vector3.Distance(worker.transform.position, new Vector3(-5, 0, -7)) < 3);
            Assert.True(game.Until(() => Game.Stock(GoodsType.Bread) == 5, 20));
        }
    }

    [Fact]
    public void ACivilianFetchesGoodsFromTheMarketplaceAndBringsGoldHome()
    {
        using (var game = Game.Island())
        {
            GoodsManager.AddGoods(GoodsType.Wood, 10);
            GoodsManager.AddGoods(GoodsType.Bread, 3);
            game.Build("residences", "residence", 5, -1);
            Unit civilian = Game.All<Unit>().Single();
            int gold = Game.Stock(GoodsType.Gold);

            // When the civilian starts moving, a balloon shows the bread request and one of the
            // three bread has left the stock.
            Assert.True(game.Until(() => civilian.Movement.IsMoving, 20));
            Assert.Contains("balloon Bread requested", game.Show());
            Assert.Equal(2, Game.Stock(GoodsType.Bread));
            Assert.True(game.Until(() => civilian.HasGoodsLoaded(GoodsType.Bread, 1), 10));
            // The civilian loads one bread near (1, -5), where the stock test also finds the
            // marketplace. The stock gains 5 gold at the same time.
            Assert.True(Vector3.Distance(civilian.transform.position, new Vector3(1, 0, -5)) < 3);
            Assert.Equal(gold + 5, Game.Stock(GoodsType.Gold));
            // The trip ends with the civilian back inside and carrying nothing.
            Assert.True(game.Until(() => civilian.IsInsideOfStructure && !civilian.HasGoodsLoaded(), 10));

            // Clearing HasMarketplace raises the residence's first alert icon within 20 seconds,
            // and it shows as "no marketplace".
            StructuresManager.Shared.HasMarketplace = false;
            Residence residence = civilian.Residence;
            Assert.True(game.Until(() => residence.AlertsIcons.IconIsActive(0), 20));
            Assert.Contains("alert: no marketplace", game.Show());
        }
    }

    [Fact]
    public void ResidencesLevelTheTownUp()
    {
        using (var game = Game.Island())
        {
            GoodsManager.AddGoods(GoodsType.Wood, 20);
            GoodsManager.AddGoods(GoodsType.Bread, 10);
            game.Build("residences", "residence", 5, -1);
            game.Build("residences", "residence", 9, 1);
            // Each residence adds two units, so two residences give 4 of the 4 needed. The first
            // sublevel raises the goal to 6, which is why the label then reads 4/6.
            Assert.Equal("4/4", Game.Text("units"));

            Assert.True(game.Until(() => LevelingSystem.Shared.CurrentSubLevel == 1, 40));
            Assert.True(LevelUpWindow.Shared.Animator.GetBool("Show"));
            Assert.Equal("4/6", Game.Text("units"));
            game.Run("button build", "button extractors");
            // After the level-up, the extractors category lists both lumbermill and quarry.
            Assert.Contains("build icons: lumbermill quarry", game.Show());
        }
    }

    [Fact]
    public void ATapOnAStructureOpensItsWindowAndASecondTapOrTheGroundClosesIt()
    {
        using (var game = Game.Island())
        {
            GoodsManager.AddGoods(GoodsType.Wood, 10);
            game.Build("producers", "farm", -5, -7);

            // Each tap is followed by half a second so the window can open or close. A second tap
            // on the same farm closes its window, and a tap on bare ground at (0, 8) leaves no
            // active window at all.
            game.Run("tap -5 -7", "wait 0.5");
            Assert.True(WorkplaceWindow.Shared.IsActive);
            Assert.Equal(StructureType.Farm, WorkplaceWindow.Shared.CurrentStructureType);
            game.Run("tap -5 -7", "wait 0.5");
            Assert.False(WorkplaceWindow.Shared.IsActive);

            game.Run("tap -5 -7", "wait 0.5", "tap 0 8", "wait 0.5");
            Assert.False(WorkplaceWindow.Shared.IsActive);
            Assert.Null(GUIManager.Shared.ActiveWindow);

            // From a residence needing two goods to one needing one: the window shows the second's.
            GoodsManager.AddGoods(GoodsType.Wood, 20);
            game.Build("residences", "residence", 5, -1);
            game.Build("residences", "residence", 9, 1);
            // Only the residence at x = 5 is forced to level 2. Its window shows two need icons,
            // and after the tap on the other residence just one remains, showing "-1".
            Game.All<Residence>().Single(residence => residence.transform.position.x == 5).ForceLevelUp(2, 0);
            game.Run("tap 5 -1", "wait 1");
            Assert.Equal(2, ResidenceWindow.Shared.GoodsNeedsIcons.Count(icon => icon.gameObject.activeSelf));
            game.Run("tap 9 1", "wait 1");
            Assert.True(ResidenceWindow.Shared.IsActive);
            Assert.Equal("-1", ResidenceWindow.Shared.GoodsNeedsIcons.Single(icon => icon.gameObject.activeSelf).AmountToConsumeLabel.text);
            Assert.Contains("buttons: delete close", game.Show());
        }
    }

    [Fact]
    public void TheStockWindowOpensFromItsButtonAndTheMarketplaceAndSwitchesMode()
    {
        using (var game = Game.Island())
        {
            game.Run("button stock");
            Assert.True(GoodsStockWindow.Shared.IsActive);
            // The window opens in stock mode showing 5000 gold. The mode button switches it to
            // balance mode, where gold income reads 0.
            Assert.Equal("5000", Game.Text("gold-stock"));
            game.Run("button mode");
            Assert.Equal(StockWindowMode.Balance, GoodsStockWindow.Shared.Mode);
            Assert.Equal("0", Game.Text("gold-in"));
            // After a close, a tap on the marketplace at (1, -5) opens the stock window again and
            // centres the camera on that point.
            game.Run("button close", "tap 1 -5", "wait 0.5");
            Assert.True(GoodsStockWindow.Shared.IsActive);
            Assert.Equal(new Vector3(1, 0, -5), Camera.main.transform.position);
        }
    }

    [Fact]
    public void DestroyingAStructureRefundsHalfItsCostAndRemovesItsUnits()
    {
        using (var game = Game.Island())
        {
            GoodsManager.AddGoods(GoodsType.Wood, 20);
            game.Build("residences", "residence", 5, -1);
            game.Build("factories", "bakery", 9, -5);
            // Each of the two buildings brings one unit.
            Assert.Equal(2, Game.All<Unit>().Length);

            game.Run("tap 5 -1", "button delete", "wait 0.5");
            Assert.Empty(Game.All<Residence>());
            Assert.Equal(0, UnitsManager.Shared.InGameUnit);
            // Deleting the residence gives back 5 of its 10 wood, and its units are removed from
            // the count.
            Assert.Equal(5, Game.Stock(GoodsType.Wood));

            game.Run("tap 9 -5", "button destroy", "wait 0.5");
            // The bakery's window offers destroy instead of delete, and the delete button is gone
            // once it closes.
            Assert.DoesNotContain("delete", game.Show());
            Assert.Empty(Game.All<Unit>());
            Assert.Equal(10, Game.Stock(GoodsType.Wood));
            // Worked through: 50 gold for the residence plus 100 for the bakery is 150 spent. Half
            // of each comes back, 25 and 50. The bakery's cell becomes walkable again.
            Assert.Equal(5000 - 150 + 25 + 50, Game.Stock(GoodsType.Gold));
            Assert.True(GridManager.WorldToNodePosition(9, -5).Walkable);
        }
    }

    [Fact]
    public void OptionsPauseTheGameAndSaveTheSoundTogglesForTheTitle()
    {
        using (var game = Game.Island())
        {
            game.Run("button options");
            Assert.True(GameManager.Shared.IsPaused);
            // Opening options pauses the game by setting Time.timeScale to 0. Closing the window
            // unpauses it.
            Assert.Equal(0, Time.timeScale);

            // Music goes off once, and sound effects toggle twice and end up on. Both settings are
            // written straight into the main save data.
            game.Run("button music", "button sfx", "button sfx");
            Assert.Contains("buttons: music(off) sfx save", game.Show());
            Assert.False(SaveLoad.Shared.GetMainData().GetMusic());
            Assert.True(SaveLoad.Shared.GetMainData().GetSFX());

            game.Run("button close");
            Assert.False(GameManager.Shared.IsPaused);
            game.Run("button options", "button quit", "button confirmquit", "wait 1");
            // The settings carry over to the title: after quitting, the camera's music source is
            // silent while its sound effects source plays.
            Assert.False(Object.FindObjectOfType<CameraController>().MusicSource.isPlaying);
            Assert.True(Object.FindObjectOfType<CameraController>().SFXSource.isPlaying);
        }
    }

    [Fact]
    public void SavingShowsTheSlotsGoodsAndAsksBeforeOverwriting()
    {
        using (var game = Game.Island())
        {
            GoodsManager.AddGoods(GoodsType.Wood, 12);
            game.Run("button options", "button save", "button slot2");
            // The slot shows the gold, wood, stone and population values at the moment of saving.
            Assert.Equal("5000", Game.Text("slot2-gold"));
            Assert.Equal("12", Game.Text("slot2-wood"));
            Assert.Equal("0", Game.Text("slot2-stone"));
            Assert.Equal("0", Game.Text("slot2-population"));

            // Pressing a filled slot asks before overwriting it. Cancelling removes the question
            // from the screen.
            game.Run("button slot2");
            Assert.Equal("Overwrite this save?", Game.Text("slot2-question"));
            game.Run("button cancelsave");
            Assert.DoesNotContain("overwrite", game.Show());
        }
    }

    [Fact]
    public void TheTutorialEndsOnNoAndGoesOnWithYes()
    {
        using (var game = Game.Island(tutorial: true))
        {
            game.Run("button yes");
            // A yes moves the guide on from the welcome to the text about the three main
            // resources.
            Assert.Contains("3 main resources", Game.Text("guide"));

            // A reset refills every step from the first, whichever step is running.
            TutorialManager.Shared.ResetTutorial();
            // After a reset the queue holds every entry of GameTutorials again and the index is
            // back at 0.
            Assert.Equal(TutorialManager.Shared.GameTutorials.Length, TutorialManager.Shared.TutorialsQueue.Count);
            Assert.Equal(0, TutorialManager.Shared.CurrentTutorialIndex);
        }

        using (var game = Game.Island())
        {
            // Declining disables the TutorialManager and removes both the guide and the yes/no
            // buttons. The "\n" checks that the button line ends right after stock.
            Assert.False(TutorialManager.Shared.enabled);
            string screen = game.Show();
            Assert.Contains("buttons: options build stock\n", screen);
            Assert.DoesNotContain("guide", screen);

            // After a decline, a reset runs the tutorial again from its welcome.
            TutorialManager.Shared.ResetTutorial();
            // A reset re-enables the manager, shows the welcome again and brings back yes/no.
            Assert.True(TutorialManager.Shared.enabled);
            Assert.Contains("Welcome to", Game.Text("guide"));
            Assert.Contains("buttons: options build stock yes no", game.Show());
        }
    }

    [Fact]
    public void DraggingTheMapPansTheCameraButNotFromAPanel()
    {
        using (var game = Game.Island())
        {
            game.Run("pan 4 -2");
            // Panning by (4, -2) moves the camera by (-4, 2), against the drag.
            Assert.Equal(new Vector3(-4, 0, 2), Camera.main.transform.position);

            GoodsManager.AddGoods(GoodsType.Wood, 10);
            game.Run("button build", "button residences", "drag residence 5 -1");
            // Dragging a building preview does not pan the camera.
            Assert.Equal(new Vector3(-4, 0, 2), Camera.main.transform.position);

            game.Run("button cancel", "button cancel");
            // Two cancels leave the build menu. The pointer is then sent into the menu panel's
            // BlockPanHandler, and the later pan leaves the camera where it was.
            MenuPanel.Shared.GetComponent<BlockPanHandler>().OnPointerEnter(new PointerEventData(EventSystem.current));
            game.Run("pan 4 -2");
            Assert.Equal(new Vector3(-4, 0, 2), Camera.main.transform.position);
        }
    }

    [Fact]
    public void TextsFollowTheSystemLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            // The tutorial texts follow CurrentUICulture. Portuguese has its own strings, while
            // French falls back to English. An unknown key gives "<null>".
            CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");
            using (var game = Game.Island(tutorial: true))
            {
                Assert.StartsWith("Bem vindo", Game.Text("guide"));
                Assert.Equal("Só mais uma coisa!", LanguageSystem.GetText("STRING_TUT001_01"));
            }

            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            using (var game = Game.Island(tutorial: true))
            {
                Assert.StartsWith("Welcome", Game.Text("guide"));
                Assert.Equal("One last thing!", LanguageSystem.GetText("STRING_TUT001_01"));
                Assert.Equal("<null>", LanguageSystem.GetText("NO_SUCH_TEXT"));
            }
        }
        finally
        {
            // The culture is restored even if an assertion fails, so tests that run after this one
            // see the same language as before.
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
