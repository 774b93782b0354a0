/*
 * Builds the island scene in code: the managers, the map, the structure, preview and unit prefabs,
 * the GUI windows, the build menu, the leveling table and the tutorial steps. Each object is
 * assigned to the fields that the game's components read. Create is the entry point. It clears
 * Build.Shown and sets goodsSprites and guiManager first, because the helpers below read both
 * statics for the stock rows and for the click sound on their buttons. Prefabs are built before
 * whatever refers to them, and the menu is built before the tutorial that points at its buttons.
 * Create ends by placing one marketplace from its prefab.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 1, the island: the map, the structure and unit prefabs, the managers, the menu, the
/// windows and the tutorial, wired as the game's scripts expect them.
/// </summary>
public static class IslandScene
{
    /// <summary>
    /// The ground box is 40 by 40 and centred on the origin, so the map spans -20 to 20 on x and z.
    /// The grid manager gets the same size.
    /// </summary>
    public const float WorldSize = 40;

    /// <summary>
    /// Holds one sprite per GoodsType name, in enum order, so index i is the sprite of
    /// (GoodsType)i. The stock rows and their GoodsToUpdate rely on that match.
    /// </summary>
    private static Sprite[] goodsSprites;
    /// <summary>
    /// Kept static so the window and menu helpers can hook PlayClickAudio onto their buttons.
    /// Create sets it before any of those helpers run.
    /// </summary>
    private static GUIManager guiManager;

    public static void Create()
    {
        // Drops the panels registered by any earlier build of a scene, so Visible and Show only
        // see this scene's objects.
        Shown.Clear();
        // The Sprite method group turns each enum name into a sprite of that name, for example
        // "Wood".
        goodsSprites = Array.ConvertAll(Enum.GetNames(typeof(GoodsType)), Sprite);

        var game = Add<GameManager>(Object("GameManager"));
        game.MusicSource = Audio("Music", game.transform);
        game.SFXSource = Audio("SFX", game.transform);
        Add<EventSystem>(Object("EventSystem"));

        // Every GUI piece below hangs under this canvas transform.
        Transform gui = Scenes.Canvas("GameGUI").transform;
        guiManager = Add<GUIManager>(Object("GUIManager"));
        guiManager.Fader = Image("Fader", gui);
        guiManager.ClickAudio = Audio("Click", guiManager.transform);
        Add<BlockPanManager>(Object("BlockPanManager"));

        // The ground is made first because the grid manager later takes its transform.
        GameObject ground = CreateMap();
        Add<CameraPan>(Scenes.MainCamera());

        // Structures, their previews, and what they spawn.
        GameObject residence = Residence();
        // Extractor fixes every extractor's output at 10 and its tax at 5, so only the goods, the
        // best amount (8 here) and the cost differ. Cost(0, 0, 100) is 0 wood, 0 stone and 100
        // gold.
        GameObject lumberMill = Extractor("LumberMill", StructureType.LumberMill, GoodsType.Wood, 8, Cost(0, 0, 100));
        // The quarry and the marketplace have no structure type of their own.
        GameObject quarry = Extractor("Quarry", StructureType.Residence, GoodsType.Stone, 6, Cost(10, 0, 100));
        GameObject farm = StructurePrefab("Farm", StructureType.Farm, Cost(10, 0, 50));
        // The farm yields 5 grain with a tax of 5, which matches the bakery's need of 5 grain set
        // below.
        Workplace(Add<Producer>(farm), GoodsType.Grain, 5, 5);
        GameObject bakery = StructurePrefab("Bakery", StructureType.Bakery, Cost(10, 0, 100));
        // Workplace returns its argument with its own type, so the Factory-only fields can be set
        // on the result.
        var factory = Workplace(Add<Factory>(bakery), GoodsType.Bread, 5, 10);
        factory.MaxWorkers = 1;
        factory.ProductionNeeds = new[] { new Goods(GoodsType.Grain, 5) };
        GameObject marketplace = StructurePrefab("Marketplace", StructureType.Residence, Cost(20, 10, 100));
        Add<Marketplace>(marketplace);

        var goods = Add<GoodsManager>(Object("GoodsManager"));
        GameObject goodsPanel = UI("MainGoodsPanel", gui);
        guiManager.MainGoodsPanelAnimator = Add<Animator>(goodsPanel);
        // The labels are in wood, stone, gold order, the same order Cost and the debt panel use.
        goods.MainGoodsLabels = new[] { Label("wood", goodsPanel.transform), Label("stone", goodsPanel.transform), Label("gold", goodsPanel.transform) };
        goods.GoodsSprite = goodsSprites;

        var units = Add<UnitsManager>(Object("UnitsManager"));
        units.CivilianPrefab = Civilian();
        GameObject unitsPanel = UI("UnitsPanel", gui);
        units.UnitsLabel = Label("units", unitsPanel.transform);
        units.ReadyIcon = UI("ready", unitsPanel.transform, false);
        // The test always returns true, so Visible judges the ready icon only by its active state
        // and its ancestors.
        Shown[units.ReadyIcon] = () => true;

        Add<ResidencesManager>(Object("ResidencesManager"));

        var structures = Add<StructuresManager>(Object("StructuresManager"));
        structures.StructuresContainers = Object("Structures").transform;
        // The button runs DestroyCurrentStructure and then plays the click sound. Panel sends no
        // messages on hiding because none are given.
        GameObject delete = Button("delete", gui, structures.DestroyCurrentStructure, guiManager.PlayClickAudio);
        structures.DeleteButtonAnimator = Panel(delete, "Show", true);

        var build = Add<BuildManager>(Object("BuildManager"));
        // This is the list of structure prefabs the build manager holds; the build buttons below
        // are made in a different order.
        build.StructuresPrefabs = new List<GameObject> { residence, lumberMill, quarry, farm, bakery, marketplace };

        var grid = Add<GridManager>(Object("GridManager"));
        grid.Ground = ground.transform;
        grid.WorldSize = new Vector2(WorldSize, WorldSize);
        // 1 << 10 is 1024, the mask of layer 10, where Enviroment puts trees and rocks. 1 << 8 is
        // 256, the mask of layer 8, the ground layer set in CreateMap.
        grid.UnwalkableMask = 1 << 10;
        grid.GroundMask = 1 << 8;
        Add<Pathfinder>(Object("Pathfinder"));

        var balloons = Add<BalloonsManager>(Object("BalloonsManager"));
        balloons.PoolOfBalloons = Pool("Balloons", gui, Balloon());

        GameObject levelUp = UI("LevelUpWindow", gui);
        var levelUpWindow = Add<LevelUpWindow>(levelUp);
        // The level-up window shows while Show is true, and its hide clip sends OnHide.
        levelUpWindow.Animator = Panel(levelUp, "Show", true, "OnHide");
        levelUpWindow.MessageDuration = 4;
        Label("levelup", levelUp.transform, "Level up!");
        // The icon is a GUI prefab that gets its Image after Engine.MakePrefab has already run
        // inside Prefab.
        GameObject icon = Prefab("UnlockedIcon", true);
        Add<Image>(icon);
        levelUpWindow.IconPool = Pool("Icons", levelUp.transform, icon);

        // Windows, then the menu that opens them.
        GameObject needIcon = NeedIcon(null);
        // The need icon is built with its children first and only then passed to
        // Engine.MakePrefab. A bare Prefab call would run MakePrefab before the children existed.
        Engine.MakePrefab(needIcon);
        var factoryWindow = CreateFactoryWindow(gui, needIcon);
        var workplaceWindow = Window<WorkplaceWindow>("WorkplaceWindow", gui);
        // The out arguments write the new images and labels straight into the window's fields.
        WorkplacePanel(workplaceWindow.transform, out workplaceWindow.StructureIcon, out workplaceWindow.GoodsProduceIcon, out workplaceWindow.GoodsProduceFill,
            out workplaceWindow.GoodsProductionLabel, out workplaceWindow.GoldConsumptionFill, out workplaceWindow.GoldConsumptionLabel);
        Button("close", workplaceWindow.transform, workplaceWindow.OnCloseButton, guiManager.PlayClickAudio);
        Button("destroy", workplaceWindow.transform, workplaceWindow.OnDestroyButton, guiManager.PlayClickAudio);

        var residenceWindow = Window<ResidenceWindow>("ResidenceWindow", gui);
        residenceWindow.GoodsStockIconPrefab = needIcon;
        residenceWindow.StructureIcon = Image("structure", residenceWindow.transform);
        // Three need icons start inactive in the residence window's list, one per slot.
        for (int i = 0; i < 3; i++)
        {
            GoodsNeedIcon need = NeedIcon(residenceWindow.transform).GetComponent<GoodsNeedIcon>();
            need.gameObject.SetActive(false);
            residenceWindow.GoodsNeedsIcons.Add(need);
        }
        Button("close", residenceWindow.transform, residenceWindow.OnCloseButton, guiManager.PlayClickAudio);

        var stockWindow = CreateStockWindow(gui);
        var options = CreateOptionsWindow(gui);
        // The menu comes after the stock and options windows because its buttons call their Show
        // methods.
        MenuPanel menu = CreateMenu(gui, stockWindow, options, goodsPanel);

        // Build buttons, each in its category's panel; the locked ones wait for their level.
        var buttons = new Dictionary<string, GameObject>();
        foreach (GameObject prefab in new[] { residence, marketplace, lumberMill, quarry, farm, bakery })
        {
            var structure = prefab.GetComponent<Structure>();
            // The index picks a panel in CreateMenu's categories array: 0 for residences and the
            // marketplace, 1 for extractors, 2 for producers. A prefab with none of these
            // components goes to 3, the factories panel.
            int category = prefab.GetComponent<Residence>() != null || prefab.GetComponent<Marketplace>() != null ? 0
                : prefab.GetComponent<Extractor>() != null ? 1 : prefab.GetComponent<Producer>() != null ? 2 : 3;
            // The button is named by the lowercased structure name, for example "lumbermill",
            // while the dictionary keeps the exact Name, "LumberMill".
            GameObject button = UI(structure.Name.ToLowerInvariant(), menu.StructuresPanel[category].transform);
            var preview = Add<PreviewStructureButton>(button);
            // Each button gets its own preview prefab, built from its structure prefab.
            preview.Prefab = PreviewPrefab(prefab);
            preview.StructureIcon = Image("icon", button.transform, structure.StructureIcon);
            preview.StructureLabel = Label("name", button.transform, structure.Name);
            buttons[structure.Name] = button;
        }
        // The quarry and marketplace buttons and the stone row start hidden. The sub-levels below
        // list them as what they unlock.
        buttons["Quarry"].SetActive(false);
        buttons["Marketplace"].SetActive(false);
        stockWindow.GoodsIndicators[(int)GoodsType.Stone].gameObject.SetActive(false);

        var leveling = Add<LevelingSystem>(Object("LevelingSystem"));
        // Each SubLevel takes the minimum number of civilians, the structures and goods rows to
        // unlock, and then the goods that residences consume. In level 1, 4 civilians unlock the
        // quarry and the stone row and raise the bread need to 2, and 6 civilians unlock the
        // marketplace.
        leveling.Level1Properties = new[]
        {
            SubLevel(0, new GameObject[0], new GameObject[0], new Goods(GoodsType.Bread, 1)),
            SubLevel(4, new[] { buttons["Quarry"] }, new[] { stockWindow.GoodsIndicators[(int)GoodsType.Stone].gameObject }, new Goods(GoodsType.Bread, 2)),
            SubLevel(6, new[] { buttons["Marketplace"] }, new GameObject[0], new Goods(GoodsType.Bread, 2)),
        };
        leveling.Level2Properties = new[]
        {
            SubLevel(8, new GameObject[0], new GameObject[0], new Goods(GoodsType.Bread, 2), new Goods(GoodsType.Wood, 1)),
            SubLevel(10, new GameObject[0], new GameObject[0], new Goods(GoodsType.Bread, 3), new Goods(GoodsType.Wood, 1)),
        };
        leveling.Level3Properties = new[]
        {
            SubLevel(12, new GameObject[0], new GameObject[0], new Goods(GoodsType.Bread, 3), new Goods(GoodsType.Wood, 2), new Goods(GoodsType.Stone, 1)),
            SubLevel(14, new GameObject[0], new GameObject[0], new Goods(GoodsType.Bread, 4), new Goods(GoodsType.Wood, 2), new Goods(GoodsType.Stone, 1)),
        };

        var save = Add<SaveLoad>(Object("SaveLoad"));
        GameObject saved = UI("SaveConfirmation", gui);
        save.SaveConfirmationWindow = Add<Animator>(saved);

        var language = Add<LanguageSystem>(Object("LanguageSystem"));
        // Only the tutorial text with this ID is registered, given in two languages.
        language.GameTexts.Add(new MultiLanguage { ID = "STRING_TUT001_01", Text = new[] { "One last thing!", "Só mais uma coisa!" } });

        // The tutorial is built last because it points at the menu, the build buttons, and the
        // goods and units panels.
        CreateTutorial(gui, menu, buttons, goodsPanel.transform, unitsPanel.transform);

        // The island's own marketplace, part of the scene.
        Structure market = Instantiate(marketplace, new Vector3(1, 0, -5)).GetComponent<Structure>();
        // The static flag is set on this instance and not on the prefab, so marketplaces built
        // later do not carry it.
        market.IsStaticStructure = true;
    }

    private static GameObject Instantiate(GameObject prefab, Vector3 position)
    {
        // Places the copy with no rotation.
        return UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
    }

    /// <summary>
    /// The ground (layer 8), a forest in the north-west and rocks in the north-east (layer 10), one
    /// grid cell each.
    /// </summary>
    private static GameObject CreateMap()
    {
        GameObject ground = Object("Ground");
        // Layer 8 is what the grid manager's GroundMask selects.
        ground.layer = 8;
        var box = Add<BoxCollider>(ground);
        // With a height of 1 and a centre at y -0.5, the top face lies at y 0, where everything
        // else stands.
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(WorldSize, 1, WorldSize);

        // The step is 2, and the halves are exact in binary, so the loops run as counted. Trees go
        // at x -16.5, -14.5, -12.5, -10.5 and z 4.5 to 10.5, giving 16 trees. Rocks go at x 10.5
        // to 16.5 and z 4.5, 6.5, 8.5, giving 12 rocks.
        for (float x = -16.5f; x <= -10.5f; x += 2)
            for (float z = 4.5f; z <= 10.5f; z += 2)
                Enviroment("Tree", EnviromentType.Tree, x, z);

        for (float x = 10.5f; x <= 16.5f; x += 2)
            for (float z = 4.5f; z <= 8.5f; z += 2)
                Enviroment("Rock", EnviromentType.Rock, x, z);

        return ground;
    }

    private static void Enviroment(string name, EnviromentType type, float x, float z)
    {
        GameObject go = Object(name, null, x, z);
        // Layer 10 is what the grid manager's UnwalkableMask selects.
        go.layer = 10;
        Add<Enviroment>(go).Type = type;
        Add<MeshRenderer>(go).sharedMaterial = new Material();
        // The collider is 0.8 wide and 2 high, so it sits inside its cell.
        Collider(go, 0.8f, 2, 0.8f);
    }

    private static Goods[] Cost(int wood, int stone, int gold)
    {
        // Always three entries in wood, stone, gold order, with zero amounts kept.
        return new[] { new Goods(GoodsType.Wood, wood), new Goods(GoodsType.Stone, stone), new Goods(GoodsType.Gold, gold) };
    }

    private static GameObject StructurePrefab(string name, StructureType type, Goods[] cost)
    {
        GameObject go = Prefab(name);
        var structure = Add<Structure>(go);
        structure.Name = name;
        structure.Type = type;
        // A 2 by 2 footprint, matching the 2 by 2 by 2 collider added below.
        structure.Size = new Vector2(2, 2);
        structure.GoodsCost = cost;
        structure.StructureIcon = Sprite(name);
        structure.SqueezeAudio = Audio("Squeeze", go.transform);
        structure.PopAudio = Audio("Pop", go.transform);
        // Residence later reads this same Animator through GetComponent.
        Add<Animator>(go);
        Collider(go, 2, 2, 2);
        Mesh("Mesh", go.transform);
        return go;
    }

    private static T Workplace<T>(T workplace, GoodsType production, int amount, int tax) where T : Workplace
    {
        workplace.Production = new Goods(production, amount);
        workplace.ProductionTime = 8;
        workplace.GoldTax = tax;
        return workplace;
    }

    private static GameObject Extractor(string name, StructureType type, GoodsType production, int bestAmount, Goods[] cost)
    {
        GameObject go = StructurePrefab(name, type, cost);
        // Output is fixed at 10 and tax at 5 here, whatever the caller wants. The range is set to
        // 5.
        var extractor = Workplace(Add<Extractor>(go), production, 10, 5);
        extractor.Range = 5;
        extractor.BestEnviromentsAmount = bestAmount;
        return go;
    }

    private static GameObject Residence()
    {
        GameObject go = StructurePrefab("Residence", StructureType.Residence, Cost(10, 0, 50));
        var residence = Add<Residence>(go);
        residence.Animator = go.GetComponent<Animator>();
        // A 0.5 clip named LevelUp that sends LevelUpMesh.
        residence.Animator.AddClip("LevelUp", null, 0.5f, "LevelUpMesh");
        residence.Meshes = new Transform[3];
        // Makes meshes Level1 to Level3, one per residence level, with only Level1 active.
        for (int level = 0; level < 3; level++)
        {
            residence.Meshes[level] = Mesh("Level" + (level + 1), go.transform).transform;
            residence.Meshes[level].gameObject.SetActive(level == 0);
        }
        residence.AlertsIcons = Add<AlertsIcons>(Object("Alerts", go.transform));
        // The single alert icon, index 0, is the one Player.Show checks with IconIsActive(0).
        residence.AlertsIcons.Icons = new[] { Object("NoMarketplace", residence.AlertsIcons.transform) };
        residence.AlertsIcons.Icons[0].SetActive(false);
        residence.LevelUpAudio = Audio("LevelUp", go.transform);
        // The gold produced at each of the three levels: 5, 10 and 20.
        residence.GoldAmountToProduce = new[] { 5, 10, 20 };
        residence.TimeForConsumption = 15;
        residence.TimeToLevelUp = 30;
        return go;
    }

    /// <summary>
    /// The see-through copy dragged onto the map; its Build clip raises the structure.
    /// </summary>
    private static GameObject PreviewPrefab(GameObject structurePrefab)
    {
        var structure = structurePrefab.GetComponent<Structure>();
        GameObject go = Prefab("Preview" + structure.Name);
        // Prefabs with an Extractor get a PreviewExtractor, which also receives a percentage label
        // further down.
        PreviewStructure preview = structurePrefab.GetComponent<Extractor>() != null ? Add<PreviewExtractor>(go) : Add<PreviewStructure>(go);
        preview.FinalStructurePrefab = structurePrefab;
        preview.Name = structure.Name;
        preview.Meshes = new[] { Mesh("Mesh", go.transform) };
        preview.Decal = Add<SpriteRenderer>(Object("Decal", go.transform));
        // Half-transparent green and red.
        preview.AllowedColor = new Color(0, 1, 0, 0.5f);
        preview.BlockedColor = new Color(1, 0, 0, 0.5f);
        preview.ImpactAudio = Audio("Impact", go.transform);
        // When the 0.5 Build clip ends, it sends three messages in this order.
        Add<Animator>(go).AddClip("Build", null, 0.5f, "OnBuildAnimationFinished", "PlayImpactAudio", "ShakeCamera");
        Collider(go, 2, 2, 2);

        if (preview is PreviewExtractor)
            ((PreviewExtractor)preview).PercentageLabel = Add<TextMeshPro>(Object("percentage", go.transform));

        return go;
    }

    private static GameObject Civilian()
    {
        GameObject go = Prefab("Civilian");
        var unit = Add<Unit>(go);
        Add<Brain>(go);
        Add<Movement>(go);
        unit.Mesh = Mesh("Mesh", go.transform).gameObject;
        return go;
    }

    private static GameObject Balloon()
    {
        GameObject go = Prefab("Balloon", true);
        var balloon = Add<Balloon>(go);
        Add<PoolItem>(go);
        // Player matches a balloon to a unit through this positioner's Target.
        balloon.Positioner = Add<WorldPositioner>(go);
        balloon.Icon = Image("goods", go.transform);
        balloon.CarriedArrow = UI("carried", go.transform);
        balloon.RequestedArrow = UI("requested", go.transform);
        return go;
    }

    private static Pool Pool(string name, Transform parent, GameObject item)
    {
        // The pool is a UI object under the given parent, and its items come from the prefab.
        var pool = Add<Pool>(UI(name, parent));
        pool.ItemPrefab = item;
        return pool;
    }

    private static GameObject NeedIcon(Transform parent)
    {
        GameObject go = UI("Need", parent);
        var need = Add<GoodsNeedIcon>(go);
        need.Fill = Image("fill", go.transform);
        need.Icon = Image("goods", go.transform);
        need.AmountToConsumeLabel = Label("need", go.transform);
        return go;
    }

    private static SubLevelProperties SubLevel(int minCivilians, GameObject[] structures, GameObject[] goods, params Goods[] consume)
    {
        // The params goods become the residences' consumption for this sub-level.
        return new SubLevelProperties
        {
            MinCivilians = minCivilians,
            GoodsToResidencesConsume = new GoodsForConsumption { Goods = consume },
            StructuresToUnlock = structures,
            GoodsToUnlock = goods
        };
    }

    /// <summary>
    /// A window on the canvas that animates open and shut; panning stops while the pointer is on it.
    /// </summary>
    private static T Window<T>(string name, Transform gui) where T : Component
    {
        GameObject go = UI(name, gui);
        // The components are added in this order, and T comes last so it is the one returned.
        // Panel makes the window count as shown while Show is true, and OnHideWindowCall is sent
        // once it has hidden.
        Add<Window>(go);
        Panel(go, "Show", true, "OnHideWindowCall");
        Add<BlockPanHandler>(go);
        return Add<T>(go);
    }

    private static void WorkplacePanel(Transform window, out Image structure, out Image produce, out Image produceFill, out TextMeshProUGUI production, out Image goldFill, out TextMeshProUGUI tax)
    {
        structure = Image("structure", window);
        produce = Image("goods", window);
        produceFill = Image("progress", window);
        production = Label("production", window);
        goldFill = Image("tax-progress", window);
        tax = Label("tax", window);
    }

    private static FactoryWindow CreateFactoryWindow(Transform gui, GameObject needIcon)
    {
        var window = Window<FactoryWindow>("FactoryWindow", gui);
        window.GoodsNeedIconPrefab = needIcon;
        // The factory's need icons are created from the shared prefab under this panel.
        window.GoodsNeedIconsPanel = UI("Needs", window.transform).transform;
        window.Arrow = Image("arrow", window.transform);
        WorkplacePanel(window.transform, out window.StructureIcon, out window.GoodsProduceIcon, out window.GoodsProduceFill,
            out window.GoodsProductionLabel, out window.GoldConsumptionFill, out window.GoldConsumptionLabel);
        Button("close", window.transform, window.OnCloseButton, guiManager.PlayClickAudio);
        Button("destroy", window.transform, window.OnDestroyButton, guiManager.PlayClickAudio);
        return window;
    }

    private static GoodsStockWindow CreateStockWindow(Transform gui)
    {
        var window = Window<GoodsStockWindow>("StockWindow", gui);
        window.Content = UI("Content", window.transform);
        // The scroll rect sits on the content object itself.
        window.ScrollRect = Add<ScrollRect>(window.Content);
        window.ShowGoodsAnimation = new AnimationClip { length = 0.25f };
        // The stock title starts shown and the balance title hidden. The mode button's icons start
        // the other way round.
        window.TitleIcons = new[] { UI("stock-title", window.transform), UI("balance-title", window.transform, false) };
        GameObject mode = Button("mode", window.transform, window.ChangeMode, guiManager.PlayClickAudio);
        window.ButtonIcons = new[] { UI("stock-icon", mode.transform, false), UI("balance-icon", mode.transform) };
        Button("close", window.transform, GoodsStockWindow.Hide, guiManager.PlayClickAudio);

        // Makes one row per goods sprite, with row i showing (GoodsType)i. For Wood this gives
        // "WoodRow" with labels "wood-stock", "wood-in" and "wood-out".
        window.GoodsIndicators = new GoodsIndicator[goodsSprites.Length];
        for (int i = 0; i < goodsSprites.Length; i++)
        {
            string name = goodsSprites[i].name.ToLowerInvariant();
            var row = Add<GoodsIndicator>(UI(goodsSprites[i].name + "Row", window.Content.transform));
            row.GoodsToUpdate = (GoodsType)i;
            row.GoodsIcon = Image("icon", row.transform);
            row.GoodsLabel = Label(name + "-stock", row.transform);
            row.Arrows = UI("arrows", row.transform, false);
            row.IncomingLabel = Label(name + "-in", row.Arrows.transform);
            row.OutComingLabel = Label(name + "-out", row.Arrows.transform);
            window.GoodsIndicators[i] = row;
        }
        return window;
    }

    private static OptionsWindow CreateOptionsWindow(Transform gui)
    {
        // The fade background is created before the window and starts hidden; the window holds it
        // as a field.
        GameObject fade = UI("FadeBackground", gui, false);
        var options = Window<OptionsWindow>("OptionsWindow", gui);
        options.FadeBackground = fade;
        options.OnColor = Color.white;
        options.OffColor = new Color(0.5f, 0.5f, 0.5f);

        options.MainPanel = UI("Main", options.transform);
        Transform main = options.MainPanel.transform;
        // Each button gets an Image. Player.Show marks a button "(off)" when its Image is not
        // white, so OffColor grey reads as off.
        options.MusicButton = Add<Image>(Button("music", main, options.OnMusicButton, guiManager.PlayClickAudio));
        options.SFXButton = Add<Image>(Button("sfx", main, options.OnSFXButton, guiManager.PlayClickAudio));
        Button("save", main, options.OnSaveButton, guiManager.PlayClickAudio);
        Button("quit", main, options.ShowQuitConfirmation, guiManager.PlayClickAudio);
        Button("close", main, options.Hide);

        options.SavePanel = UI("Save", options.transform, false);
        options.SaveButtons = new SaveButton[3];
        // Slots 1 to 3 are stored at indexes 0 to 2.
        for (int slot = 1; slot <= 3; slot++)
        {
            SaveButton saveButton = Scenes.SaveSlot("slot" + slot, slot, options.SavePanel.transform, true);
            Button(saveButton.gameObject, saveButton.TrySave, guiManager.PlayClickAudio);
            options.SaveButtons[slot - 1] = saveButton;
        }
        Button("back", options.SavePanel.transform, options.ShowMain, guiManager.PlayClickAudio);

        options.QuitConfirmation = UI("QuitConfirmation", options.transform, false);
        Label("quit-question", options.QuitConfirmation.transform, "Quit to the title?");
        Button("confirmquit", options.QuitConfirmation.transform, options.ConfirmQuit);
        Button("cancelquit", options.QuitConfirmation.transform, options.HideQuitConfirmation, guiManager.PlayClickAudio);
        return options;
    }

    /// <summary>
    /// The menu at the bottom, its category and build panels, and the placing of a structure.
    /// </summary>
    private static MenuPanel CreateMenu(Transform gui, GoodsStockWindow stockWindow, OptionsWindow options, GameObject goodsPanel)
    {
        GameObject go = UI("MenuPanel", gui);
        var menu = Add<MenuPanel>(go);
        // The menu counts as shown while Hide is false. Its Animate clip sends AllowStateChange.
        Panel(go, "Hide", false).AddClip("Animate", null, 0.25f, "AllowStateChange");
        Add<BlockPanHandler>(go);
        menu.MainGoodsPanel = goodsPanel;

        menu.OptionsButton = Button("options", go.transform, options.Show, guiManager.PlayClickAudio);
        menu.MainMenuButtons = UI("MainMenuButtons", go.transform);
        // The build button passes 0 to OnInteraction, and the category buttons below pass 1 to 4.
        Button("build", menu.MainMenuButtons.transform, () => menu.OnInteraction(0), guiManager.PlayClickAudio);
        Button("stock", menu.MainMenuButtons.transform, stockWindow.ShowWindow, guiManager.PlayClickAudio);

        menu.ConfirmPanel = UI("ConfirmPanel", go.transform, false);
        menu.CancelButton = Button("cancel", menu.ConfirmPanel.transform, menu.OnCancelButtonClicked, guiManager.PlayClickAudio);
        menu.ConfirmButton = Button("confirm", menu.ConfirmPanel.transform, menu.OnConfirmButtonClicked, guiManager.PlayClickAudio);

        menu.StructuresTypeSelectionPanel = UI("Categories", go.transform, false);
        string[] categories = { "residences", "extractors", "producers", "factories" };
        menu.StructuresPanel = new GameObject[categories.Length];
        for (int i = 0; i < categories.Length; i++)
        {
            // A fresh local copy for each lambda. Capturing i instead would give every category
            // button the loop's final value.
            int category = i + 1;
            Button(categories[i], menu.StructuresTypeSelectionPanel.transform, () => menu.OnInteraction(category), guiManager.PlayClickAudio);
            // The panels sit at indexes 0 to 3, one lower than the interaction number of their
            // category button.
            menu.StructuresPanel[i] = UI(categories[i] + "-panel", go.transform, false);
        }

        GameObject debt = UI("DebtPanel", gui);
        var debtPanel = Add<ResourcesDebtPanel>(debt);
        Animator debtAnimator = Panel(debt, "Show", true);
        debtPanel.NormalColor = Color.white;
        debtPanel.BlockedColor = Color.red;
        // The same label array goes to both the debt panel and the positioning panel.
        var costs = new TextMeshProUGUI[3];
        var costBalloons = new RectTransform[3];
        string[] names = { "wood", "stone", "gold" };
        for (int i = 0; i < 3; i++)
        {
            // The cast holds because UI always creates the object with a RectTransform.
            costBalloons[i] = (RectTransform)UI(names[i] + "-balloon", debt.transform).transform;
            costs[i] = Label("cost-" + names[i], costBalloons[i]);
        }
        debtPanel.WoodLabel = costs[0];
        debtPanel.StoneLabel = costs[1];
        debtPanel.GoldLabel = costs[2];
        debtPanel.WoodBalloon = costBalloons[0];
        debtPanel.StoneBalloon = costBalloons[1];
        debtPanel.GoldBalloon = costBalloons[2];

        menu.PositioningPanel = UI("PositioningPanel", go.transform, false);
        var positioning = Add<PositioningPanel>(menu.PositioningPanel);
        positioning.GoodsNeedsLabels = costs;
        positioning.DebtPanelAnimator = debtAnimator;
        return menu;
    }

    /// <summary>
    /// The guide, the hand, the yes and no buttons, and the twelve steps with what they point at.
    /// </summary>
    private static void CreateTutorial(Transform gui, MenuPanel menu, Dictionary<string, GameObject> buttons, Transform goodsPanel, Transform unitsPanel)
    {
        var manager = Add<TutorialManager>(Object("TutorialManager"));

        GameObject hand = UI("Hand", gui);
        manager.Hand = Add<TutorialHand>(hand);
        manager.Hand.Sprite = Add<Image>(hand);
        manager.Hand.Animator = Add<Animator>(hand);

        GameObject guide = UI("Guide", gui);
        manager.TutorialGUI = Add<TutorialGUI>(guide);
        // The guide counts as shown while Show is true.
        manager.TutorialGUI.ProfessorAnimator = Panel(guide, "Show", true);
        manager.TutorialGUI.BalloonText = Label("guide", guide.transform);
        manager.YesButton = Button("yes", guide.transform, manager.OnYesButtonClick, guiManager.PlayClickAudio);
        manager.YesButton.SetActive(false);
        manager.NoButton = Button("no", guide.transform, manager.OnNoButtonClick, guiManager.PlayClickAudio);
        manager.NoButton.SetActive(false);

        Transform steps = Object("Steps", manager.transform).transform;
        // "build" is the button name given in CreateMenu.
        Transform build = menu.MainMenuButtons.transform.Find("build");
        Transform cancel = menu.CancelButton.transform, confirm = menu.ConfirmButton.transform;
        Transform category = menu.StructuresTypeSelectionPanel.transform;
        var tutorials = new List<Tutorial>();
        Func<Type, Tutorial> step = type =>
        {
            // The object is named by the first six characters of the type name, so Tut001_Welcome
            // becomes "Tut001". Index is the step's position, from 0 to 11.
            var tutorial = (Tutorial)Object(type.Name.Substring(0, 6), steps).AddComponent(type);
            tutorial.Index = tutorials.Count;
            tutorials.Add(tutorial);
            return tutorial;
        };

        // The order of the step calls is the order of the tutorial.
        step(typeof(Tut001_Welcome));
        var tut002 = (Tut002_ShowResourcesPanel)step(typeof(Tut002_ShowResourcesPanel));
        tut002.CancelButton = cancel;
        tut002.ResourcesPanel = goodsPanel;

        var tut003 = (Tut003_BuildLumberMill)step(typeof(Tut003_BuildLumberMill));
        tut003.BuildButton = build;
        tut003.CancelButton = cancel;
        tut003.ConfirmButton = confirm;
        tut003.ExtractorButton = category.Find("extractors");
        tut003.LumberMillButton = buttons["LumberMill"].transform;

        ((Tut004_ShowExtractorPanel)step(typeof(Tut004_ShowExtractorPanel))).CancelButton = cancel;

        var tut005 = (Tut005_BuildResidence)step(typeof(Tut005_BuildResidence));
        tut005.BuildButton = build;
        tut005.CancelButton = cancel;
        tut005.ConfirmButton = confirm;
        tut005.CivilBuildingsButton = category.Find("residences");
        tut005.ResidenceButton = buttons["Residence"].transform;

        ((Tut006_ShowResidencePanel)step(typeof(Tut006_ShowResidencePanel))).CancelButton = cancel;
        ((Tut007_ShowGoodsPanel)step(typeof(Tut007_ShowGoodsPanel))).CancelButton = cancel;

        var tut008 = (Tut008_BuildBakery)step(typeof(Tut008_BuildBakery));
        tut008.BuildButton = build;
        tut008.CancelButton = cancel;
        tut008.ConfirmButton = confirm;
        tut008.FactoriesButton = category.Find("factories");
        tut008.BakeryButton = buttons["Bakery"].transform;

        ((Tut009_ShowFactoryPanel)step(typeof(Tut009_ShowFactoryPanel))).CancelButton = cancel;

        var tut010 = (Tut010_BuildFarm)step(typeof(Tut010_BuildFarm));
        tut010.BuildButton = build;
        tut010.CancelButton = cancel;
        tut010.ConfirmButton = confirm;
        tut010.ProducersButton = category.Find("producers");
        tut010.FarmButton = buttons["Farm"].transform;

        ((Tut011_ShowProducerPanel)step(typeof(Tut011_ShowProducerPanel))).CancelButton = cancel;
        ((Tut012_ShowUnitsLabel)step(typeof(Tut012_ShowUnitsLabel))).UnitsPanel = unitsPanel;

        manager.GameTutorials = tutorials.ToArray();
    }
}
