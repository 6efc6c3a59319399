/*
 * Offers ways to add item-management time: spending magic powder, spending sCash, watching an ad
 * to earn one powder when powder is short, or a store purchase. Both in-game purchases go through
 * a SelectPopup confirmation whose yes callback deducts the cost, adds seconds to
 * ItemManageRemainingLongTime, sets ItemManageUseFlag, and refreshes ItemManagePopup if it is open
 * so its countdown restarts. Powder buys ItemManageTime1 and sCash buys ItemManageTime2. Setting
 * must be called after creation to fill the labels.
 */
using System.Text;
using DormeBex;
using LitJson;
using UnityEngine;

public class ItemManageTimeBuyPopup : PopupBase
{

    /// <summary>
    /// Four labels, each showing one of ItemManageTime1 to 4 divided by 60; those constants are
    /// added to a value read with TimeSpan.FromSeconds, so they are seconds and the text shows
    /// minutes.
    /// </summary>
    public HDLabel[] CommentLabel;

    /// <summary>
    /// Only index 0 is written: the powder owned over the powder price.
    /// </summary>
    public HDLabel[] ProductCostLabel;


    DataManager DM = null;
    StringBuilder stringBuilder = null;

    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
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

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
    }

    public void Setting()
    {
        CommentLabel[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyItemManagePopupComment"), Common.ItemManageTime1 / 60));
        CommentLabel[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyItemManagePopupComment"), Common.ItemManageTime2 / 60));
        CommentLabel[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyItemManagePopupComment"), Common.ItemManageTime3 / 60));
        CommentLabel[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyItemManagePopupComment"), Common.ItemManageTime4 / 60));

        // For example, holding 3 powder against a price of 10 shows "3/10".
        ProductCostLabel[0].ForceText(string.Format("{0}/{1}", DM.sMagicPowderPoint.Value, Common.ItemManageTimeBuyMagicPowder));
    }

    public void ClickBuyItemFromMagicPowder()
    {
        // With enough powder the purchase is confirmed; with too little, the player is offered an
        // ad instead.
        if (DM.sMagicPowderPoint.Value >= Common.ItemManageTimeBuyMagicPowder)
        {
            SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            popup.Setting(HDTextLanguage.TextManager.instance.GetText("ItemManagerTimeBuyText"), string.Format(HDTextLanguage.TextManager.instance.GetText("BuyItemManageSelectComment"), Common.ItemManageTime1 / 60),
                                                  false, MagicPowderYes, MagicPowderNo, true);
        }
        else
        {
            SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            popup.Setting(HDTextLanguage.TextManager.instance.GetText("WatchAdText"), string.Format(HDTextLanguage.TextManager.instance.GetText("WatchAdCommentText"), Common.ItemManageTime1 / 60), false, ADYes, ADNo, true);
        }
    }

    // 광고보기 시작
    private void ADYes()
    {
        // The start time is stored in DataManager.mAdPlayTime so the result callback can reject
        // plays that were too short.
        AdsManager.Instance.ShowAd(OnAdsShowResultCallBack);
        DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    // 광고보기 취소
    private void ADNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    // 광고보기 결과
    private void OnAdsShowResultCallBack(bool finished)
    {
        // 광고 어뷰징 체크
        if (Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 5.0f)
        {
            // A result arriving less than 5 s of real time after the start is treated as
            // unfinished: a callback 3.2 s after the start shows the failure text and gives
            // nothing.
            Debug.Log("TelviNo Ad Abusing");
            finished = false;
        }

        // 시청완료
        if (finished == true)
        {
            // The reward is one powder, and the counter label is redrawn so the player can see
            // whether the price is now met.
            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("GetMagicPowderText"), 1), false, HDDefine.PopupAddType.Overlap);
            DataManager.instance.addMagicPowderPoint(1);

            ProductCostLabel[0].ForceText(string.Format("{0}/{1}", DM.sMagicPowderPoint.Value, Common.ItemManageTimeBuyMagicPowder));
        }
        else
        {
            DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
        }
    }

    // 마력의 가루로 구입 승인
    private void MagicPowderYes()
    {
        // Closes the confirmation first, then deducts the price; the bought time is added to what
        // is left, so 120 s remaining plus 1800 s bought gives 1920 s.
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
        DM.useMagicPowderPoint(Common.ItemManageTimeBuyMagicPowder);

        DM.ItemManageRemainingLongTime.Value += Common.ItemManageTime1;
        DM.ItemManageUseFlag = true;

        DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_BuyComplete"), false);

        // GetPopup may return null when the management popup is not open; then only the data
        // changes.
        ItemManagePopup myPopup = DormeBex.PopupManager.instance.GetPopup<ItemManagePopup>(HDDefine.PopupType.ItemManagePopup);
        if (myPopup != null)
            myPopup.Refresh();

        // Redraws the counter after spending; the sCash path has no counter label to update here.
        ProductCostLabel[0].ForceText(string.Format("{0}/{1}", DM.sMagicPowderPoint.Value, Common.ItemManageTimeBuyMagicPowder));
    }

    private void MagicPowderNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }


    public void ClickBuyItemFromMagicStone()
    {
        // With too little sCash, the prompt's yes button calls DataManager.MagicStoneLackGotoShop
        // and its no button has no handler.
        if (DM.sCash.Value >= Common.ItemManageTimeBuyMagicStone)
        {
            SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            popup.Setting(HDTextLanguage.TextManager.instance.GetText("ItemManagerTimeBuyText"), string.Format(HDTextLanguage.TextManager.instance.GetText("BuyItemManageSelectComment"), Common.ItemManageTime2 / 60),
                                          false, MagicStoneYes, MagicStoneNo, true);
        }
        else
        {
            SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            popup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"),
                        string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
        }
    }

    // 마력의 루비로 구입 승인
    private void MagicStoneYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
        // Same steps as the powder path, but it charges sCash and adds ItemManageTime2 seconds.
        DM.useCash(Common.ItemManageTimeBuyMagicStone);
        // 지정된 시간만큼 타이머락에서 풀도록 설정
        DM.ItemManageRemainingLongTime.Value += Common.ItemManageTime2;
        DM.ItemManageUseFlag = true;

        DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_BuyComplete"), false);

        ItemManagePopup myPopup = DormeBex.PopupManager.instance.GetPopup<ItemManagePopup>(HDDefine.PopupType.ItemManagePopup);
        if (myPopup != null)
            myPopup.Refresh();
    }

    private void MagicStoneNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }


    public void ClickBuyItemCash1()
    {
        // Blocks touches before starting the store purchase of AUTO_ITEM; the purchase result is
        // handled outside this class.
        DataManager.instance.TouchBlock(true, true);
        Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.AUTO_ITEM);
    }

}
