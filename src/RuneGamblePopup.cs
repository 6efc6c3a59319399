/*
 * Shows one rune, its name, its ability text and its gamble cost, keeps the gold and cash labels
 * current, and lets the player gamble again for another rune. Setting fills every label from a
 * rune index and the gamble type. ClickMoreRuneGamble then either buys a normal rune at once from
 * local cash, or rolls a best rune first and sends a server request whose reply RuneGambleCallback
 * handles. Both paths end by calling Setting again, so the popup then shows the rune just
 * obtained. The field mNowRuneObject carries the rolled best rune from the click to the callback.
 */
using UnityEngine;
using HDTextLanguage;

public class RuneGamblePopup : DormeBex.PopupBase {

    public HDButton CloseButton;
    public UILabel GoldLabel;
    public UILabel CashLabel;

    /// <summary>
    /// Inventory slot view, filled through InvtoryInit with the same index Setting receives.
    /// </summary>
    public RuneInventoryObject mRuneInvenObject;
    /// <summary>
    /// The rune currently displayed; Setting replaces it, and RuneAbilityTextSetting reads it.
    /// </summary>
    public HDStruct.RuneItem mRuneItem;

    public HDLabel mRuneNameLabel;
    public HDLabel mRuneAbilityLabel;
    public HDLabel GambleCostLabel;

    public GameObject mMoreButton;
    public GameObject mOkayButton;
    public GameObject mSingleOkayButton;

    /// <summary>
    /// Cached DataManager.instance, set in InitializePopup, so InitializePopup must run before any
    /// other method here uses DM.
    /// </summary>
    private DataManager DM;

    /// <summary>
    /// The last gold and cash values written to the labels, so that UpdatePopup reformats text only
    /// when a value changes.
    /// </summary>
    private long mInventoryGold = 0;
    private int mInventoryCash = 0;

    /// <summary>
    /// 0 selects the normal gamble. Any other value selects the best-gamble cost and purchase path.
    /// 2 also swaps the two buttons for a single okay button.
    /// </summary>
    public int mRuneGambleType;

    /// <summary>
    /// The rune rolled before the best-gamble request is sent. It is added to the inventory only
    /// when the server answers with result 0.
    /// </summary>
    private HDStruct.RuneItem mNowRuneObject;

    /// <summary>
    /// Counts how many times BlockYes has opened the VocPopup, which limits it to one opening per
    /// popup instance.
    /// </summary>
    private int vocCount;


    /// <summary>
    /// Caches the tween, panel and background references the base popup uses, chooses the Scale2
    /// appear animation and wires the close delegate.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;

        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();

        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        // Transform.Find returns null when no child has this name, so reading .gameObject would
        // then throw during initialization.
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        // DeleteMethod is registered here, and ClickClosePopup also routes through it, so both
        // ways of closing end in ClosePopup.
        DeleteDelegate = new CloseDelegate(DeleteMethod);

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
    }


    protected override void StartPopup()
    {

    }

    protected override void EnablePopup()
    {

    }

    protected override void DisablePopup()
    {

    }

    /// <summary>
    /// Called each update. It refreshes the currency labels only while this popup is the topmost
    /// popup.
    /// </summary>
    protected override void UpdatePopup()
    {
        if (DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
        {
            // The cached values are compared first, so a frame where gold and cash are unchanged
            // does no string formatting. Example: gold going from 500 to 450 rewrites GoldLabel
            // once and stores 450.
            if (mInventoryGold != DM.sGold.Value)
            {
                GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
                mInventoryGold = DM.sGold.Value;
            }

            if (mInventoryCash != DM.sCash.Value)
            {
                CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
                mInventoryCash = DM.sCash.Value;
            }
        }


    }

    /// <summary>
    /// Loads the rune by index and fills the name, ability, cost and button state. It is also
    /// called after each successful gamble, with the new rune's nUniqueIndex, to redraw the popup
    /// with that rune.
    /// </summary>
    public void Setting(int ItemIndex, int gambleType)
    {
        mRuneItem = DM.GetRuneInventoryItem(ItemIndex);

        mRuneInvenObject.InvtoryInit(ItemIndex);

        // The name format gets the reinforce level plus one, so a stored nRuneReinforce of 0
        // displays as 1. A rune type not listed here leaves the name label unchanged.
        switch (mRuneItem.eRuneType)
        {
            case HDDefine.RuneType.Triangle:
                mRuneNameLabel.ForceText(string.Format(TextManager.instance.GetText("RuneName_TriangleText"), mRuneItem.nRuneReinforce.Value + 1));
                break;

            case HDDefine.RuneType.Rectangle:
                mRuneNameLabel.ForceText(string.Format(TextManager.instance.GetText("RuneName_RectangleText"), mRuneItem.nRuneReinforce.Value + 1));
                break;

            case HDDefine.RuneType.Pentagon:
                mRuneNameLabel.ForceText(string.Format(TextManager.instance.GetText("RuneName_PentagonText"), mRuneItem.nRuneReinforce.Value + 1));
                break;

            case HDDefine.RuneType.Hexagon:
                mRuneNameLabel.ForceText(string.Format(TextManager.instance.GetText("RuneName_HexagonText"), mRuneItem.nRuneReinforce.Value + 1));
                break;

            case HDDefine.RuneType.Circle:
                mRuneNameLabel.ForceText(string.Format(TextManager.instance.GetText("RuneName_CircleText"), mRuneItem.nRuneReinforce.Value + 1));
                break;

            case HDDefine.RuneType.Star:
                mRuneNameLabel.ForceText(string.Format(TextManager.instance.GetText("RuneName_StarText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
        }

        // Must follow the assignment of mRuneItem above, because it reads the rune's type and
        // ability type from it.
        RuneAbilityTextSetting();

        mRuneGambleType = gambleType;

        // The cost label gets two strings: the full cost and the discounted cost, rounded with
        // Mathf.RoundToInt. Example: a cost of 100 with a discount of 0.75 gives "100" and "75".
        // Every type other than 0, including 2, shows the best-gamble cost.
        if (mRuneGambleType == 0)
        {
            GambleCostLabel.SetText(new string[] { DM.sRuneGambleNormalCost.Value.ToString(),
                    Mathf.RoundToInt(DM.sRuneGambleNormalCost.Value * DM.NormalGambleDiscount.Value).ToString()});
        }
        else
        {
            GambleCostLabel.SetText(new string[] { DM.sRuneGambleBestCost.Value.ToString(),
                    Mathf.RoundToInt(DM.sRuneGambleBestCost.Value * DM.NormalGambleDiscount.Value).ToString() });
        }

        // Types 0 and 1 show the more and okay buttons. Type 2 shows only the single okay button.
        // Any other value leaves the buttons as they were.
        switch (gambleType)
        {
            case 0:
            case 1:
                mMoreButton.SetActive(true);
                mOkayButton.SetActive(true);
                mSingleOkayButton.SetActive(false);
                break;

            case 2:
                mMoreButton.SetActive(false);
                mOkayButton.SetActive(false);
                mSingleOkayButton.SetActive(true);
                break;
        }


    }

    /// <summary>
    /// Picks the ability format key from the rune type, then fills it from the ability type.
    /// Counted abilities pass a fixed pair of numbers, and attribute abilities pass a localized
    /// attribute name. The rune's sRuneAbilityValue is always the last argument. A combination not
    /// listed here leaves the label unchanged.
    /// </summary>
    private void RuneAbilityTextSetting()
    {
        switch (mRuneItem.eRuneType)
        {
            case HDDefine.RuneType.Triangle:
                switch (mRuneItem.eRuneAbilityType)
                {
                    case HDDefine.RuneAbilityType.Triangle_4AttackUp:
                    case HDDefine.RuneAbilityType.Triangle_6AttackUp:
                        // The 4 and 6 variants share one text with the arguments 4 and 6. The 5
                        // and 7 variants below use 5 and 7. The same pairing is repeated for
                        // Pentagon and Circle.
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_TriangleText"), 4, 6, mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Triangle_5AttackUp:
                    case HDDefine.RuneAbilityType.Triangle_7AttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_TriangleText"), 5, 7, mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Rectangle:
                switch (mRuneItem.eRuneAbilityType)
                {
                    case HDDefine.RuneAbilityType.Rectangle_FireAttackUp:
                        // The attribute name is looked up as its own text key and inserted into
                        // the shared Rectangle format. Hexagon and Star follow the same pattern.
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_WaterAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_ThunderAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_EarthAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_LightAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_DarkAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_NeurtalAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Pentagon:
                switch (mRuneItem.eRuneAbilityType)
                {
                    case HDDefine.RuneAbilityType.Pentagon_4CriticalUp:
                    case HDDefine.RuneAbilityType.Pentagon_6CriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_PentagonText"), 4, 6, mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Pentagon_5CriticalUp:
                    case HDDefine.RuneAbilityType.Pentagon_7CriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_PentagonText"), 5, 7, mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Hexagon:
                switch (mRuneItem.eRuneAbilityType)
                {
                    case HDDefine.RuneAbilityType.Hexagon_FireCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_WaterCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_ThunderCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_EarthCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_LightCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_DarkCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_NeurtalCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Circle:
                switch (mRuneItem.eRuneAbilityType)
                {
                    case HDDefine.RuneAbilityType.Circle_4MaxAttackUp:
                    case HDDefine.RuneAbilityType.Circle_6MaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_CircleText"), 4, 6, mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Circle_5MaxAttackUp:
                    case HDDefine.RuneAbilityType.Circle_7MaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_CircleText"), 5, 7, mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Star:
                switch (mRuneItem.eRuneAbilityType)
                {
                    case HDDefine.RuneAbilityType.Star_FireMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_WaterMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_ThunderMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_EarthMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_LightMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_DarkMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_NeurtalMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;
        }


    }

    /// <summary>
    /// Handler for the more button. Normal gambles pay and grant the rune locally, right away. Best
    /// gambles roll a rune locally but wait for the server reply before paying or granting
    /// anything.
    /// </summary>
    public void ClickMoreRuneGamble()
    {
        // A true return stops the gamble before any cash check or spending.
        if (DM.isRuneInventoryFullAndAdvice(0))
            return;


        if (mRuneGambleType == 0)
        {
            // The required cash is the same rounded discounted cost that Setting shows. When cash
            // is short, a select popup appears instead, offering MagicStoneLackGotoShop.
            if (DataManager.instance.sCash.Value >= Mathf.RoundToInt(DM.sRuneGambleNormalCost.Value * DM.NormalGambleDiscount.Value))
            {
                DataManager.instance.useCash(Mathf.RoundToInt(DM.sRuneGambleNormalCost.Value * DM.NormalGambleDiscount.Value));

                // The rolled item id is the tier's range base plus the index returned for the
                // tier. The false argument here and the true argument in the best path are the
                // only differences between the two BuyRuneItem calls.
                int gambleCount = DM.GetGambleIndex(Common.NormalRuneTier); 
                HDStruct.RuneItem RuneObject = DM.BuyRuneItem(Common.NormalRuneRange + gambleCount, false);
                DataManager.instance.AddRuneItem(RuneObject);
                DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, RuneObject.nRuneReinforce.Value + 1);
                DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);

                DM.SynchronizationRuneItem();

                Setting(RuneObject.nUniqueIndex, mRuneGambleType);
            }
            else
            {
                SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);

                selectPopup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"),
                            string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop,null,true);
            }
        }
        else
        {
            if (DataManager.instance.sCash.Value >= Mathf.RoundToInt(DM.sRuneGambleBestCost.Value * DM.NormalGambleDiscount.Value))
            {
                // Blocks touch input until RuneGambleCallback releases it at its start, whatever
                // the outcome.
                DataManager.instance.TouchBlock(true, true);

                // Builds the action request to the profiles/action endpoint from account counters,
                // the confirm token, cash totals, an app check code and the version, with
                // "Rune2More" as the behavior. The server's result code in the reply decides
                // whether the gamble is applied.
                string url = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&" +
                    "getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}" +
                    "&logger={13}&ij={14}&sp={15}&purchase_count={16}",
                    Common.commonURL + "profiles/action",
                    DataManager.instance.UniqueID,
                    DataManager.instance.sActionCount.Value,
                    DataManager.instance.mServerConfirmToken,
                    DataManager.instance.sTotalPlayLongTime.Value,
                    DataManager.instance.sCash.Value,
                    DataManager.instance.sGetTotalMagicStone.Value,
                    DataManager.instance.sUseTotalMagicStone.Value,
                    DataManager.instance.sBuyTotalMagicStone.Value,
                    Model.HDAppCheck.GetCode(),
                    Common.Version,
                    "Rune2More",
                    1,
                    NativeManager.Logger,
                    DataManager.instance.ijCount.Value,
                    DataManager.instance.spCount.Value,
                    DataManager.instance.pcCount.Value);


                // The rune is rolled before the request is sent and kept in mNowRuneObject. Cash
                // is not spent here; the callback spends it on success.
                int gambleCount = DM.GetGambleIndex(Common.BestRuneTier);
                mNowRuneObject = DM.BuyRuneItem(Common.BestRuneRange + gambleCount, true);

                // The request is sent before mStoreBuyingFlag is set. The callback clears the flag
                // again.
                LanviRex.NetworkManager.instance.DirectWeb_Request(url, RuneGambleCallback);
                DataManager.instance.mStoreBuyingFlag = true;
            }
            else
            {
                SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);

                selectPopup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"),
                        string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
            }
        }
    }

    /// <summary>
    /// Handles the best-gamble reply. Touch and the buying flag are released first, so every path
    /// leaves input enabled. Result codes and network codes that are not listed do nothing further.
    /// </summary>
    private void RuneGambleCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);

        DataManager.instance.mStoreBuyingFlag = false;

        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);

                // int.Parse throws if "result" does not hold an integer string.
                switch (int.Parse(json["result"].ToString()))
                {
                    case 0:
                        DataManager.instance.IsAbusingUser = false;

                        // Success raises the local action count and reports it with
                        // Web_ActionCount before the cash is spent.
                        DataManager.instance.sActionCount.Value++;
                        LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null), false);

                        // Spends the same rounded discounted best cost that ClickMoreRuneGamble
                        // checked. Cash could have changed since the check, because nothing is
                        // reserved while the request is pending.
                        DataManager.instance.useCash(Mathf.RoundToInt(DM.sRuneGambleBestCost.Value * DM.NormalGambleDiscount.Value));

                        // The returned index is what Setting uses next to show the newly added
                        // rune.
                        int getIndex = DataManager.instance.AddRuneNetworkItem(mNowRuneObject);

                        // Redraws the popup with the new rune before the achievement is added and
                        // the data is saved.
                        Setting(getIndex, mRuneGambleType);
                        DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mNowRuneObject.nRuneReinforce.Value + 1);

                        DM.SynchronizationRuneItem();

                        DataManager.instance.SaveDataFile();


                        break;

                    // Flags the user and shows a block popup whose confirm action is BlockYes.
                    case -10:
                        // block
                        DataManager.instance.IsAbusingUser = true;

                        SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        popup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, BlockYes, null, false);
                        break;

                    case -1:
                        SelectPopup popup1 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        popup1.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, ErrorCallback, null, false);
                        break;

                    // Increments the abusing counter, pushes an abusing report and adopts the
                    // server's action_count. Saving the file right after keeps the corrected
                    // count.
                    case -2:
                        DataManager.instance.sAbusingCount.Value++;

                        Model.Slack slack = new Model.Slack();
                        slack.PushAbusing(Model.Slack.Channel.Abusing);
                        // Replaces the local counter with the server value, so the next request's
                        // action_count matches what the server expects.
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        DataManager.instance.SaveDataFile();

                        SelectPopup popup2 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        popup2.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, AbusingCheckYes, null, true);
                        break;

                    case -4:
                        // 사인 토큰이 불일치 할 경우 
                        DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                        break;
                }
                break;

            // These two network codes show a generic error text. Any other network code is ignored
            // apart from the release at the top.
            case LanviRex.LanviRexCode.NetworkPoor:
            case LanviRex.LanviRexCode.NotReachable:
                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
                break;
        }
    }

    /// <summary>
    /// Opens the VocPopup only the first time it is called. Later calls do nothing, because
    /// vocCount stays above zero.
    /// </summary>
    private void BlockYes()
    {
        if ((vocCount == 0))
        {
            DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
            vocCount++;
        }
    }

    /// <summary>
    /// Closes the select popup that showed the abusing message.
    /// </summary>
    private void AbusingCheckYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Target of DeleteDelegate. It just closes this popup.
    /// </summary>
    private void DeleteMethod()
    {
        ClosePopup();
    }

    /// <summary>
    /// Button handler; it shares DeleteMethod with the delegate path.
    /// </summary>
    public void ClickClosePopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// Closes the select popup that showed the -1 network error.
    /// </summary>
    private void ErrorCallback()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }
}
