/*
 * Runs the main game scene. Initialize builds the dungeon pages, the pooled inventory, the town
 * and the world-map layout from DataManager state, and resets daily counters. Process then runs
 * every frame as the game loop: it autosaves and ticks the inventory, tickets, town and world-map
 * cameras, construction timers, the DPS banner, the notice ticker, ads and the offerwall. Nearly
 * all state lives in the shared DataManager instance (DM), which keeps a reference back to this
 * object as DM.GM so other classes can drive its UI. After the app returns from background,
 * OnApplicationPause can set DM.mBackgroundCheck, which parks the loop while BackgroundTimeCheck
 * and serverLoginCallback sign in; CommonTimeReward then credits the time away and clears the
 * flag. View switches go through HDSceneManager.ChangeView, with one callback run behind the
 * loading wall and one run after it.
 */
using HDDefine;
using HDModel;
using HDSound;
using HDTextLanguage;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameMain : SceneBase
{
    public Camera mCamera;

    public UICamera mUICamera;

    public Transform mCameraTrans;

    public Transform GridParent;

    public UIGrid uiGrid;

    public GameObject DungeonPrefab;

    public UIPanel mDungeonScrollPanel;

    public Transform EffectPool;

    /// <summary>
    /// Seconds digit last written to the two auto-sell timer labels. AutoItemManageProcess rebuilds
    /// the label text only when TimeSpan.Seconds differs from this value, so each label is
    /// formatted at most once per displayed second instead of every frame.
    /// </summary>
    private int secBackup;

    private StringBuilder stringBuilder;

    /// <summary>
    /// Cached DataManager.instance, assigned first thing in Initialize; the methods below use this
    /// field and DataManager.instance interchangeably for the same object.
    /// </summary>
    private DataManager DM;

    public HDLabel GoldLabel;

    public HDLabel CashLabel;

    public HDLabel StageTitleLabel;

    public HDLabel StageLabel;

    public HDLabel DungeonNameLabel;

    public HDLabel HpLabel;

    public HDLabel MonsterNameLabel;

    public HDLabel StageTextLabel;

    public HDLabel BossReTryButtonLabel;

    public HDLabel OfflineButtonLabel;

    public HDLabel TodayRewardButtonLabel;

    public HDLabel CollectButtonLabel;

    public HDLabel AchievementButtonLabel;

    public HDLabel PreferenceLabel;

    public GameObject OfflineButtonObject;

    public GameObject TodayRewardButtonObject;

    public GameObject BasicDungeonInfoBackground;

    public GameObject RaidDungeonInfoBackground;

    public UISlider PublicHPSlider;

    public UISlider PublicBossTimeSlider;

    public Transform PublicBackupHpBar;

    public GameObject PublicBossReTryButtonObject;

    public HDLabel PartyLevelLabel;

    public HDLabel PartyDPSLabel;

    public HDLabel PartyExpLabel;

    public UISlider PartyExpGauge;

    public TweenPosition mTP;

    /// <summary>
    /// Real-time stamp of the last periodic save made in Process. OnApplicationQuit also reads it
    /// and skips its own save when a periodic save happened within the last 3 seconds. It starts at
    /// 0, so the first save comes once 15 s of real time have passed since startup.
    /// </summary>
    private float m_fDataSaveTime;

    public TweenScale mInventoryTS;

    public TweenAlpha mInventoryTA;

    /// <summary>
    /// True while the inventory panel is open. It gates the gold and magic stone label refresh in
    /// InventoryUpdate, blocks town and world-map camera dragging, and makes the Escape key close
    /// the inventory instead of opening the exit popup.
    /// </summary>
    private bool InventoryViewFlag;

    public UIScrollView DungeonScrollView;

    public Transform InventoryTrans;

    public UIScrollView InventoryScrollView;

    public UIGrid InventoryGrid;

    public InventoryCell[] vInventoryCell;

    public UISprite InventoryParent;

    /// <summary>
    /// Row index that drives the six pooled inventory cells. It starts at 2 and rises as the list
    /// scrolls down. Cell (InventoryCellIndex - 2) % 6 is the next one moved to the bottom, and
    /// cell (InventoryCellIndex + 3) % 6 is the next one moved back to the top, so six cells can
    /// show any number of rows.
    /// </summary>
    private int InventoryCellIndex = 2;

    /// <summary>
    /// Number of rows the current InventoryUpdate pass has to recycle, derived from how far the
    /// scroll offset has passed the current row boundary, rounded up.
    /// </summary>
    private int InvenCellPlusMinus;

    /// <summary>
    /// Size of one inventory row in panel units: 660 by 165 on a 720-wide reference, multiplied by
    /// the screen or panel scale.
    /// </summary>
    private Vector2 InventoryCellSize;

    public UILabel InventoryGoldLabel;

    public UILabel InventoryMagicStoneLabel;

    public UISprite[] InventorySortButtonsSprite;

    public UIButton[] InventorySortButtons;

    /// <summary>
    /// Last gold value written to the inventory label. It is compared each frame so the label is
    /// reformatted only when the amount changes; mInventoryCash plays the same role for magic
    /// stone.
    /// </summary>
    private long mInventoryGold;

    private long mInventoryCash;

    public HDLabel[] InventoryHeroLabels;

    public UISprite[] InventoryHeroSprites;

    public UISprite[] InventoryHeroGradeSprites;

    public InventoryObject[] UseInventObjects;

    public HDLabel[] UseInventoryObjectLabels;

    public UICenterOnChild DungeonScrollCenter;

    public TweenPosition MenuTP;

    /// <summary>
    /// Starts true. ClickMenuActiveAndHide flips it and plays MenuTP forward when it becomes false,
    /// so the forward end of the tween is the hidden position.
    /// </summary>
    private bool MenuActiveFlag = true;

    /// <summary>
    /// Seconds since Process last called TotalNewRecord. It starts at the refresh interval, so the
    /// very first Process frame triggers a refresh.
    /// </summary>
    public float mRankingInfoRefreshTime = Common.DungeonInfomationRefreshTime;

    public UIWidget MenuWidget;

    public UIWidget MenuArrowWidget;

    public TweenRotation MenuArrowTR;

    public UISprite InventoryBackground;

    public GameObject[] InventoryActiveObjects;

    public UIToggle[] InventoryDongeonToggles;

    public GameObject[] InventoryLockObjects;

    public Transform SpecialDungeonParent;

    public Transform DungeonPanel;

    /// <summary>
    /// Multiplier from the viewport-space pointer delta to the world-space camera step during
    /// dragging; the vertical part is doubled on top of it.
    /// </summary>
    private float dragSpeed = 1f;

    /// <summary>
    /// Only x and width are read, in Initialize, to derive mBoundaryFix.
    /// </summary>
    private UnityEngine.Rect m_BoundaryRect = new Rect(0f, -20f, 3.864f, 2.65625f);

    /// <summary>
    /// Half-extents of the town camera's allowed area, computed in Initialize. The camera x is kept
    /// within plus or minus x, and the camera y within -20 plus or minus y.
    /// </summary>
    private Vector2 mBoundaryFix;

    /// <summary>
    /// Half-extents for the world-map camera. Its x part is 0, so world-map dragging keeps the
    /// camera at x = 0 and only moves it vertically.
    /// </summary>
    private Vector2 mWorldMapBoundaryFix;

    /// <summary>
    /// Coasting velocity of the camera, shared by town and world-map dragging. It builds up while
    /// the pointer is held and is decayed by NGUIMath.SpringDampen after release.
    /// </summary>
    private Vector3 mMomentum = Vector3.zero;

    /// <summary>
    /// Scales how much of each drag step feeds mMomentum: the step is multiplied by 0.01 *
    /// momentumAmount, so the default of 100 adds the step itself before the 0.67 lerp.
    /// </summary>
    public float momentumAmount = 100f;

    /// <summary>
    /// Real time at which the current press began. On release, the momentum kept is 0.5 s minus the
    /// press length, so only short flicks coast.
    /// </summary>
    private float clicktime;

    private const float m_MaxCameraSizeProportion = 1f;

    private const float m_MinCameraSizeProportion = 0.4f;

    private const float m_CameraSizeChangeSpeed = 0.25f;

    private float m_fCameraScale;

    private Vector2 m_vOriginalCameraSize;

    private UnityEngine.Vector3 prePos;

    private UnityEngine.Vector3 nowPos;

    private UnityEngine.Vector3 movePos;

    /// <summary>
    /// Pointer position from the previous drag frame. Each frame's camera step comes from the
    /// difference between it and the current pointer position.
    /// </summary>
    private Vector3 dragOrigin;

    /// <summary>
    /// True from the first frame of a press until its release. Town and world-map dragging share
    /// it, so each press is initialized exactly once.
    /// </summary>
    private bool m_bIsTouchStartInitialized;

    /// <summary>
    /// The four sort flags hold the current direction of each sort button. Each Click*Sort method
    /// flips its own flag before sorting; true means the key is sorted high to low.
    /// </summary>
    private bool LevelSortFlag;

    private bool GradeSortFlag;

    private bool ReinforceFlag;

    private bool AttributeFlag;

    public UISprite[] TownUpgradeStructures;

    public GameObject[] mTownTopUI;

    public HDLabel mTownScoreLabel;

    public HDLabel mTownRankingeLabel;

    public GameObject mTownBottomUI;

    public TweenScale mTownBackground;

    public TweenPosition mTownBackgroundTP;

    /// <summary>
    /// Progress marker for Initialize. Each stage that completes raises it by one, and the catch
    /// block reports the value, so the stage that threw can be told apart.
    /// </summary>
    private int errorCode;

    public TweenScale[] TownUIButtonsTS;

    public GameObject[] TownUIButtons;

    public GameObject TownUIParent;

    public TweenScale GuideMissionTS;

    public TweenAlpha GuideMissionTA;

    public HDLabel GuideTitleLabel;

    public HDLabel GuideCommentLabel;

    public GameObject[] GuideRewardSprites;

    public HDLabel GuideRewardValue;

    public TweenRotation GuideMissionArrowTR;

    public GameObject GuideNewSprite;

    public GameObject GuideUIObject;

    public UISprite GuideGetButtonSprite;

    public UIButton GuideGetButton;

    public bool GuideMissionHideFlag;

    public GameObject AchievementNewSprite;

    public GameObject CollectNewSprite;

    public GameObject[] ConstructionParents;

    public GameObject[] ConstructionFastCompleteButtons;

    public GameObject[] ConstructionOkayButtons;

    public UISlider[] ConstructionSliders;

    public UILabel[] ConstructionTimeLabels;

    /// <summary>
    /// Building chosen for a fast-complete confirmation. It is stored here because the SelectPopup
    /// button callbacks take no arguments.
    /// </summary>
    private HDDefine.BuildingType fastBuildingType = HDDefine.BuildingType.HeroHouse;

    /// <summary>
    /// Index of the town structure whose upgrade animation is pending. CameraMoveStart sets it, and
    /// BuildingUpgradeCompleteAnimation reads it when the camera arrives, then sets it back to 0.
    /// </summary>
    private int buildIndex;

    /// <summary>
    /// Shared StringBuilder for sprite names and text keys. It is cleared with Remove(0, Length)
    /// before each use, and recreated if it is found null.
    /// </summary>
    private StringBuilder sb;

    public HDLabel DungeonTimeLabel;

    public GameObject SpecialDungeonBottomBlock;

    public BottomRankingObject[] mBottomRankingObject;

    public UILabel mBottomDPSLabel;

    /// <summary>
    /// Seconds of offline time passed to OfflineRewardPopup. It is set to 0 right after each popup
    /// is set up.
    /// </summary>
    public int OfflineRewardTime;

    /// <summary>
    /// Starts true so that the call from Initialize toggles the town quick menu into its closed
    /// state.
    /// </summary>
    private bool TownUIOpenFlag = true;

    public TweenRotation TownUIArrowTR;

    /// <summary>
    /// State of the DPS-change banner, advanced once per frame by DPSProcess. The order is Ready,
    /// then ActiveDown (only for a drop), Active, Numbering, DeActive, and finally None.
    /// </summary>
    public HDDefine.DPSAnimationType mDPSAniType;

    /// <summary>
    /// Seconds spent in the current DPS banner state; it is reset to 0 at each state change.
    /// </summary>
    private float DPSAniTime;

    public int mPrevDPSScore;

    public int mNowDPSScore;

    /// <summary>
    /// Absolute difference between the previous and the new DPS. It is shown next to the counting
    /// number and sets the size of each counting step.
    /// </summary>
    public int mDistance;

    /// <summary>
    /// Number the DPS banner currently shows, kept so the label text is rebuilt only when the shown
    /// number changes.
    /// </summary>
    private int mNowScreenScore;

    public UISprite[] TownQuickMenuNotiObjects;

    public GameObject mNotiObject;

    private float mTotalRankingRefreshTime;

    public GameObject mSkillParent;

    public TweenScale mSkillEffectBackTS;

    public TweenAlpha mSkillEffectWeaponTA;

    public TweenScale mSkillEffectLabelTS;

    public TweenAlpha mSkillEffectLabelTA;

    public HDLabel mSkillEffectLabel;

    public UISprite mSkillWeaponSprite;

    public ParticleSystem mSkillStartParticle;

    public UIWidget mSkillRect;

    /// <summary>
    /// Seconds since UseSkillEffect showed the skill banner; Process hides the banner once this
    /// reaches 1.5.
    /// </summary>
    private float SkillUseTime;

    private bool SkillUseFlag;

    public HDDefine.SortType mInventorySortType;

    public GameObject mDPSChangeParentObject;

    public UIWidget mDPSChangeParentWidget;

    public TweenScale mDPSChangeBackTS;

    public TweenColor mDPSChangeLabelTC;

    public TweenColor mDPSChangeWSpriteFrontTC;

    public TweenColor mDPSChangeWSpriteBackTC;

    public UILabel mDPSChangeLabel;

    public TweenPosition mDPSChangeDungeonLabelTP;

    public TweenAlpha mDPSChangeDungeonLabelTA;

    public HDLabel mDungeonLabel;

    /// <summary>
    /// How long the Active state waits before counting starts: 1.1 s for a DPS rise, or 0.5 s after
    /// the ActiveDown phase for a drop.
    /// </summary>
    private float ActiveWaitTime;

    /// <summary>
    /// Set when the app pauses, so that the next resume knows it has to settle the time spent away;
    /// cleared at the end of the resume handling.
    /// </summary>
    private bool ComebackFlag;

    /// <summary>
    /// Starting x of the notice label, taken once the notice background has finished opening.
    /// </summary>
    private float startPositionX;

    private float WaitADViewTime;

    public bool WaitADViewFlag;

    /// <summary>
    /// Step of the resume sign-in handled by BackgroundTimeCheck and serverLoginCallback; None
    /// while no sign-in is pending.
    /// </summary>
    private HDDefine.VerificationState mVerificationState;

    /// <summary>
    /// Counts VOC popups opened from the block notice, so BlockYes opens at most one.
    /// </summary>
    private int vocCount;

    /// <summary>
    /// Set before a scene change back to the world map. LoadingWorldMap then reopens the world
    /// selection popup and clears the flag; ComebackDragonRaid does the same for the dragon raid
    /// deck popup.
    /// </summary>
    public bool ComebackWorldMap;

    public bool ComebackDragonRaid;

    public TweenAlpha mBossLabelTA;

    public TweenScale mBossLabelTS;

    public TweenAlpha mBossClearLabelTA;

    public TweenScale mBossClearLabelTS;

    public TweenPosition mBossClearLabelTP;

    public Transform mEffectParent;

    public GameObject RebornSprite;

    public GameObject RebornObject;

    public bool ReborningFlag;

    public float ReborningTime;

    public GameObject[] MainTabNotiSprites;

    public Transform mNotiBackgroundTrans;

    public Transform mNotiLabelTrans;

    public HDLabel mNotiLabel;

    public Transform NotificationPanel;

    public UIPanel mNotificationPanel;

    public GameObject ChallengeButtonObject;

    /// <summary>
    /// Seconds since the last ad reset. In special dungeons (DM.mNowViewDungeon 5 or higher) it
    /// serves as the countdown to the next bonus ad.
    /// </summary>
    public float ADViewTime;

    public HDButton InventoryCloseButton;

    public GameObject DailyGetButtonObject;

    public GameObject DailyGetHammerObject;

    public GameObject NaverCafeObject;

    public GameObject JuniorAttendObject;

    public GameObject Attend7Object;

    public GameObject DailyMissionObject;

    public GameObject AutoSellObject;

    public HDLabel AutoSellTimeLabel;

    public GameObject WorldAutoSellObject;

    public HDLabel WorldAutoSellTimeLabel;

    public GameObject BonusGetObject;

    public GameObject BonusGetObject2;

    public GameObject[] BonusGetSprites;

    public GameObject[] BonusGetSprites2;

    public GameObject BonusTitleLabel;

    public GameObject BonusTitleLabel2;

    public HDLabel BonusWaitTimeLabel;

    public HDLabel BonusWaitTimeLabel2;

    public TweenScale AssistTS;

    public TweenAlpha AssistTA;

    public TweenRotation AssistArrowTR;

    public GameObject AssistNewSprite;

    public GameObject AssistUIObject;

    public bool AssistHideFlag;

    /// <summary>
    /// Height of the first dungeon's info widget when Initialize ran. The two assist coroutines
    /// wait for the height to differ from this before placing their panels.
    /// </summary>
    private int AssistSizeHeight;

    public GameObject mAllRepairButtonObject;

    public GameObject[] mAttendLockObjects;

    public GameObject mWorldmapBottomUI;

    public GameObject mWorldMapBackground;

    public UISprite mWorldMapBackgroundSprite;

    public GameObject[] mWorldMapOpenObjects;

    public GameObject[] mWorldMapLockObjects;

    public UISlider[] mWorldMapProgress;

    public GameObject[] mWorldMapUIObjects;

    public UILabel[] mWorldMapProgressPerLabels;

    public UISprite[] mWorldMapWorldSprites;

    public TweenPosition[] mWorldMapWorldTPs;

    public UILabel WorldMapGoldLabel;

    public UILabel WorldMapMagicStoneLabel;

    public UILabel WorldTicketLabel;

    public UILabel WorldTicketTimeLabel;

    public Transform mWorldMapParent;

    public TweenScale WorldAssistTS;

    public TweenAlpha WorldAssistTA;

    public TweenRotation WorldAssistArrowTR;

    public GameObject WorldAssistNewSprite;

    public GameObject WorldAssistUIObject;

    public bool WorldAssistHideFlag;

    private long mWorldGold;

    private long mWorldCash;

    /// <summary>
    /// Seconds digit last written to the world ticket timer label. It starts at -1, so the first
    /// check always writes the label.
    /// </summary>
    private int WorldTimeBackup = -1;

    /// <summary>
    /// Highest difficulty the player has unlocked, taken from DM.GetNowDifficulty in
    /// WorldMapInitialize. It is Max until that first runs.
    /// </summary>
    private HDDefine.WorldMapDifficultyType mNowDifficulty = HDDefine.WorldMapDifficultyType.Max;

    public UISprite[] WorldDifficultySprites;

    public UIButton[] WorldDifficultyButtons;

    public GameObject[] WorldDifficulyLockObjects;

    public GameObject[] WorldButtonNotiObjects;

    public HDLabel WorldMapRankingTitleLabel;

    public HDLabel WorldMapRankingCountLabel;

    public HDLabel InventoryUseLabel;

    public GameObject mDragonRaidOpenObject;

    public GameObject mDragonRaidCloseObject;

    public GameObject mDragonRaidEnterObject;

    public GameObject mDragonRaidCompleteObject;

    public HDLabel mDragonRaidRemainTimeLabel;

    public HDLabel mDragonRaidLockLabel;

    /// <summary>
    /// Midnight after the last dragon raid date. WorldMapProcess recomputes it each frame as the
    /// target of the raid countdown.
    /// </summary>
    public DateTime NextDay;

    private int secDragonBackup;

    /// <summary>
    /// True while the dragon raid is open for the selected difficulty; it enables the countdown in
    /// WorldMapProcess.
    /// </summary>
    private bool bDragonTimeCheckFlag;

    public GameObject RebirthHouseBackground;

    public GameObject[] OfferwallNotiSprites;

    /// <summary>
    /// Seconds digit last shown on each construction timer, indexed by building type. Initialize
    /// fills it with -1 so each timer label is written on its first update.
    /// </summary>
    private int[] BuildingConstTime;

    private TweenAlpha RebornSpriteTA;

    public GameObject TutorialSkipButton;

    /// <summary>
    /// Calendar date (at midnight) that the daily counters were last checked against. ADProcess
    /// compares today with it to catch a day change while the game is running.
    /// </summary>
    private DateTime NowDay;

    public UISprite mMonsterAttributeSprite;

    public GameObject mDragHelper;

    public TweenPosition mDragTP;

    public TweenAlpha mDragTA;

    /// <summary>
    /// Last village point value shown on the town label; RebirthBackupPoint does the same for
    /// rebirth points. LateProcess reformats a label only when its value changes.
    /// </summary>
    private int VillageBackupPoint;

    private int RebirthBackupPoint;

    private int backupwidth;

    private int backupheight;

    /// <summary>
    /// Shows or hides the drag hint. Showing rewinds and plays both tweens, so the hint always
    /// starts from its first frame. Hiding disables the tweens as well as the object, so they stop
    /// updating.
    /// </summary>
    public void SetDrageHelper(bool active)
    {
        if (active)
        {
            this.mDragHelper.SetActive(value: true);
            this.mDragTP.enabled = true;
            this.mDragTP.ResetToBeginning();
            this.mDragTP.Play(true);
            this.mDragTA.enabled = true;
            this.mDragTA.ResetToBeginning();
            this.mDragTA.Play(true);
        }
        else
        {
            this.mDragHelper.SetActive(value: false);
            this.mDragTP.enabled = false;
            this.mDragTA.enabled = false;
        }
    }

    protected override void Initialize()
    {
        // Each stage below sets errorCode once it completes. Any exception jumps to the catch,
        // which reports the last code and returns. The save and the anti-cheat detectors after the
        // try block therefore start only after a complete run.
        try
        {
            this.errorCode = 0;
            // Keeps the game running while the app is unfocused, and caps rendering at 60 frames
            // per second.
            Application.runInBackground = true;
            Application.targetFrameRate = 60;
            this.DM = DataManager.instance;
            // Registers this scene with DataManager so other classes can reach its UI through
            // DM.GM. This must happen before any DataManager call below that touches GM.
            DataManager.instance.GM = this;
            EffectManager.instance.EffectInitialize();
            this.sb = new StringBuilder();
            // Clears the save flags so that Process and the saves below are not skipped because of
            // state left over from before.
            this.DM.m_bNowSavingFlag = false;
            this.DM.NotSaveFlag = false;
            this.DM.StorageInitialize();
            this.errorCode = 1;
            this.DM.RuneSpriteSetting();
            this.errorCode = 2;
            this.DM.SynchronizationRuneItem();
            this.errorCode = 3;
            // DungeonCenter runs whenever the dungeon scroll view settles on a page; it switches
            // the current dungeon to the page that was centered.
            this.DungeonScrollCenter.onCenter = new UICenterOnChild.OnCenterCallback(this.DungeonCenter);
            this.OfflineButtonObject.SetActive(false);
            // Layout uses a reference width of 720 units. On a 1080-wide screen the scale is 1.5,
            // which gives inventory rows of 990 by 247.5 (InventoryInitialize later recomputes
            // these rows from the panel width).
            float scale = DM.ScreenSize.x / 720f;
            InventoryCellSize = new Vector2(660f * scale, 165f * scale);
            // The dungeon pages must exist before the grid sizes them. Each page is one screen
            // wide (720 * scale) and as tall as the scroll panel's visible area.
            this.InitializeDungeon();
            this.errorCode = 4;
            this.uiGrid.cellWidth = scale * 720f;
            this.uiGrid.cellHeight = (this.mDungeonScrollPanel.GetViewSize()).y;
            for (int i = 0; i < DataManager.instance.mDungeonObjectList.Count; i++)
            {
                (DM.mDungeonObjectList[(DungeonType)i]).GetComponent<UISprite>().width = (int)this.uiGrid.cellWidth;
                (DM.mDungeonObjectList[(DungeonType)i]).GetComponent<UISprite>().height = (int)this.uiGrid.cellHeight;
            }

            // The grid is repositioned after the page sizes change, so the pages sit side by side
            // at the new width.
            this.uiGrid.Reposition();
            this.InventoryInitialize();
            this.errorCode = 5;
            // Clears every equipped-slot view. InventoryUseEquipRefresh fills them when the
            // inventory opens.
            for (int j = 0; j < this.UseInventObjects.Length; j++)
            {
                this.UseInventObjects[j].Empty();
            }
            this.InventoryParent.alpha = 0f;
            // The side menu slides horizontally by its own width, starting half a page to the
            // right. Both ends share the arrow's y minus half the arrow's height.
            this.MenuTP.from = new Vector3(this.uiGrid.cellWidth * 0.5f, this.MenuArrowWidget.gameObject.transform.localPosition.y - (float)this.MenuArrowWidget.height * 0.5f, 0f);
            this.MenuTP.to = new Vector3(this.uiGrid.cellWidth * 0.5f + (float)this.MenuWidget.width, this.MenuArrowWidget.gameObject.transform.localPosition.y - (float)this.MenuArrowWidget.height * 0.5f, 0f);
            this.DM.RefreshGoldUI();
            this.DM.RefreshMagicStoneUI();
            this.errorCode = 6;
            // Town camera half-extent: the rect's midpoint x, minus half the screen width in
            // 640-unit steps. On a 720-wide screen: (0 + 3.864) * 0.5 - 720 * 0.5 / 640 = 1.932 -
            // 0.5625 = 1.3695. The vertical extent is fixed at 0.328125.
            this.mBoundaryFix = new Vector2((this.m_BoundaryRect.x + this.m_BoundaryRect.size.x) * 0.5f - DataManager.instance.ScreenSize.x * 0.5f / 640f, 0.328125f);
            this.mWorldMapBoundaryFix = new Vector2(0f, 0.40625f);
            // Applies each town structure's saved level to its sprite before the building data is
            // refreshed.
            for (int k = 0; k < Common.TownUpgradeStructureCount; k++)
            {
                this.DM.SettingTownStructure(k, true);
            }

            this.DM.BuildAbilityRefresh();
            this.DM.BuildingInfoRefresh();
            this.errorCode = 7;
            // Rebuilds the construction overlays from saved data. mBuildingConstructionFlag ends
            // up true if any building is under construction, and that flag is what
            // BuildingTimeProcess checks.
            this.DM.mBuildingConstructionFlag = false;
            for (int l = 0; l < DM.vVillageDataList.Count; l++)
            {
                if (this.DM.vVillageDataList[(HDDefine.BuildingType)l].BuildingFlag)
                {
                    this.DM.mBuildingConstructionFlag = true;
                    this.ConstructionParents[l].SetActive(true);
                    // A build whose time ran out while the game was closed shows the complete
                    // button and a full bar, and its remaining time is clamped to 0.
                    if (this.DM.vVillageDataList[(HDDefine.BuildingType)l].mBuildNowTime <= 0f)
                    {
                        this.ConstructionOkayButtons[l].SetActive(true);
                        this.ConstructionFastCompleteButtons[l].SetActive(false);
                        this.ConstructionTimeLabels[l].text = TextManager.instance.GetText("StructureCompleteText");
                        this.ConstructionSliders[l].value = 1f;
                        this.DM.vVillageDataList[(HDDefine.BuildingType)l].mBuildNowTime = 0f;
                    }
                    else
                    {
                        this.ConstructionOkayButtons[l].SetActive(false);
                        this.ConstructionFastCompleteButtons[l].SetActive(true);
                        // Remaining time is shown as minutes and seconds, and the bar shows the
                        // finished fraction. With 300 s left of a 1200 s build, the slider is 1 -
                        // 300 / 1200 = 0.75.
                        TimeSpan timeSpan = TimeSpan.FromSeconds(this.DM.vVillageDataList[(HDDefine.BuildingType)l].mBuildNowTime);
                        this.ConstructionTimeLabels[l].text = string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds);
                        this.ConstructionSliders[l].value = 1f - this.DM.vVillageDataList[(HDDefine.BuildingType)l].mBuildNowTime / this.DM.vVillageDataList[(HDDefine.BuildingType)l].mBuildTime;
                    }
                }
                else
                {
                    this.ConstructionParents[l].SetActive(false);
                }
            }
            this.errorCode = 8;
            this.DM.JobInitialize();
            this.DM.HeroAbilityRefresh();
            // TownUIOpenFlag starts true, so this call closes the town quick menu.
            this.ClickTownUIMenuButton();
            this.errorCode = 9;
            this.GuideMissionInitialize();
            this.errorCode = 10;
            this.AchievementNewSprite.SetActive(this.DM.GetPossibleAchievReward());
            // The close button reference is checked for null because the scene may not assign it.
            if (this.InventoryCloseButton != null)
            {
                this.InventoryCloseButton.NoButtonFlag = true;
            }
            this.DM.BuffInitialize();
            this.errorCode = 11;
            // The auto reward request is sent only when a unique ID exists.
            if (!string.IsNullOrEmpty(DM.UniqueID))
            {
                LanviRex.NetworkManager.instance.Web_Request(new Web_AutoReward(null), false);
            }

            // Refreshes the notification markers of the town menu entries for TotalBuildingType 0
            // to 6.
            for (int m = 0; m < 7; m++)
            {
                this.DM.TownMenuNotiRefresh((TotalBuildingType)m, true, false);
            }
            this.mRankingInfoRefreshTime = Common.DungeonInfomationRefreshTime;
            // Chat connects for every country code except CN.
            if (this.DM.m_eCountryCode != HDCountryCode.CN)
            {
                HDChat.HDChat.instance.ChatConnect();
            }
            this.NaverCafeObject.SetActive(false);
            // Stamps the background start time now, so a resume before any pause still measures
            // time away from startup.
            this.DM.mBackgroundModeTime = HDTime.Time;
            this.MainTabNotiCheck();
            this.errorCode = 12;
            // Tutorial flags are also derived from progress. A best level of 2 or more in the
            // first dungeon, or a unique item index above 5, marks the main tutorial done. A
            // Star1WeaponAttUp level of 2 or more marks the town tutorial done.
            if (this.DM.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonBestLevel.Value >= 2 || this.DM.mUniqueItemIndex > 5)
            {
                this.DM.mTutorialCompleteFlag = true;
            }
            if (this.DM.vVillageAbilityDataList[VillageAbilityType.Star1WeaponAttUp].mLevel >= 2)
            {
                this.DM.mTutorialTownCompleteFlag = true;
            }
            // Below 1000 village points, the job tutorial counts as done once it was flagged or
            // any hero job is open; if the town tutorial is also done, the main tutorial step
            // jumps to 65. At 1000 points or more it is simply marked done.
            if (this.DM.sVillagePoint.Value < 1000)
            {
                if (this.DM.mTutorialJobCompleteFlag || this.DM.GetOpenHeroJobCount() != 0)
                {
                    this.DM.mTutorialJobCompleteFlag = true;
                    if (this.DM.mTutorialTownCompleteFlag)
                    {
                        this.DM.mTutorialMainProgressIndex = 65;
                    }
                }
            }
            if (this.DM.sVillagePoint.Value >= 1000)
            {
                this.DM.mTutorialJobCompleteFlag = true;
            }
            TutorialManager.instance.TutorialCheck();
            TutorialManager.instance.TownTutorialCheck();
            // If HeroJobTutorialCheck already showed the job tutorial, the polling coroutine
            // HeroHouseTutorial is not started.
            bool heroJobTutorialShown = TutorialManager.instance.HeroJobTutorialCheck();
            if (!this.DM.mTutorialCompleteFlag)
            {
                TutorialManager.instance.startTutorial(0);
            }
            if (!this.DM.mTutorialJobCompleteFlag && !heroJobTutorialShown)
            {
                base.StartCoroutine(this.HeroHouseTutorial());
            }
            this.errorCode = 13;
            this.ADRewardTypeReset();
            this.errorCode = 14;
            // Picks one of two dungeon themes at random; the second plays at a quarter volume.
            // Music starts here only after tutorial step 5.
            int pick = UnityEngine.Random.Range(0, 2);
            if (this.DM.mTutorialMainProgressIndex > 5)
            {
                if (pick == 0)
                {
                    SoundManager.instance.PlayBGM(eSound.DungeonBGM, 1f);
                }
                else
                {
                    SoundManager.instance.PlayBGM(eSound.DungeonBGM2, 0.25f);
                }
            }
            this.ComebackRewardProcess();
            this.errorCode = 15;
            // The junior attendance button is hidden once its reward is complete; further down it
            // is tied to the server's days3 switch.
            this.JuniorAttendObject.SetActive(this.DM.mJuniorRewardCompleteFlag == false);
            // Records the info widget height now. The two coroutines place the assist panels once
            // the widget has been laid out to a different height.
            this.AssistSizeHeight = this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUIWidget.height;
            base.StartCoroutine(this.AssistSizeCheck());
            base.StartCoroutine(this.WorldAssistSizeCheck());
            this.errorCode = 16;
            // The three clauses together mean that the saved month or the saved day differs from
            // today's. Daily missions therefore reset on the first launch of a new day, with one
            // Attend count. The year is not compared.
            if ((this.DM.mDailyMissionDate.Month == HDTime.Time.Month && this.DM.mDailyMissionDate.Day != HDTime.Time.Day) || (this.DM.mDailyMissionDate.Month != HDTime.Time.Month && this.DM.mDailyMissionDate.Day == HDTime.Time.Day) || (this.DM.mDailyMissionDate.Month != HDTime.Time.Month && this.DM.mDailyMissionDate.Day != HDTime.Time.Day))
            {
                this.DM.mDailyMissionDate = HDTime.Time;
                this.DM.DailyMissionInit();
                this.DM.addDailyMission(DailyMissionType.Attend, 1);
            }
            if (!this.DM.mJuniorRewardCompleteFlag)
            {
                this.JuniorAttendObject.SetActive(DataManager.instance.ServerUseDays3Flag);
            }
            this.Attend7Object.SetActive(DataManager.instance.ServerUseWeekFlag);
            this.DailyMissionObject.SetActive(DataManager.instance.ServerUseDailyFlag);
            this.AutoSellObject.SetActive(DataManager.instance.ServerUseAutoSell);
            this.WorldAutoSellObject.SetActive(DataManager.instance.ServerUseAutoSell);
            this.errorCode = 17;
            // Auto item management is active while any of its time remains.
            this.DM.ItemManageUseFlag = (this.DM.ItemManageRemainingLongTime.Value > 0);
            // With server-side auto sell off, the auto-manage switches are cleared so that nothing
            // counts down.
            if (!DataManager.instance.ServerUseAutoSell)
            {
                this.DM.ItemManageGoldSwordFlag.Value = 0;
                this.DM.ItemManageAttributeFlag.Value = 0;
                this.DM.ItemManageStar1Flag.Value = 0;
                this.DM.ItemManageStar2Flag.Value = 0;
                this.DM.ItemManageStar3Flag.Value = 0;
            }
            // Grants one free hour (3600 s) of auto item management the first time this runs for a
            // save.
            if (!this.DM.FirstUpdateEquipManageFreeFlag)
            {
                this.DM.FirstUpdateEquipManageFreeFlag = true;
                this.DM.ItemManageRemainingLongTime.Value = 3600L;
                this.DM.ItemManageUseFlag = true;
            }
            this.DM.SpecialDungeonLevelSync();
            this.errorCode = 18;
            // The world map background is scaled to cover the screen. It first fits the height; if
            // the resulting width is still wider than the screen, that size is kept, otherwise the
            // sprite is fitted to the width. Example: a 720x1280 sprite on a 720x1600 screen has
            // scale 1.25, and since 900 > 720 it becomes 900x1600.
            float backgroundScale = DM.ScreenSize.y / (float)mWorldMapBackgroundSprite.height;
            if (DM.ScreenSize.x < (float)mWorldMapBackgroundSprite.width * backgroundScale)
            {
                mWorldMapBackgroundSprite.width = (int)((float)mWorldMapBackgroundSprite.width * backgroundScale);
                mWorldMapBackgroundSprite.height = (int)DM.ScreenSize.y;
            }
            else
            {
                backgroundScale = DM.ScreenSize.x / (float)mWorldMapBackgroundSprite.width;
                mWorldMapBackgroundSprite.width = (int)DM.ScreenSize.x;
                mWorldMapBackgroundSprite.height = (int)((float)mWorldMapBackgroundSprite.height * backgroundScale);
            }
            // Screens narrower than 9:16 (aspect 0.5625) shrink the world map content by aspect /
            // 0.5625. A 720x1600 screen has aspect 0.45, giving a scale of 0.8.
            float aspect = DM.ScreenSize.x / DM.ScreenSize.y;
            if (0.5625f > aspect)
            {
                mWorldMapParent.localScale = new Vector2(aspect / 0.5625f, aspect / 0.5625f);
            }
            // Every attendance entry is locked until the first dungeon's best level reaches
            // AttendOpenStage, except entry 1, which the next line always unlocks.
            for (int i = 0; i < this.mAttendLockObjects.Length; i++)
            {
                this.mAttendLockObjects[i].SetActive((this.DM.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonBestLevel.Value < Common.AttendOpenStage));
            }
            this.mAttendLockObjects[1].SetActive(false);
            this.errorCode = 19;
            this.DM.WorldTotalClearStarCountRefresh();
            // Same month-or-day test as for daily missions, so the dragon raid resets on the first
            // launch of a new day.
            if ((this.DM.mDragonRaidDate.Month == HDTime.Time.Month && this.DM.mDragonRaidDate.Day != HDTime.Time.Day) || (this.DM.mDragonRaidDate.Month != HDTime.Time.Month && this.DM.mDragonRaidDate.Day == HDTime.Time.Day) || (this.DM.mDragonRaidDate.Month != HDTime.Time.Month && this.DM.mDragonRaidDate.Day != HDTime.Time.Day))
            {
                this.DM.DragonRaidReset();
            }
            this.errorCode = 20;
            this.AutoSellTimeLabel.gameObject.SetActive(false);
            this.WorldAutoSellTimeLabel.gameObject.SetActive(false);
            // Filled with -1 so every construction timer label is written on its first update.
            this.BuildingConstTime = new int[(int)HDDefine.BuildingType.Max];
            for (int i = 0; i < this.BuildingConstTime.Length; i++)
            {
                this.BuildingConstTime[i] = -1;
            }
            this.RebornSpriteTA = this.RebornSprite.GetComponent<TweenAlpha>();
            this.errorCode = 21;
            this.DM.VillagePointInit();
            this.errorCode = 22;
            Model.HDOfferwall.Init();
            this.errorCode = 23;
            // Each free reward below keeps its own last date. When that date, truncated to
            // midnight, is not today, the date moves to today, the wait ends a fixed time after
            // today's midnight, and the daily count refills to its maximum. ADProcess repeats the
            // same checks when the day changes during play.
            this.NowDay = new DateTime(HDTime.Time.Year, HDTime.Time.Month, HDTime.Time.Day);
            DateTime dateTime = new DateTime(this.DM.FreeMagicStoneDate.Year, this.DM.FreeMagicStoneDate.Month, this.DM.FreeMagicStoneDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeMagicStoneDate = this.NowDay;
                this.DM.FreeMagicStoneFactoryWaitDate = this.NowDay.AddSeconds(Common.FreeMagicStoneFactoryRemainTime);
                this.DM.sFreeMagicStoneFactoryTodayCount.Value = Common.FreeMagicStoneFactoryDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeGambleDate.Year, this.DM.FreeGambleDate.Month, this.DM.FreeGambleDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeGambleDate = this.NowDay;
                this.DM.FreeGambleFactoryWaitDate = this.NowDay.AddSeconds(Common.FreeGambleFactoryRemainTime);
                this.DM.sFreeGambleFactoryTodayCount.Value = Common.FreeGambleFactoryDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeGoldADDate.Year, this.DM.FreeGoldADDate.Month, this.DM.FreeGoldADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeGoldADDate = this.NowDay;
                this.DM.FreeGoldADWaitDate = this.NowDay.AddSeconds(Common.FreeGoldADRemainTime);
                this.DM.sFreeGoldADTodayCount.Value = Common.FreeGoldADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeHammerADDate.Year, this.DM.FreeHammerADDate.Month, this.DM.FreeHammerADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeHammerADDate = this.NowDay;
                this.DM.FreeHammerADWaitDate = this.NowDay.AddSeconds(Common.FreeHammerADRemainTime);
                this.DM.sFreeHammerADTodayCount.Value = Common.FreeHammerADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeTicketADDate.Year, this.DM.FreeTicketADDate.Month, this.DM.FreeTicketADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeTicketADDate = this.NowDay;
                this.DM.FreeTicketADWaitDate = this.NowDay.AddSeconds(Common.FreeTicketADRemainTime);
                this.DM.sFreeTicketADTodayCount.Value = Common.FreeTicketADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeMagicVideoADDate.Year, this.DM.FreeMagicVideoADDate.Month, this.DM.FreeMagicVideoADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeMagicVideoADDate = this.NowDay;
                // Unlike the other rewards, this wait is counted from the current time rather than
                // from midnight.
                this.DM.FreeMagicVideoADWaitDate = HDTime.Time.AddSeconds(Common.FreeMagicStoneVideoADRemainTime);
                this.DM.sFreeMagicVideoADTodayCount.Value = Common.FreeMagicStoneVideoADDailyMaxCount;
            }
            // New-day reset of purchase limits: every stone purchase count goes to 0 and every
            // package flag to false. The entries are first copied into a separate dictionary, and
            // the loop runs over that copy, so each original dictionary is written while only the
            // copy's enumerator is live.
            dateTime = new DateTime(this.DM.SpecialPackageDate.Year, this.DM.SpecialPackageDate.Month, this.DM.SpecialPackageDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.SpecialPackageDate = this.NowDay;
                Dictionary<int, int> dictionary = new Dictionary<int, int>();
                Dictionary<int, int>.Enumerator enumerator = DataManager.instance.vMagicStoneBuyCountList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    dictionary.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
                Dictionary<int, int>.Enumerator enumerator2 = dictionary.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    this.DM.vMagicStoneBuyCountList[enumerator2.Current.Key] = 0;
                }
                Dictionary<int, bool> dictionary2 = new Dictionary<int, bool>();
                Dictionary<int, bool>.Enumerator enumerator3 = DataManager.instance.vPackageBuyInfo.GetEnumerator();
                while (enumerator3.MoveNext())
                {
                    dictionary2.Add(enumerator3.Current.Key, enumerator3.Current.Value);
                }
                Dictionary<int, bool>.Enumerator enumerator4 = dictionary2.GetEnumerator();
                while (enumerator4.MoveNext())
                {
                    this.DM.vPackageBuyInfo[enumerator4.Current.Key] = false;
                }
            }
            this.errorCode = 24;
            // The loop sets canClaim only when the claim count is between 0 and 27 and the last claim
            // date is not after today. The event popup also needs the main tutorial done and the
            // weekly switch on.
            DateTime lastClaimDay = new DateTime(this.DM.mAttend28RewardLastGotDate.Year, this.DM.mAttend28RewardLastGotDate.Month, this.DM.mAttend28RewardLastGotDate.Day);
            DateTime today = new DateTime(HDTime.Time.Year, HDTime.Time.Month, HDTime.Time.Day);
            bool canClaim = false;
            for (int claimIndex = 0; claimIndex < 28; claimIndex++)
            {
                if (lastClaimDay.Ticks <= today.Ticks && this.DM.mAttend28RewardGetCount == claimIndex)
                {
                    canClaim = true;
                }
            }
            if (this.DM.mTutorialCompleteFlag && canClaim && DataManager.instance.ServerUseWeekFlag)
            {
                EventPopup eventPopup = DormeBex.PopupManager.instance.CreatePopup<EventPopup>(HDDefine.PopupType.EventPopup);
                eventPopup.Setting();
            }
            this.errorCode = 25;
            // The rebirth house and its quick-menu marker appear once the first dungeon's current
            // level reaches 100, and are hidden below that.
            if (this.DM.mDungeonObjectList[HDDefine.DungeonType.NormalDungeon1].mDungeonData.sDungeonLevel.Value >= 100)
            {
                this.DM.GM.TownQuickMenuNotiObjects[8].spriteName = "ui_dungeon_21";
                this.DM.GM.TownQuickMenuNotiObjects[8].gameObject.SetActive(true);
                this.RebirthHouseBackground.SetActive(true);
            }
            else if (this.DM.mDungeonObjectList[HDDefine.DungeonType.NormalDungeon1].mDungeonData.sDungeonLevel.Value < 100)
            {
                this.DM.GM.TownQuickMenuNotiObjects[8].gameObject.SetActive(false);
                this.RebirthHouseBackground.SetActive(false);
            }
            this.errorCode = 26;
        }
        catch (Exception ex)
        {
            // Sends the failing stage number and the exception message through the VOC channel,
            // then returns without saving or starting the detectors.
            DataManager.instance.sendVOC("ERROR Check", "Number : " + this.errorCode + "\n" + ex.Message);
            return;
        }
        // Reached only after a complete run: saves the normalized state, then starts the speed
        // hack and injection detectors with the two handlers at the end of this class.
        this.DM.SaveDataFile();
        CodeStage.AntiCheat.Detectors.SpeedHackDetector.StartDetection(new Action(this.OnSpeedHackDetected));
        CodeStage.AntiCheat.Detectors.InjectionDetector.StartDetection(new Action<string>(this.OnInjectionDetected));
    }

    private void callbackBanner()
    {
    }

    /// <summary>
    /// Polls once per frame until the first dungeon's info widget height differs from the height
    /// recorded in Initialize. It then pins the assist panel to the left screen edge, at the
    /// widget's y plus its height plus 55, and ends. If the height never changes, the coroutine
    /// keeps polling.
    /// </summary>
    private IEnumerator AssistSizeCheck()
    {
        while (true)
        {
            if (this.DM.mDungeonObjectList.Count > 0 && this.AssistSizeHeight != this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUIWidget.height)
            {
                this.DM.GM.AssistUIObject.transform.localPosition = new Vector3(this.DM.ScreenSize.x * -0.5f, this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUI.localPosition.y + 55f + (float)this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUIWidget.height);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same wait as AssistSizeCheck, placing the world-map assist panel with the same offsets.
    /// </summary>
    private IEnumerator WorldAssistSizeCheck()
    {
        while (true)
        {
            if (this.DM.mDungeonObjectList.Count > 0 && this.AssistSizeHeight != this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUIWidget.height)
            {
                this.DM.GM.WorldAssistUIObject.transform.localPosition = new Vector3(this.DM.ScreenSize.x * -0.5f, this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUI.localPosition.y + 55f + (float)this.DM.mDungeonObjectList[DungeonType.NormalDungeon1].DungeonInfoUIWidget.height);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Only in town view, outside the world map and with no popup open, the score labels are
    /// refreshed, and each one only when its point value changed since it was last written.
    /// </summary>
    protected override void LateProcess()
    {
        if (this.DM.mTownView && !this.DM.mWorldMapView && DormeBex.PopupManager.instance.PopupOpenCount() == 0)
        {
            if (this.DM.sVillagePoint.Value != this.VillageBackupPoint)
            {
                this.VillageBackupPoint = this.DM.sVillagePoint.Value;
                this.mTownScoreLabel.ForceText(string.Format(Common.numberFormat, this.DM.sVillagePoint.Value));
            }
            if (this.DM.sRebirthPoint.Value != this.RebirthBackupPoint)
            {
                this.RebirthBackupPoint = this.DM.sRebirthPoint.Value;
                this.mTownRankingeLabel.ForceText(string.Format(Common.numberFormat, this.DM.sRebirthPoint.Value));
            }
        }
    }

    /// <summary>
    /// Plays the rebirth fade from its start, clears the rebirth-in-progress flag and releases the
    /// touch block.
    /// </summary>
    public void RebirthPlay()
    {
        RebornSprite.SetActive(true);
        RebornSpriteTA.ResetToBeginning();
        RebornSpriteTA.Play(true);
        ReborningFlag = false;
        DataManager.instance.TouchBlock(false, false);
    }

    protected override void AwakeInitialize()
    {
    }

    protected override void EnableProcess()
    {
    }

    protected override void DisableProcess()
    {
    }

    /// <summary>
    /// Per-frame game loop. While DM.mBackgroundCheck is set, only the resume sign-in step runs.
    /// While a save is in progress, the whole frame is skipped, including timers and input.
    /// </summary>
    protected override void Process()
    {
        if (DM.mBackgroundCheck)
        {
            BackgroundTimeCheck();
            return;
        }
        if (DM.m_bNowSavingFlag)
        {
            return;
        }
        // Autosaves every 15 seconds of real time.
        if (Time.realtimeSinceStartup - m_fDataSaveTime > 15f)
        {
            DM.SaveDataFile();
            m_fDataSaveTime = Time.realtimeSinceStartup;
        }
        // Play time accumulates as a float, and whole seconds move into the long counter. For
        // example, 1.37 s adds 1 and leaves 0.37.
        DM.mTotalPlayTime += Time.deltaTime;
        if (DM.mTotalPlayTime >= 1f)
        {
            DM.sTotalPlayLongTime.Value += (long)DM.mTotalPlayTime;
            DM.mTotalPlayTime -= (int)DM.mTotalPlayTime;
        }
        // Refreshes ranking data at the fixed interval.
        mRankingInfoRefreshTime += Time.deltaTime;
        if (mRankingInfoRefreshTime >= Common.DungeonInfomationRefreshTime)
        {
            mRankingInfoRefreshTime = 0f;
            DataManager.instance.TotalNewRecord();
        }
        // Subsystem ticks in a fixed order; each one checks its own view and popup conditions.
        AutoItemManageProcess();
        InventoryUpdate();
        TicketProcess();
        TownProcess();
        WorldMapProcess();
        BuildingTimeProcess();
        // Dragging between dungeon pages hides the current dungeon's skill effect. DungeonCenter
        // checks it again once a page settles.
        if ((!DM.mTownView && !DM.mWorldMapView && DungeonScrollView.isDragging && DM.mDungeonObjectList.ContainsKey(DM.mNowViewDungeon)))
        {
            DM.mDungeonObjectList[DM.mNowViewDungeon].SkillEffectOff();
        }
        // Back key handling on Android and in the Windows editor.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // The key is ignored while any blocking state is active: a popup or touch block,
                // rebirth, an unfinished main tutorial, an active tutorial step, the abusing flag,
                // or a dungeon result screen.
                if (DormeBex.PopupManager.instance.mBlockFlag || DataManager.instance.mTouchBlockFlag || this.DM.mRebirthingFlag || !this.DM.mTutorialCompleteFlag || TutorialManager.instance.mTutorialFlag || DataManager.instance.IsAbusingUser || DataManager.instance.mIsDungeonResultFlag)
                {
                    return;
                }
                // Popups get the key first. Only when no popup handled it does the key close the
                // inventory or, otherwise, open the exit popup.
                bool backKeyHandled = DormeBex.PopupManager.instance.AndroidBackKeyPopupCheck();
                if (!backKeyHandled)
                {
                    if (this.InventoryViewFlag)
                    {
                        this.ClickInventoryClose();
                    }
                    else
                    {
                        DormeBex.PopupManager.instance.CreatePopup<ExitPopup>(HDDefine.PopupType.ExitPopup);
                    }
                }
            }
        }
        // The skill banner shown by UseSkillEffect is hidden 1.5 s after it appears.
        if (this.SkillUseFlag)
        {
            this.SkillUseTime += Time.deltaTime;
            if (this.SkillUseTime >= 1.5f)
            {
                this.SkillUseTime = 0f;
                this.SkillUseFlag = false;
                this.mSkillParent.SetActive(false);
            }
        }
        DPSProcess();
        NotiProcess();
        ADProcess();
        OfferwallProcess();
    }



    /// <summary>
    /// Counts the auto item management time down only while at least one of its switches is on;
    /// with every switch off, the remaining time is kept. Fractions build up in
    /// ItemManageRemainingTime, and whole seconds are subtracted from the long value, the same way
    /// play time is counted.
    /// </summary>
    private void AutoItemManageProcess()
    {
        if (this.DM.ItemManageUseFlag)
        {
            if (this.DM.ItemManageRemainingLongTime.Value > 0L)
            {
                if (this.DM.ItemManageGoldSwordFlag.Value == 1 || this.DM.ItemManageGoldSword2Flag.Value == 1 || this.DM.ItemManageGoldSword3Flag.Value == 1 || this.DM.ItemManageAttributeFlag.Value == 1 || this.DM.ItemManageAttribute2Flag.Value == 1 || this.DM.ItemManageAttribute3Flag.Value == 1 || this.DM.ItemManageStar1Flag.Value != 0 || this.DM.ItemManageStar2Flag.Value != 0 || this.DM.ItemManageStar3Flag.Value != 0)
                {
                    this.DM.ItemManageRemainingTime += Time.deltaTime;
                    if (this.DM.ItemManageRemainingTime >= 1f)
                    {
                        this.DM.ItemManageRemainingLongTime.Value -= (long)this.DM.ItemManageRemainingTime;
                        this.DM.ItemManageRemainingTime -= (int)this.DM.ItemManageRemainingTime;
                    }
                    this.AutoSellTimeLabel.gameObject.SetActive(true);
                    this.WorldAutoSellTimeLabel.gameObject.SetActive(true);
                    TimeSpan timeSpan = TimeSpan.FromSeconds(DataManager.instance.ItemManageRemainingLongTime.Value);
                    // Labels are reformatted when the seconds digit changes, with hours shown once
                    // the total reaches an hour. Example: 3725 s passes 1, 2 and 5 to
                    // HourTimeFormat, while 125 s passes 2 and 5 to TimeFormat.
                    if (timeSpan.Seconds != this.secBackup)
                    {
                        if ((int)timeSpan.TotalHours != 0)
                        {
                            this.AutoSellTimeLabel.ForceText(string.Format(Common.HourTimeFormat, (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds));
                            this.WorldAutoSellTimeLabel.ForceText(string.Format(Common.HourTimeFormat, (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds));
                            this.secBackup = timeSpan.Seconds;
                        }
                        else
                        {
                            this.AutoSellTimeLabel.ForceText(string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds));
                            this.WorldAutoSellTimeLabel.ForceText(string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds));
                            this.secBackup = timeSpan.Seconds;
                        }
                    }
                    // The early return keeps the reset below from running while time remains.
                    return;
                }
            }
            // Once time runs out, the feature is switched off, its switches are cleared, the value
            // is clamped at 0 and both timers are hidden.
            if (this.DM.ItemManageRemainingLongTime.Value <= 0L)
            {
                this.DM.ItemManageRemainingLongTime.Value = 0L;
                this.DM.ItemManageUseFlag = false;
                this.DM.ItemManageGoldSwordFlag.Value = 0;
                this.DM.ItemManageAttributeFlag.Value = 0;
                this.DM.ItemManageStar1Flag.Value = 0;
                this.DM.ItemManageStar2Flag.Value = 0;
                this.DM.ItemManageStar3Flag.Value = 0;
                this.AutoSellTimeLabel.gameObject.SetActive(false);
                this.WorldAutoSellTimeLabel.gameObject.SetActive(false);
            }
        }
    }

    public void ClickPopupTest()
    {
        DormeBex.PopupManager.instance.CreateTextPopup("Test", false, HDDefine.PopupAddType.Overlap);
    }

    /// <summary>
    /// Creates the five dungeon pages, types 0 to 4, under the scroll grid. Each page gets
    /// DM.mDungeonCount as its init index and the count is then raised, so the indices follow
    /// creation order. Afterwards the first dungeon's shared UI is drawn.
    /// </summary>
    private void InitializeDungeon()
    {
        for (int i = 0; i <= 4; i++)
        {
            GameObject dungeonObject = UnityEngine.Object.Instantiate(this.DungeonPrefab);
            dungeonObject.transform.parent = this.GridParent;
            dungeonObject.transform.localScale = Vector3.one;
            DungeonObject component = dungeonObject.GetComponent<DungeonObject>();
            component.mDungeonType = (HDDefine.DungeonType)i;
            component.InitializeDungeon(DataManager.instance.mDungeonCount);
            DM.mDungeonCount++;
            DM.mDungeonObjectList.Add((HDDefine.DungeonType)i, component);
        }
        DM.mDungeonObjectList[DungeonType.NormalDungeon1].CommonUIRefresh();
    }

    public void ClickAddCheck()
    {
    }

    /// <summary>
    /// Toggles the inventory. World-map, world dungeon and dragon raid views fall back to the first
    /// dungeon's deck, and a locked dungeon shows a toast instead of opening.
    /// </summary>
    public void ClickInventoryTab()
    {
        if (DM.mWorldMapView || DM.mNowViewDungeon == DungeonType.WorldDungeon || DM.mNowViewDungeon == DungeonType.DragonRaid)
        {
            DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        if (!DM.vDungeonDataList[DM.mNowViewDungeon].mUnlockFlag)
        {
            DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("CloseDungeonText"), false);
            return;
        }
        // ItemCopyCheck runs before the panel opens or closes, so the list it shows has been
        // checked first.
        DM.ItemCopyCheck();
        if (this.DM.mTutorialCompleteFlag)
        {
            this.InventoryScrollView.enabled = true;
        }
        this.InventoryViewFlag = !this.InventoryViewFlag;
        this.mInventoryTS.Play(this.InventoryViewFlag);
        this.mInventoryTA.Play(this.InventoryViewFlag);
        base.StartCoroutine(this.BackgroundAction(this.InventoryViewFlag));
        if (this.InventoryViewFlag)
        {
            this.InventoryUseEquipRefresh();
            // All sort flags are cleared so that ClickLevelSort flips level sorting to true. The
            // inventory therefore always opens sorted by highest level first.
            this.LevelSortFlag = false;
            this.GradeSortFlag = false;
            this.ReinforceFlag = false;
            this.AttributeFlag = false;
            this.ClickLevelSort();
            for (int i = 0; i < this.InventoryActiveObjects.Length; i++)
            {
                this.InventoryActiveObjects[i].SetActive(true);
            }

            // The party header is copied from the current dungeon: experience as a 0 to 1
            // fraction, plus its DPS text and its level.
            this.PartyExpGauge.value = (float)this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyExp / (float)this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyMaxExp;
            this.PartyExpLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonPartyExpLabel.text;
            this.PartyDPSLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDPSLabel.text;
            this.PartyLevelLabel.text = string.Format(Common.numberFormat, this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyLevel.Value);
            this.InventoryDongeonToggles[(int)this.DM.mNowViewDungeon].Set(true, true);
        }
        if (!this.DM.mTutorialCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
    }

    /// <summary>
    /// Switches to the town behind loading wall 1. LoadingTown runs while the wall covers the
    /// screen and LoadFinishedTown runs afterwards. The dungeon to return to becomes the first
    /// dungeon, and a closed town quick menu is reopened.
    /// </summary>
    public void GotoVillage()
    {
        if (!this.DM.mTownView)
        {
            this.DM.mBackupDungeonType = DungeonType.NormalDungeon1;
            HDSceneManager.instance.loadingWallSetting(1);
            HDSceneManager.instance.ChangeView(new HDSceneManager.CallbackDelegate(this.LoadingTown), new HDSceneManager.CallbackDelegate(LoadFinishedTown));
            if (!this.TownUIOpenFlag)
            {
                this.ClickTownUIMenuButton();
            }
        }
    }

    /// <summary>
    /// Same switch as GotoVillage. It also starts the town tutorial when the main tutorial is done
    /// but the town tutorial is not.
    /// </summary>
    public void ClickVillageTab()
    {
        if (this.DM.mTownView)
        {
            return;
        }
        this.DM.mBackupDungeonType = DungeonType.NormalDungeon1;
        HDSceneManager.instance.loadingWallSetting(1);
        HDSceneManager.instance.ChangeView(new HDSceneManager.CallbackDelegate(this.LoadingTown), new HDSceneManager.CallbackDelegate(this.LoadFinishedTown));
        if (!this.TownUIOpenFlag)
        {
            this.ClickTownUIMenuButton();
        }
        if (this.DM.mTutorialCompleteFlag && !this.DM.mTutorialTownCompleteFlag)
        {
            TutorialManager.instance.startTutorial(0);
        }

    }

    public void ClickDungeonTab()
    {
        DungeonPopup dungeonPopup = DormeBex.PopupManager.instance.CreatePopup<DungeonPopup>(HDDefine.PopupType.DungeonPopup);
        dungeonPopup.Setting();
        if (!DM.mTutorialCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
    }

    /// <summary>
    /// Closes the inventory unconditionally and fades the dim background out. It maps the world
    /// dungeon view back to the first dungeon, and refreshes that dungeon's equipment stats so
    /// changes made in the inventory take effect.
    /// </summary>
    public void ClickInventoryClose()
    {
        SoundManager.instance.SoundPlay(eSound.BackButtonClick, 1f);
        if (!DM.mTutorialCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
        InventoryViewFlag = false;
        mInventoryTS.Play(false);
        mInventoryTA.Play(false);
        StartCoroutine(BackgroundAction(false));
        if (DM.mNowViewDungeon == DungeonType.WorldDungeon)
        {
            DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
        DM.OffInventoryArrow();
    }

    /// <summary>
    /// Sets up the pooled inventory cells. The scale starts as panel width / 720; if the screen is
    /// narrower than the panel, the scale comes from the screen instead and the panel is shrunk by
    /// it. Example: a 720-wide panel on a 600-wide screen gives scale 0.833, a 600-wide panel, and
    /// rows of 550 by 137.5.
    /// </summary>
    private void InventoryInitialize()
    {
        DM.SynchronizationItem();
        float scale = (float)this.InventoryParent.width / 720f;
        if (DM.ScreenSize.x < (float)this.InventoryParent.width)
        {
            scale = DM.ScreenSize.x / 720f;
            this.InventoryParent.width = (int)((float)this.InventoryParent.width * scale);
            this.InventoryParent.height = (int)((float)this.InventoryParent.height * scale);
        }
        this.InventoryCellSize = new Vector2(660f * scale, 165f * scale);
        this.InventoryGrid.cellWidth = this.InventoryCellSize.x;
        this.InventoryGrid.cellHeight = this.InventoryCellSize.y;
        for (int i = 0; i < this.vInventoryCell.Length; i++)
        {
            this.vInventoryCell[i].GetComponent<UIWidget>().width = (int)this.InventoryCellSize.x;
            this.vInventoryCell[i].GetComponent<UIWidget>().height = (int)this.InventoryCellSize.y;
            // Cells beyond the purchased rows (sItemInventoryValue + 4) start hidden;
            // ClickBuyInventory shows them as rows are bought.
            if (this.DM.sItemInventoryValue.Value + 4 > i)
            {
                this.vInventoryCell[i].EnableInit();
            }
            else
            {
                this.vInventoryCell[i].gameObject.SetActive(false);
            }
        }
        this.InventoryGrid.Reposition();
        // The first six cells get row indices 0 to 5. Six is the pool size that InventoryUpdate
        // recycles.
        for (int j = 0; j < 6; j++)
        {
            this.vInventoryCell[j].Init(j);
        }
        // First launch only: fills every dungeon ticket to its maximum, stamps the last save time
        // and saves immediately.
        if (!this.DM.FirstFlag)
        {
            this.DM.FirstFlag = true;
            this.InventoryRefresh();
            this.DM.mSpecialTicket.Value = Common.SpecialTicketMax;
            this.DM.mGoldDungeonTicket.Value = Common.GoldTicketMax;
            this.DM.mTreasureDungeonTicket.Value = Common.TreasureTicketMax;
            this.DM.mWorldDungeonTicket.Value = Common.WorldTicketMax;
            this.DM.mLastSaveDateTime = HDTime.Time;
            this.DM.SaveDataFile();
        }
        if (DM.mNowViewDungeon == DungeonType.WorldDungeon)
        {
            DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        for (int i = 0; i < this.InventoryActiveObjects.Length; i++)
        {
            this.InventoryActiveObjects[i].SetActive(false);
        }
        // Hero name keys are HeroName followed by i + 1 + 5 * dungeon. For example, the third hero
        // of dungeon 1 uses HeroName8.
        for (int i = 0; i < this.InventoryHeroLabels.Length; i++)
        {
            this.sb.Remove(0, this.sb.Length);
            this.sb.Append("HeroName");
            this.sb.Append(i + 1 + 5 * (int)this.DM.mNowViewDungeon);
            this.InventoryHeroLabels[i].text = TextManager.instance.GetText(this.sb.ToString());
        }
        for (int i = 0; i < this.InventoryHeroSprites.Length; i++)
        {
            // Without a job, the sprite name is i + 1 + 5 * dungeon. With a job, it is 25 * i +
            // reinforce + 1, so hero 2 at reinforce 1 uses 52.
            if (this.DM.vHeroList[i].nUseJobIndex == 0)
            {
                this.InventoryHeroSprites[i].spriteName = (i + 1 + (int)this.DM.mNowViewDungeon * 5).ToString();
            }
            else
            {
                this.InventoryHeroSprites[i].spriteName = (25 * i + (this.DM.vHeroJobList[i].nReinforce + 1)).ToString();
            }
            this.InventoryHeroGradeSprites[i].spriteName = getStar(this.DM.vHeroJobList[i].nReinforce);
        }
        // Lock overlays on the deck toggles for dungeons 1 to 4; dungeon 0 has no overlay.
        for (int i = 1; i < 5; i++)
        {
            this.InventoryLockObjects[i - 1].SetActive((this.DM.vDungeonDataList[(DungeonType)i].mUnlockFlag == false));
        }

    }

    /// <summary>
    /// Maps reinforce 0 to 4 to star1 through star5; any other value falls back to star1.
    /// </summary>
    private string getStar(int index)
    {
        switch (index)
        {
            case 0:
                return "star1";
            case 1:
                return "star2";
            case 2:
                return "star3";
            case 3:
                return "star4";
            case 4:
                return "star5";
        }
        return "star1";
    }

    /// <summary>
    /// Redraws the equipped slots of the current dungeon. A slot opens when it was opened before or
    /// when the dungeon's best level reaches the slot's open level. The open flag is then stored,
    /// so the slot stays open even if the level comparison later fails. Locked slots show the
    /// required level.
    /// </summary>
    public void InventoryUseEquipRefresh()
    {
        if (this.DM.mNowViewDungeon == DungeonType.WorldDungeon)
        {
            this.DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        for (int i = 0; i < this.UseInventObjects.Length; i++)
        {
            if (this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].mOpenEquipFlag[i] || this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].mOpenEquipLevel[i] <= this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].sDungeonBestLevel.Value)
            {
                // A slot index of -1 marks an empty slot.
                if (this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].mUseEquipIndex[i] != -1)
                {
                    this.UseInventObjects[i].InventorySetting(this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].mUseEquipIndex[i]);
                    this.UseInventObjects[i].LockObject.SetActive(false);
                }
                else
                {
                    this.UseInventObjects[i].Empty();
                    this.UseInventObjects[i].LockObject.SetActive(false);
                }
                this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].mOpenEquipFlag[i] = true;
            }
            else
            {
                this.UseInventObjects[i].Empty();
                this.UseInventObjects[i].LockObject.SetActive(true);
                this.UseInventoryObjectLabels[i].SetText(new String[] { this.DM.vDungeonDataList[(this.DM.mNowViewDungeon)].mOpenEquipLevel[i].ToString() });
            }
        }
    }

    public void PlusInventory()
    {
        DataManager.instance.InventoryPlus();
    }

    /// <summary>
    /// Adds one inventory row and saves. The first two purchases show a hidden cell: value 1 shows
    /// cell 4 and value 2 shows cell 5. From the third purchase on, all six pooled cells are in
    /// use, so the top cell moves six rows down and the row index advances the same way
    /// InventoryUpdate does.
    /// </summary>
    public void ClickBuyInventory()
    {
        DataManager dM = this.DM;
        dM.sItemInventoryValue.Value = dM.sItemInventoryValue.Value + 1;
        if (this.DM.sItemInventoryValue.Value >= 3)
        {
            InventoryCell inventoryCell = this.vInventoryCell[(this.InventoryCellIndex - 2) % 6];
            Vector3 vector3 = inventoryCell.CellTrans.localPosition;
            vector3.y = vector3.y - this.InventoryCellSize.y * 6f;
            inventoryCell.CellTrans.localPosition = vector3;
            this.InventoryCellIndex++;
            inventoryCell.mCellIndex = this.InventoryCellIndex + Common.DefaultInventoryCount - 1;
        }
        else
        {
            InventoryCell inventoryCell1 = this.vInventoryCell[this.DM.sItemInventoryValue.Value + 3];
            inventoryCell1.gameObject.SetActive(true);
            inventoryCell1.EnableInit();
            inventoryCell1.Init(this.DM.sItemInventoryValue.Value + 3);
            inventoryCell1.Empty();
        }
        this.DM.SaveDataFile();
    }

    /// <summary>
    /// Full redraw of the inventory for the current dungeon; special dungeons (5 and above) are
    /// skipped. Capacity is (rows + 4) * 5, so 2 purchased rows allow 30 items.
    /// </summary>
    public void InventoryRefresh()
    {
        if ((int)this.DM.mNowViewDungeon >= 5)
        {
            return;
        }
        this.InventoryUseLabel.ForceText(string.Format(Common.InvenUseFormat, this.DM.vInventoryItemList.Count, (this.DM.sItemInventoryValue.Value + 4) * 5));
        for (int i = 0; i < this.vInventoryCell.Length; i++)
        {
            this.vInventoryCell[i].Refresh();
        }
        this.InventoryGoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        this.InventoryMagicStoneLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
        this.mInventoryGold = DM.sGold.Value;
        this.mInventoryCash = DM.sCash.Value;
        for (int i = 1; i < 5; i++)
        {
            this.InventoryLockObjects[i - 1].SetActive((this.DM.vDungeonDataList[(DungeonType)i].mUnlockFlag == false));
        }
        for (int i = 0; i < this.InventoryHeroSprites.Length; i++)
        {
            // Hero sprites for the inventory deck come from DataManager, indexed 5 * dungeon + i.
            this.InventoryHeroSprites[i].spriteName = this.DM.GetHeroJobSpriteName(i + 5 * (int)this.DM.mNowViewDungeon, 0);
            this.InventoryHeroGradeSprites[i].spriteName = this.DM.GetHeroJobGradeSpriteName(i + 5 * (int)this.DM.mNowViewDungeon, 0);
        }
        this.PartyExpGauge.value = (float)this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyExp / (float)this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyMaxExp;
        this.PartyExpLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonPartyExpLabel.text;
        this.PartyDPSLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDPSLabel.text;
        this.PartyLevelLabel.text = string.Format(Common.numberFormat, this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyLevel.Value);
        this.InventoryUseEquipRefresh();
    }

    /// <summary>
    /// Keeps the gold and magic stone labels current while the inventory is open. It then recycles
    /// the six pooled cells as the list scrolls, unless a popup is open.
    /// </summary>
    private void InventoryUpdate()
    {
        if (this.InventoryViewFlag)
        {
            if (this.mInventoryGold != DM.sGold.Value)
            {
                this.InventoryGoldLabel.text = string.Format(Common.numberFormat, this.DM.sGold.Value);
                this.mInventoryGold = this.DM.sGold.Value;
            }
            if (this.mInventoryCash != DM.sCash.Value)
            {
                this.InventoryMagicStoneLabel.text = string.Format(Common.numberFormat, this.DM.sCash.Value);
                this.mInventoryCash = this.DM.sCash.Value;
            }
        }
        if (DormeBex.PopupManager.instance.PopupOpenCount() > 0)
        {
            return;
        }
        // Scrolling down: when the offset passes the current row boundary and more purchased rows
        // exist, enough cells move from top to bottom. Example with 165-unit rows at index 2: an
        // offset of 400 is past 330, ceil(70 / 165) = 1, so cell 0 moves down 990 units and the
        // index becomes 3.
        if (this.InventoryTrans.localPosition.y > (float)this.InventoryCellIndex * this.InventoryCellSize.y && this.DM.sItemInventoryValue.Value > this.InventoryCellIndex)
        {
            this.InvenCellPlusMinus = Mathf.CeilToInt((this.InventoryTrans.localPosition.y - (float)this.InventoryCellIndex * this.InventoryCellSize.y) / this.InventoryCellSize.y);
            for (int i = 0; i < this.InvenCellPlusMinus; i++)
            {
                // Stops at the last purchased row even if the offset asks for more.
                if (this.DM.sItemInventoryValue.Value == this.InventoryCellIndex)
                {
                    break;
                }
                InventoryCell inventoryCell = this.vInventoryCell[(this.InventoryCellIndex - 2) % 6];
                Vector3 vector3 = inventoryCell.CellTrans.localPosition;
                vector3.y = vector3.y - this.InventoryCellSize.y * 6f;
                inventoryCell.CellTrans.localPosition = vector3;
                this.InventoryCellIndex++;
                inventoryCell.Init((this.InventoryCellIndex + Common.DefaultInventoryCount - 1));
            }
            // Bounds are updated after the cells move, and the spring is disabled, so the scroll
            // view does not snap back against the old content size.
            this.InventoryScrollView.UpdateBounds();
            this.InventoryScrollView.DisableSpring();
        }
        else if (this.InventoryCellIndex > 2 && this.InventoryTrans.localPosition.y < (float)(this.InventoryCellIndex - 1) * this.InventoryCellSize.y)
        {
            // Scrolling up is the mirror case. Cell (index + 3) % 6 is the last one moved down, so
            // it returns six rows up and gets row index - 2. The index never drops below 2.
            this.InvenCellPlusMinus = Mathf.CeilToInt(((float)(this.InventoryCellIndex - 1) * this.InventoryCellSize.y - this.InventoryTrans.localPosition.y) / this.InventoryCellSize.y);
            for (int i = 0; i < this.InvenCellPlusMinus; i++)
            {
                if (this.InventoryCellIndex == 2)
                {
                    break;
                }
                InventoryCell inventoryCell = this.vInventoryCell[(this.InventoryCellIndex + 3) % 6];
                Vector3 vector3 = inventoryCell.CellTrans.localPosition;
                vector3.y = vector3.y + this.InventoryCellSize.y * 6f;
                inventoryCell.CellTrans.localPosition = vector3;
                this.InventoryCellIndex--;
                inventoryCell.Init(this.InventoryCellIndex - 2);
            }
            this.InventoryScrollView.UpdateBounds();
            this.InventoryScrollView.DisableSpring();
        }
    }

    /// <summary>
    /// The five slot buttons map to slot indices 0 to 4.
    /// </summary>
    public void ClickSelectUseInven1()
    {
        this.SelectUseInvent(0);
    }

    public void ClickSelectUseInven2()
    {
        this.SelectUseInvent(1);
    }

    public void ClickSelectUseInven3()
    {
        this.SelectUseInvent(2);
    }

    public void ClickSelectUseInven4()
    {
        this.SelectUseInvent(3);
    }

    public void ClickSelectUseInven5()
    {
        this.SelectUseInvent(4);
    }

    /// <summary>
    /// Equips the selected inventory item into slot Index of the current dungeon. If the slot
    /// already holds an item, ChangeItem swaps the two first. The item is then marked used, the
    /// inventory is resynced and redrawn, and the DPS before and after the equipment refresh feeds
    /// the DPS-change banner. The selection is reset to -1 at the end.
    /// </summary>
    private void SelectUseInvent(int Index)
    {
        if (this.DM.mNowViewDungeon == HDDefine.DungeonType.WorldDungeon)
        {
            this.DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        if (this.DM.vDungeonDataList[this.DM.mNowViewDungeon].mUseEquipIndex[Index] != -1)
        {
            this.DM.ChangeItem(this.DM.vDungeonDataList[this.DM.mNowViewDungeon].mUseEquipIndex[Index], this.DM.mSelectInventoryItemIndex);
        }
        this.DM.vDungeonDataList[this.DM.mNowViewDungeon].mUseEquipIndex[Index] = this.DM.mSelectInventoryItemIndex;
        this.UseInventObjects[Index].InventorySetting(this.DM.mSelectInventoryItemIndex);
        this.DM.SetUseInventoryItem(this.DM.mSelectInventoryItemIndex, true);
        for (int i = 0; i < this.UseInventObjects.Length; i++)
        {
            this.UseInventObjects[i].SelectButtonActive(false);
        }
        this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].SpecialCriCountReset();
        this.DM.SynchronizationItem();
        this.InventoryRefresh();
        this.InventoryUseEquipRefresh();
        // DPS is read on both sides of DungeonEquipInfoRefresh, which recalculates it; both values
        // are narrowed to int for the banner.
        long preDps = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mLongDPS;
        this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
        long newDps = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mLongDPS;
        this.PartyDPSLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDPSLabel.text;
        this.ShowDPSChange((int)preDps, (int)newDps, this.DM.mNowViewDungeon, 0f);
        this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].UseWeaponSkillReset(Index);
        this.DM.mSelectInventoryItemIndex = -1;
        if (!this.DM.mTutorialCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
        this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].WeaponChangeBossTryCheck();
    }

    /// <summary>
    /// Callback from the scroll view's centering. It switches the current dungeon when the centered
    /// page changes, hides the drag hint once the newly opened dungeon is reached, and checks again
    /// the skill effect that was hidden while dragging.
    /// </summary>
    private void DungeonCenter(GameObject dungeonObject)
    {
        if (this.DM.mNowViewDungeon == DungeonType.WorldDungeon)
        {
            this.DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        DungeonObject dungeonType = dungeonObject.GetComponent<DungeonObject>();
        if (this.DM.mNowViewDungeon != dungeonType.mDungeonType)
        {
            this.DM.mNowViewDungeon = dungeonType.mDungeonType;
            dungeonType.CommonUIRefresh();
        }
        if (this.mDragHelper.activeSelf && this.DM.NewOpenDungeonType == dungeonType.mDungeonType)
        {
            this.mDragHelper.SetActive(false);
        }

        if (DM.mDungeonObjectList.ContainsKey(DM.mNowViewDungeon))
        {
            DM.mDungeonObjectList[DM.mNowViewDungeon].SkillEffectCheck();
        }
    }

    /// <summary>
    /// Toggles the side menu. The tweens play forward when hiding and backward when showing.
    /// </summary>
    public void ClickMenuActiveAndHide()
    {
        if (this.MenuActiveFlag)
        {
            this.MenuActiveFlag = false;
            this.MenuTP.Play(!(this.MenuActiveFlag));
            this.MenuArrowTR.Play(!(this.MenuActiveFlag));
        }
        else
        {
            this.MenuActiveFlag = true;
            this.MenuTP.Play(!(this.MenuActiveFlag));
            this.MenuArrowTR.Play(!(this.MenuActiveFlag));
        }
    }

    /// <summary>
    /// Maps the world dungeon view to the first dungeon before forwarding the boss challenge to it.
    /// </summary>
    public void ClickBossChallange()
    {
        if (this.DM.mNowViewDungeon == DungeonType.WorldDungeon)
        {
            this.DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].ClickBossChallengeButton();
    }

    /// <summary>
    /// Fades the inventory dim background over 0.25 s of real time, to alpha 0.7 when opening and
    /// to 0 when closing. Real time keeps the fade independent of the time scale. The final
    /// assignment sets the exact end value; the background object is activated in both cases.
    /// </summary>
    private IEnumerator BackgroundAction(bool isActive)
    {
        float time = Time.realtimeSinceStartup;
        this.InventoryBackground.gameObject.SetActive(true);
        while (Time.realtimeSinceStartup - time < 0.25f)
        {
            if (isActive)
            {
                this.InventoryBackground.alpha = 0.7f * ((Time.realtimeSinceStartup - time) / 0.25f);
            }
            else
            {
                this.InventoryBackground.alpha = 0.7f - 0.7f * ((Time.realtimeSinceStartup - time) / 0.25f);
            }
            yield return null;
        }
        if (isActive)
        {
            this.InventoryBackground.alpha = 0.7f;
        }
        else
        {
            this.InventoryBackground.alpha = 0f;
        }

    }

    /// <summary>
    /// Marks sort button index with ui_inven_4 and the other three buttons with ui_inven_5.
    /// </summary>
    private void sortButtonChangeImage(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == index)
            {
                this.InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
                this.InventorySortButtons[i].normalSprite = "ui_inven_4";
            }
            else
            {
                this.InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
                this.InventorySortButtons[i].normalSprite = "ui_inven_5";
            }
        }
    }

    /// <summary>
    /// Applies the current sort again without changing its direction. The flag is flipped here and
    /// flipped back inside the Click method, so the list is re-sorted the same way after its
    /// contents change.
    /// </summary>
    public void IneventorySortRefresh()
    {
        switch (mInventorySortType)
        {
            case HDDefine.SortType.Level:
                LevelSortFlag = !LevelSortFlag;
                ClickLevelSort();
                break;
            case HDDefine.SortType.Grade:
                GradeSortFlag = !GradeSortFlag;
                ClickGradeSort();
                break;
            case HDDefine.SortType.Reinforce:
                ReinforceFlag = !ReinforceFlag;
                ClickReinforceSort();
                break;
            case HDDefine.SortType.Attribute:
                AttributeFlag = !AttributeFlag;
                ClickAttributeSort();
                break;
        }
    }

    /// <summary>
    /// Flips the direction and sorts. True orders by level high to low; false orders by level low
    /// to high. In both directions, items with equal level are ordered by DPS high to low. The
    /// inventory is then redrawn, and the button and sort type are recorded.
    /// </summary>
    public void ClickLevelSort()
    {
        this.LevelSortFlag = !this.LevelSortFlag;
        if (this.LevelSortFlag)
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
                {
                    return -1;
                }
                if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            }
            );
        }
        else
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
                    return 1;
                if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
                    return -1;
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                    return -1;
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                    return 1;
                return 0;
            }
            );
        }
        this.InventoryRefresh();
        this.sortButtonChangeImage(0);
        this.mInventorySortType = HDDefine.SortType.Level;
    }

    /// <summary>
    /// Same pattern as ClickLevelSort, keyed on grade, with DPS high to low breaking ties.
    /// </summary>
    public void ClickGradeSort()
    {
        this.GradeSortFlag = !this.GradeSortFlag;
        if (this.GradeSortFlag)
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
                {
                    return -1;
                }
                if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            }
            );
        }
        else
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
                    return 1;
                if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
                    return -1;
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                    return -1;
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                    return 1;
                return 0;
            }
            );
        }
        this.InventoryRefresh();
        this.sortButtonChangeImage(1);
        this.mInventorySortType = HDDefine.SortType.Grade;
    }

    /// <summary>
    /// Same pattern, keyed on reinforcement.
    /// </summary>
    public void ClickReinforceSort()
    {
        this.ReinforceFlag = !this.ReinforceFlag;
        if (this.ReinforceFlag)
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
                {
                    return -1;
                }
                if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            }
            );
        }
        else
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
                    return 1;
                if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
                    return -1;
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                    return -1;
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                    return 1;
                return 0;
            }
            );
        }
        this.InventoryRefresh();
        this.sortButtonChangeImage(2);
        this.mInventorySortType = HDDefine.SortType.Reinforce;
    }

    /// <summary>
    /// Same pattern, keyed on the attribute type's enum value.
    /// </summary>
    public void ClickAttributeSort()
    {
        this.AttributeFlag = !this.AttributeFlag;
        if (this.AttributeFlag)
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if ((int)u1.stat.mAttributeType > (int)u2.stat.mAttributeType)
                {
                    return -1;
                }
                if ((int)u1.stat.mAttributeType < (int)u2.stat.mAttributeType)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            }
            );
        }
        else
        {
            this.DM.vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if ((int)u1.stat.mAttributeType > (int)u2.stat.mAttributeType)
                    return 1;
                if ((int)u1.stat.mAttributeType < (int)u2.stat.mAttributeType)
                    return -1;
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                    return -1;
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                    return 1;
                return 0;
            }
            );
        }
        this.InventoryRefresh();
        this.sortButtonChangeImage(3);
        this.mInventorySortType = HDDefine.SortType.Attribute;
    }

    /// <summary>
    /// Opens the offline reward popup with the stored seconds, then zeroes them so the same time is
    /// handed over only once.
    /// </summary>
    public void ClickOfflineReward()
    {
        OfflineRewardPopup offlineRewardPopup = DormeBex.PopupManager.instance.CreatePopup<OfflineRewardPopup>(HDDefine.PopupType.OfflineRewardPopup);
        offlineRewardPopup.Setting(this.OfflineRewardTime);
        this.OfflineRewardTime = 0;
    }

    public void ClickPreference()
    {
        DataManager.instance.TotalNewRecord();
        PreferencePopup preferencePopup = DormeBex.PopupManager.instance.CreatePopup<PreferencePopup>(HDDefine.PopupType.PreferencePopup);
        preferencePopup.Setting();
    }

    /// <summary>
    /// Requests the daily auto reward and hides its button right away.
    /// </summary>
    public void ClickTodayReward()
    {
        LanviRex.NetworkManager.instance.Web_Request(new Web_GetAutoReward(null), false);
        DataManager.instance.mTodayRewardFlag = false;
        this.TodayRewardButtonObject.SetActive(false);
    }

    /// <summary>
    /// Drags the town camera with the pointer and lets it coast after release. Skipped outside town
    /// view, with a popup or the inventory open, before the town tutorial is done, or while a
    /// tutorial step is active.
    /// </summary>
    public void TownProcess()
    {
        if (!this.DM.mTownView || DormeBex.PopupManager.instance.PopupOpenCount() != 0 || this.InventoryViewFlag || !this.DM.mTutorialTownCompleteFlag || TutorialManager.instance.mTutorialFlag)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            if (!this.m_bIsTouchStartInitialized)
            {
                this.m_bIsTouchStartInitialized = true;
                this.dragOrigin = Input.mousePosition;
                this.clicktime = Time.realtimeSinceStartup;
            }
            // The pointer's movement since the last frame, in viewport units, becomes a camera
            // step in the opposite direction, with y doubled.
            Vector3 viewportDelta = this.mCamera.ScreenToViewportPoint(Input.mousePosition - this.dragOrigin);
            Vector3 cameraStep = new Vector3(-viewportDelta.x * this.dragSpeed, -viewportDelta.y * this.dragSpeed * 2f, 0f);
            this.dragOrigin = Input.mousePosition;
            Vector3 position = this.mCameraTrans.position;
            // Each step is shortened so the camera stays within ±mBoundaryFix.x horizontally and
            // -20 ± mBoundaryFix.y vertically.
            if (position.x + cameraStep.x > this.mBoundaryFix.x)
            {
                cameraStep.x = this.mBoundaryFix.x - position.x;
            }
            else if (position.x + cameraStep.x < -this.mBoundaryFix.x)
            {
                cameraStep.x = -(this.mBoundaryFix.x + position.x);
            }
            if (position.y + cameraStep.y > -20f + this.mBoundaryFix.y)
            {
                cameraStep.y = -20f + this.mBoundaryFix.y - position.y;
            }
            else if (position.y + cameraStep.y < -20f - this.mBoundaryFix.y)
            {
                cameraStep.y = -20f - this.mBoundaryFix.y - position.y;
            }
            this.mCameraTrans.Translate(cameraStep, Space.World);
            // Momentum moves 67% of the way toward itself plus the scaled step. With
            // momentumAmount at 100, it gains 0.67 times each step.
            this.mMomentum = Vector3.Lerp(this.mMomentum, this.mMomentum + cameraStep * (0.01f * this.momentumAmount), 0.67f);
        }
        else
        {
            if (this.m_bIsTouchStartInitialized)
            {
                this.m_bIsTouchStartInitialized = false;
                // On release, momentum is scaled by 0.5 minus the press length, with a floor of 0.
                // A 0.2 s flick keeps 0.3 of it; a press of 0.5 s or longer keeps none.
                float time = (0.5f - (Time.realtimeSinceStartup - this.clicktime)) * 1f > 0f ? 0.5f - (Time.realtimeSinceStartup - this.clicktime) : 0f;
                this.mMomentum *= time;
            }
            Vector3 coastStep = Vector3.zero;
            if (this.mMomentum.magnitude > 0.0001f)
            {
                // SpringDampen returns this frame's step and decays mMomentum, so the coast slows
                // to a stop and is ignored once the magnitude falls below 0.0001. Each coast step
                // is clamped to the same bounds as a drag.
                coastStep += NGUIMath.SpringDampen(ref this.mMomentum, 4f, Time.deltaTime);
                Vector3 cameraPosition = this.mCameraTrans.position;
                if (cameraPosition.x + coastStep.x > this.mBoundaryFix.x)
                {
                    coastStep.x = this.mBoundaryFix.x - cameraPosition.x;
                }
                else if (cameraPosition.x + coastStep.x < -this.mBoundaryFix.x)
                {
                    coastStep.x = -(this.mBoundaryFix.x + cameraPosition.x);
                }
                if (cameraPosition.y + coastStep.y > -20f + this.mBoundaryFix.y)
                {
                    coastStep.y = -20f + this.mBoundaryFix.y - cameraPosition.y;
                }
                else if (cameraPosition.y + coastStep.y < -20f - this.mBoundaryFix.y)
                {
                    coastStep.y = -20f - this.mBoundaryFix.y - cameraPosition.y;
                }
                this.mCameraTrans.Translate(coastStep, Space.World);
            }
        }
    }

    /// <summary>
    /// Runs behind the loading wall. It moves the camera to the town area, sets the view flags,
    /// shows the town UI, hides the world-map UI, and replays the background tweens from their
    /// start.
    /// </summary>
    private void LoadingTown()
    {
        this.mCameraTrans.localPosition = new Vector3(210f, -12700f);
        this.DM.mTownView = true;
        this.DM.mWorldMapView = false;
        this.mTownBottomUI.SetActive(true);
        this.mTownTopUI[0].SetActive(true);
        this.mTownTopUI[1].SetActive(true);
        this.mTownTopUI[2].SetActive(true);
        this.TownUIParent.SetActive(true);
        this.mWorldMapBackground.SetActive(false);
        this.mTownBackground.Play(true);
        this.mTownBackground.ResetToBeginning();
        this.mTownBackgroundTP.Play(true);
        this.mTownBackgroundTP.ResetToBeginning();
        for (int i = 0; i < this.mWorldMapUIObjects.Length; i++)
        {
            this.mWorldMapUIObjects[i].SetActive(false);
        }
    }

    private void LoadFinishedTown()
    {
        SoundManager.instance.PlayBGM(eSound.VillageBGM, 1f);
    }

    /// <summary>
    /// Switches the inventory deck to dungeon type; outside town the view also teleports to that
    /// dungeon. Hero names, sprites and the party header are redrawn for the new deck, and the
    /// selection arrows are refreshed if an item is selected.
    /// </summary>
    private void ChangeInventoryDeck(HDDefine.DungeonType type)
    {
        this.DM.mNowViewDungeon = type;
        if (this.DM.mNowViewDungeon == DungeonType.WorldDungeon)
        {
            this.DM.mNowViewDungeon = DungeonType.NormalDungeon1;
        }
        this.DM.ItemCopyCheck();
        this.InventoryUseEquipRefresh();
        if (!this.DM.mTownView)
        {
            this.DM.TeleportDungeon(type);
        }
        this.DM.mDungeonObjectList[type].CommonUIRefresh();
        if (this.sb == null)
        {
            this.sb = new StringBuilder();
        }
        for (int i = 0; i < this.InventoryHeroLabels.Length; i++)
        {
            this.sb.Remove(0, this.sb.Length);
            this.sb.Append("HeroName");
            this.sb.Append(i + 1 + 5 * (int)this.DM.mNowViewDungeon);
            this.InventoryHeroLabels[i].text = TextManager.instance.GetText(this.sb.ToString());
        }
        for (int i = 0; i < this.InventoryHeroSprites.Length; i++)
        {
            // Hero records for dungeon d are stored at indices 5 * d to 5 * d + 4.
            HDStruct.HeroInfo heroList = DataManager.instance.vHeroList[i + 5 * (int)this.DM.mNowViewDungeon];
            this.InventoryHeroSprites[i].spriteName = this.DM.GetHeroJobSpriteName(heroList.nIndex, 0);
            this.InventoryHeroGradeSprites[i].spriteName = this.DM.GetHeroJobGradeSpriteName(heroList.nIndex, 0);
        }
        this.PartyExpGauge.value = (float)this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyExp / (float)this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyMaxExp;
        this.PartyExpLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonPartyExpLabel.text;
        this.PartyDPSLabel.text = this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDPSLabel.text;
        this.PartyLevelLabel.text = string.Format(Common.numberFormat, this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].mDungeonData.mPartyLevel.Value);
        if (this.DM.mSelectInventoryItemIndex != -1)
        {
            this.DM.InventoryArrowRefresh();
        }
    }

    public void ClickInventoryDeck1()
    {
        this.ChangeInventoryDeck(DungeonType.NormalDungeon1);
    }

    public void ClickInventoryDeck2()
    {
        this.ChangeInventoryDeck(DungeonType.NormalDungeon2);
    }

    public void ClickInventoryDeck3()
    {
        this.ChangeInventoryDeck(DungeonType.NormalDungeon3);
    }

    public void ClickInventoryDeck4()
    {
        this.ChangeInventoryDeck(DungeonType.RebirthDungeon);
    }

    public void ClickInventoryDeck5()
    {
        this.ChangeInventoryDeck(DungeonType.MagicDungeon);
    }

    /// <summary>
    /// Repeats the job tutorial check from Initialize before opening the hero house, and ends the
    /// running tutorial step while the job tutorial is unfinished.
    /// </summary>
    public void ClickHeroHouse()
    {
        if (this.DM.sVillagePoint.Value < 1000)
        {
            if (this.DM.mTutorialJobCompleteFlag || this.DM.GetOpenHeroJobCount() != 0)
            {
                this.DM.mTutorialJobCompleteFlag = true;
                if (this.DM.mTutorialTownCompleteFlag)
                {
                    this.DM.mTutorialMainProgressIndex = 65;
                }
            }
        }
        if (!this.DM.mTutorialJobCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.HeroHouse);
    }

    public void ClickAttributeHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.AttributeLab);
    }

    public void ClickLegendLabHouse()
    {
        if (!this.DM.mTutorialTownCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.LegendLab);
    }

    public void ClickLegendForgeHouse()
    {
        LegendForgePopup legendForgePopup = DormeBex.PopupManager.instance.CreatePopup<LegendForgePopup>(HDDefine.PopupType.LegendForgePopup);
        legendForgePopup.Setting();
    }

    public void ClickMarketHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.Market);
    }

    public void ClickRebirthMainHouse()
    {
        RebirthHousePopup rebirthHousePopup = DormeBex.PopupManager.instance.CreatePopup<RebirthHousePopup>(HDDefine.PopupType.RebirthHousePopup);
        rebirthHousePopup.Setting();
    }

    public void ClickRebirthLabHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.RebirthLab);
    }

    public void ClickSpiritHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.SpiritHouse);
    }

    public void ClickForgeHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.ForgeHouse);
    }

    public void ClickFastComplete1()
    {
        this.FastProcess(BuildingType.RebirthLab);
    }

    public void ClickFastComplete2()
    {
        this.FastProcess(BuildingType.LegendLab);
    }

    public void ClickFastComplete3()
    {
        this.FastProcess(BuildingType.AttributeLab);
    }

    public void ClickFastComplete4()
    {
        this.FastProcess(BuildingType.SpiritHouse);
    }

    public void ClickFastComplete5()
    {
        this.FastProcess(BuildingType.ForgeHouse);
    }

    public void ClickFastComplete6()
    {
        this.FastProcess(BuildingType.Market);
    }

    public void ClickFastComplete7()
    {
        this.FastProcess(BuildingType.HeroHouse);
    }

    /// <summary>
    /// Asks to finish a construction at once. During the town tutorial (flag unset and
    /// Star1WeaponAttUp below level 2), the popup shows a cost of 0 and uses the tutorial callback.
    /// Otherwise BuildFastUpgradeCost in cash is needed, or the shop is offered when cash is short.
    /// </summary>
    public void FastProcess(HDDefine.BuildingType type)
    {
        if (!this.DM.mTutorialTownCompleteFlag && this.DM.vVillageAbilityDataList[HDDefine.VillageAbilityType.Star1WeaponAttUp].mLevel < 2)
        {
            this.fastBuildingType = type;
            SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            selectPopup.Setting(TextManager.instance.GetText("FastConstructTitleText"), string.Format(TextManager.instance.GetText("FastConstructText"), 0), false, new SelectPopup.ButtonDelegate(this.TutorialFastConstructCallback), null, true);
            return;
        }
        if (this.DM.sCash.Value >= Common.BuildFastUpgradeCost)
        {
            this.fastBuildingType = type;
            SelectPopup selectPopup1 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            selectPopup1.Setting(HDTextLanguage.TextManager.instance.GetText("FastConstructTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("FastConstructText"), Common.BuildFastUpgradeCost), false, new SelectPopup.ButtonDelegate(this.FastConstructCallback), null, true);
        }
        else
        {
            SelectPopup selectPopup2 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            selectPopup2.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText"), new object[0]), false, new SelectPopup.ButtonDelegate(DataManager.instance.MagicStoneLackGotoShop), null, true);
        }
    }

    /// <summary>
    /// Closes all popups, charges 0 and completes the stored building, then ends the tutorial step
    /// if the town tutorial is still open.
    /// </summary>
    private void TutorialFastConstructCallback()
    {
        DormeBex.PopupManager.instance.CloseAllPopup();
        this.DM.useCash(0);
        this.DM.BuidComplete(this.fastBuildingType);
        if (!this.DM.mTutorialTownCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
    }

    /// <summary>
    /// Charges the fast build cost in cash and completes the stored building.
    /// </summary>
    private void FastConstructCallback()
    {
        DormeBex.PopupManager.instance.CloseAllPopup();
        this.DM.useCash(Common.BuildFastUpgradeCost);
        this.DM.BuidComplete(this.fastBuildingType);
        if (!this.DM.mTutorialTownCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
    }

    public void ClickBuildComplete1()
    {
        this.BuildCompleteProcess(BuildingType.RebirthLab);
    }

    public void ClickBuildComplete2()
    {
        this.BuildCompleteProcess(BuildingType.LegendLab);
    }

    public void ClickBuildComplete3()
    {
        this.BuildCompleteProcess(BuildingType.AttributeLab);
    }

    public void ClickBuildComplete4()
    {
        this.BuildCompleteProcess(BuildingType.SpiritHouse);
    }

    public void ClickBuildComplete5()
    {
        this.BuildCompleteProcess(BuildingType.ForgeHouse);
    }

    public void ClickBuildComplete6()
    {
        this.BuildCompleteProcess(BuildingType.Market);
    }

    public void ClickBuildComplete7()
    {
        this.BuildCompleteProcess(BuildingType.HeroHouse);
    }

    public void BuildCompleteProcess(HDDefine.BuildingType type)
    {
        this.DM.BuidComplete(type);
    }

    /// <summary>
    /// Counts down every building under construction each frame, even outside town; labels and
    /// sliders are updated only in town view. A finished build shows the complete button and a full
    /// bar, and refreshes that building's town menu marker.
    /// </summary>
    private void BuildingTimeProcess()
    {
        if (this.DM.mBuildingConstructionFlag)
        {
            for (int i = 0; i < this.DM.vVillageDataList.Count; i++)
            {
                if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].BuildingFlag)
                {
                    this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime -= Time.deltaTime;
                    if (this.DM.mTownView)
                    {
                        if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime <= 0f)
                        {
                            if (this.ConstructionSliders[i].value != 0f || !this.ConstructionOkayButtons[i].activeSelf || this.ConstructionFastCompleteButtons[i].activeSelf)
                            {
                                this.ConstructionOkayButtons[i].SetActive(true);
                                this.ConstructionFastCompleteButtons[i].SetActive(false);
                                this.ConstructionTimeLabels[i].text = TextManager.instance.GetText("StructureCompleteText");
                                this.ConstructionSliders[i].value = 1f;
                                this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime = 0f;
                                this.DM.TownMenuNotiRefresh((TotalBuildingType)i, false, false);
                            }
                        }
                        else if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime > 0f)
                        {
                            TimeSpan timeSpan = TimeSpan.FromSeconds(this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime);
                            // Labels are rewritten when the seconds digit changes, with hours
                            // shown when nonzero. The slider is updated every frame with the
                            // finished fraction.
                            if (timeSpan.Seconds != this.BuildingConstTime[i])
                            {
                                if (timeSpan.Hours != 0)
                                {
                                    this.ConstructionTimeLabels[i].text = string.Format(Common.HourTimeFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                                }
                                else
                                {
                                    this.ConstructionTimeLabels[i].text = string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds);
                                }
                                this.BuildingConstTime[i] = timeSpan.Seconds;
                            }
                            this.ConstructionSliders[i].value = 1f - this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime / this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildTime;
                        }
                    }
                }
            }
        }
    }

    public void CLickTest(TweenScale Tobject)
    {
        Tobject.Play(true);
        Tobject.ResetToBeginning();
    }

    /// <summary>
    /// Moves the camera over a town structure in 1 s; on arrival, Util's Complete event runs
    /// BuildingUpgradeCompleteAnimation for that index. The target is the structure's position
    /// shifted 12800 units down.
    /// </summary>
    public void CameraMoveStart(int index)
    {
        Util.instance.Complete += new Util.CompleteDelegate(this.BuildingUpgradeCompleteAnimation);
        Vector3 target = new Vector3(this.TownUpgradeStructures[index].transform.localPosition.x, this.TownUpgradeStructures[index].transform.localPosition.y - 12800f, 0f);
        base.StartCoroutine(Util.instance.MoveToPosition(this.mCamera.gameObject, (UnityEngine.Vector2)this.mCamera.transform.localPosition, target, 1f));
        this.buildIndex = index;
    }

    /// <summary>
    /// Moves the camera to fixed town points for the tutorial and reports arrival to
    /// TutorialManager; TutorialCameraMoveStart2 targets x = 0.
    /// </summary>
    public void TutorialCameraMoveStart()
    {
        Util.instance.Complete += new Util.CompleteDelegate(TutorialManager.instance.CameraMoveComplete);
        Vector3 target = new Vector3(-577f, -12590f, 0f);
        base.StartCoroutine(Util.instance.MoveToPosition(this.mCamera.gameObject, (UnityEngine.Vector2)this.mCamera.transform.localPosition, target, 1f));
    }

    public void TutorialCameraMoveStart2()
    {
        Util.instance.Complete += new Util.CompleteDelegate(TutorialManager.instance.CameraMoveComplete);
        Vector3 target = new Vector3(0f, -12590f, 0f);
        base.StartCoroutine(Util.instance.MoveToPosition(this.mCamera.gameObject, (UnityEngine.Vector2)this.mCamera.transform.localPosition, target, 1f));
    }

    /// <summary>
    /// Swaps the structure sprite for its new level and plays its pop tween. The name is
    /// ui_townstructure plus the level, with _1 added when the level is 7 or less and the image
    /// index is 1, so level 3 gives ui_townstructure3_1. The sprite is resized to 142 units wide
    /// keeping its ratio (284x200 becomes 142x100). Touch is then unblocked, and the score-up
    /// effect and sound play.
    /// </summary>
    private void BuildingUpgradeCompleteAnimation()
    {
        if (this.sb == null)
        {
            this.sb = new StringBuilder();
        }
        this.sb.Remove(0, this.sb.Length);
        this.TownUpgradeStructures[buildIndex].gameObject.SetActive(true);
        this.sb.Append("ui_townstructure");
        if (this.DM.TownStructureLevel[buildIndex] <= 7 && this.DM.TownStructureLevelImageIndex[buildIndex] == 1)
        {
            this.sb.Append(this.DM.TownStructureLevel[buildIndex]);
            this.sb.Append("_1");
        }
        else
        {
            this.sb.Append(this.DM.TownStructureLevel[buildIndex]);
        }
        this.TownUpgradeStructures[buildIndex].spriteName = this.sb.ToString();
        this.TownUpgradeStructures[buildIndex].MakePixelPerfect();
        float scale = 142f / (float)this.TownUpgradeStructures[buildIndex].width;
        this.TownUpgradeStructures[buildIndex].width = (int)((float)this.TownUpgradeStructures[buildIndex].width * scale);
        this.TownUpgradeStructures[buildIndex].height = (int)((float)this.TownUpgradeStructures[buildIndex].height * scale);
        this.TownUpgradeStructures[buildIndex].gameObject.SetActive(true);
        TweenScale component = this.TownUpgradeStructures[buildIndex].GetComponent<TweenScale>();
        component.Play(true);
        component.ResetToBeginning();
        this.buildIndex = 0;
        DataManager.instance.TouchBlock(false, false);
        ParticleLabelScript storageObject = this.DM.mTownUpEffectStorage.GetStorageObject();
        storageObject.Setting(string.Format(TextManager.instance.GetText("TownScoreUpText"), Common.TownStructurePoint[this.DM.mLevelUpStructureIndex]));
        storageObject.StartEffect(this.mEffectParent, new Vector3(0f, 50f, 0f));
        SoundManager.instance.SoundPlay(HDSound.eSound.ConstructureComplete, 1f);
    }

    /// <summary>
    /// Toggles the town quick menu and staggers the button tweens in pairs, 0.05 s apart. Opening
    /// delays button i by (i / 2) * 0.05, so buttons 0 and 1 start together and 2 and 3 start 0.05
    /// s later. Closing reverses the order with (Length - i) / 2; with 7 buttons, button 0 waits
    /// 0.15 s.
    /// </summary>
    public void ClickTownUIMenuButton()
    {
        SoundManager.instance.SoundPlay(eSound.SlideButton, 1f);
        this.TownUIOpenFlag = !this.TownUIOpenFlag;
        if (this.TownUIOpenFlag)
        {
            for (int i = 0; i < this.TownUIButtonsTS.Length; i++)
            {
                this.TownUIButtonsTS[i].delay = (float)(i / 2) * 0.05f;
                this.TownUIButtonsTS[i].Play(this.TownUIOpenFlag);
            }
            this.TownUIArrowTR.Play(true);
        }
        else
        {
            for (int i = 0; i < this.TownUIButtonsTS.Length; i++)
            {
                this.TownUIButtonsTS[i].delay = (float)((this.TownUIButtonsTS.Length - i) / 2) * 0.05f;
                this.TownUIButtonsTS[i].Play(this.TownUIOpenFlag);
            }
            this.TownUIArrowTR.Play(false);
        }
    }

    public void ClickTownUILegendForge()
    {
        LegendForgePopup legendForgePopup = DormeBex.PopupManager.instance.CreatePopup<LegendForgePopup>(HDDefine.PopupType.LegendForgePopup);
        legendForgePopup.Setting();
    }

    public void ClickTownUILegendLab()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.GetComponent<TownCommonPopup>().Setting(BuildingType.LegendLab);
    }

    public void ClickTownUIMarket()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.GetComponent<TownCommonPopup>().Setting(BuildingType.Market);
    }

    public void ClickTownUISpiritHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.SpiritHouse);
    }

    public void ClickTonwUIHeroHouse()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.HeroHouse);
    }

    public void ClickTownUIAttributeLab()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.AttributeLab);
    }

    public void ClickTownUIForge()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.ForgeHouse);
    }

    public void ClickTownUIRebirthLab()
    {
        TownCommonPopup component = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        component.Setting(BuildingType.RebirthLab);
    }

    public void ClickTownUIRebirthHouse()
    {
        DormeBex.PopupManager.instance.CreatePopup<RebirthHousePopup>(HDDefine.PopupType.RebirthHousePopup);
    }

    /// <summary>
    /// Collapses or expands the guide mission panel. When collapsed, the new marker shows if the
    /// reward condition is met. When expanded, the get button is full white if the reward is ready
    /// and dimmed to 0.3 grey otherwise; every button state gets the same color, so hovering does
    /// not change it.
    /// </summary>
    public void GuideMissionHideButton()
    {
        this.GuideMissionHideFlag = !this.GuideMissionHideFlag;
        SoundManager.instance.SoundPlay(eSound.SlideButton, 1f);
        HDStruct.GuideData guideData = this.DM.mGuideMissionData.GetData(this.DM.sGuideMissionOrder.Value);
        if (this.GuideMissionHideFlag)
        {
            this.GuideMissionTA.Play(true);
            this.GuideMissionTS.Play(true);
            this.GuideMissionArrowTR.Play(true);
            this.GuideNewSprite.SetActive(guideData.nRewardCondition <= this.DM.sGuideMissionNowValue.Value && this.GuideMissionHideFlag == true);
            this.GuideTitleLabel.gameObject.SetActive(false);
        }
        else
        {
            this.GuideMissionTA.Play(false);
            this.GuideMissionTS.Play(false);
            this.GuideMissionArrowTR.Play(false);
            if (guideData.nRewardCondition <= this.DM.sGuideMissionNowValue.Value)
            {
                this.GuideGetButtonSprite.color = new Color(1f, 1f, 1f);
                this.GuideGetButton.defaultColor = this.GuideGetButtonSprite.color;
                this.GuideGetButton.hover = this.GuideGetButtonSprite.color;
                this.GuideGetButton.pressed = this.GuideGetButtonSprite.color;
            }
            else
            {
                this.GuideGetButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
                this.GuideGetButton.defaultColor = this.GuideGetButtonSprite.color;
                this.GuideGetButton.hover = this.GuideGetButtonSprite.color;
                this.GuideGetButton.pressed = this.GuideGetButtonSprite.color;
            }
            this.GuideTitleLabel.gameObject.SetActive(true);
        }
    }

    public void GuideMissionGetButton()
    {
        this.DM.GetGuideReward();
    }

    public void GuideMissionInitialize()
    {
        this.DM.GuideMissionRefresh();
    }

    public void ClickAchievement()
    {
        AchievementPopup achievementPopup = DormeBex.PopupManager.instance.CreatePopup<AchievementPopup>(HDDefine.PopupType.AchievementPopup);
        achievementPopup.Setting();
    }

    public void ClickCollect()
    {
        CollectPopup collectPopup = DormeBex.PopupManager.instance.CreatePopup<CollectPopup>(HDDefine.PopupType.CollectPopup);
        collectPopup.Setting();
    }

    public void ClickShop()
    {
        ShopPopup shopPopup = DormeBex.PopupManager.instance.CreatePopup<ShopPopup>(HDDefine.PopupType.ShopPopup);
        shopPopup.Setting(false);
    }

    public void ClickNotiAlert()
    {
    }

    /// <summary>
    /// Shows the skill banner with the weapon sprite and label, replaying every tween from its
    /// start. Process hides the banner 1.5 s later. The weapon sprite is sized to fit mSkillRect's
    /// width.
    /// </summary>
    public void UseSkillEffect(string spriteName, string LabelText)
    {
        this.mSkillParent.SetActive(true);
        this.SkillUseFlag = true;
        this.SkillUseTime = 0f;
        this.mSkillEffectBackTS.Play(true);
        this.mSkillEffectBackTS.ResetToBeginning();
        this.mSkillEffectWeaponTA.Play(true);
        this.mSkillEffectWeaponTA.ResetToBeginning();
        this.mSkillEffectLabelTS.Play(true);
        this.mSkillEffectLabelTS.ResetToBeginning();
        this.mSkillEffectLabelTA.Play(true);
        this.mSkillEffectLabelTA.ResetToBeginning();
        this.mSkillStartParticle.gameObject.SetActive(true);
        this.mSkillStartParticle.Play(true);
        this.mSkillWeaponSprite.spriteName = spriteName;
        this.mSkillWeaponSprite.MakePixelPerfect();
        Util.PerfectRect(this.mSkillRect.width, this.mSkillWeaponSprite, 0.1f);
        this.mSkillEffectLabel.ForceText(TextManager.instance.GetText(LabelText));
    }

    /// <summary>
    /// Delayed form of ShowDPSChange. It waits WaitTime seconds of game time, then does the same
    /// setup, leaving DPSProcess to run the banner from Ready.
    /// </summary>
    private IEnumerator ShowDPSCo(int prev, int now, HDDefine.DungeonType dType, float WaitTime)
    {
        float wTime = 0;
        while (true)
        {
            wTime += Time.deltaTime;
            if (wTime >= WaitTime)
            {
                break;
            }
            yield return null;
        }
        switch (dType)
        {
            case HDDefine.DungeonType.NormalDungeon1:
                this.mDungeonLabel.ForceText(TextManager.instance.GetText("ItemDungeonTitleText"));
                break;
            case HDDefine.DungeonType.NormalDungeon2:
                this.mDungeonLabel.ForceText(TextManager.instance.GetText("ItemDungeonTitleText2"));
                break;
            case HDDefine.DungeonType.NormalDungeon3:
                this.mDungeonLabel.ForceText(TextManager.instance.GetText("ItemDungeonTitleText3"));
                break;
            case HDDefine.DungeonType.RebirthDungeon:
                this.mDungeonLabel.ForceText(TextManager.instance.GetText("RebirthDungeonTitleText"));
                break;
            case HDDefine.DungeonType.NoneDungeon:
                this.mDungeonLabel.ForceText(TextManager.instance.GetText("NoneDungeonTitleText"));
                break;
        }
        this.mDPSChangeParentObject.SetActive(false);
        this.mPrevDPSScore = prev;
        this.mNowDPSScore = now;
        this.mDistance = Mathf.Abs(this.mPrevDPSScore - this.mNowDPSScore);
        this.mNowScreenScore = 0;
        this.mDPSAniType = HDDefine.DPSAnimationType.Ready;
        this.DPSAniTime = 0f;
        if (this.mNowDPSScore - this.mPrevDPSScore >= 0)
        {
            this.mDPSChangeLabel.text = string.Format(Common.DPSUpFormat, this.mPrevDPSScore, this.mDistance);
        }
        else
        {
            this.mDPSChangeLabel.text = string.Format(Common.DPSDownFormat, this.mPrevDPSScore, this.mDistance);
        }
    }

    /// <summary>
    /// Starts the DPS-change banner. With no wait, it sets the dungeon title, stores prev and now,
    /// shows prev with the difference, and sets the animation to Ready. Example: 1000 to 1600 shows
    /// 1000 with 600 as a rise. Dungeon types without a case keep the previous title.
    /// </summary>
    public void ShowDPSChange(int prev, int now, HDDefine.DungeonType dType, float waitTime = 0)
    {
        if (waitTime == 0)
        {
            switch (dType)
            {
                case HDDefine.DungeonType.NormalDungeon1:
                    this.mDungeonLabel.ForceText(TextManager.instance.GetText("ItemDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.NormalDungeon2:
                    this.mDungeonLabel.ForceText(TextManager.instance.GetText("ItemDungeonTitleText2"));
                    break;
                case HDDefine.DungeonType.NormalDungeon3:
                    this.mDungeonLabel.ForceText(TextManager.instance.GetText("ItemDungeonTitleText3"));
                    break;
                case HDDefine.DungeonType.RebirthDungeon:
                    this.mDungeonLabel.ForceText(TextManager.instance.GetText("RebirthDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.NoneDungeon:
                    this.mDungeonLabel.ForceText(TextManager.instance.GetText("NoneDungeonTitleText"));
                    break;
            }
            this.mDPSChangeParentObject.SetActive(false);
            this.mPrevDPSScore = prev;
            this.mNowDPSScore = now;
            this.mDistance = Mathf.Abs(this.mPrevDPSScore - this.mNowDPSScore);
            this.mNowScreenScore = 0;
            this.mDPSAniType = HDDefine.DPSAnimationType.Ready;
            this.DPSAniTime = 0f;
            if (this.mNowDPSScore - this.mPrevDPSScore >= 0)
            {
                this.mDPSChangeLabel.text = string.Format(Common.DPSUpFormat, this.mPrevDPSScore, this.mDistance);
            }
            else
            {
                this.mDPSChangeLabel.text = string.Format(Common.DPSDownFormat, this.mPrevDPSScore, this.mDistance);
            }
        }
        else
        {
            base.StartCoroutine(ShowDPSCo(prev, now, dType, waitTime));
        }
    }

    /// <summary>
    /// Advances the DPS banner by one frame. A rise goes Ready, Active for 1.1 s, Numbering for 1.5
    /// s, then a 0.2 s fade. A drop first passes through ActiveDown for 0.7 s, which fades the back
    /// sprite out, and then waits 0.5 s in Active.
    /// </summary>
    private void DPSProcess()
    {
        switch (this.mDPSAniType)
        {
            case HDDefine.DPSAnimationType.Ready:
                {
                    this.mDPSChangeParentObject.SetActive(true);
                    this.mDPSChangeParentWidget.color = new Color(1f, 1f, 1f, 1f);
                    this.DPSAniTime = 0f;
                    // The back sprite fades in after a delay: 1.1 s for a rise, or 0.3 s with a
                    // 0.2 s duration for a drop.
                    if (this.mNowDPSScore - this.mPrevDPSScore >= 0)
                    {
                        this.mDPSChangeWSpriteBackTC.from = new Color(1f, 1f, 1f, 0f);
                        this.mDPSChangeWSpriteBackTC.to = new Color(1f, 1f, 1f, 1f);
                        this.mDPSChangeWSpriteBackTC.delay = 1.1f;
                        this.mDPSAniType = HDDefine.DPSAnimationType.Active;
                        this.ActiveWaitTime = 1.1f;
                    }
                    else
                    {
                        this.mDPSChangeWSpriteBackTC.from = new Color(1f, 1f, 1f, 0f);
                        this.mDPSChangeWSpriteBackTC.to = new Color(1f, 1f, 1f, 1f);
                        this.mDPSChangeWSpriteBackTC.delay = 0.3f;
                        this.mDPSChangeWSpriteBackTC.duration = 0.2f;
                        this.mDPSAniType = HDDefine.DPSAnimationType.ActiveDown;
                    }
                    this.mDPSChangeBackTS.Play(true);
                    this.mDPSChangeBackTS.ResetToBeginning();
                    this.mDPSChangeLabelTC.Play(true);
                    this.mDPSChangeLabelTC.ResetToBeginning();
                    this.mDPSChangeWSpriteFrontTC.Play(true);
                    this.mDPSChangeWSpriteFrontTC.ResetToBeginning();
                    this.mDPSChangeWSpriteBackTC.Play(true);
                    this.mDPSChangeWSpriteBackTC.ResetToBeginning();
                    // The dungeon label is moved back to the center before its tween plays.
                    this.mDPSChangeDungeonLabelTP.gameObject.transform.localPosition = Vector3.zero;
                    this.mDPSChangeDungeonLabelTP.Play(true);
                    this.mDPSChangeDungeonLabelTP.ResetToBeginning();
                    this.mDPSChangeDungeonLabelTA.Play(true);
                    this.mDPSChangeDungeonLabelTA.ResetToBeginning();
                    break;
                }
            case HDDefine.DPSAnimationType.ActiveDown:
                {
                    this.DPSAniTime += Time.deltaTime;
                    if (this.DPSAniTime >= 0.7f)
                    {
                        this.mDPSAniType = HDDefine.DPSAnimationType.Active;
                        this.DPSAniTime = 0f;
                        this.mDPSChangeWSpriteBackTC.from = new Color(1f, 1f, 1f, 1f);
                        this.mDPSChangeWSpriteBackTC.to = new Color(1f, 1f, 1f, 0f);
                        this.mDPSChangeWSpriteBackTC.delay = 0.4f;
                        this.mDPSChangeWSpriteBackTC.duration = 0.5f;
                        this.mDPSChangeWSpriteBackTC.Play(true);
                        this.mDPSChangeWSpriteBackTC.ResetToBeginning();
                        this.mDPSAniType = HDDefine.DPSAnimationType.Active;
                        this.ActiveWaitTime = 0.5f;
                    }
                    break;
                }
            case HDDefine.DPSAnimationType.Active:
                {
                    this.DPSAniTime += Time.deltaTime;
                    if (this.DPSAniTime >= this.ActiveWaitTime)
                    {
                        this.mDPSAniType = HDDefine.DPSAnimationType.Numbering;
                        this.DPSAniTime = 0f;
                    }
                    break;
                }
            case HDDefine.DPSAnimationType.Numbering:
                {
                    this.DPSAniTime += Time.deltaTime;
                    // The count runs while progress = t / 0.7 stays at or below 0.7, which is until t =
                    // 0.49 s. After that the final value is shown. Example from 1000 to 1600 at t
                    // = 0.35: progress is 0.5, so the label shows 1300.
                    float progress = this.DPSAniTime / 0.7f;
                    if (progress <= 0.7f)
                    {
                        if (this.mNowDPSScore - this.mPrevDPSScore >= 0)
                        {
                            int shownScore = this.mPrevDPSScore + Mathf.FloorToInt((float)this.mDistance * progress);
                            if (this.mNowScreenScore != shownScore)
                            {
                                this.mNowScreenScore = shownScore;
                                this.mDPSChangeLabel.text = string.Format(Common.DPSUpFormat, this.mNowScreenScore, this.mDistance);
                            }
                        }
                        else
                        {
                            int shownScore = this.mPrevDPSScore - Mathf.FloorToInt((float)this.mDistance * progress);
                            if (this.mNowScreenScore != shownScore)
                            {
                                this.mNowScreenScore = shownScore;
                                this.mDPSChangeLabel.text = string.Format(Common.DPSDownFormat, this.mNowScreenScore, this.mDistance);
                            }
                        }
                    }
                    else if (this.mNowDPSScore - this.mPrevDPSScore >= 0)
                    {
                        if (this.mNowScreenScore != this.mNowDPSScore)
                        {
                            this.mNowScreenScore = this.mNowDPSScore;
                            this.mDPSChangeLabel.text = string.Format(Common.DPSUpFormat, this.mNowScreenScore, this.mDistance);
                        }
                    }
                    else if (this.mNowScreenScore != this.mNowDPSScore)
                    {
                        this.mNowScreenScore = this.mNowDPSScore;
                        this.mDPSChangeLabel.text = string.Format(Common.DPSDownFormat, this.mNowScreenScore, this.mDistance);
                    }
                    // Numbering lasts 1.5 s in total, so the final value stays on screen about a
                    // second after the count finishes.
                    if (DPSAniTime >= 1.5)
                    {
                        this.mDPSAniType = HDDefine.DPSAnimationType.DeActive;
                        this.DPSAniTime = 0f;
                    }
                    break;
                }
            case HDDefine.DPSAnimationType.DeActive:
                {
                    this.DPSAniTime += Time.deltaTime;
                    // Fades the whole banner out over 0.2 s, then hides it and returns to None.
                    float alpha = 1f - (this.DPSAniTime / 0.2f);
                    this.mDPSChangeParentWidget.color = new Color(1f, 1f, 1f, alpha);
                    if (this.DPSAniTime >= 0.2f)
                    {
                        this.mDPSChangeParentWidget.color = new Color(1f, 1f, 1f, 0f);
                        this.mDPSChangeParentObject.SetActive(false);
                        this.mDPSAniType = HDDefine.DPSAnimationType.None;
                        this.DPSAniTime = 0f;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Shows the boss warning only in dungeon view, and hides it after 2 s through
    /// Util.WaitAfterCallback.
    /// </summary>
    public void StartBossLabelEffect()
    {
        if (DM.mTownView || DM.mWorldMapView)
        {
            return;
        }
        this.mBossLabelTA.gameObject.SetActive(true);
        this.mBossLabelTA.Play(true);
        this.mBossLabelTA.ResetToBeginning();
        this.mBossLabelTS.Play(true);
        this.mBossLabelTS.ResetToBeginning();
        Util.instance.WaitAfterCallback(2f, new Util.WaitCompleteDelegate(this.EndBossLabelEffect));
    }

    private void EndBossLabelEffect()
    {
        if (this.mBossLabelTA != null)
        {
            this.mBossLabelTA.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides any boss warning first, then shows the boss clear label for 2 s.
    /// </summary>
    public void StartBossClearLabelEffect()
    {
        if (DM.mTownView || DM.mWorldMapView)
        {
            return;
        }
        this.EndBossLabelEffect();
        this.mBossClearLabelTA.gameObject.SetActive(true);
        this.mBossClearLabelTA.Play(true);
        this.mBossClearLabelTA.ResetToBeginning();
        this.mBossClearLabelTS.Play(true);
        this.mBossClearLabelTS.ResetToBeginning();
        this.mBossClearLabelTP.Play(true);
        this.mBossClearLabelTP.ResetToBeginning();
        Util.instance.WaitAfterCallback(2f, new Util.WaitCompleteDelegate(EndBossClearLabelEffect));
    }

    private void EndBossClearLabelEffect()
    {
        this.mBossClearLabelTA.gameObject.SetActive(false);
    }

    /// <summary>
    /// On pause, stamps the background time, stops the music, and, when notifications are on,
    /// schedules a push for each building under construction plus one of two daily reminders 86400
    /// s (one day) ahead. On resume, cancels those pushes and settles the time away.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        // HDTime is marked uninitialized on both pause and resume unless a purchase is in
        // progress, so server time has to be loaded again.
        if (!DataManager.instance.misPurchasing)
        {
            HDTime.mInitFlag = false;
        }
        if (pause)
        {
            ComebackFlag = true;
            this.DM.mBackgroundModeTime = HDTime.Time;
            HDSound.SoundManager.instance.StopBGM();
            if (DataManager.instance.mNotiFlag)
            {
                for (int i = 0; i < this.DM.vVillageDataList.Count; i++)
                {
                    if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].BuildingFlag)
                    {
                        if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime > 0f)
                        {
                            // Each building's push uses its own index, title and text, scheduled
                            // mBuildTime seconds ahead.
                            HDNative.LocalNotificationSet(Common.LocalPushIndex[i], TextManager.instance.GetText(Common.LocalPushTitles[i]), TextManager.instance.GetText(Common.LocalPushComments[i]), (int)this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildTime, "#B7883B");
                        }
                    }
                }
                int pick = UnityEngine.Random.Range(0, 2);
                if (pick == 0)
                {
                    HDNative.LocalNotificationSet(0, TextManager.instance.GetText("LocalPushTitleText"), TextManager.instance.GetText("LocalPushText1"), 86400, "#B7883B");
                }
                else
                {
                    HDNative.LocalNotificationSet(1, TextManager.instance.GetText("LocalPushTitleText"), TextManager.instance.GetText("LocalPushText2"), 86400, "#B7883B");
                }
            }
        }
        else
        {
            HDNative.LocalNotificationCancelAll();
            if (ComebackFlag)
            {
                // Without a loaded server time, the loop is parked: mBackgroundCheck makes Process
                // run only BackgroundTimeCheck, which signs in starting from SignTry. The server
                // reply then reaches CommonTimeReward, which settles the time away.
                if (!HDTime.IsLoaded() && !DataManager.instance.misPurchasing)
                {
                    if (this.mVerificationState == HDDefine.VerificationState.None)
                    {
                        this.mVerificationState = HDDefine.VerificationState.SignTry;
                    }
                    this.DM.mBackgroundCheck = true;
                    return;
                }
                // With server time already loaded, the time away is settled and saved at once.
                this.CommonTimeReward();
                this.DM.SaveDataFile();
            }
            ComebackFlag = false;
        }
    }

    /// <summary>
    /// Saves on quit unless a periodic save happened within the last 3 s or the exit path already
    /// set mExitFlag.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (Time.realtimeSinceStartup - this.m_fDataSaveTime > 3f && !DataManager.instance.mExitFlag)
        {
            DM.SaveDataFile();
        }
    }

    /// <summary>
    /// Runs the scrolling notice. Scale opens the background vertically over 0.3 s; Moving slides
    /// the label from startPositionX by the clip width plus 800 over 8 s; End closes the background
    /// over 0.3 s. After that, the notice at the front of the pool is removed and NotiStart picks
    /// the next one.
    /// </summary>
    private void NotiProcess()
    {
        switch (this.DM.mNotiState)
        {
            case HDDefine.NotiState.Scale:
                this.DM.mNotiPlayTime += Time.deltaTime;
                this.mNotiBackgroundTrans.localScale = new Vector3(1f, (this.DM.mNotiPlayTime / 0.3f), 1f);
                if (this.DM.mNotiPlayTime >= 0.3f)
                {
                    this.mNotiBackgroundTrans.localScale = new Vector3(1f, 1f, 1f);
                    this.DM.mNotiState = HDDefine.NotiState.Moving;
                    this.DM.mNotiPlayTime = 0f;
                    this.startPositionX = this.DM.ScreenSize.x / 2f - this.NotificationPanel.localPosition.x;
                }
                break;
            case HDDefine.NotiState.Moving:
                {
                    this.DM.mNotiPlayTime += Time.deltaTime;
                    Vector3 vector = this.mNotiLabelTrans.localPosition;
                    // With a 700-unit clip width, the label travels 1500 units in 8 s, which is
                    // 187.5 units per second.
                    vector.x = this.startPositionX - (this.mNotificationPanel.baseClipRegion.z + 800f) * (this.DM.mNotiPlayTime / 8f);
                    this.mNotiLabelTrans.localPosition = vector;
                    if (this.DM.mNotiPlayTime >= 8f)
                    {
                        this.DM.mNotiState = HDDefine.NotiState.End;
                        this.DM.mNotiPlayTime = 0f;
                        this.mNotiLabelTrans.localPosition = new Vector3(this.startPositionX - 800f - this.mNotificationPanel.baseClipRegion.z, this.mNotiLabelTrans.localPosition.y, 0f);
                    }
                    break;
                }
            case HDDefine.NotiState.End:
                this.DM.mNotiPlayTime += Time.deltaTime;
                this.mNotiBackgroundTrans.localScale = new Vector3(1f, 1f - this.DM.mNotiPlayTime / 0.3f, 1f);
                if (this.DM.mNotiPlayTime >= 0.3f)
                {
                    this.mNotiBackgroundTrans.localScale = new Vector3(1f, 0f, 1f);
                    this.DM.mNotiState = HDDefine.NotiState.None;
                    this.DM.mNotiPlayTime = 0f;
                    this.mNotiObject.SetActive(false);
                    this.DM.vNotiPoolList.Remove(this.DM.vNotiPoolList[0]);
                    this.DM.NotiStart();
                }
                break;
        }
    }

    /// <summary>
    /// Markers 0 to 2 show when any building with no construction time left has enough exp or is
    /// flagged as building. The first match breaks the loop with them on; a non-match sets them off
    /// before the next building is checked. Markers 3 to 8 are always cleared.
    /// </summary>
    public void MainTabNotiCheck()
    {
        for (int i = 0; i < (int)HDDefine.BuildingType.Max; i++)
        {
            if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime == 0f)
            {
                if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mNowExp >= this.DM.vVillageDataList[(HDDefine.BuildingType)i].mExp || this.DM.vVillageDataList[(HDDefine.BuildingType)i].BuildingFlag)
                {
                    this.MainTabNotiSprites[0].SetActive(true);
                    this.MainTabNotiSprites[1].SetActive(true);
                    this.MainTabNotiSprites[2].SetActive(true);
                    break;
                }
            }
            this.MainTabNotiSprites[0].SetActive(false);
            this.MainTabNotiSprites[1].SetActive(false);
            this.MainTabNotiSprites[2].SetActive(false);
        }
        this.MainTabNotiSprites[3].SetActive(false);
        this.MainTabNotiSprites[4].SetActive(false);
        this.MainTabNotiSprites[5].SetActive(false);
        this.MainTabNotiSprites[6].SetActive(false);
        this.MainTabNotiSprites[7].SetActive(false);
        this.MainTabNotiSprites[8].SetActive(false);
        // Markers 9 to 11 show when any gamble tickets remain: the six define tickets plus the
        // normal and best ones are summed.
        int gambleTicketCount = 0;
        for (int i = 0; i < 6; i++)
        {
            gambleTicketCount += this.DM.sGambleDefines[i].Value;
        }
        gambleTicketCount += this.DM.sGambleNormal.Value;
        gambleTicketCount += this.DM.sGambleBest.Value;
        this.MainTabNotiSprites[9].SetActive(!(gambleTicketCount == 0));
        this.MainTabNotiSprites[10].SetActive(!(gambleTicketCount == 0));
        this.MainTabNotiSprites[11].SetActive(!(gambleTicketCount == 0));
    }

    /// <summary>
    /// Polls each frame. Below 1000 village points, it ends once the job tutorial counts as done.
    /// At 1000 points or more, it waits until no popup is open and a normal dungeon is in view,
    /// then starts the main tutorial at step 57.
    /// </summary>
    private IEnumerator HeroHouseTutorial()
    {
        while (true)
        {
            if (DM.sVillagePoint.Value < 1000)
            {
                if (DM.mTutorialJobCompleteFlag || DM.GetOpenHeroJobCount() != 0)
                {
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }
                    break;
                }
            }
            else if ((DM.sVillagePoint.Value >= 1000 && DormeBex.PopupManager.instance.PopupOpenCount() == 0 && (int)DM.mNowViewDungeon < 5))
            {
                DormeBex.PopupManager.instance.CloseAllPopup();
                DM.mTutorialMainProgressIndex = 57;
                TutorialManager.instance.startTutorial(0);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Updates the bonus ad button each frame and handles day changes during play. In normal
    /// dungeons the button follows the gold ad wait date; in special dungeons it follows ADViewTime
    /// against WaitADTime.
    /// </summary>
    private void ADProcess()
    {
        this.ADViewTime += Time.deltaTime;
        if ((int)this.DM.mNowViewDungeon < 5)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
            // With no gold ads left, the bonus UI is hidden and the day check below still runs.
            if (this.DM.sFreeGoldADTodayCount.Value <= 0)
            {
                this.DM.GM.BonusGetObject.SetActive(false);
                this.DM.GM.BonusGetSprites[0].SetActive(false);
                this.DM.GM.BonusGetSprites[1].SetActive(false);
                this.DM.GM.BonusTitleLabel.SetActive(false);
                this.DM.GM.BonusWaitTimeLabel.gameObject.SetActive(false);
                this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].CommonUIRefresh();
            }
            else
            {
                this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].BonusButtonRefresh((float)timeSpan.TotalSeconds);
            }
        }
        else
        {
            // In special dungeons, the bonus UI is hidden while today's gold ad count is at its
            // maximum. Otherwise the gold dungeon's button counts down from WaitADTime.
            if (this.DM.sFreeGoldADTodayCount.Value >= Common.FreeGoldADDailyMaxCount)
            {
                this.ADViewTime = 0;
                this.DM.GM.BonusGetObject.SetActive(false);
                this.DM.GM.BonusGetSprites[0].SetActive(false);
                this.DM.GM.BonusGetSprites[1].SetActive(false);
                this.DM.GM.BonusTitleLabel.SetActive(false);
                this.DM.GM.BonusWaitTimeLabel.gameObject.SetActive(false);
                if (DM.mDungeonObjectList.ContainsKey(DM.mNowViewDungeon))
                {
                    this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].CommonUIRefresh();
                }
            }
            else if (DM.mDungeonObjectList.ContainsKey(DungeonType.GoldDungeon))
            {
                this.DM.mDungeonObjectList[DungeonType.GoldDungeon].BonusButtonRefresh(Common.WaitADTime - this.ADViewTime);
            }
        }
        // Day change while running: NowDay moves to today, and each free reward is checked again
        // with the same rules as in Initialize.
        DateTime dateTime = new DateTime(HDTime.Time.Year, HDTime.Time.Month, HDTime.Time.Day);
        if (dateTime.Ticks != this.NowDay.Ticks)
        {
            this.NowDay = dateTime;
            dateTime = new DateTime(this.DM.FreeMagicStoneDate.Year, this.DM.FreeMagicStoneDate.Month, this.DM.FreeMagicStoneDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeMagicStoneDate = this.NowDay;
                this.DM.FreeMagicStoneFactoryWaitDate = this.NowDay.AddSeconds(Common.FreeMagicStoneFactoryRemainTime);
                this.DM.sFreeMagicStoneFactoryTodayCount.Value = Common.FreeMagicStoneFactoryDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeGambleDate.Year, this.DM.FreeGambleDate.Month, this.DM.FreeGambleDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeGambleDate = this.NowDay;
                this.DM.FreeGambleFactoryWaitDate = this.NowDay.AddSeconds(Common.FreeGambleFactoryRemainTime);
                this.DM.sFreeGambleFactoryTodayCount.Value = Common.FreeGambleFactoryDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeGoldADDate.Year, this.DM.FreeGoldADDate.Month, this.DM.FreeGoldADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeGoldADDate = this.NowDay;
                this.DM.FreeGoldADWaitDate = this.NowDay.AddSeconds(Common.FreeGoldADRemainTime);
                this.DM.sFreeGoldADTodayCount.Value = Common.FreeGoldADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeHammerADDate.Year, this.DM.FreeHammerADDate.Month, this.DM.FreeHammerADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeHammerADDate = this.NowDay;
                this.DM.FreeHammerADWaitDate = this.NowDay.AddSeconds(Common.FreeHammerADRemainTime);
                this.DM.sFreeHammerADTodayCount.Value = Common.FreeHammerADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeTicketADDate.Year, this.DM.FreeTicketADDate.Month, this.DM.FreeTicketADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeTicketADDate = this.NowDay;
                this.DM.FreeTicketADWaitDate = this.NowDay.AddSeconds(Common.FreeTicketADRemainTime);
                this.DM.sFreeTicketADTodayCount.Value = Common.FreeTicketADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.FreeMagicVideoADDate.Year, this.DM.FreeMagicVideoADDate.Month, this.DM.FreeMagicVideoADDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.FreeMagicVideoADDate = this.NowDay;
                this.DM.FreeMagicVideoADWaitDate = HDTime.Time.AddSeconds(Common.FreeMagicStoneVideoADRemainTime);
                this.DM.sFreeMagicVideoADTodayCount.Value = Common.FreeMagicStoneVideoADDailyMaxCount;
            }
            dateTime = new DateTime(this.DM.SpecialPackageDate.Year, this.DM.SpecialPackageDate.Month, this.DM.SpecialPackageDate.Day);
            if (dateTime.Ticks != this.NowDay.Ticks)
            {
                this.DM.SpecialPackageDate = this.NowDay;
                Dictionary<int, int> dictionary = new Dictionary<int, int>();
                Dictionary<int, int>.Enumerator enumerator = DataManager.instance.vMagicStoneBuyCountList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    dictionary.Add(enumerator.Current.Key, enumerator.Current.Value);
                }
                Dictionary<int, int>.Enumerator enumerator2 = dictionary.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    this.DM.vMagicStoneBuyCountList[enumerator2.Current.Key] = 0;
                }
                Dictionary<int, bool> dictionary2 = new Dictionary<int, bool>();
                Dictionary<int, bool>.Enumerator enumerator3 = DataManager.instance.vPackageBuyInfo.GetEnumerator();
                while (enumerator3.MoveNext())
                {
                    dictionary2.Add(enumerator3.Current.Key, enumerator3.Current.Value);
                }
                Dictionary<int, bool>.Enumerator enumerator4 = dictionary2.GetEnumerator();
                while (enumerator4.MoveNext())
                {
                    this.DM.vPackageBuyInfo[enumerator4.Current.Key] = false;
                }
            }
        }
    }

    /// <summary>
    /// In normal dungeons only, clears the ad timers, redraws the dungeon's shared UI and sets the
    /// next bonus back to gold.
    /// </summary>
    public void ADReset()
    {
        if ((int)this.DM.mNowViewDungeon < 5)
        {
            this.WaitADViewFlag = false;
            this.ADViewTime = 0f;
            this.WaitADViewTime = 0f;
            this.DM.mDungeonObjectList[this.DM.mNowViewDungeon].CommonUIRefresh();
            this.ADRewardTypeReset();
        }
    }

    public void ADRewardTypeReset()
    {
        this.DM.mBonusRewardType = HDDefine.RewardType.Gold;
    }

    public void ClickChallengePopup()
    {
        ChallengeGetPopup challengeGetPopup = DormeBex.PopupManager.instance.CreatePopup<ChallengeGetPopup>(HDDefine.PopupType.ChallengeGetPopup);
        challengeGetPopup.Setting(this.DM.mNowViewDungeon);
    }

    public void ClickDailyGet()
    {
        DailyGetPopup dailyGetPopup = DormeBex.PopupManager.instance.CreatePopup<DailyGetPopup>(HDDefine.PopupType.DailyGetPopup);
        dailyGetPopup.Setting();
        this.DailyGetButtonObject.SetActive(false);
    }

    public void ClickDailyHammerGet()
    {
        DailyHammerGetPopup dailyHammerGetPopup = DormeBex.PopupManager.instance.CreatePopup<DailyHammerGetPopup>(HDDefine.PopupType.DailyHammerGetPopup);
        dailyHammerGetPopup.Setting();
        this.DailyGetHammerObject.SetActive(false);
    }

    /// <summary>
    /// Startup counterpart of CommonTimeReward, measuring from the last save time. More than 600 s
    /// (10 minutes) away opens the offline reward popup. Any positive time away is taken off the
    /// ticket, construction and rune timers, and construction is clamped at 0. The whole method is
    /// skipped before the main tutorial is done, which leaves both daily buttons hidden.
    /// </summary>
    private void ComebackRewardProcess()
    {
        this.DailyGetButtonObject.SetActive(false);
        this.DailyGetHammerObject.SetActive(false);
        if (!this.DM.mTutorialCompleteFlag)
        {
            return;
        }
        TimeSpan timeSpan = new TimeSpan(DM.mLastSaveDateTime.Ticks);
        TimeSpan timeSpan1 = new TimeSpan(HDTime.Time.Ticks);
        if (timeSpan.TotalSeconds < timeSpan1.TotalSeconds)
        {
            TimeSpan timeSpan2 = new TimeSpan(HDTime.Time.Ticks - DM.mLastSaveDateTime.Ticks);
            this.OfflineButtonObject.SetActive(false);
            if (timeSpan2.TotalSeconds > 600 && !TutorialManager.instance.mTutorialFlag)
            {
                this.OfflineRewardTime = (int)timeSpan2.TotalSeconds;
                OfflineRewardPopup offlineRewardPopup = DormeBex.PopupManager.instance.CreatePopup<OfflineRewardPopup>(HDDefine.PopupType.OfflineRewardPopup);
                offlineRewardPopup.Setting(this.OfflineRewardTime);
                this.OfflineRewardTime = 0;
            }
            if (timeSpan2.TotalSeconds > 0)
            {
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.SpecialDungeon);
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.GoldDungeon);
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.TreasureDungeon);
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.WorldDungeon);
                for (int i = 0; i < this.DM.vVillageDataList.Count; i++)
                {
                    this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime -= (float)timeSpan2.TotalSeconds;
                    if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime <= 0f)
                    {
                        this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime = 0f;
                    }
                }
                this.DM.ComebackRuneCoolTimeSetting((float)timeSpan2.TotalSeconds);
            }
        }
        // Daily pickup buttons show when a subscription has value left and was last claimed on a
        // different day of the month; only the day is compared.
        if ((this.DM.mLastDateMagicStoneDaily30.Day != HDTime.Time.Day && this.DM.sMagicStoneDaily30.Value > 0) || (this.DM.mLastDateMagicStoneDaily150.Day != HDTime.Time.Day && this.DM.sMagicStoneDaily150.Value > 0))
        {
            this.DailyGetButtonObject.SetActive(true);
        }
        else
        {
            this.DailyGetButtonObject.SetActive(false);
        }
        if ((this.DM.mLastDatesDailyHammer4.Day != HDTime.Time.Day && this.DM.sDailyHammer4.Value > 0) || (this.DM.mLastDatesDailyHammer5.Day != HDTime.Time.Day && this.DM.sDailyHammer5.Value > 0) || (this.DM.mLastDatesDailyHammer6.Day != HDTime.Time.Day && this.DM.sDailyHammer6.Value > 0))
        {
            this.DailyGetHammerObject.SetActive(true);
        }
        else
        {
            this.DailyGetHammerObject.SetActive(false);
        }
    }

    public void clickCafe()
    {

    }

    /// <summary>
    /// Attendance opens only once the first dungeon's best level reaches AttendOpenStage; before
    /// that, a toast names the required stage. ClickDailyMission uses the same gate.
    /// </summary>
    public void ClickJuniorAttend()
    {
        if (this.DM.vDungeonDataList[HDDefine.DungeonType.NormalDungeon1] != null && this.DM.vDungeonDataList[HDDefine.DungeonType.NormalDungeon1].sDungeonBestLevel.Value < Common.AttendOpenStage)
        {
            DormeBex.PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WeaponOpenText"), Common.AttendOpenStage), false);
            return;
        }
        JuniorAttendPopup juniorAttendPopup = DormeBex.PopupManager.instance.CreatePopup<JuniorAttendPopup>(HDDefine.PopupType.JuniorAttendPopup);
        juniorAttendPopup.Setting();
    }

    public void ClickAttend7()
    {
        EventPopup eventPopup = DormeBex.PopupManager.instance.CreatePopup<EventPopup>(global::HDDefine.PopupType.EventPopup);
        eventPopup.Setting();
    }

    public void ClickDailyMission()
    {
        if (this.DM.vDungeonDataList[HDDefine.DungeonType.NormalDungeon1] != null && this.DM.vDungeonDataList[HDDefine.DungeonType.NormalDungeon1].sDungeonBestLevel.Value < Common.AttendOpenStage)
        {
            DormeBex.PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WeaponOpenText"), Common.AttendOpenStage), false);
            return;
        }
        DailyMissionPopup dailyMissionPopup = DormeBex.PopupManager.instance.CreatePopup<DailyMissionPopup>(global::HDDefine.PopupType.DailyMissionPopup);
        dailyMissionPopup.Setting();
    }

    /// <summary>
    /// Toggles the assist panel; the tweens play forward to hide it. WorldAssistHideButton does the
    /// same for the world-map panel.
    /// </summary>
    public void AssistHideButton()
    {
        this.AssistHideFlag = !this.AssistHideFlag;
        SoundManager.instance.SoundPlay(eSound.SlideButton, 1f);
        if (this.AssistHideFlag)
        {
            this.AssistTA.Play(true);
            this.AssistTS.Play(true);
            this.AssistArrowTR.Play(true);
        }
        else
        {
            this.AssistTA.Play(false);
            this.AssistTS.Play(false);
            this.AssistArrowTR.Play(false);
        }
    }

    public void WorldAssistHideButton()
    {
        this.WorldAssistHideFlag = !this.WorldAssistHideFlag;
        SoundManager.instance.SoundPlay(eSound.SlideButton, 1f);
        if (this.WorldAssistHideFlag)
        {
            this.WorldAssistTA.Play(true);
            this.WorldAssistTS.Play(true);
            this.WorldAssistArrowTR.Play(true);
        }
        else
        {
            this.WorldAssistTA.Play(false);
            this.WorldAssistTS.Play(false);
            this.WorldAssistArrowTR.Play(false);
        }
    }

    public void clickAllRepair()
    {
        DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("VipSpecialComment"), false);
    }

    public void clickRuneInventory()
    {
        RuneInventoryPopup runeInventoryPopup = DormeBex.PopupManager.instance.CreatePopup<RuneInventoryPopup>(HDDefine.PopupType.RuneInventoryPopup);
        runeInventoryPopup.Setting();
    }

    public void ClickAutoDisassamble()
    {
        ItemManagePopup itemManagePopup = DormeBex.PopupManager.instance.CreatePopup<ItemManagePopup>(HDDefine.PopupType.ItemManagePopup);
        itemManagePopup.Setting();
    }

    /// <summary>
    /// Switches to the world map behind loading wall 2, and sets the world dungeon as the dungeon
    /// to return to.
    /// </summary>
    public void JoinWorldMap()
    {
        this.DM.mBackupDungeonType = HDDefine.DungeonType.WorldDungeon;
        HDSceneManager.instance.loadingWallSetting(2);
        HDSceneManager.instance.ChangeView(new HDSceneManager.CallbackDelegate(this.LoadingWorldMap), new HDSceneManager.CallbackDelegate(this.LoadFinishedWorldMap));
    }

    /// <summary>
    /// Offers the bonus ad only after the gold ad wait date has passed. The popup text depends on
    /// whether the next reward is gold or magic stone.
    /// </summary>
    public void ClickBonusGet()
    {
        SoundManager.instance.SoundPlay(eSound.ButtonClick, 1f);
        TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
        if (timeSpan.TotalSeconds <= 0)
        {
            if (this.DM.mBonusRewardType == HDDefine.RewardType.Gold)
            {
                SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                selectPopup.Setting(TextManager.instance.GetText("BonusGetText"), TextManager.instance.GetText("LittleADGoldRewardText"), false, new SelectPopup.ButtonDelegate(this.BonusYes), new SelectPopup.ButtonDelegate(this.BonusNo), true);
            }
            else
            {
                SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                selectPopup.Setting(TextManager.instance.GetText("BonusGetText"), TextManager.instance.GetText("LittleADMagicStoneRewardText"), false, new SelectPopup.ButtonDelegate(this.BonusYes), new SelectPopup.ButtonDelegate(this.BonusNo), true);
            }
        }
    }

    /// <summary>
    /// Starts the ad and records when it began, so the result callback can reject results that
    /// arrive too quickly.
    /// </summary>
    private void BonusYes()
    {
        AdsManager.Instance.ShowAd(new AdsManager.AdsResultCallback(OnAdsShowResultCallBack));
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
        DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
    }

    private void BonusNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Any result within 5 s of the ad starting counts as not finished. A finished gold bonus uses
    /// one of today's gold ads, moves the next one WaitADTime away and grants 50000 gold. A magic
    /// stone bonus grants 5 without touching the count. Every path resets the ad state.
    /// </summary>
    void OnAdsShowResultCallBack(bool finished)
    {
        if (Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 5f)
        {
            Debug.Log("SyvezoGames Ad Abusing");
            finished = false;
        }
        Debug.Log("Syvezogames OnAdsShowResultCallBack : " + finished);
        if (finished)
        {
            if (this.DM.mBonusRewardType == HDDefine.RewardType.Gold)
            {
                this.DM.sFreeGoldADTodayCount.Value = this.DM.sFreeGoldADTodayCount.Value - 1;
                DataManager.instance.FreeGoldADWaitDate = HDTime.Time.AddSeconds(Common.WaitADTime);
                DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("SellAllGetGoldText"), 50000), false, HDDefine.PopupAddType.Overlap);
                DataManager.instance.addGold(50000);
            }
            else
            {
                DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("GetMagicStoneText"), 5), false, HDDefine.PopupAddType.Overlap);
                DataManager.instance.addCash(5);
            }
            this.ADReset();
            return;
        }
        else
        {
            DormeBex.PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
            this.ADReset();
        }
    }

    /// <summary>
    /// Regenerates dungeon tickets while each type is charging. Each call subtracts
    /// Time.fixedDeltaTime from the timer; at 0, one ticket is added and the timer restarts from
    /// its create time. Only the world ticket label is refreshed here.
    /// </summary>
    private void TicketProcess()
    {
        if (DataManager.instance.SpecialTicketChargeFlag)
        {
            DataManager.instance.SpecialTicketTime -= Time.fixedDeltaTime;
            if (DataManager.instance.SpecialTicketTime <= 0f)
            {
                DataManager.instance.AddTicket(1, HDDefine.SelectDungeonType.SpecialDungeon);
                DataManager.instance.SpecialTicketTime = Common.SpecialTicketCreateTime;
            }

        }
        if (DataManager.instance.GoldTicketChargeFlag)
        {
            DataManager.instance.GoldTicketTime -= Time.fixedDeltaTime;
            if (DataManager.instance.GoldTicketTime <= 0f)
            {
                DataManager.instance.AddTicket(1, HDDefine.SelectDungeonType.GoldDungeon);
                DataManager.instance.GoldTicketTime = Common.GoldTicketCreateTime;
            }

        }
        if (DataManager.instance.TreasureTicketChargeFlag)
        {
            DataManager.instance.TreasureTicketTime -= Time.fixedDeltaTime;
            if (DataManager.instance.TreasureTicketTime <= 0f)
            {
                DataManager.instance.AddTicket(1, HDDefine.SelectDungeonType.TreasureDungeon);
                DataManager.instance.TreasureTicketTime = Common.TreasureTicketCreateTime;
            }

        }
        if (DataManager.instance.WorldTicketChargeFlag)
        {
            DataManager.instance.WorldTicketTime -= Time.fixedDeltaTime;
            if (DataManager.instance.WorldTicketTime <= 0f)
            {
                DataManager.instance.AddTicket(1, HDDefine.SelectDungeonType.WorldDungeon);
                DataManager.instance.WorldTicketTime = Common.WorldTicketCreateTime;
                this.WorldTicketLabel.text = string.Format("{0} / {1}", this.DM.mWorldDungeonTicket.Value, Common.WorldTicketMax);
            }

        }
    }

    private void BackgroundTimeCheck()
    {
        // While mBackgroundCheck is set, this runs each frame in place of the whole game loop.
        // SignTry sends one request and moves to Signing. Signing does nothing until
        // serverLoginCallback runs. SignGuidePopupWait shows the network error popup when none is
        // open, and its button returns the state to SignTry so the request is retried.
        switch (this.mVerificationState)
        {
            case HDDefine.VerificationState.SignTry:
                {
                    DataManager.instance.TouchBlock(true, true);
                    this.mVerificationState = HDDefine.VerificationState.Signing;
                    // The sign request sends the user ID, action count, stored token, app version,
                    // OS, total play time and an app check code as query parameters.
                    string url = string.Format("{0}?uuid={1}&action_count={2}&token={3}&appversion={4}&os={5}&playtime={6}&code={7}", Common.commonURL + "sign/", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, Common.Version, Common.DeviceOS, DataManager.instance.sTotalPlayLongTime.Value, Model.HDAppCheck.GetCode());
                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, new LanviRex.DirectNetworkCallBack(this.serverLoginCallback));
                    break;
                }
            case HDDefine.VerificationState.SignGuidePopupWait:
                {
                    // The popup is created only when no SelectPopup exists, so the same popup is
                    // not stacked every frame.
                    if (DormeBex.PopupManager.instance.GetPopup<SelectPopup>(HDDefine.PopupType.SelectPopup) == null)
                    {
                        SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        selectPopup.Setting(TextManager.instance.GetText("NetworkErrorTitleText"), TextManager.instance.GetText("NetworkErrorCommentText"), true, new SelectPopup.ButtonDelegate(this.NetworkErrorPopupCallback), null, false);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Handles the sign-in reply, releasing touch first. A success with a result code branches
    /// below. A poor or unreachable network, a reply without a result key, or code -1 moves to
    /// SignGuidePopupWait, which brings up the retry popup.
    /// </summary>
    private void serverLoginCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                this.mVerificationState = HDDefine.VerificationState.None;
                JsonData jsonData = JsonMapper.ToObject(strResult);
                if (!jsonData.Keys.Contains("result"))
                    this.mVerificationState = HDDefine.VerificationState.SignGuidePopupWait;
                else
                {
                    switch (int.Parse(jsonData["result"].ToString()))
                    {
                        // -10: the account is flagged, and a blocking popup offers the report form
                        // through BlockYes.
                        case -10:
                            DataManager.instance.IsAbusingUser = true;
                            SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                            selectPopup.Setting(TextManager.instance.GetText("BlockTitleText"), TextManager.instance.GetText("BlockCommentText"), true, new SelectPopup.ButtonDelegate(this.BlockYes), null, false);
                            break;
                        // -7: an update is available but play continues. Server time, token and
                        // feature switches are applied, the time away is settled as for code 0,
                        // and the data is saved.
                        case -7:
                            UnityEngine.Debug.Log("need update (can play)");
                            SelectPopup selectPopup4 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                            selectPopup4.Setting(TextManager.instance.GetText("NeedUpdateTitleText"), TextManager.instance.GetText("NeedUpdateCommentText"), false, new SelectPopup.ButtonDelegate(this.NeedUpdateYes), new SelectPopup.ButtonDelegate(this.NeedUpdateNo), false);
                            DataManager.instance.IsAbusingUser = false;
                            DataManager.instance.mNickName = ((jsonData["nick"] != null) ? jsonData["nick"].ToString() : "empty");
                            HDTime.TimeInitialize(long.Parse(jsonData["time"].ToString()));
                            if (jsonData.Keys.Contains("token"))
                            {
                                DataManager.instance.mServerConfirmToken = jsonData["token"].ToString();
                            }
                            this.CommonTimeReward();
                            DataManager.instance.SaveDataFile();
                            if (jsonData.Keys.Contains("days3"))
                            {
                                DataManager.instance.ServerUseDays3Flag = (int.Parse(jsonData["days3"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("week"))
                            {
                                DataManager.instance.ServerUseWeekFlag = (int.Parse(jsonData["week"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("daily"))
                            {
                                DataManager.instance.ServerUseDailyFlag = (int.Parse(jsonData["daily"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("autosell"))
                            {
                                DataManager.instance.ServerUseAutoSell = (int.Parse(jsonData["autosell"].ToString()) == 1);
                            }
                            break;
                        // -6 shows a close-only forced update popup. CommonTimeReward is not
                        // called for -10, -6, -5 or -4, so a resume parked by mBackgroundCheck
                        // stays parked with the state at None.
                        case -6:
                            UnityEngine.Debug.Log("need update force (can not play)");
                            SelectPopup selectPopup5 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                            selectPopup5.Setting(TextManager.instance.GetText("NeedUpdateTitleText"), TextManager.instance.GetText("NeedUpdateCommentText"), true, new SelectPopup.ButtonDelegate(this.NeedUpdateYes), null, false);
                            break;
                        // -5: maintenance notice with a close-only button.
                        case -5:
                            SelectPopup selectPopup8 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                            selectPopup8.Setting(TextManager.instance.GetText("EmergencyCheckTitleText"), TextManager.instance.GetText("EmergencyCheckText"), true, new SelectPopup.ButtonDelegate(this.EmergencyYes), null, false);
                            break;
                        // -4: token error notice; the nickname is applied, and the server time too
                        // when the reply includes it.
                        case -4:
                            DormeBex.PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                            DataManager.instance.mNickName = ((jsonData["nick"] != null) ? jsonData["nick"].ToString() : "empty");
                            if (jsonData.Keys.Contains("time"))
                            {
                                HDTime.TimeInitialize(long.Parse(jsonData["time"].ToString()));
                            }
                            break;
                        // -2: abuse flag from the server. The action count is replaced by the
                        // server's value and reported, the time away is settled, and a notice is
                        // shown before the switches are applied and the data is saved.
                        case -2:
                            DataManager.instance.IsAbusingUser = false;
                            Model.Slack slack = new Model.Slack();
                            slack.PushAbusing(Model.Slack.Channel.Abusing);
                            DataManager.instance.sActionCount.Value = int.Parse(jsonData["action_count"].ToString());
                            DataManager.instance.mNickName = ((jsonData["nick"] != null) ? jsonData["nick"].ToString() : "empty");
                            HDTime.TimeInitialize(long.Parse(jsonData["time"].ToString()));
                            this.CommonTimeReward();
                            SelectPopup selectPopup7 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                            selectPopup7.Setting(TextManager.instance.GetText("AbusingTitleText"), TextManager.instance.GetText("AbusingCommentText"), true, new SelectPopup.ButtonDelegate(this.AbusingCheckYes), null, true);
                            if (jsonData.Keys.Contains("days3"))
                            {
                                DataManager.instance.ServerUseDays3Flag = (int.Parse(jsonData["days3"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("week"))
                            {
                                DataManager.instance.ServerUseWeekFlag = (int.Parse(jsonData["week"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("daily"))
                            {
                                DataManager.instance.ServerUseDailyFlag = (int.Parse(jsonData["daily"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("autosell"))
                            {
                                DataManager.instance.ServerUseAutoSell = (int.Parse(jsonData["autosell"].ToString()) == 1);
                            }
                            DataManager.instance.SaveDataFile();
                            break;
                        // -1: the server asks for a retry, handled like a network failure.
                        case -1:
                            this.mVerificationState = HDDefine.VerificationState.SignGuidePopupWait;
                            break;
                        // 0: normal sign-in. Server time, token and feature switches are applied,
                        // and CommonTimeReward settles the time away. Each switch becomes true
                        // only when its value is 1.
                        case 0:
                            DataManager.instance.mNickName = ((jsonData["nick"] != null) ? jsonData["nick"].ToString() : "empty");
                            HDTime.TimeInitialize(long.Parse(jsonData["time"].ToString()));
                            if (jsonData.Keys.Contains("token"))
                            {
                                DataManager.instance.mServerConfirmToken = jsonData["token"].ToString();
                            }
                            this.CommonTimeReward();
                            if (jsonData.Keys.Contains("days3"))
                            {
                                DataManager.instance.ServerUseDays3Flag = (int.Parse(jsonData["days3"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("week"))
                            {
                                DataManager.instance.ServerUseWeekFlag = (int.Parse(jsonData["week"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("daily"))
                            {
                                DataManager.instance.ServerUseDailyFlag = (int.Parse(jsonData["daily"].ToString()) == 1);
                            }
                            if (jsonData.Keys.Contains("autosell"))
                            {
                                DataManager.instance.ServerUseAutoSell = (int.Parse(jsonData["autosell"].ToString()) == 1);
                            }
                            DataManager.instance.SaveDataFile();
                            break;
                    }
                }
                break;
            case LanviRex.LanviRexCode.NetworkPoor:
                this.mVerificationState = HDDefine.VerificationState.SignGuidePopupWait;
                break;
            case LanviRex.LanviRexCode.NotReachable:
                this.mVerificationState = HDDefine.VerificationState.SignGuidePopupWait;
                break;
        }
    }

    /// <summary>
    /// Opens the VOC popup once per scene; later presses do nothing.
    /// </summary>
    private void BlockYes()
    {
        if (this.vocCount == 0)
        {
            DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
            this.vocCount++;
        }
    }

    private void AbusingCheckYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    private void EmergencyYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    private void NeedUpdateYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
        Application.OpenURL("market://details?id=com.syvezo1853.stealerg");
    }

    private void NeedUpdateNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Retry button of the network error popup. From Signing or SignGuidePopupWait it closes the
    /// popup and returns to SignTry, so the next frame sends a new request.
    /// </summary>
    private void NetworkErrorPopupCallback()
    {
        switch (this.mVerificationState)
        {
            case global::HDDefine.VerificationState.Signing:
            case global::HDDefine.VerificationState.SignGuidePopupWait:
                DormeBex.PopupManager.instance.CloseSelectPopup(global::HDDefine.PopupType.SelectPopup);
                this.mVerificationState = global::HDDefine.VerificationState.SignTry;
                break;
        }
    }

    //서버로깅 하고나서 재화및 아이템 지급
    private void CommonTimeReward()
    {
        // The time away is settled here, so a resume parked by mBackgroundCheck runs the game
        // loop again.
        this.DM.mBackgroundCheck = false;
        // Music restarts after the resume, at quarter volume: the village theme in town, the
        // special dungeon theme for a current dungeon index below 5, and the second dungeon theme
        // otherwise.
        if (this.DM.mTownView)
        {
            SoundManager.instance.PlayBGM(eSound.VillageBGM, 0.25f);
        }
        else if ((int)this.DM.mNowViewDungeon < 5)
        {
            SoundManager.instance.PlayBGM(eSound.SpecialDungeonBGM, 0.25f);
        }
        else
        {
            SoundManager.instance.PlayBGM(eSound.DungeonBGM2, 0.25f);
        }
        // Before the main tutorial is done, the time away is not credited.
        if (!this.DM.mTutorialCompleteFlag)
        {
            return;
        }
        // Time away is measured from the background stamp. More than 600 s opens the offline
        // reward popup, and any positive amount runs the ticket, construction and rune timers
        // forward, clamping construction at 0.
        TimeSpan timeSpan = new TimeSpan(DM.mBackgroundModeTime.Ticks);
        TimeSpan timeSpan1 = new TimeSpan(HDTime.Time.Ticks);
        if (timeSpan.TotalSeconds < timeSpan1.TotalSeconds)
        {
            TimeSpan timeSpan2 = new TimeSpan(HDTime.Time.Ticks - DM.mBackgroundModeTime.Ticks);
            if (timeSpan2.TotalSeconds > 600 && !TutorialManager.instance.mTutorialFlag)
            {
                this.OfflineRewardTime = (int)timeSpan2.TotalSeconds;
                OfflineRewardPopup offlineRewardPopup = DormeBex.PopupManager.instance.CreatePopup<OfflineRewardPopup>(HDDefine.PopupType.OfflineRewardPopup);
                offlineRewardPopup.Setting(this.OfflineRewardTime);
                this.OfflineRewardTime = 0;
            }
            if (timeSpan2.TotalSeconds > 0)
            {
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.SpecialDungeon);
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.GoldDungeon);
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.TreasureDungeon);
                this.DM.MinusTicketTime((float)timeSpan2.TotalSeconds, HDDefine.SelectDungeonType.WorldDungeon);
                for (int i = 0; i < this.DM.vVillageDataList.Count; i++)
                {
                    this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime -= (float)timeSpan2.TotalSeconds;
                    if (this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime <= 0f)
                    {
                        this.DM.vVillageDataList[(HDDefine.BuildingType)i].mBuildNowTime = 0f;
                    }
                }
                this.DM.ComebackRuneCoolTimeSetting((float)timeSpan2.TotalSeconds);
            }
        }
        // Daily pickup buttons are evaluated again, comparing only the day of the month.
        if ((this.DM.mLastDateMagicStoneDaily30.Day != HDTime.Time.Day && this.DM.sMagicStoneDaily30.Value > 0) || (this.DM.mLastDateMagicStoneDaily150.Day != HDTime.Time.Day && this.DM.sMagicStoneDaily150.Value > 0))
        {
            this.DailyGetButtonObject.SetActive(true);
        }
        else
        {
            this.DailyGetButtonObject.SetActive(false);
        }
        if ((this.DM.mLastDatesDailyHammer4.Day != HDTime.Time.Day && this.DM.sDailyHammer4.Value > 0) || (this.DM.mLastDatesDailyHammer5.Day != HDTime.Time.Day && this.DM.sDailyHammer5.Value > 0) || (this.DM.mLastDatesDailyHammer6.Day != HDTime.Time.Day && this.DM.sDailyHammer6.Value > 0))
        {
            this.DailyGetHammerObject.SetActive(true);
        }
        else
        {
            this.DailyGetHammerObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs behind the loading wall. It closes popups, moves the camera to the world-map area,
    /// swaps the town UI for the world-map UI and shows the world ranking. A pending return flag
    /// reopens the world selection, or the dragon raid deck popup if that difficulty's raid is not
    /// cleared, and the flag is then cleared.
    /// </summary>
    private void LoadingWorldMap()
    {
        DormeBex.PopupManager.instance.CloseAllPopup();
        this.mCameraTrans.localPosition = new Vector3(0f, -25810f);
        this.DM.mWorldMapView = true;
        this.DM.mTownView = false;
        this.mWorldmapBottomUI.SetActive(true);
        this.mWorldMapBackground.SetActive(true);
        this.DM.mTownView = false;
        this.mTownBottomUI.SetActive(false);
        this.mTownTopUI[0].SetActive(false);
        this.mTownTopUI[1].SetActive(false);
        this.mTownTopUI[2].SetActive(false);
        this.TownUIParent.SetActive(false);
        for (int i = 0; i < this.mWorldMapUIObjects.Length; i++)
        {
            this.mWorldMapUIObjects[i].SetActive(true);
        }
        this.WorldMapRankingTitleLabel.SetText(new String[] { TextManager.instance.GetText("WorldDungeonTitleText") });
        this.WorldMapRankingRefresh(DataManager.instance.vRankingList[HDDefine.DungeonType.WorldDungeon].nPrevRanking, DataManager.instance.vRankingList[HDDefine.DungeonType.WorldDungeon].nNowRanking);
        if (this.ComebackWorldMap)
        {
            this.WorldMapInitialize(this.DM.mDifficultyType);
            WorldSelectPopup worldSelectPopup = DormeBex.PopupManager.instance.CreatePopup<WorldSelectPopup>(HDDefine.PopupType.WorldSelectPopup);
            worldSelectPopup.Setting(this.DM.mDifficultyType, this.DM.mWorldMapNowWorldIndex);
            this.ComebackWorldMap = false;
        }
        else if (this.ComebackDragonRaid)
        {
            this.WorldMapInitialize(this.DM.mDifficultyType);
            if (!this.DM.mDragonRaidClearFlag[(int)this.DM.mDifficultyType])
            {
                SelectDeckPopup selectDeckPopup = DormeBex.PopupManager.instance.CreatePopup<SelectDeckPopup>(HDDefine.PopupType.SelectDeckPopup);
                selectDeckPopup.GetComponent<SelectDeckPopup>().Setting(global::HDDefine.DeckType.DragonRaid, global::HDDefine.DungeonType.DragonRaid);
            }
            this.ComebackDragonRaid = false;
        }
        else
        {
            this.WorldMapInitialize();
        }
    }

    private void LoadFinishedWorldMap()
    {
        SoundManager.instance.PlayBGM(eSound.VillageBGM, 1f);
    }

    /// <summary>
    /// Per-frame world-map work, skipped with a popup or the inventory open, before the town
    /// tutorial is done, or during a tutorial step. It covers the currency labels on change, the
    /// world ticket timer, camera dragging with the same momentum rules as TownProcess but
    /// world-map bounds, and the dragon raid countdown.
    /// </summary>
    public void WorldMapProcess()
    {
        if (!this.DM.mWorldMapView || DormeBex.PopupManager.instance.PopupOpenCount() != 0 || this.InventoryViewFlag || !this.DM.mTutorialTownCompleteFlag || TutorialManager.instance.mTutorialFlag)
        {
            return;
        }
        if (this.mWorldGold != DM.sGold.Value)
        {
            this.WorldMapGoldLabel.text = string.Format(Common.numberFormat, this.DM.sGold.Value);
            this.mWorldGold = this.DM.sGold.Value;
        }
        if (this.mWorldCash != DM.sCash.Value)
        {
            this.WorldMapMagicStoneLabel.text = string.Format(Common.numberFormat, this.DM.sCash.Value);
            this.mWorldCash = this.DM.sCash.Value;
        }
        if (DataManager.instance.WorldTicketChargeFlag)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(this.DM.WorldTicketTime);
            if (this.WorldTimeBackup != timeSpan.Seconds)
            {
                this.WorldTimeBackup = timeSpan.Seconds;
                this.WorldTicketTimeLabel.text = string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
        else
        {
            // When tickets are not charging, the timer is restored to one full period and the
            // label shows it once.
            if (DataManager.instance.WorldTicketTime != Common.WorldTicketCreateTime)
            {
                DataManager.instance.WorldTicketTime = Common.WorldTicketCreateTime;
                TimeSpan timeSpan = TimeSpan.FromSeconds(Common.WorldTicketCreateTime);
                this.WorldTicketTimeLabel.text = string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (!this.m_bIsTouchStartInitialized)
            {
                this.m_bIsTouchStartInitialized = true;
                this.dragOrigin = Input.mousePosition;
                clicktime = Time.realtimeSinceStartup;
            }
            Vector3 viewportDelta = this.mCamera.ScreenToViewportPoint(Input.mousePosition - this.dragOrigin);
            Vector3 cameraStep = new Vector3(-viewportDelta.x * this.dragSpeed, -viewportDelta.y * this.dragSpeed * 2f, 0f);
            this.dragOrigin = Input.mousePosition;
            Vector3 position = this.mCameraTrans.position;
            // The horizontal bound is 0, so x stays at 0 and only vertical dragging moves the
            // camera.
            if (position.x + cameraStep.x > this.mWorldMapBoundaryFix.x)
            {
                cameraStep.x = this.mWorldMapBoundaryFix.x - position.x;
            }
            else if (position.x + cameraStep.x < -this.mWorldMapBoundaryFix.x)
            {
                cameraStep.x = -(this.mWorldMapBoundaryFix.x + position.x);
            }
            if (position.y + cameraStep.y > Common.WorldMapBoundaryY + this.mWorldMapBoundaryFix.y)
            {
                cameraStep.y = Common.WorldMapBoundaryY + this.mWorldMapBoundaryFix.y - position.y;
            }
            else if (position.y + cameraStep.y < Common.WorldMapBoundaryY - this.mWorldMapBoundaryFix.y)
            {
                cameraStep.y = Common.WorldMapBoundaryY - this.mWorldMapBoundaryFix.y - position.y;
            }
            this.mCameraTrans.Translate(cameraStep, Space.World);
            this.mMomentum = Vector3.Lerp(this.mMomentum, this.mMomentum + cameraStep * (0.01f * this.momentumAmount), 0.67f);
        }
        else
        {
            if (this.m_bIsTouchStartInitialized)
            {
                this.m_bIsTouchStartInitialized = false;
                float time = (0.5f - (Time.realtimeSinceStartup - this.clicktime)) * 1f > 0f ? 0.5f - (Time.realtimeSinceStartup - this.clicktime) : 0f;
                this.mMomentum *= time;
            }
            Vector3 coastStep = Vector3.zero;
            if (this.mMomentum.magnitude > 0.0001f)
            {
                coastStep += NGUIMath.SpringDampen(ref this.mMomentum, 4f, Time.deltaTime);
                Vector3 cameraPosition = this.mCameraTrans.position;
                if (cameraPosition.x + coastStep.x > this.mWorldMapBoundaryFix.x)
                {
                    coastStep.x = this.mWorldMapBoundaryFix.x - cameraPosition.x;
                }
                else if (cameraPosition.x + coastStep.x < -this.mWorldMapBoundaryFix.x)
                {
                    coastStep.x = -(this.mWorldMapBoundaryFix.x + cameraPosition.x);
                }
                if (cameraPosition.y + coastStep.y > Common.WorldMapBoundaryY + this.mWorldMapBoundaryFix.y)
                {
                    coastStep.y = Common.WorldMapBoundaryY + this.mWorldMapBoundaryFix.y - cameraPosition.y;
                }
                else if (cameraPosition.y + coastStep.y < Common.WorldMapBoundaryY - this.mWorldMapBoundaryFix.y)
                {
                    coastStep.y = Common.WorldMapBoundaryY - this.mWorldMapBoundaryFix.y - cameraPosition.y;
                }
                this.mCameraTrans.Translate(coastStep, Space.World);
            }
        }
        // Counts down to midnight after the last raid date, redrawn when the seconds digit
        // changes. Once that midnight has passed, the raid resets.
        if (this.bDragonTimeCheckFlag)
        {
            DateTime dateTime = this.DM.mDragonRaidDate.AddDays(1);
            this.NextDay = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
            TimeSpan timeSpan = TimeSpan.FromSeconds((this.NextDay - HDTime.Time).TotalSeconds);
            if (timeSpan.Seconds != this.secDragonBackup)
            {
                if (timeSpan.TotalSeconds < 0)
                {
                    this.DM.DragonRaidReset();
                }
                else
                {
                    if (timeSpan.Hours != 0)
                    {
                        this.mDragonRaidRemainTimeLabel.ForceText(string.Format(Common.HourTimeFormat, ((int)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds));
                    }
                    else
                    {
                        this.mDragonRaidRemainTimeLabel.ForceText(string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds));
                    }
                }
                secDragonBackup = timeSpan.Seconds;
            }
        }
    }

    public void ClickWorld1()
    {
        this.EnterWorld(0);
    }

    public void ClickWorld2()
    {
        this.EnterWorld(1);
    }

    public void ClickWorld3()
    {
        this.EnterWorld(2);
    }

    public void ClickWorld4()
    {
        this.EnterWorld(3);
    }

    public void ClickWorld5()
    {
        this.EnterWorld(4);
    }

    public void ClickWorld6()
    {
        this.EnterWorld(5);
    }

    public void ClickWorld7()
    {
        this.EnterWorld(6);
    }

    public void ClickWorld8()
    {
        this.EnterWorld(7);
    }

    public void ClickWorld9()
    {
        this.EnterWorld(8);
    }

    public void ClickWorld10()
    {
        this.EnterWorld(9);
    }

    /// <summary>
    /// Opens the world selection for world index 0 to 9 at the selected difficulty.
    /// </summary>
    private void EnterWorld(int index)
    {
        WorldSelectPopup worldSelectPopup = DormeBex.PopupManager.instance.CreatePopup<WorldSelectPopup>(HDDefine.PopupType.WorldSelectPopup);
        worldSelectPopup.Setting(this.DM.mDifficultyType, index);
    }

    /// <summary>
    /// Redraws the world map for a difficulty, where Max means the highest unlocked one. Worlds up
    /// to the cleared index are opened with their clear percentage, and only the frontier world at
    /// that index keeps its position tween running. Later worlds are darkened and locked.
    /// </summary>
    public void WorldMapInitialize(HDDefine.WorldMapDifficultyType dType = HDDefine.WorldMapDifficultyType.Max)
    {
        this.mNowDifficulty = DM.GetNowDifficulty();
        if (dType != HDDefine.WorldMapDifficultyType.Max)
        {
            this.DM.mDifficultyType = dType;
        }
        else
        {
            this.DM.mDifficultyType = this.mNowDifficulty;
        }
        int index = this.DM.GetClearWorldIndex(this.DM.mDifficultyType);
        for (int i = 0; i < this.mWorldMapWorldSprites.Length; i++)
        {
            if (i <= index)
            {
                if (i == index)
                {
                    this.mWorldMapWorldTPs[i].enabled = true;
                }
                else
                {
                    this.mWorldMapWorldTPs[i].enabled = false;
                }
                this.mWorldMapWorldSprites[i].color = new Color(1f, 1f, 1f, 1f);
                this.mWorldMapOpenObjects[i].SetActive(true);
                this.mWorldMapLockObjects[i].SetActive(false);
                float percent = this.DM.GetWorldClearPercent(this.DM.mDifficultyType, i);
                // The percentage rounds up: 0.334 shows 34.
                this.mWorldMapProgressPerLabels[i].text = string.Format(Common.PercentIntFormat, Mathf.CeilToInt(percent * 100f));
                this.mWorldMapProgress[i].value = percent;
            }
            else
            {
                this.mWorldMapWorldTPs[i].enabled = false;
                this.mWorldMapWorldSprites[i].color = new Color(0.19607843f, 0.19607843f, 0.19607843f);
                this.mWorldMapOpenObjects[i].SetActive(false);
                this.mWorldMapLockObjects[i].SetActive(true);
            }
        }
        this.WorldMapGoldLabel.text = string.Format(Common.numberFormat, this.DM.sGold.Value);
        this.WorldMapMagicStoneLabel.text = string.Format(Common.numberFormat, this.DM.sCash.Value);
        this.WorldTicketLabel.text = string.Format("{0} / {1}", this.DM.mWorldDungeonTicket.Value, Common.WorldTicketMax);
        // The background tint and the three difficulty buttons follow the selected difficulty.
        // ui_main_61 marks the selected button, ui_dungeon_8 an unlocked one, and ui_worldmap_14 a
        // locked one together with its lock object.
        switch (this.DM.mDifficultyType)
        {
            case HDDefine.WorldMapDifficultyType.Normal:
                {
                    this.mWorldMapBackgroundSprite.color = HDModel.HDUtil.hexToColor("FFFFFF");
                    switch (this.mNowDifficulty)
                    {
                        case HDDefine.WorldMapDifficultyType.Normal:
                            this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                            this.WorldDifficultySprites[1].spriteName = "ui_worldmap_14";
                            this.WorldDifficultySprites[2].spriteName = "ui_worldmap_14";
                            this.WorldDifficulyLockObjects[0].SetActive(false);
                            this.WorldDifficulyLockObjects[1].SetActive(true);
                            this.WorldDifficulyLockObjects[2].SetActive(true);
                            this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                            this.WorldDifficultyButtons[1].normalSprite = "ui_worldmap_14";
                            this.WorldDifficultyButtons[2].normalSprite = "ui_worldmap_14";
                            break;
                        case HDDefine.WorldMapDifficultyType.Hard:
                            this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                            this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
                            this.WorldDifficultySprites[2].spriteName = "ui_worldmap_14";
                            this.WorldDifficulyLockObjects[0].SetActive(false);
                            this.WorldDifficulyLockObjects[1].SetActive(false);
                            this.WorldDifficulyLockObjects[2].SetActive(true);
                            this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                            this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
                            this.WorldDifficultyButtons[2].normalSprite = "ui_worldmap_14";
                            break;
                        case HDDefine.WorldMapDifficultyType.Hell:
                            this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                            this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
                            this.WorldDifficultySprites[2].spriteName = "ui_dungeon_8";
                            this.WorldDifficulyLockObjects[0].SetActive(false);
                            this.WorldDifficulyLockObjects[1].SetActive(false);
                            this.WorldDifficulyLockObjects[2].SetActive(false);
                            this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                            this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
                            this.WorldDifficultyButtons[2].normalSprite = "ui_dungeon_8";
                            break;
                    }
                    break;
                }
            case HDDefine.WorldMapDifficultyType.Hard:
                {
                    this.mWorldMapBackgroundSprite.color = HDModel.HDUtil.hexToColor("9D9D9D");
                    switch (this.mNowDifficulty)
                    {
                        case HDDefine.WorldMapDifficultyType.Hard:
                            this.WorldDifficultySprites[0].spriteName = "ui_dungeon_8";
                            this.WorldDifficultySprites[1].spriteName = "ui_main_61";
                            this.WorldDifficultySprites[2].spriteName = "ui_worldmap_14";
                            this.WorldDifficulyLockObjects[0].SetActive(false);
                            this.WorldDifficulyLockObjects[1].SetActive(false);
                            this.WorldDifficulyLockObjects[2].SetActive(true);
                            this.WorldDifficultyButtons[0].normalSprite = "ui_dungeon_8";
                            this.WorldDifficultyButtons[1].normalSprite = "ui_main_61";
                            this.WorldDifficultyButtons[2].normalSprite = "ui_worldmap_14";
                            break;
                        case HDDefine.WorldMapDifficultyType.Hell:
                            this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                            this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
                            this.WorldDifficultySprites[2].spriteName = "ui_dungeon_8";
                            this.WorldDifficulyLockObjects[0].SetActive(false);
                            this.WorldDifficulyLockObjects[1].SetActive(false);
                            this.WorldDifficulyLockObjects[2].SetActive(false);
                            this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                            this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
                            this.WorldDifficultyButtons[2].normalSprite = "ui_dungeon_8";
                            break;
                    }
                    break;
                }
            case HDDefine.WorldMapDifficultyType.Hell:
                {
                    this.mWorldMapBackgroundSprite.color = HDModel.HDUtil.hexToColor("505151");
                    switch (this.mNowDifficulty)
                    {
                        case HDDefine.WorldMapDifficultyType.Hell:
                            this.WorldDifficultySprites[0].spriteName = "ui_dungeon_8";
                            this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
                            this.WorldDifficultySprites[2].spriteName = "ui_main_61";
                            this.WorldDifficulyLockObjects[0].SetActive(false);
                            this.WorldDifficulyLockObjects[1].SetActive(false);
                            this.WorldDifficulyLockObjects[2].SetActive(false);
                            this.WorldDifficultyButtons[0].normalSprite = "ui_dungeon_8";
                            this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
                            this.WorldDifficultyButtons[2].normalSprite = "ui_main_61";
                            break;
                    }
                    break;
                }
        }
        // A world's notification shows when its summed stars reach 20, 40 or 60 and the matching
        // reward is unclaimed.
        for (int i = 0; i < 10; i++)
        {
            int n = 0;
            List<HDStruct.WorldDungeonClearInfo> vInfo = this.DM.vWorldDungeonInfo[this.DM.mDifficultyType][i];
            global::HDStruct.WorldDungeonRewardInfo vReward = this.DM.vWorldDungeonRewardInfo[this.DM.mDifficultyType][i];
            for (int s = 0; s < vInfo.Count; s++)
            {
                n += vInfo[s].nStar;
            }
            if ((n >= 20 && vReward.bGetRewardFlag1 == false) || (n >= 40 && vReward.bGetRewardFlag2 == false) || (n >= 60 && vReward.bGetRewardFlag3 == false))
            {
                this.WorldButtonNotiObjects[i].SetActive(true);
            }
            else
            {
                this.WorldButtonNotiObjects[i].SetActive(false);
            }

        }
        // Star totals are refreshed before DragonRaidOpenCheck compares them with the raid
        // condition.
        this.DM.WorldTotalClearStarCountRefresh();
        this.DragonRaidOpenCheck();
    }

    /// <summary>
    /// Redraws for normal difficulty, then sets the buttons for the highest unlocked difficulty, as
    /// WorldMapInitialize does.
    /// </summary>
    public void ClickWorldDifficultyNormal()
    {
        this.WorldMapInitialize(global::HDDefine.WorldMapDifficultyType.Normal);
        switch (this.mNowDifficulty)
        {
            case HDDefine.WorldMapDifficultyType.Normal:
                this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                this.WorldDifficultySprites[1].spriteName = "ui_worldmap_14";
                this.WorldDifficultySprites[2].spriteName = "ui_worldmap_14";
                this.WorldDifficulyLockObjects[0].SetActive(false);
                this.WorldDifficulyLockObjects[1].SetActive(true);
                this.WorldDifficulyLockObjects[2].SetActive(true);
                this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                this.WorldDifficultyButtons[1].normalSprite = "ui_worldmap_14";
                this.WorldDifficultyButtons[2].normalSprite = "ui_worldmap_14";
                break;
            case HDDefine.WorldMapDifficultyType.Hard:
                this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
                this.WorldDifficultySprites[2].spriteName = "ui_worldmap_14";
                this.WorldDifficulyLockObjects[0].SetActive(false);
                this.WorldDifficulyLockObjects[1].SetActive(false);
                this.WorldDifficulyLockObjects[2].SetActive(true);
                this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
                this.WorldDifficultyButtons[2].normalSprite = "ui_worldmap_14";
                break;
            case HDDefine.WorldMapDifficultyType.Hell:
                this.WorldDifficultySprites[0].spriteName = "ui_main_61";
                this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
                this.WorldDifficultySprites[2].spriteName = "ui_dungeon_8";
                this.WorldDifficulyLockObjects[0].SetActive(false);
                this.WorldDifficulyLockObjects[1].SetActive(false);
                this.WorldDifficulyLockObjects[2].SetActive(false);
                this.WorldDifficultyButtons[0].normalSprite = "ui_main_61";
                this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
                this.WorldDifficultyButtons[2].normalSprite = "ui_dungeon_8";
                break;
        }
        this.DM.WorldTotalClearStarCountRefresh();
    }

    /// <summary>
    /// Acts only when hard is unlocked; the greater-than test relies on the declared order of the
    /// difficulty enum.
    /// </summary>
    public void ClickWorldDifficultyHard()
    {
        if (this.mNowDifficulty == HDDefine.WorldMapDifficultyType.Hard)
        {
            this.WorldMapInitialize(HDDefine.WorldMapDifficultyType.Hard);
            this.WorldDifficultySprites[0].spriteName = "ui_dungeon_8";
            this.WorldDifficultySprites[1].spriteName = "ui_main_61";
            this.WorldDifficultySprites[2].spriteName = "ui_worldmap_14";
            this.WorldDifficultyButtons[0].normalSprite = "ui_dungeon_8";
            this.WorldDifficultyButtons[1].normalSprite = "ui_main_61";
            this.WorldDifficultyButtons[2].normalSprite = "ui_worldmap_14";
        }
        else if (this.mNowDifficulty > HDDefine.WorldMapDifficultyType.Hard)
        {
            this.WorldMapInitialize(HDDefine.WorldMapDifficultyType.Hard);
            this.WorldDifficultySprites[0].spriteName = "ui_dungeon_8";
            this.WorldDifficultySprites[1].spriteName = "ui_main_61";
            this.WorldDifficultySprites[2].spriteName = "ui_dungeon_8";
            this.WorldDifficultyButtons[0].normalSprite = "ui_dungeon_8";
            this.WorldDifficultyButtons[1].normalSprite = "ui_main_61";
            this.WorldDifficultyButtons[2].normalSprite = "ui_dungeon_8";
            this.WorldDifficulyLockObjects[0].SetActive(false);
            this.WorldDifficulyLockObjects[1].SetActive(false);
            this.WorldDifficulyLockObjects[2].SetActive(false);
        }
        this.DM.WorldTotalClearStarCountRefresh();
    }

    /// <summary>
    /// Acts only when hell is the highest unlocked difficulty.
    /// </summary>
    public void ClickWorldDifficultyHell()
    {
        if (this.mNowDifficulty == HDDefine.WorldMapDifficultyType.Hell)
        {
            this.WorldMapInitialize(HDDefine.WorldMapDifficultyType.Hell);
            this.WorldDifficultySprites[0].spriteName = "ui_dungeon_8";
            this.WorldDifficultySprites[1].spriteName = "ui_dungeon_8";
            this.WorldDifficultySprites[2].spriteName = "ui_main_61";
            this.WorldDifficultyButtons[0].normalSprite = "ui_dungeon_8";
            this.WorldDifficultyButtons[1].normalSprite = "ui_dungeon_8";
            this.WorldDifficultyButtons[2].normalSprite = "ui_main_61";
        }
        this.DM.WorldTotalClearStarCountRefresh();
    }

    public void ClickWorldRankingView()
    {
        RankingPopup rankingPopup = DormeBex.PopupManager.instance.CreatePopup<RankingPopup>(HDDefine.PopupType.RankingPopup);
        rankingPopup.Setting(HDDefine.DungeonType.WorldDungeon);
    }

    /// <summary>
    /// -1 means no ranking. With neither ranking, the registration text shows; a first ranking uses
    /// the down format with 0; otherwise the up format shows the new rank and the absolute change,
    /// so 12 to 9 shows 9 and 3.
    /// </summary>
    public void WorldMapRankingRefresh(int PrevRanking, int NowRanking)
    {
        if (PrevRanking == -1 && NowRanking == -1)
        {
            this.WorldMapRankingCountLabel.ForceText(TextManager.instance.GetText("RankingRegistrationText"));
        }
        else if (PrevRanking == -1 && NowRanking != -1)
        {
            this.WorldMapRankingCountLabel.ForceText(string.Format(Common.RankingDownFormat, NowRanking, 0));
        }
        else if (PrevRanking < NowRanking)
        {
            this.WorldMapRankingCountLabel.ForceText(string.Format(Common.RankingUpFormat, NowRanking, NowRanking - PrevRanking));
        }
        else if (PrevRanking > NowRanking)
        {
            this.WorldMapRankingCountLabel.ForceText(string.Format(Common.RankingUpFormat, NowRanking, PrevRanking - NowRanking));
        }
        else
        {
            this.WorldMapRankingCountLabel.ForceText(string.Format(Common.RankingUpFormat, NowRanking, 0));
        }
    }

    /// <summary>
    /// The dragon raid opens when the total stars for the selected difficulty reach its condition
    /// count; it then shows enter or complete and enables the countdown. Otherwise, the lock label
    /// shows the required count and the countdown stops.
    /// </summary>
    public void DragonRaidOpenCheck()
    {
        if (Common.DragonRaidConditionCount[(int)this.DM.mDifficultyType] <= this.DM.sWorldTotalStarCount[(int)this.DM.mDifficultyType].Value)
        {
            this.mDragonRaidOpenObject.SetActive(true);
            this.mDragonRaidCloseObject.SetActive(false);
            if (this.DM.mDragonRaidClearFlag[(int)this.DM.mDifficultyType])
            {
                this.mDragonRaidEnterObject.SetActive(false);
                this.mDragonRaidCompleteObject.SetActive(true);
            }
            else
            {
                this.mDragonRaidEnterObject.SetActive(true);
                this.mDragonRaidCompleteObject.SetActive(false);
            }
            this.bDragonTimeCheckFlag = true;
        }
        else
        {
            this.mDragonRaidLockLabel.SetText(new String[] { Common.DragonRaidConditionCount[(int)this.DM.mDifficultyType].ToString() });
            this.mDragonRaidOpenObject.SetActive(false);
            this.mDragonRaidCloseObject.SetActive(true);
            this.bDragonTimeCheckFlag = false;
        }
    }

    public void ClickDragonRaid()
    {
        SelectDeckPopup selectDeckPopup = DormeBex.PopupManager.instance.CreatePopup<SelectDeckPopup>(HDDefine.PopupType.SelectDeckPopup);
        selectDeckPopup.Setting(global::HDDefine.DeckType.DragonRaid, global::HDDefine.DungeonType.DragonRaid);
    }

    public void ClickMoneyPopupButton()
    {
        MoneyStorePopup moneyStorePopup = DormeBex.PopupManager.instance.CreatePopup<MoneyStorePopup>(HDDefine.PopupType.MoneyStorePopup);
        moneyStorePopup.Setting();
    }

    public void ClickOfferwall()
    {
        OfferwallPopup offerwallPopup = DormeBex.PopupManager.instance.CreatePopup<OfferwallPopup>(HDDefine.PopupType.OfferwallPopup);
        offerwallPopup.Setting();
    }

    /// <summary>
    /// Recomputed every frame by OfferwallProcess.
    /// </summary>
    private bool GetPossibleFlag;

    /// <summary>
    /// Set after the first speed hack log, so the log is pushed only once.
    /// </summary>
    private bool spCheck;

    /// <summary>
    /// The offerwall markers turn on when any free reward still has uses today and its wait has
    /// passed. The first marker's state is the reference, so all markers are written only when that
    /// state changes.
    /// </summary>
    private void OfferwallProcess()
    {
        this.GetPossibleFlag = false;
        if (DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeMagicStoneFactoryWaitDate - HDTime.Time).TotalSeconds);
            if (timeSpan.TotalSeconds <= 0)
            {
                this.GetPossibleFlag = true;
            }
        }
        if (DataManager.instance.sFreeGambleFactoryTodayCount.Value != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeGambleFactoryWaitDate - HDTime.Time).TotalSeconds);
            if (timeSpan.TotalSeconds <= 0)
            {
                this.GetPossibleFlag = true;
            }
        }
        if (DataManager.instance.sFreeGoldADTodayCount.Value != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
            if (timeSpan.TotalSeconds <= 0)
            {
                this.GetPossibleFlag = true;
            }
        }
        if (DataManager.instance.sFreeHammerADTodayCount.Value != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeHammerADWaitDate - HDTime.Time).TotalSeconds);
            if (timeSpan.TotalSeconds <= 0)
            {
                this.GetPossibleFlag = true;
            }
        }
        if (DataManager.instance.sFreeTicketADTodayCount.Value != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeTicketADWaitDate - HDTime.Time).TotalSeconds);
            if (timeSpan.TotalSeconds <= 0)
            {
                this.GetPossibleFlag = true;
            }
        }
        if (DataManager.instance.sFreeMagicVideoADTodayCount.Value != 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds((DataManager.instance.FreeMagicVideoADWaitDate - HDTime.Time).TotalSeconds);
            if (timeSpan.TotalSeconds <= 0)
            {
                this.GetPossibleFlag = true;
            }
        }
        if (this.OfferwallNotiSprites[0].activeSelf != this.GetPossibleFlag)
        {
            for (int i = 0; i < this.OfferwallNotiSprites.Length; i++)
            {
                this.OfferwallNotiSprites[i].SetActive(this.GetPossibleFlag);
            }
        }
    }

    /// <summary>
    /// Skipping before step 14 grants the first shop item and sets its level and reinforcement to
    /// 2. All three tutorial flags are set, the step jumps to 80, the tutorial overlays and the
    /// skip button are hidden, and the save is written.
    /// </summary>
    public void ClickTutorialSkip()
    {
        if (this.DM.mTutorialMainProgressIndex < 14)
        {
            int uniqueIndex = DataManager.instance.BuyItemSelect(0);
            UniversalObject inventoryItem = this.DM.GetInventoryItem(uniqueIndex);
            inventoryItem.stat.sReinforcement.Value = 2;
            inventoryItem.stat.sLevel.Value = 2;
            this.DM.GM.InventoryRefresh();
        }
        this.DM.mTutorialCompleteFlag = true;
        this.DM.mTutorialTownCompleteFlag = true;
        this.DM.mTutorialJobCompleteFlag = true;
        TutorialManager.instance.mTutorialFlag = false;
        this.DM.mTutorialMainProgressIndex = 80;
        TutorialManager.instance.TouchBlockObject.SetActive(false);
        TutorialManager.instance.SelectBackground.SetActive(false);
        TutorialManager.instance.StoryBackground.SetActive(false);
        TutorialManager.instance.NextButtonObject.SetActive(false);
        TutorialManager.instance.CommentObjectParent.SetActive(false);
        DataManager.instance.GM.TutorialSkipButton.SetActive(false);
        DM.SaveDataFile();
    }

    /// <summary>
    /// Counts injection detections and pushes one log entry when the count reaches exactly 2.
    /// </summary>
    private void OnInjectionDetected(string obj)
    {
        DataManager.instance.ijCount.Value++;
        if (DataManager.instance.ijCount.Value == 2)
        {
            this.DM.mSlack.LogPush("IJ_USER");
        }
    }

    /// <summary>
    /// Counts speed hack detections and pushes one log entry from the second detection on; spCheck
    /// keeps it from repeating.
    /// </summary>
    private void OnSpeedHackDetected()
    {
        DataManager.instance.spCount.Value++;
        if (DataManager.instance.spCount.Value >= 2 && this.spCheck == false)
        {
            this.DM.mSlack.LogPush("SP_USER");
            this.spCheck = true;
        }
    }
}
