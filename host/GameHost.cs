// The start. Unity is not here, so this does the engine's part and no more: it registers the two
// scenes (the root objects and the references between them that only a scene can say), starts the
// game server's stand-in, loads the first scene and runs frames. Everything else a scene or prefab
// would hold is a blank placeholder made by the engine stand-in.
using System;
using System.Diagnostics;
using System.Threading;
using DormeBex;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
    /// <summary>
    /// Thirty frames a second, so a default Step advances the engine by 1/30 s, about 33.3 ms.
    /// </summary>
    const float FrameTime = 1f / 30f;
    /// <summary>
    /// Set once the title button has been tapped. While it is false, Step looks only for the title;
    /// after that it looks only for the game screen.
    /// </summary>
    static bool s_titleTapped;

    /// <summary>
    /// Registers the scenes "Logo" and "Scene" and what their prefabs carry.
    /// </summary>
    public static void RegisterScenes()
    {
        Resources.SetAssetType("Spine/", typeof(Spine.Unity.SkeletonDataAsset));
        // Each SetCompanions pair below names a component type and a second type to put on the
        // same placeholder.
        PlaceholderSettings.SetCompanions(typeof(HDLabel), typeof(UILabel));
        PlaceholderSettings.SetCompanions(typeof(TweenPosition), typeof(UISprite));
        PlaceholderSettings.SetCompanions(typeof(PopupBase), typeof(UIPanel));
        PlaceholderSettings.SetCompanions(typeof(UIWidget), typeof(TweenAlpha));
        PlaceholderSettings.SetCompanions(typeof(DungeonObject), typeof(UISprite));
        // List cells are sized through their widget.
        foreach (Type cell in new[] { typeof(InventoryCell), typeof(UniversalInvenCell), typeof(SkillCell), typeof(MagicStoneCell),
            typeof(ItemCell), typeof(TicketItemCell), typeof(PackageCell), typeof(RuneInvenCell), typeof(TownNormalCell),
            typeof(HeroHouseCell), typeof(JobCell), typeof(JobSelectCell), typeof(CollectItemCell), typeof(LegendItemCell),
            typeof(RankingCell), typeof(RankingInfoCell), typeof(AchievementCell), typeof(DailyMissionCell),
            typeof(MissionRewardCell), typeof(WorldSelectCell) })
            PlaceholderSettings.SetCompanions(cell, typeof(UIWidget));
        // These lengths are the slot counts the scripts index into. An array shorter than a script
        // expects leaves the higher indexes out of range.
        PlaceholderSettings.SetArrayLength(typeof(AchievementPopup), "vAchievementCell", 7);
        PlaceholderSettings.SetArrayLength(typeof(DailyMissionPopup), "vCellList", 6);
        PlaceholderSettings.SetArrayLength(typeof(NormalAttendPopup), "vCellList", 7);
        PlaceholderSettings.SetArrayLength(typeof(WorldSelectPopup), "vWorldSelectCellList", 8);
        PlaceholderSettings.SetArrayLength(typeof(TownCommonPopup), "vNormalCellList", 19);
        PlaceholderSettings.SetArrayLength(typeof(JobChangePopup), "vJobCellList", 6);
        PlaceholderSettings.SetArrayLength(typeof(SelectJobPopup), "vJobCellList", 6);
        PlaceholderSettings.SetArrayLength(typeof(CollectPopup), "vCollectItemCell", 8);
        PlaceholderSettings.SetArrayLength(typeof(LegendItemCell), "LegendObjects", 4);
        // One gamble label per entry in Common.GambleCost, so the two always have the same length.
        PlaceholderSettings.SetArrayLength(typeof(ShopPopup), "GambleItemLabels", Common.GambleCost.Length);
        // The shop recycles 8 item and ticket rows and 6 package rows as its lists scroll.
        PlaceholderSettings.SetArrayLength(typeof(ShopPopup), "vItemCell", 8);
        PlaceholderSettings.SetArrayLength(typeof(ShopPopup), "vTicketCell", 8);
        PlaceholderSettings.SetArrayLength(typeof(ShopPopup), "vPackageCell", 6);
        // Stone cells 0-5 sell stones and cell 6 pays powder for an ad.
        PlaceholderSettings.SetArrayLength(typeof(ShopPopup), "vMagicStoneCell", 7);
        PlaceholderSettings.SetArrayLength(typeof(MagicStoneShopPopup), "vMagicStoneCell", 7);
        PlaceholderSettings.SetArrayLength(typeof(EventPopup), "vDayObjects", 28);
        PlaceholderSettings.SetArrayLength(typeof(GameMain), "vInventoryCell", 6);
        PlaceholderSettings.SetArrayLength(typeof(ReinforcePopup), "vInventoryCell", 6);
        PlaceholderSettings.SetArrayLength(typeof(TranscendPopup), "vInventoryCell", 6);
        PlaceholderSettings.SetArrayLength(typeof(GameMain), "MainTabNotiSprites", 12);
        PlaceholderSettings.SetArrayLength(typeof(GameMain), "WorldButtonNotiObjects", 10);
        PlaceholderSettings.SetArrayLength(typeof(GameMain), "TownQuickMenuNotiObjects", 9);
        PlaceholderSettings.SetArrayLength(typeof(TutorialManager), "TutorialRect", 29);
        PlaceholderSettings.SetArrayLength(typeof(BannerPopup), "SmallButtons", 9);
        // One banner object per BannerType value below Max.
        PlaceholderSettings.SetArrayLength(typeof(BannerPopup), "GameADs", (int)HDDefine.BannerType.Max);
        PlaceholderSettings.SetArrayLength(typeof(OfferwallPopup), "ButtonCommentLabels", 6);
        PlaceholderSettings.SetArrayLength(typeof(OfferwallPopup), "ButtonNotiSprites", 6);
        PlaceholderSettings.SetArrayLength(typeof(RankingPopup), "RightMenuToggles", 6);
        PlaceholderSettings.SetArrayLength(typeof(RankingPopup), "DungeonToggles", 6);
        PlaceholderSettings.SetArrayLength(typeof(MoneyStorePopup), "mAttributeStone", 7);
        PlaceholderSettings.SetArrayLength(typeof(ArtifactGamblePackagePopup), "mAGOs", 10);
        PlaceholderSettings.SetArrayLength(typeof(CombinationPopup), "vInventoryCell", 6);
        PlaceholderSettings.SetArrayLength(typeof(CombinationResultPopup), "vSkillCell", 7);
        PlaceholderSettings.SetArrayLength(typeof(CombinationResultPopup), "LockSprite", 11);
        PlaceholderSettings.SetArrayLength(typeof(UnMacroPopup), "NumberButtonLabels", 9);
        foreach (string array in new[] { "DefineGambleFreeButton", "DefineGambleStarLabel", "DefineGambleFreeCountLabel", "FreeGambleDefineNotiSprites" })
            PlaceholderSettings.SetArrayLength(typeof(ShopPopup), array, 6);
        // Each construction array gets one slot per BuildingType, so it is indexed by building
        // type.
        foreach (string array in new[] { "ConstructionParents", "ConstructionFastCompleteButtons", "ConstructionOkayButtons", "ConstructionSliders", "ConstructionTimeLabels" })
            PlaceholderSettings.SetArrayLength(typeof(GameMain), array, (int)HDDefine.BuildingType.Max);
        // These three popups are loaded by prefab path rather than built in BuildScene, and they
        // get the same BackgroundPanel child.
        foreach (string popup in new[] { "ToastPopup", "TextPopup", "TodayRewardPopup" })
            Resources.RegisterPrefab("Prefab/Popup/" + popup, AddBackgroundPanel);
        // Registers SwordSlash1 through SwordSlash4. The loop starts at 1 so the numbers match
        // those names.
        for (int i = 1; i <= 4; i++)
            Resources.RegisterPrefab("Prefab/Effect/SwordSlash" + i, go => go.AddComponent<ParticleSystem>());

        // The Logo scene is a single object carrying LogoScript.
        SceneManager.RegisterScene("Logo", () => new GameObject("Logo").AddComponent<LogoScript>());
        SceneManager.RegisterScene("Scene", BuildScene);
    }

    /// <summary>
    /// Builds the main scene's root objects and sets the references between them that the scripts
    /// read.
    /// </summary>
    static void BuildScene()
    {
        GameObject popupParent = new GameObject("PopupParent");
        new GameObject("TouchBlocking");

        PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
        popups.PopupParent = popupParent;
        // One prefab per PopupType, in the enum's order; each popup has a BackgroundPanel child.
        popups.PopupObjects = new GameObject[(int)HDDefine.PopupType.Max];
        for (int i = 0; i < popups.PopupObjects.Length; i++)
        {
            string name = ((HDDefine.PopupType)i).ToString();
            // A PopupType name with no class of that name falls back to the class with "Artifact"
            // in front of it.
            Type type = typeof(GameMain).Assembly.GetType(name) ?? typeof(GameMain).Assembly.GetType("Artifact" + name);
            GameObject popup = new GameObject(name);
            // The panel child is attached before the popup's component is added, so it already
            // exists when the component arrives.
            AddBackgroundPanel(popup);
            popup.AddComponent(type);
            popup.transform.SetParent(popupParent.transform);
            popups.PopupObjects[i] = popup;
        }
        // The world's three star rewards each show one of four products; the third (attribute
        // stone) is a sprite whose name changes.
        WorldSelectPopup worldSelect = popups.PopupObjects[(int)HDDefine.PopupType.WorldSelectPopup].GetComponent<WorldSelectPopup>();
        // Each call makes a new set of four, so the three rewards never share objects. All twelve
        // objects hang directly under the popup.
        worldSelect.mReward1Products = RewardProducts(worldSelect.transform);
        worldSelect.mReward2Products = RewardProducts(worldSelect.transform);
        worldSelect.mReward3Products = RewardProducts(worldSelect.transform);

        new GameObject("TutorialManager").AddComponent<TutorialManager>();
        new GameObject("Indicator").AddComponent<Indicator>();
        new GameObject("Purchaser").AddComponent<Purchaser>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        HDSceneManager scenes = new GameObject("HDSceneManager").AddComponent<HDSceneManager>();
        // Title and Game start inactive. Step taps the title only once it is active in the
        // hierarchy.
        GameObject title = new GameObject("Title");
        title.SetActive(false);
        scenes.TitleScene = title.AddComponent<TitleScript>();
        GameObject game = new GameObject("Game");
        game.SetActive(false);
        scenes.GameScene = game.AddComponent<GameMain>();
        // SceneBases lists the title first and the game second.
        scenes.SceneBases = new SceneBase[] { scenes.TitleScene, scenes.GameScene };
        scenes.GameScene.DungeonPrefab = Resources.Load<GameObject>("DungeonObject");
        // Parented under Game, so the sprite is active only while Game is.
        scenes.GameScene.RebornSprite = new GameObject("RebornSprite", typeof(TweenAlpha));
        scenes.GameScene.RebornSprite.transform.SetParent(game.transform);
        // The town's structures play a scale tween when a building's construction completes.
        scenes.GameScene.TownUpgradeStructures = new UISprite[Common.TownUpgradeStructureCount];
        for (int i = 0; i < Common.TownUpgradeStructureCount; i++)
        {
            // Each structure carries both a sprite and a scale tween. The array keeps the sprite,
            // and the tween sits on the same object.
            GameObject structure = new GameObject("TownUpgradeStructure" + i, typeof(UISprite), typeof(TweenScale));
            structure.transform.SetParent(game.transform);
            scenes.GameScene.TownUpgradeStructures[i] = structure.GetComponent<UISprite>();
        }
        scenes.TitleScene.TitleButton = new GameObject("TitleButton", typeof(UISprite));
        scenes.TitleScene.TitleButton.transform.SetParent(title.transform);
        // Left at the scene root, not under Title or Game.
        new GameObject("LoadingLabel", typeof(UILabel));
    }

    static void AddBackgroundPanel(GameObject popup)
    {
        new GameObject("BackgroundPanel").transform.SetParent(popup.transform);
    }

    static GameObject[] RewardProducts(Transform parent)
    {
        // The order is Gold, Cash, AttributeStone, Ticket, and each product's position in this
        // array identifies it.
        GameObject[] products = { new GameObject("Gold"), new GameObject("Cash"), new GameObject("AttributeStone", typeof(UISprite)), new GameObject("Ticket") };
        foreach (GameObject product in products)
            product.transform.SetParent(parent);
        return products;
    }

    /// <summary>
    /// Registers the scenes and loads the first one.
    /// </summary>
    public static void Boot()
    {
        // Cleared so that a second Boot plays the title tap again.
        s_titleTapped = false;
        RegisterScenes();
        SceneManager.LoadScene("Logo");
    }

    /// <summary>
    /// Runs one frame and plays the player's first taps: the title's button once it shows after sign-in, the
    /// tutorial's skip button once it shows, then the first weapon into the first dungeon's slot.
    /// </summary>
    public static void Step(float deltaTime = FrameTime)
    {
        // The engine frame runs first, so the taps below see this frame's state.
        EngineLoop.Step(deltaTime);
        DataManager dm = DataManager.instance;
        if (!s_titleTapped)
        {
            TitleScript title = UnityEngine.Object.FindObjectOfType<TitleScript>();
            // Taps only when the title is active and initialised and its button is showing. Until
            // then the check repeats every frame.
            if (title != null && title.gameObject.activeInHierarchy && title.mInitFlag && title.TitleButton.activeSelf)
            {
                title.TouchNextScene();
                // Set right after the tap, so the title is tapped only once.
                s_titleTapped = true;
            }
        }
        else if (dm.GM != null && dm.GM.mInitFlag)
        {
            // Clicks skip on every frame the button is showing.
            if (dm.GM.TutorialSkipButton.activeSelf)
                dm.GM.ClickTutorialSkip();
            // Equips the first inventory item only while slot 0 of NormalDungeon1 is empty (-1),
            // and stops once that slot is filled. With an empty inventory nothing happens.
            if (dm.mTutorialCompleteFlag && dm.vInventoryItemList.Count > 0
                && dm.vDungeonDataList[HDDefine.DungeonType.NormalDungeon1].mUseEquipIndex[0] == -1)
            {
                dm.UseInventoryItem(dm.vInventoryItemList[0].UniversalIndex);
                dm.GM.ClickSelectUseInven1();
            }
        }
    }

    /// <summary>
    /// One line of what the game is doing, printed every five seconds.
    /// </summary>
    public static string Status()
    {
        DataManager dm = DataManager.instance;
        // Until the game screen is ready and NormalDungeon1 has a dungeon object, only the time
        // and the scene state are printed.
        if (dm.GM == null || !dm.GM.mInitFlag || !dm.mDungeonObjectList.ContainsKey(HDDefine.DungeonType.NormalDungeon1))
            return string.Format("[{0:0}s] {1}", Time.time, dm.mSceneState);
        DungeonObject dungeon = dm.mDungeonObjectList[HDDefine.DungeonType.NormalDungeon1];
        return string.Format("[{0:0}s] floor {1} (best {2}), party level {3}, gold {4}, magic stones {5}, items {6}, kills {7}",
            Time.time, dungeon.mDungeonData.sDungeonLevel.Value, dungeon.mDungeonData.sDungeonBestLevel.Value,
            dungeon.mDungeonData.mPartyLevel.Value, dm.sGold.Value, dm.sCash.Value, dm.vItemList.Count,
            dm.vAchievementList[HDDefine.AchievementType.MonsterKill].nNowCompleteCount);
    }

    /// <summary>
    /// Plays the game in real time until it quits, or for GAME_RUN_SECONDS seconds when set.
    /// </summary>
    public static void Main(string[] args)
    {
        Uri server = new Uri(EngineSettings.ServerUrl);
        using (GameServer.GameServerStandIn stand = new GameServer.GameServerStandIn(server.Port))
        {
            stand.Start();
            Boot();

            double seconds;
            // An unset or unparsable value leaves seconds at 0, which means run until quit.
            double.TryParse(Environment.GetEnvironmentVariable("GAME_RUN_SECONDS"), out seconds);
            Stopwatch clock = Stopwatch.StartNew();
            while (!EngineLoop.QuitRequested && (seconds <= 0 || clock.Elapsed.TotalSeconds < seconds))
            {
                Step();
                // Every 150 frames, which at 30 frames a second is every five seconds.
                if (Time.frameCount % 150 == 0)
                    Console.WriteLine(Status());
                // Sleeps until wall time catches up with engine time. If engine time is 2000 ms
                // and 1990 ms have passed, it sleeps 10 ms. When behind, wait is 0 or less and the
                // next frame runs at once.
                int wait = (int)(Time.realtimeSinceStartup * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0)
                    Thread.Sleep(wait);
            }
            EngineLoop.Pause(true);
        }
    }
}
