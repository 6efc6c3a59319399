/*
 * Runs a step-by-step in-game tutorial whose whole position is the integer
 * DM.mTutorialMainProgressIndex, which is stored on DataManager and saved through DM.SaveDataFile
 * in HeroJobTutorialCheck. startTutorial sets up the screen for the current index. Depending on
 * the index it shows a story screen, highlights one widget through FocusSetting, blocks touches
 * and schedules WaitAfterProcess through Util.instance.WaitAfterCallback, starts a camera move or
 * opens a visual-novel dialogue. endTutorial, ClickNextButton, ClickStory, WaitAfterProcess and
 * CameraMoveComplete move the index on and call startTutorial again, while Update and LateUpdate
 * run the timers, the dialogue fade state machine and the highlight tracking each frame.
 * TutorialCheck, TownTutorialCheck and HeroJobTutorialCheck map an index back to a step that can
 * be replayed for three stages: the main tutorial up to 41, the town stage from 42 to 56 and the
 * hero job stage from 57, each closed by its own completion flag on DataManager.
 */
using System.Collections;
using System.Collections.Generic;
using HDTextLanguage;
using HDSound;
using HDDefine;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public GameObject StoryBackground;
    /// <summary>
    /// Story screens for the opening indexes; in cases 0, 1 and 2 startTutorial activates only the
    /// entry whose position equals the progress index, so index 1 shows StoryObjects[1] and hides
    /// every other entry.
    /// </summary>
    public GameObject[] StoryObjects;
    /// <summary>
    /// Touch target for leaving a story screen; Update shows it once mStoryWaitTime reaches 1
    /// second during indexes 0 to 4, although ClickStory still ignores touches before 2 seconds.
    /// </summary>
    public GameObject StoryTouchObject;

    /// <summary>
    /// Widgets to highlight, picked by fixed positions per step (0 at index 7, 2 at index 10, 28 at
    /// index 62); position 28 is the highest used, so the array needs at least 29 entries.
    /// </summary>
    public UIWidget[] TutorialRect;
    public UIWidget[] mTownTutorialRect;

    public GameObject NextButtonObject;

    /// <summary>
    /// Filled by TutorialStartCo: the comment label receives the text one character at a time and
    /// the set label shows a cycling row of dots.
    /// </summary>
    public UILabel RadioSetLabel;
    public UILabel RadioCommentLabel;

    /// <summary>
    /// Only entries 0 and 1 of each array are used; all four tweens are played forward together at
    /// the start of TutorialStartCo.
    /// </summary>
    public TweenScale[] TutorialCommentTS;
    public TweenAlpha[] TutorialCommentTA;

    public GameObject SelectBackground;
    /// <summary>
    /// Four corner markers of the highlight, placed by FocusSetting and LateUpdate in the order
    /// bottom-left, top-left, top-right, bottom-right, taking y as increasing upward.
    /// </summary>
    public Transform[] SelectBackgroundRect;
    /// <summary>
    /// Bounce tween for the pointer arrow: its from point sits 20 units above the highlight's top
    /// edge and its to point on that edge.
    /// </summary>
    public TweenPosition SelectArrowTP;
    public GameObject SelectArrowObject;
    public GameObject NextArrowObject;

    public GameObject CommentObjectParent;

    /// <summary>
    /// Full-screen blocker kept on while a step waits, fades or shows text, and switched off once
    /// the step expects a touch on the highlighted widget or the next button.
    /// </summary>
    public GameObject TouchBlockObject;

    /// <summary>
    /// Visual-novel parts: VisualNovelProcess fades the girl sprite in first and then the novel
    /// panel, both through colour alpha; mTutorialNovelLabel receives the dialogue text and
    /// mTutorialArrow blinks once a page is complete.
    /// </summary>
    public UISprite mGirlSprite;
    public UIWidget mTutorialNovel;
    public HDLabel mTutorialNovelLabel;
    public GameObject mTutorialArrow;

    private Vector3 mGirlDefaultPosition;
    private Vector3 mGirlPosGap;

    /// <summary>
    /// Each highlighted widget is moved under this parent with unit scale before FocusSetting,
    /// which copies the widget's local position, now relative to this parent, into the corner
    /// markers' local positions.
    /// </summary>
    public Transform mTutorialRectParent;
    public UIScrollView InventoryScrollView;
    public UIScrollView ReinforceScrollView;
    public UIScrollView CombinationScrollView;

    /// <summary>
    /// True while a highlight is tracked; FocusSetting sets it and every startTutorial call clears
    /// it, so LateUpdate stops following a widget when the next step begins even though
    /// SelectBackground may still be visible.
    /// </summary>
    private bool mFocusUseFlag = false;
    /// <summary>
    /// The widget currently highlighted; LateUpdate reads its size and position each frame while
    /// mFocusUseFlag is set.
    /// </summary>
    private UIWidget mNowFocusObject;    
    /// <summary>
    /// Size last used to lay out the highlight; LateUpdate recomputes the corners only when the
    /// widget's width or height differs from it.
    /// </summary>
    private Vector2 mNowFocusRectSize;

    /// <summary>
    /// Seconds since the last startTutorial or endTutorial call; Update shows the skip button once
    /// it reaches 15.
    /// </summary>
    private float SkipTime = 0f;

    /// <summary>
    /// Fade phase of the dialogue overlay, advanced per frame by VisualNovelProcess;
    /// mVisualWaitTime is the time spent in the current phase.
    /// </summary>
    private VisualNovelState mVisualNovelState;
    private float mVisualWaitTime;

    /// <summary>
    /// Text keys, one array per dialogue step, passed to TextManager.instance.GetText;
    /// VisualNovelProcess and ClickNextButton pick the entry at NowStep, and each array's length is
    /// the number of pages that step shows.
    /// </summary>
    string[] tutorial1String = new string[] { "tutorial1String1", "tutorial1String2", "tutorial1String3", "tutorial1String4", "tutorial1String5" };
    string[] tutorial2String = new string[] { "tutorial2String1", "tutorial2String2", "tutorial2String3", "tutorial2String4", "tutorial2String5" };
    string[] tutorial3String = new string[] { "tutorial3String1", "tutorial3String2" };
    string[] tutorial4String = new string[] { "tutorial4String1", "tutorial4String2", "tutorial4String3", "tutorial4String4" };
    string[] tutorial5String = new string[] { "tutorial5String1", "tutorial5String2", "tutorial5String3" };
    string[] tutorial6String = new string[] { "tutorial6String1", "tutorial6String2" };
    string[] tutorial7String = new string[] { "tutorial7String1", "tutorial7String2" };
    string[] tutorial8String = new string[] { "tutorial8String1", "tutorial8String2" };
    string[] tutorial9String = new string[] { "tutorial9String1" };
    string[] tutorial10String = new string[] {"tutorial10String1", "tutorial10String2" };
    string[] tutorial11String = new string[] { "tutorial11String1", "tutorial11String2", "tutorial11String3" };

    string[] tutorial12String = new string[] { "tutorial12String1", "tutorial12String2", "tutorial12String3" };
    string[] tutorial13String = new string[] { "tutorial13String1", "tutorial13String2", "tutorial13String3", "tutorial13String4" };
    string[] tutorial14String = new string[] { "tutorial14String1", "tutorial14String2", "tutorial14String3" };
    string[] tutorial15String = new string[] { "tutorial15String1" };
    string[] tutorial16String = new string[] { "tutorial16String1", "tutorial16String2" };
    string[] tutorial17String = new string[] { "tutorial17String1", "tutorial17String2" };
    string[] tutorial18String = new string[] { "tutorial18String1" };

    /// <summary>
    /// Singleton reference, filled lazily by the instance property.
    /// </summary>
    private static TutorialManager _instance;

    /// <summary>
    /// startTutorial sets it after the switch for every index, and while it is set Update advances
    /// the story and skip timers; it is cleared at the end of the 41, 56 and 63 dialogues and by
    /// HeroJobTutorialCheck for 63 and 64.
    /// </summary>
    public bool mTutorialFlag = false;    

    public TutorialManager() { }
    /// <summary>
    /// Returns the cached component if it still exists (Unity's bool conversion treats a destroyed
    /// object as false), otherwise any TutorialManager found in the scene, otherwise a new one
    /// added to a fresh GameObject that is kept across scene loads.
    /// </summary>
    public static TutorialManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
                if (!_instance)
                {
                    GameObject container = new GameObject("TutorialManager");
                    DontDestroyOnLoad(container);
                    _instance = container.AddComponent(typeof(TutorialManager)) as TutorialManager;
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// DataManager.instance, which holds the progress index, the completion flags, the inventory
    /// and the currencies that every method here reads and writes.
    /// </summary>
    private DataManager DM;

    /// <summary>
    /// Caches DM in Awake, which Unity runs before Start and before the check and start methods
    /// that dereference it are called by other objects.
    /// </summary>
    void Awake()
    {
        DM = DataManager.instance;
    }

    void Start()
    {        
    }

    /// <summary>
    /// Page counter within the current dialogue: ClickNextButton increments it and returns it to 0
    /// after a step's last page; TutorialStartCo also increments it and waits 0.5 seconds first
    /// only while it is 0.
    /// </summary>
    private int NowStep = 0;
    /// <summary>
    /// Seconds since the current story screen opened; startTutorial cases 0, 1 and 2 reset it,
    /// Update compares it with 1 and ClickStory with 2.
    /// </summary>
    private float mStoryWaitTime = 0f;
	// Update is called once per frame
	void Update ()
    {
		// The story and skip timers run only while a stage is active; VisualNovelProcess below
		// runs every frame whatever the flag.
		if(mTutorialFlag)
        {
            switch(DM.mTutorialMainProgressIndex)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    // While a story screen (indexes 0 to 4) is up, time accumulates so that the
                    // touch target appears after 1 second.
                    mStoryWaitTime += Time.deltaTime;
                    if(mStoryWaitTime >= 1)
                    {
                        StoryTouchObject.SetActive(true);
                    }                    
                    break;
            }

            // SetActive is called each frame with the current comparison, so a reset of SkipTime
            // in startTutorial or endTutorial hides the skip button again until another 15 seconds
            // pass.
            SkipTime += Time.deltaTime;
            DataManager.instance.GM.TutorialSkipButton.SetActive(SkipTime >= 15f);   
        }

        VisualNovelProcess();        
    }    

    /// <summary>
    /// Runs after all Update calls of the frame; when the highlighted widget's width or height no
    /// longer matches mNowFocusRectSize, it lays the four corners and the arrow out again around
    /// the widget's position, using the centre-pivot arithmetic of FocusSetting whatever the
    /// widget's pivot.
    /// </summary>
    void LateUpdate()
    {
        if (mFocusUseFlag)
        {
            // Only a change of size triggers a new layout; if the widget moves without resizing,
            // the corners and arrow stay where they were.
            if (mNowFocusRectSize.x != mNowFocusObject.width || mNowFocusRectSize.y != mNowFocusObject.height)
            {
                Vector2 AddPivotRect = new Vector2(mNowFocusObject.width * 0.5f, mNowFocusObject.height * 0.5f);
                Vector3 vLocalPos = mNowFocusObject.transform.localPosition;

                SelectBackgroundRect[0].localPosition = new Vector2(vLocalPos.x - AddPivotRect.x, vLocalPos.y - AddPivotRect.y);
                SelectBackgroundRect[1].localPosition = new Vector2(vLocalPos.x - AddPivotRect.x, vLocalPos.y + AddPivotRect.y);
                SelectBackgroundRect[2].localPosition = new Vector2(vLocalPos.x + AddPivotRect.x, vLocalPos.y + AddPivotRect.y);
                SelectBackgroundRect[3].localPosition = new Vector2(vLocalPos.x + AddPivotRect.x, vLocalPos.y - AddPivotRect.y);

                // The size is stored from truncated corner coordinates: a 200×80 widget at (10, 0)
                // gives corners at x -90 and 110 and y -40 and 40, so 200×80 is stored, matches
                // the widget and stops further layouts until its size changes again.
                mNowFocusRectSize.x = Mathf.Abs((int)SelectBackgroundRect[0].localPosition.x - (int)SelectBackgroundRect[2].localPosition.x);
                mNowFocusRectSize.y = Mathf.Abs((int)SelectBackgroundRect[1].localPosition.y - (int)SelectBackgroundRect[3].localPosition.y);

                // The arrow bounces from 20 units above the top edge down to it, horizontally at
                // the widget's position, and PlayForward runs the tween with the new endpoints.
                SelectArrowTP.from = new Vector3(vLocalPos.x, vLocalPos.y + AddPivotRect.y + 20);
                SelectArrowTP.to = new Vector3(vLocalPos.x, vLocalPos.y + AddPivotRect.y);
                SelectArrowTP.PlayForward();
            }
        }
    }

    /// <summary>
    /// Maps the stored index of the main tutorial back to a step that can be replayed, recreating
    /// the items, gold and open screen that step expects, or marks the tutorial complete when the
    /// player is already past it; it only changes state and opens screens and does not call
    /// startTutorial itself.
    /// </summary>
    public void TutorialCheck()
    {

        // Either condition alone is enough: a best level of 2 with mUniqueItemIndex at 0 still
        // marks the main tutorial complete and skips all rewinding.
        if (DM.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonBestLevel.Value >= 2 || DM.mUniqueItemIndex > 5)
        {
            DM.mTutorialCompleteFlag = true;
            return;
        }

        if (!DM.mTutorialCompleteFlag)
        {
            // Indexes not listed (9 and those above 41) are left unchanged; mRestartFlag is raised
            // before the UI calls so that an endTutorial reached while it is set replays the same
            // index instead of advancing it.
            switch (DM.mTutorialMainProgressIndex)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    // The opening story screens 0 to 4 are not replayed; resuming from any of them
                    // goes straight to index 5.
                    DM.mTutorialMainProgressIndex = 5;
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                    // Indexes 5 to 8 restart at 5 and reopen the village tab and town menu, the
                    // same calls that startTutorial case 5 makes.
                    DM.mTutorialMainProgressIndex = 5;
                    DM.GM.ClickVillageTab();
                    DM.GM.ClickTownUIMenuButton();
                    break;
                case 10:
                    // Index 10 steps back to 9 so the dialogue before it is shown again.
                    DM.mTutorialMainProgressIndex = 9;
                    break;
                case 11:
                    mRestartFlag = true;
                    DM.GM.ClickInventoryTab();
                    break;
                case 12:
                    mRestartFlag = true;
                    // The inventory is emptied here so that WaitAfterProcess case 12 grants its
                    // item again into an empty inventory.
                    DM.DeleteAllItem();                    
                    DM.GM.ClickInventoryTab();
                    break;
                case 13:
                    mRestartFlag = true;
                    // Index 13 falls back to 11 with an empty inventory, replaying the dialogue
                    // that comes before the crafted item.
                    DM.mTutorialMainProgressIndex = 11;
                    DM.DeleteAllItem();
                    DM.GM.ClickInventoryTab();
                    break;
                case 14:
                    mRestartFlag = true;
                    DM.DeleteAllItem();
                    // Rebuilds the inventory of step 14: one item at reinforcement 2 and level 2,
                    // the values WaitAfterProcess gives at step 12, plus a second item bought with
                    // the same argument 0.
                    int ItemIndex = DM.BuyItemSelect(0);
                    UniversalObject TutorialItem3 = DM.GetInventoryItem(ItemIndex);
                    TutorialItem3.stat.sReinforcement.Value = 2;
                    TutorialItem3.stat.sLevel.Value = 2;                    
                    DM.BuyItemSelect(0);
                    DM.GM.InventoryRefresh();
                    DM.GM.ClickInventoryTab();
                    break;
                case 15:
                case 16:
                case 17:
                case 18:
                    // Steps 15 to 18 restart at 14 with the same two items, plus gold set to
                    // Common.WeaponReinforceCost[0, 2], the amount ClickNextButton sets on the
                    // third page of step 13.
                    DM.mTutorialMainProgressIndex = 14;
                    mRestartFlag = true;
                    DM.DeleteAllItem();
                    int ItemIndex2 = DM.BuyItemSelect(0);
                    UniversalObject TutorialItem = DM.GetInventoryItem(ItemIndex2);
                    TutorialItem.stat.sReinforcement.Value = 2;
                    TutorialItem.stat.sLevel.Value = 2;
                    DM.BuyItemSelect(0);
                    DM.GM.InventoryRefresh();
                    DM.sGold.Value = Common.WeaponReinforceCost[0, 2];
                    DM.GM.ClickInventoryTab();
                    break;
                case 19:
                case 20:
                    mRestartFlag = true;
                    DM.GM.ClickInventoryTab();
                    mRestartFlag = true;
                    // Opens the first equipment item of the first inventory cell and sets
                    // inventory item 0 to level 26, the level that startTutorial case 20 also
                    // assigns.
                    DM.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem();
                    UniversalObject TutorialItemBase = DM.GetInventoryItem(0);
                    TutorialItemBase.stat.sLevel.Value = 26;
                    break;
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                    mRestartFlag = true;
                    // Steps 21 to 26 restart at 21: the same item is opened at level 26, and the
                    // InventoryItemPopup fetched from the popup manager then runs its level-up
                    // action.
                    DM.mTutorialMainProgressIndex = 21;
                    DM.GM.ClickInventoryTab();
                    mRestartFlag = true;
                    DM.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem();
                    mRestartFlag = true;
                    UniversalObject TutorialItemBase3 = DM.GetInventoryItem(0);
                    TutorialItemBase3.stat.sLevel.Value = 26;
                    InventoryItemPopup TutorialPopup3 = DormeBex.PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
                    TutorialPopup3.ClickLevelUp();
                    break;
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                    // Steps 27 to 34 restart at 28 with a fresh item at reinforcement 3 and level
                    // 30, the same values that startTutorial case 29 grants.
                    DM.DeleteAllItem();
                    int ItemIndex3 = DM.BuyItemSelect(0);
                    UniversalObject TutorialItem4 = DM.GetInventoryItem(ItemIndex3);
                    TutorialItem4.stat.sReinforcement.Value = 3;
                    TutorialItem4.stat.sLevel.Value = 30;
                    DM.mTutorialMainProgressIndex = 28;
                    mRestartFlag = true;
                    DM.GM.ClickInventoryTab();
                    mRestartFlag = true;
                    DM.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem();
                    break;
                case 35:
                case 36:
                case 37:
                    // Steps 35 to 37 resume at 37 with only the inventory tab reopened; 38 and 39
                    // resume at 39 with the first item opened as well.
                    DM.mTutorialMainProgressIndex = 37;
                    mRestartFlag = true;
                    DM.GM.ClickInventoryTab();
                    break;
                case 38:
                case 39:
                    DM.mTutorialMainProgressIndex = 39;
                    mRestartFlag = true;
                    DM.GM.ClickInventoryTab();
                    mRestartFlag = true;
                    DM.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem();
                    break;
                case 40:
                case 41:
                    // 40 and 41 resume at 41, the closing dialogue of the main tutorial; nothing
                    // else is rebuilt for it.
                    DM.mTutorialMainProgressIndex = 41;
                    break;
            }
        }
    }

    /// <summary>
    /// Resume logic for the town stage, active only after the main tutorial is complete and before
    /// the town stage is; each index is moved back to the start of its section. Only the 48, 50 and
    /// 53 sections restart themselves (48 and 53 after 1.8 seconds through ReStartCallback, 50 at
    /// once); 43 to 47 only set the index to 42.
    /// </summary>
    public void TownTutorialCheck()
    {
        if (DM.mTutorialCompleteFlag && DM.mTutorialTownCompleteFlag == false)
        {
            switch (DM.mTutorialMainProgressIndex)
            {
                case 43:    //전직
                case 44:
                case 45:
                case 46:
                case 47:
                    // Indexes 42, 56 and any others not listed are left as they are.
                    DM.mTutorialMainProgressIndex = 42;
                    break;                
                case 48:    //전용무기 제작
                case 49:
                    DM.mTutorialMainProgressIndex = 48;
                    StoryBackground.SetActive(false);
                    TouchBlockObject.SetActive(true);
                    DM.GM.GotoVillage();
                    TownCommonPopup Tutorial1Popup = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(PopupType.TownCommonPopup);
                    Tutorial1Popup.Setting(BuildingType.LegendLab);
                    // If the building's mBuildNowTime is already below 0, the index moves on to
                    // 49, so the delayed restart skips the highlight of step 48 and runs the
                    // 0.15-second wait of step 49 instead.
                    if (DM.vVillageDataList[BuildingType.LegendLab].mBuildNowTime < 0)
                    {
                        DM.mTutorialMainProgressIndex++;
                    }
                    // startTutorial runs 1.8 seconds later through ReStartCallback, after the
                    // village and the popup above have been opened.
                    Util.instance.WaitAfterCallback(1.8f, ReStartCallback);
                    break;
                case 50:    //정령석 교환
                case 51:
                case 52:
                    DM.mTutorialMainProgressIndex = 50;
                    StoryBackground.SetActive(false);
                    TouchBlockObject.SetActive(true);
                    DM.GM.GotoVillage();
                    startTutorial(0);                    
                    break;
                case 53:    //영지건설
                case 54:
                case 55:
                    DM.mTutorialMainProgressIndex = 53;
                    StoryBackground.SetActive(false);
                    TouchBlockObject.SetActive(true);
                    DM.GM.GotoVillage();
                    // The ability level is put back to 0 and the derived abilities are rebuilt
                    // before the LegendLab popup is opened again.
                    DM.vVillageAbilityDataList[VillageAbilityType.Star1WeaponAttUp].mLevel = 0;
                    DM.BuildAbilityRefresh();
                    TownCommonPopup Tutorial4Popup = DormeBex.PopupManager.instance.CreatePopup<TownCommonPopup>(PopupType.TownCommonPopup);
                    Tutorial4Popup.Setting(BuildingType.LegendLab);
                    Util.instance.WaitAfterCallback(1.8f, ReStartCallback);
                    break;
            }       
        }
    }

    /// <summary>
    /// 히어로 전직 튜토리얼이 실행될 수 있으면 True를 변환하는 부분
    /// </summary>
    public bool HeroJobTutorialCheck()
    {
        // Requires both earlier stages to be complete, the job stage not yet complete and at least
        // 1000 sVillagePoint; with 999 points it returns false without touching the index.
        if(DM.mTutorialCompleteFlag && DM.mTutorialTownCompleteFlag && !DM.mTutorialJobCompleteFlag && DM.sVillagePoint.Value >= 1000)
        {
            // Returns true only when it acts: 57 to 62 close all popups and restart the stage at
            // 57, while 63 and 64 mark the stage finished at index 65 and save; any other index,
            // 65 included, returns false.
            switch(DM.mTutorialMainProgressIndex)
            {
                case 57:
                case 58:
                case 59:
                case 60:
                case 61:
                case 62:
                    DormeBex.PopupManager.instance.CloseAllPopup();
                    DM.mTutorialMainProgressIndex = 57;
                    startTutorial(0);
                    return true;
                case 63:
                case 64:
                    DM.mTutorialMainProgressIndex = 65;
                    DM.mTutorialJobCompleteFlag = true;
                    mTutorialFlag = false;
                    DM.SaveDataFile();
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Delayed entry point used by TownTutorialCheck; it starts whatever step the index names when
    /// the timer fires.
    /// </summary>
    private void ReStartCallback()
    {
        startTutorial(0);        
    }

    /// <summary>
    /// When set, the next endTutorial replays the current index instead of advancing it;
    /// endTutorial clears it after starting the step, and WaitAfterProcess clears it at 58 so that
    /// step moves on.
    /// </summary>
    private bool mRestartFlag = false;

    /// <summary>
    /// Called when the action of a step is finished: it advances the index by one, or keeps it when
    /// mRestartFlag is set, and starts the resulting step; three stage endings return early and
    /// leave the index and mRestartFlag untouched.
    /// </summary>
    public void endTutorial()
    {
        SkipTime = 0f;
        
        // Guards for the last step of each stage: 41 once the main tutorial is complete, 57 once
        // the town stage is, 65 once the job stage is; with the town stage complete at index 57,
        // for example, the call does nothing and the index stays at 57.
        if(DM.mTutorialCompleteFlag && DM.mTutorialMainProgressIndex == 41)
        {
            return;
        }
        if(DM.mTutorialTownCompleteFlag && DM.mTutorialMainProgressIndex == 57)
        {
            return;
        }
        if (DM.mTutorialJobCompleteFlag && DM.mTutorialMainProgressIndex == 65)
        {
            return;
        }
        
        // With the flag clear at index 18, the index becomes 19 and startTutorial opens step 19;
        // with the flag set, step 18 runs again.
        if (!mRestartFlag)
        {
            DM.mTutorialMainProgressIndex++;
        }
        startTutorial(0);
        mRestartFlag = false;
    }

    /// <summary>
    /// Sets up the step for the current index; a nonzero argument first overwrites the index, while
    /// 0 keeps it, so index 0 can't be chosen through the argument. Indexes without a case (3, 4
    /// and those above 63) and the empty cases 6 and 13 change nothing but the timers and flags.
    /// </summary>
    public void startTutorial(int index = 0)
    {
        // Each step starts with a fresh skip timer and no highlight tracking.
        SkipTime = 0f;
        mFocusUseFlag = false;

        // startTutorial(29) sets the index to 29 and grants the level-30 item; startTutorial(0) at
        // index 29 does the same without writing the index.
        if(index != 0)
        {
            DM.mTutorialMainProgressIndex = index;
        }

        switch (DM.mTutorialMainProgressIndex)
        {
            case 0:     //튜토리얼 시작전 스토리
                DM.GM.ClickVillageTab();
                DM.GM.ClickTownUIMenuButton();
                StoryBackground.SetActive(true);
                mStoryWaitTime = 0f;
                StoryTouchObject.SetActive(false);
                for (int i = 0; i < StoryObjects.Length; i++)
                {
                    StoryObjects[i].SetActive(DM.mTutorialMainProgressIndex == i);
                }
                // Index 0 plays the village music, indexes 1 and 2 the dungeon music.
                SoundManager.instance.PlayBGM(eSound.VillageBGM);
                break;
            case 1:
            case 2:    //튜토리얼 시작전 스토리
                SoundManager.instance.PlayBGM(eSound.DungeonBGM);
                StoryBackground.SetActive(true);
                mStoryWaitTime = 0f;
                StoryTouchObject.SetActive(false);
                for (int i = 0; i < StoryObjects.Length; i++)
                {
                    StoryObjects[i].SetActive(DM.mTutorialMainProgressIndex == i);
                }
                break;
            case 5:     //튜토리얼 시작전 스토리
                DM.GM.ClickVillageTab();
                DM.GM.ClickTownUIMenuButton();
                StoryBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                //튜토리얼 전에 잠시 대기 후 스토리
                Util.instance.WaitAfterCallback(1f, Story1Callback);
                break;
            case 6:     //튜토리얼 스토리
                // No setup at 6; its dialogue is opened by Story1Callback.
                break;
            case 7:     //생성하기 포인트
                // Highlight step: the widget is reparented under mTutorialRectParent with unit
                // scale, then FocusSetting shows the dim background and arrow around it; the step
                // stays until another call moves the index on.
                TutorialRect[0].transform.parent = mTutorialRectParent;
                TutorialRect[0].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[0]);
                break;
            case 8:
                StoryBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // Wait step: touches are blocked, and after the delay WaitAfterProcess acts on
                // whatever the index is then; at 8 it highlights TutorialRect[1] after 0.3 seconds
                // and unblocks touches.
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 9:     //재료칸
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // At 9 the 2.3-second wait ends by opening the tutorial2String dialogue.
                Util.instance.WaitAfterCallback(2.3f, WaitAfterProcess);
                break;
            case 10:    //부품갯수
                TutorialRect[2].transform.parent = mTutorialRectParent;
                TutorialRect[2].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[2]);
                break;
            case 11:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.5f, WaitAfterProcess);
                break;
            case 12:    //생성완료후 터치
                TouchBlockObject.SetActive(true);
                // At 12 WaitAfterProcess grants the crafted item and moves the index to 13 before
                // the dialogue starts.
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 13:    //강화중인 터치
                // No setup at 13; its dialogue is started by WaitAfterProcess case 12.
                break;
            case 14:
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.15f, WaitAfterProcess);
                break;
            case 15:    //강화하기
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 16:    //강화하기 포인트
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 17:    //강화 확률
                TutorialRect[6].transform.parent = mTutorialRectParent;
                TutorialRect[6].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[6]);
                break;
            case 18:    //강화 확률
                TouchBlockObject.SetActive(true);
                SelectBackground.SetActive(false);
                // At 18 the wait ends by highlighting TutorialRect[7], the same widget highlighted
                // at 27.
                Util.instance.WaitAfterCallback(1.8f, WaitAfterProcess);
                break;
            case 19:    //강화 터치 스토리
                SelectBackground.SetActive(false);
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 20:    //강화할 목록 재료들 표시
                TutorialRect[8].transform.parent = mTutorialRectParent;
                TutorialRect[8].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[8]);

                // Item 0 is set to level 26 while the materials of step 20 are highlighted;
                // TutorialCheck sets the same level when resuming 19 to 26.
                UniversalObject Tutorial20Item = DM.GetInventoryItem(0);
                Tutorial20Item.stat.sLevel.Value = 26;
                break;
            case 21:    //강화 터치 스토리2
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 22:    //강화 아이템 레벨 표기
            case 23:
                TutorialRect[9].transform.parent = mTutorialRectParent;
                TutorialRect[9].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[9]);
                break;
            case 24:    //강화 속성 석
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // Steps 24, 28, 41, 56 and 57 open their dialogue at once instead of after a
                // delay.
                startVisualNovel();
                break;
            case 25:    //강화 속성 석 갯수
            case 26:
                TutorialRect[10].transform.parent = mTutorialRectParent;
                TutorialRect[10].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[10]);
                break;
            case 27:    //강화 후
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.18f, WaitAfterProcess);
                break;
            case 28:    //초월후 스토리
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                startVisualNovel();
                break;
            case 29:    //초월하기 전 만렙 강화 최대 무기 지급
                SelectBackground.SetActive(false);
                // Grants a new item at reinforcement 3 and level 30 and sets gold to exactly 5000
                // before TutorialRect[18] is highlighted.
                int TutorialIndex = DM.BuyItemSelect(0);
                UniversalObject BestWeapon = DM.GetInventoryItem(TutorialIndex);
                BestWeapon.stat.sReinforcement.Value = 3;
                BestWeapon.stat.sLevel.Value = 30;

                DM.sGold.Value = 5000;

                TutorialRect[18].transform.parent = mTutorialRectParent;
                TutorialRect[18].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[18]);
                break;
            case 30:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 31:    //초월하기 포인트                
                TutorialRect[12].transform.parent = mTutorialRectParent;
                TutorialRect[12].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[12]);
                break;
            case 32:    //초월하기 대기
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // The 3-second wait ends with the one-page tutorial9String dialogue; its next
                // button sets cash to Common.ChangeAbilityCost[1] and moves on to 33.
                Util.instance.WaitAfterCallback(3f, WaitAfterProcess);
                break;
            case 33:    //초월한 최대무기 대기                
                TutorialRect[13].transform.parent = mTutorialRectParent;
                TutorialRect[13].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[13]);
                break;
            case 34:    //돌아가기 포인트
                TutorialRect[19].transform.parent = mTutorialRectParent;
                TutorialRect[19].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[19]);
                break;
            case 35:    //돌아가기전 대기
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.18f, WaitAfterProcess);
                break;
            case 36:    //합성하기 포인트
                TutorialRect[14].transform.parent = mTutorialRectParent;
                TutorialRect[14].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[14]);
                break;            
            case 37:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.18f, WaitAfterProcess);
                break;
            case 38:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.3f, WaitAfterProcess);
                break;
            case 39:    //합성하기 포인트2
                TutorialRect[16].transform.parent = mTutorialRectParent;
                TutorialRect[16].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[16]);
                break;
            case 40:    //합성할 아이템 포인트2
                TutorialRect[17].transform.parent = mTutorialRectParent;
                TutorialRect[17].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[17]);
                break;
            case 41:    //마지막 스토리
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                startVisualNovel();
                break;
            case 42:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // Index 42 opens the town stage; after 2.6 seconds the tutorial12String dialogue
                // starts.
                Util.instance.WaitAfterCallback(2.6f, WaitAfterProcess);
                break;

            case 43:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // 43, 51 and 59 hand over to a camera move; CameraMoveComplete calls endTutorial
                // for these same indexes, moving on to 44, 52 and 60.
                DM.GM.TutorialCameraMoveStart();
                break;
            case 44:                
                TouchBlockObject.SetActive(false);
                TutorialRect[20].transform.parent = mTutorialRectParent;
                TutorialRect[20].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[20]);                
                break;
            case 45:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.18f, WaitAfterProcess);
                break;
            case 46:                
                TouchBlockObject.SetActive(false);
                TutorialRect[21].transform.parent = mTutorialRectParent;
                TutorialRect[21].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[21]);
                break;
            case 47:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.15f, WaitAfterProcess);
                break;
            case 48:                
                TouchBlockObject.SetActive(false);
                TutorialRect[23].transform.parent = mTutorialRectParent;
                TutorialRect[23].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[23]);
                break;
            case 49:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.15f, WaitAfterProcess);
                break;

            case 50:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(2.5f, WaitAfterProcess);
                break;

            case 51:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                DM.GM.TutorialCameraMoveStart();
                break;
            case 52:
                TouchBlockObject.SetActive(false);
                // Step 52 highlights TutorialRect[20] again, the widget used at 44.
                TutorialRect[20].transform.parent = mTutorialRectParent;
                TutorialRect[20].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[20]);
                break;

            case 53:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.15f, WaitAfterProcess);
                break;

            case 54:
            case 55:
                TouchBlockObject.SetActive(false);
                TutorialRect[25].transform.parent = mTutorialRectParent;
                TutorialRect[25].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[25]);
                break;

            case 56:
                // Index 56 marks the town stage complete and opens its closing dialogue.
                DM.mTutorialTownCompleteFlag = true;
                mTutorialFlag = false;
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                startVisualNovel();
                break;
            case 57:    //히어로 전직
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                startVisualNovel();
                break;
            case 58:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // 58 goes to the village, and after 2 seconds WaitAfterProcess calls endTutorial
                // with mRestartFlag cleared, which moves on to 59.
                DM.GM.GotoVillage();
                Util.instance.WaitAfterCallback(2.0f, WaitAfterProcess);
                break;
            case 59:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                DM.GM.TutorialCameraMoveStart2();
                break;
            case 60:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.18f, WaitAfterProcess);
                break;
            case 61:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.2f, WaitAfterProcess);
                break;
            case 62:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                Util.instance.WaitAfterCallback(0.2f, WaitAfterProcess);
                break;
            case 63:
                SelectBackground.SetActive(false);
                TouchBlockObject.SetActive(true);
                // 63 waits 1 second, then opens the one-page tutorial18String dialogue, whose next
                // button marks the job stage complete.
                Util.instance.WaitAfterCallback(1.0f, WaitAfterProcess);
                break;
        }
        // Set after whichever case ran, so Update's timers run for the step just prepared.
        mTutorialFlag = true;
    }
    /// <summary>
    /// 집중모드 세팅. 중앙 또는 오른쪽 피벗을 기준으로 영역을 잡음
    /// </summary>
    public void FocusSetting(UIWidget focusObject)
    {
        // Shows the dim background and records the widget for LateUpdate; for pivots other than
        // Right and Center the corners and arrow keep their previous positions.
        SelectBackground.SetActive(true);     
        mFocusUseFlag = true;
        mNowFocusObject = focusObject;
        switch (focusObject.pivot)
        {
            // With a Right pivot the widget's position is the middle of its right edge, so the
            // area spans x - width to x and y ± height/2; a 200×80 widget at (100, 0) gives
            // corners (-100,-40), (-100,40), (100,40), (100,-40) and an arrow moving from (0,60)
            // to (0,40).
            case UIWidget.Pivot.Right:
                Vector2 AddPivotRect_Right = new Vector2(focusObject.width, focusObject.height * 0.5f);
                Vector3 vLocalPos_Right = focusObject.transform.localPosition;

                SelectBackgroundRect[0].localPosition = new Vector2(vLocalPos_Right.x - AddPivotRect_Right.x, vLocalPos_Right.y - AddPivotRect_Right.y);
                SelectBackgroundRect[1].localPosition = new Vector2(vLocalPos_Right.x - AddPivotRect_Right.x, vLocalPos_Right.y + AddPivotRect_Right.y);
                SelectBackgroundRect[2].localPosition = new Vector2(vLocalPos_Right.x, vLocalPos_Right.y + AddPivotRect_Right.y);
                SelectBackgroundRect[3].localPosition = new Vector2(vLocalPos_Right.x, vLocalPos_Right.y - AddPivotRect_Right.y);

                // Here the stored size is the raw width and height, while the Center branch
                // derives it from truncated corner coordinates.
                mNowFocusRectSize = new Vector2(focusObject.width, focusObject.height);

                SelectArrowTP.from = new Vector3(vLocalPos_Right.x - focusObject.width * 0.5f, vLocalPos_Right.y + AddPivotRect_Right.y + 20);
                SelectArrowTP.to = new Vector3(vLocalPos_Right.x - focusObject.width * 0.5f, vLocalPos_Right.y + AddPivotRect_Right.y);
                SelectArrowTP.PlayForward();
                break;
            // With a Center pivot the area extends half the width and half the height on each
            // side: a 200×80 widget at (0,0) gives corners at (±100, ±40) and the same arrow path
            // from (0,60) to (0,40).
            case UIWidget.Pivot.Center:
                Vector2 AddPivotRect = new Vector2(focusObject.width * 0.5f, focusObject.height * 0.5f);
                Vector3 vLocalPos = focusObject.transform.localPosition;

                SelectBackgroundRect[0].localPosition = new Vector2(vLocalPos.x - AddPivotRect.x, vLocalPos.y - AddPivotRect.y);
                SelectBackgroundRect[1].localPosition = new Vector2(vLocalPos.x - AddPivotRect.x, vLocalPos.y + AddPivotRect.y);
                SelectBackgroundRect[2].localPosition = new Vector2(vLocalPos.x + AddPivotRect.x, vLocalPos.y + AddPivotRect.y);
                SelectBackgroundRect[3].localPosition = new Vector2(vLocalPos.x + AddPivotRect.x, vLocalPos.y - AddPivotRect.y);

                mNowFocusRectSize.x = Mathf.Abs((int)SelectBackgroundRect[0].localPosition.x - (int)SelectBackgroundRect[2].localPosition.x);
                mNowFocusRectSize.y = Mathf.Abs((int)SelectBackgroundRect[1].localPosition.y - (int)SelectBackgroundRect[3].localPosition.y);

                SelectArrowTP.from = new Vector3(vLocalPos.x, vLocalPos.y + AddPivotRect.y + 20);
                SelectArrowTP.to = new Vector3(vLocalPos.x, vLocalPos.y + AddPivotRect.y);
                SelectArrowTP.PlayForward();
                break;
        }

    }
    #region 튜토리얼 대화 관련
    /// <summary>
    /// Typewriter coroutine for RadioCommentLabel: it blocks touches, plays the comment tweens,
    /// waits 0.5 seconds on the first page only, then appends one character each time
    /// Common.TutorialCommentTextSpeed has accumulated, and finally shows the next button and
    /// starts the arrow blink. The text is used as given, not looked up through TextManager.
    /// </summary>
    IEnumerator TutorialStartCo(string commentText)
    {        
        float RadioSetDotTime = 0;
        int RadioSetDotCount = 0;
        int commentTextCommand = 0;

        this.RadioCommentLabel.text = string.Empty;  
        this.TouchBlockObject.SetActive(true);
        this.NextButtonObject.SetActive(false);

        RadioSetDotTime = 0;
        TutorialCommentTS[0].PlayForward();
        TutorialCommentTS[1].PlayForward();
        TutorialCommentTA[0].PlayForward();
        TutorialCommentTA[1].PlayForward();

        if (NowStep == 0)
        {
            while (true)
            {
                // Time.fixedDeltaTime is added once per rendered frame, so the wait counts frames:
                // with a 0.02 fixed step the 0.5 threshold is reached after about 25 frames
                // whatever the frame rate.
                RadioSetDotTime += Time.fixedDeltaTime;
                if (RadioSetDotTime >= 0.5f)
                {
                    break;
                }
                yield return null;
            }
        }

        NowStep++;

        RadioSetDotTime = 0;

        while (true)
        {
            RadioSetDotTime += Time.fixedDeltaTime;
            if (RadioSetDotTime >= Common.TutorialCommentTextSpeed)
            {
                RadioSetDotTime = 0;
                // For "abc" the label shows "a", "ab", "abc" on three ticks; on the fourth tick
                // the length check fails, so the next button is enabled and the coroutine ends.
                if (commentText.Length > commentTextCommand)
                {
                    commentTextCommand++;
                    RadioCommentLabel.text += commentText.Substring(commentTextCommand - 1, 1);

                    // The dots run ".", "..", "..." on the first three characters and are cleared
                    // on the fourth, then the cycle repeats.
                    RadioSetDotCount++;
                    if (RadioSetDotCount >= 4)
                    {
                        RadioSetDotCount = 0;
                        RadioSetLabel.text = string.Empty;
                    }
                    else
                    {
                        RadioSetLabel.text += ".";
                    }               
                }
                else
                {                    
                    NextButtonObject.SetActive(true);
                    NextArrowFlag = true;
                    // NextArrowCo blinks the arrow until NextArrowFlag is cleared, which
                    // VisualNovelTutorialStartCo does when it starts.
                    StartCoroutine(NextArrowCo());
                    this.TouchBlockObject.SetActive(false);
                    break;
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Shared by both dialogue coroutines and VisualNovelProcess: true once a page is fully shown,
    /// false while the next page is being prepared.
    /// </summary>
    bool NextArrowFlag = false;
    /// <summary>
    /// Toggles NextArrowObject each time 0.5 has accumulated in fixed-step units; the flag is
    /// checked once per frame, so clearing it stops the blinking and leaves the arrow in its last
    /// state.
    /// </summary>
    IEnumerator NextArrowCo()
    {
        float timeValue = 0;
        bool nextArrowVisible = false;

        while (NextArrowFlag)
        {
            timeValue += Time.fixedDeltaTime;
            if(timeValue >= 0.5f)
            {
                nextArrowVisible = !nextArrowVisible;
                NextArrowObject.SetActive(nextArrowVisible);
                timeValue = 0f;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Shows one dialogue page: the key is translated through TextManager, the whole text goes into
    /// the label on the first frame, and on the next frame the next button is enabled and touches
    /// are unblocked.
    /// </summary>
    IEnumerator VisualNovelTutorialStartCo(string commentText)
    {   
        int commentTextCommand = 0;

        this.mTutorialNovelLabel.ForceText(string.Empty);
        this.TouchBlockObject.SetActive(true);
        this.NextButtonObject.SetActive(false);
        this.NextArrowObject.SetActive(false);
        NextArrowFlag = false;

        string ChangeText = TextManager.instance.GetText(commentText);

        while (true)
        {
            // The counter jumps straight to the text length, so the loop makes exactly two passes
            // for non-empty text; for empty text the first pass already enables the next button.
            if (ChangeText.Length > commentTextCommand)
            {
                commentTextCommand = ChangeText.Length;
                mTutorialNovelLabel.text = ChangeText;
            }
            else
            {
                NextButtonObject.SetActive(true);
                NextArrowFlag = true;
                this.TouchBlockObject.SetActive(false);
                break;
            }
            yield return null;
        }
    }
    #endregion

    #region 비쥬얼 노벨 관련

    /// <summary>
    /// Phases in order: GirlMoving fades the sprite in, LabelBackgroundScale fades the panel in and
    /// starts the text, Texting blinks the arrow; None and End do nothing.
    /// </summary>
    private enum VisualNovelState
    {
        None,
        GirlMoving,
        LabelBackgroundScale,
        Texting,
        End,
    }

    /// <summary>
    /// Opens the overlay by entering the first fade phase; which text appears is decided later,
    /// from the index current when the panel finishes fading in.
    /// </summary>
    private void startVisualNovel()
    {
        mVisualNovelState = VisualNovelState.GirlMoving;
        mVisualWaitTime = 0;
        mTutorialNovel.gameObject.SetActive(true);
        this.TouchBlockObject.SetActive(true);
    }    

    /// <summary>
    /// Blink state for mTutorialArrow in the Texting phase, separate from the timer inside
    /// NextArrowCo.
    /// </summary>
    bool tutorialArrowVisible = false;
    float timeValue = 0f;

    /// <summary>
    /// Called every frame from Update; each fade lasts 0.2 seconds, so at 60 frames per second the
    /// alpha is about 0.5 after six frames and the text starts roughly 0.4 seconds after
    /// startVisualNovel.
    /// </summary>
    private void VisualNovelProcess()
    {
        switch (mVisualNovelState)
        {
            case VisualNovelState.GirlMoving:
                mVisualWaitTime += Time.deltaTime;
                float GirlScale = (mVisualWaitTime / 0.2f);
                mGirlSprite.color = new Color(1f, 1f, 1f, GirlScale);
                if (mVisualWaitTime >= 0.2f)
                {
                    mGirlSprite.color = new Color(1f, 1f, 1f, 1f);
                    mVisualNovelState = VisualNovelState.LabelBackgroundScale;
                    mVisualWaitTime = 0;
                }
                // The label is emptied every frame of the sprite fade, so no text from an earlier
                // page stays visible.
                mTutorialNovelLabel.ForceText(string.Empty);
                break;
            case VisualNovelState.LabelBackgroundScale:
                mVisualWaitTime += Time.deltaTime;
                float LabelScale = (mVisualWaitTime / 0.2f);
                mTutorialNovel.color = new Color(1f, 1f, 1f, LabelScale);
                if (mVisualWaitTime >= 0.2f)
                {
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 1f);
                    //라벨 시작시키기
                    switch(DM.mTutorialMainProgressIndex)
                    {
                        case 6:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial1String[NowStep]));
                            break;
                        case 9:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial2String[NowStep]));
                            break;
                        case 11:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial3String[NowStep]));
                            break;
                        case 13:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial4String[NowStep]));
                            break;
                        case 19:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial5String[NowStep]));
                            break;
                        case 21:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial6String[NowStep]));
                            break;
                        case 24:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial7String[NowStep]));
                            break;
                        case 28:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial8String[NowStep]));
                            break;
                        case 32:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial9String[NowStep]));
                            break;
                        case 35:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial10String[NowStep]));
                            break;
                        case 41:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial11String[NowStep]));
                            break;
                        case 42:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial12String[NowStep]));
                            break;
                        case 45:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial13String[NowStep]));
                            break;
                        case 50:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial14String[NowStep]));
                            break;
                        case 53:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial15String[NowStep]));
                            break;    
                        case 56:                            
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial16String[NowStep]));
                            break;
                        case 57:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial17String[NowStep]));
                            break;     
                            case 63:
                            StartCoroutine(VisualNovelTutorialStartCo(tutorial18String[NowStep]));
                            break;
                    }
                    
                    mVisualNovelState = VisualNovelState.Texting;
                    mVisualWaitTime = 0;
                }
                break;
            case VisualNovelState.Texting:                
                if (NextArrowFlag)
                {
                    // Blinks the arrow each time 0.5 has accumulated in fixed-step units while a
                    // finished page waits for the next button.
                    timeValue += Time.fixedDeltaTime;
                    if (timeValue >= 0.5f)
                    {
                        tutorialArrowVisible = !tutorialArrowVisible;
                        mTutorialArrow.SetActive(tutorialArrowVisible);
                        timeValue = 0f;
                    }
                }
                break;
            case VisualNovelState.End:
                break;
        }
    }

    /// <summary>
    /// Handler for the dialogue's next button, switching on the current index. In each dialogue
    /// case NowStep moves to the next page; when it reaches the array's length the overlay is
    /// hidden, the index moves on and startTutorial prepares the following step, and NowStep is
    /// reset afterwards. Some pages grant resources on the way, and the stage endings 41, 56 and 63
    /// clear mTutorialFlag instead of starting a step.
    /// </summary>
    public void ClickNextButton()
    {
        switch (DM.mTutorialMainProgressIndex)
        {
            case 6:
                NowStep++;
                // The literal 5 equals tutorial1String.Length, so index 6 shows five pages before
                // moving on to 7.
                if (NowStep == 5)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    // The overlay is left fully transparent and inactive so that the next
                    // startVisualNovel fades it in from zero again.
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    // NowStep is reset after startTutorial; a following dialogue reads its first
                    // page only once its fades finish, by which time the value is 0.
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial1String[NowStep]));
                }
                break;

            case 7:
                // At index 7 the next button replays step 7 through startTutorial without changing
                // the index.
                startTutorial(0);
                break;
            case 9:
                NowStep++;
                if (NowStep == tutorial2String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial2String[NowStep]));
                }
                break;
            case 11:
                NowStep++;
                if (NowStep == tutorial3String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial3String[NowStep]));
                }
                break;
            case 13:
                NowStep++;
                if (NowStep == tutorial4String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    // Step 14 starts with the inventory scroll view disabled.
                    InventoryScrollView.enabled = false;
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    // The third page of step 13 buys a second item and sets gold to exactly
                    // Common.WeaponReinforceCost[0, 2], the state TutorialCheck rebuilds for 15 to
                    // 18.
                    if(NowStep == 2)
                    {
                        DM.BuyItemSelect(0);
                        DM.sGold.Value = Common.WeaponReinforceCost[0, 2];
                        DM.GM.InventoryRefresh();
                    }
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial4String[NowStep]));
                }
                break;
            case 19:
                NowStep++;
                if (NowStep == tutorial5String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial5String[NowStep]));
                }
                break;
            case 21:
                NowStep++;
                if (NowStep == tutorial6String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    if(NowStep == 1)
                    {
                        // The second page of step 21 sets the Fire attribute stones to exactly 8
                        // before its text starts.
                        DM.vAttributeStone[AttributeType.Fire].Value = 8;
                        DM.GM.InventoryRefresh();
                    }
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial6String[NowStep]));
                }
                break;
            case 24:
                NowStep++;
                if (NowStep == tutorial7String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    if(NowStep == 1)
                    {
                        // The second page of step 24 adds 2 cash through DM.addCash rather than
                        // setting an absolute amount.
                        DM.addCash(2);
                        DM.GM.InventoryRefresh();
                    }
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial7String[NowStep]));
                }
                break;
            case 28:
                NowStep++;

                if (NowStep == tutorial8String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial8String[NowStep]));                    
                }
                break;
            case 32:
                NowStep++;
                // tutorial9String has one entry, so a click from page 0 reaches its length; this
                // case has no branch for showing another page.
                if (NowStep == tutorial9String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    // Cash is set to an absolute amount from Common.ChangeAbilityCost before step
                    // 33 starts.
                    DM.sCash.Value = Common.ChangeAbilityCost[1];
                    startTutorial(0);
                    NowStep = 0;
                }
                break;
            case 35:
                NowStep++;
                if (NowStep == tutorial10String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial10String[NowStep]));
                }
                break;
            case 41:
                NowStep++;
                if (NowStep == tutorial11String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    // The main tutorial ends here without a startTutorial call: the complete flag
                    // is set, mTutorialFlag is cleared, the index is left at 42 and the event
                    // popup opens.
                    DM.mTutorialCompleteFlag = true;
                    TutorialManager.instance.mTutorialFlag = false;                                        
                    NowStep = 0;
                    //오늘의 이벤트 팝업이 나옴
                    EventPopup TutorialEventPopup = DormeBex.PopupManager.instance.CreatePopup<EventPopup>(PopupType.EventPopup);
                    TutorialEventPopup.Setting();
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial11String[NowStep]));
                }
                break;

            case 42:
                NowStep++;
                if (NowStep == tutorial12String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial12String[NowStep]));
                }
                break;
            case 45:
                NowStep++;
                if (NowStep == tutorial13String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial13String[NowStep]));
                }
                break;
            case 50:
                NowStep++;
                if (NowStep == tutorial14String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial14String[NowStep]));
                }
                break;
            case 53:
                NowStep++;
                if (NowStep == tutorial15String.Length)
                {
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial15String[NowStep]));
                }
                break;
            case 56:
                NowStep++;
                if(NowStep == tutorial16String.Length)
                {
                    // Leaves the index at 57, the first step of the job stage, and ends the town
                    // stage without starting a new step.
                    DM.mTutorialMainProgressIndex += 1;
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    NowStep = 0;
                    DM.mTutorialTownCompleteFlag = true;
                    mTutorialFlag = false;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial16String[NowStep]));
                }
                break;
                
            case 57:    //히어로 전직 공지
                NowStep++;
                if(NowStep == tutorial17String.Length)
                {
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    // Unlike the other cases the next index depends on DM.mTownView: 59 starts
                    // TutorialCameraMoveStart2 at once, while 58 first calls GotoVillage and
                    // reaches 59 two seconds later.
                    if(DM.mTownView)
                    {   //영지전직 튜토리얼로 넘어감
                        DM.mTutorialMainProgressIndex = 59;
                    }
                    else
                    {   //히어로 전직 튜토리얼로 넘어감
                        DM.mTutorialMainProgressIndex = 58;
                    }                    
                    startTutorial(0);
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial17String[NowStep]));
                }
                break;
            case 63:    //히어로 전직 공지
                NowStep++;
                if (NowStep == tutorial18String.Length)
                {
                    mVisualNovelState = VisualNovelState.None;
                    mVisualWaitTime = 0;
                    mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                    mTutorialNovel.gameObject.SetActive(false);
                    NextButtonObject.gameObject.SetActive(false);
                    // The job stage is marked complete but the index stays at 63;
                    // HeroJobTutorialCheck moves it to 65 when it next sees 63 or 64.
                    DM.mTutorialJobCompleteFlag = true;
                    mTutorialFlag = false;
                    NowStep = 0;
                }
                else
                {
                    StartCoroutine(VisualNovelTutorialStartCo(tutorial18String[NowStep]));
                }
                break;
            default:
                // Any other index only hides the overlay; the index and NowStep stay as they are.
                mVisualNovelState = VisualNovelState.None;
                mVisualWaitTime = 0;
                mGirlSprite.color = new Color(1f, 1f, 1f, 0f);
                mTutorialNovel.color = new Color(1f, 1f, 1f, 0f);
                mTutorialNovel.gameObject.SetActive(false);
                break;
        }
    }

    #endregion

    /// <summary>
    /// 인트로 화면은 2초가 지난 후 터치하면 넘어가도록 설정
    /// </summary>
    public void ClickStory()
    {
        // Touches are ignored until the story screen has been open 2 seconds, then each touch
        // moves on one screen: 0 to 1 to 2, and the touch at 2 gives 3, which is replaced by 5, so
        // screens 3 and 4 are never reached this way.
        if(mStoryWaitTime >= 2)
        {
            DM.mTutorialMainProgressIndex++;
            if(DM.mTutorialMainProgressIndex == 3)
            {
                DM.mTutorialMainProgressIndex = 5;
            }
            startTutorial(0);
        }
    }

    /// <summary>
    /// Runs 1 second after step 5 starts: moves the index to 6 and opens the first dialogue.
    /// </summary>
    private void Story1Callback()
    {
        DM.mTutorialMainProgressIndex++;
        startVisualNovel();
    }

    /// <summary>
    /// Completion of the timed waits scheduled by startTutorial; it switches on the index at the
    /// moment the timer fires, so anything that moved the index during the wait changes which
    /// branch runs.
    /// </summary>
    private void WaitAfterProcess()
    {
        switch (DM.mTutorialMainProgressIndex)
        {
            case 8:
                TutorialRect[1].transform.parent = mTutorialRectParent;
                TutorialRect[1].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[1]);
                TouchBlockObject.SetActive(false);
                break;
            case 9:
            case 11:
            case 19:
            case 21:
            case 24:
            case 32:
            case 35:
            case 42:
            case 45:
            case 50:
            case 53:
            case 63:
                // These indexes open their dialogue after the wait; VisualNovelProcess picks the
                // text array from the same index.
                startVisualNovel();
                break;

            case 12:
                // The crafted result is granted as an item at reinforcement 2 and level 2, as the
                // resume code rebuilds it, so the level sort shows it first. The index then
                // moves to 13 before the dialogue starts, because the dialogue for this item is
                // keyed to 13.
                int TutorialNormalIndex = DM.BuyItemSelect(0);
                UniversalObject TutorialNormalItem = DM.GetInventoryItem(TutorialNormalIndex);
                TutorialNormalItem.stat.sReinforcement.Value = 2;
                TutorialNormalItem.stat.sLevel.Value = 2;
                DM.GM.InventoryRefresh();
                DM.mTutorialMainProgressIndex++;

                startVisualNovel();
                break;
            case 14:
                TutorialRect[3].transform.parent = mTutorialRectParent;
                TutorialRect[3].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[3]);
                TouchBlockObject.SetActive(false);
                break;
            case 15:
                TutorialRect[4].transform.parent = mTutorialRectParent;
                TutorialRect[4].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[4]);
                TouchBlockObject.SetActive(false);
                break;
            case 16:
                // At 16 the reinforce list's scroll view is disabled before TutorialRect[5] is
                // highlighted.
                ReinforceScrollView.enabled = false;
                TutorialRect[5].transform.parent = mTutorialRectParent;
                TutorialRect[5].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[5]);
                TouchBlockObject.SetActive(false);
                break;
            case 18:
            case 27:
                TutorialRect[7].transform.parent = mTutorialRectParent;
                TutorialRect[7].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[7]);
                TouchBlockObject.SetActive(false);
                break;

            case 30:
                TutorialRect[11].transform.parent = mTutorialRectParent;
                TutorialRect[11].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[11]);
                TouchBlockObject.SetActive(false);
                break;
            case 37:
                // Step 37 highlights TutorialRect[3] again, the widget used at 14.
                TutorialRect[3].transform.parent = mTutorialRectParent;
                TutorialRect[3].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[3]);
                TouchBlockObject.SetActive(false);
                break;
            case 38:
                TutorialRect[15].transform.parent = mTutorialRectParent;
                TutorialRect[15].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[15]);
                TouchBlockObject.SetActive(false);
                break;
            case 47:
                TouchBlockObject.SetActive(false);
                TutorialRect[22].transform.parent = mTutorialRectParent;
                TutorialRect[22].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[22]);
                break;
            case 49:
                TouchBlockObject.SetActive(false);
                TutorialRect[24].transform.parent = mTutorialRectParent;
                TutorialRect[24].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[24]);
                break;
            case 58:
                // Clears any pending replay so that endTutorial moves 58 on to 59.
                mRestartFlag = false;
                endTutorial();
                break;
            case 60:
                TouchBlockObject.SetActive(false);

                TutorialRect[26].transform.parent = mTutorialRectParent;
                TutorialRect[26].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[26]);
                break;
            case 61:
                TouchBlockObject.SetActive(false);

                TutorialRect[27].transform.parent = mTutorialRectParent;
                TutorialRect[27].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[27]);
                break;
            case 62:
                TouchBlockObject.SetActive(false);

                TutorialRect[28].transform.parent = mTutorialRectParent;
                TutorialRect[28].transform.localScale = Vector3.one;
                FocusSetting(TutorialRect[28]);
                break;
        }
    }

    /// <summary>
    /// Callback for the camera moves started at 43, 51 and 59; endTutorial then advances each to
    /// the highlight step that follows it, and any other index is ignored.
    /// </summary>
    public void CameraMoveComplete()
    {
        switch(DM.mTutorialMainProgressIndex)
        {
            case 43:
            case 51:   
            case 59:
                endTutorial();
                break;
        }
    }
}
