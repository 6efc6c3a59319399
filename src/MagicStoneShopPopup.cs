/*
 * Shows the magic stone shop: gold and cash totals, a scrollable grid of purchase cells, and a
 * button that shows an ad for one magic powder. Setting fills the totals and then calls
 * MagicStoneInitialize, which sizes the grid to the screen and picks which cells are shown.
 * LateUpdatePopup keeps the totals current by redrawing them only when DataManager's values
 * change. The ad flow records a start time before the callback, and the callback uses it to reject
 * ads that end too quickly.
 */
using UnityEngine;
using HDDefine;
using DormeBex;
using HDTextLanguage;

public class MagicStoneShopPopup : PopupBase
{
    public HDLabel GoldLabel;
    public HDLabel CashLabel;

    public UIPanel MagicStonePanel;
    public UIScrollView MagicStoneScrollView;
    public UIGrid MagicStoneGrid;
    public MagicStoneCell[] vMagicStoneCell;
    public Transform BackupMagicStoneCellParent;

    Vector2 MagicStoneCellSize;

    DataManager DM;

    /// <summary>
    /// Last gold and cash values written to the labels. LateUpdatePopup compares against them to
    /// skip reformatting when nothing changed.
    /// </summary>
    long mInventoryGold;
    long mInventoryCash;

    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();
        m_TweenAlpha = this.MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = this.GetComponent<UIPanel>();
        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(PopupAnimationType.Scale2);

        DM = DataManager.instance;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
        // Puts the scroll panel one depth above this popup's panel, with a render queue 10 higher,
        // so the cells draw over the popup background.
        MagicStonePanel.depth = this.m_Panel.depth + 1;
        MagicStonePanel.sortingOrder = this.m_Panel.sortingOrder;
        MagicStonePanel.startingRenderQueue = this.m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup() { }
    protected override void LateUpdatePopup()
    {
        if (mInventoryGold != DM.sGold.Value)
        {
            GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
            mInventoryGold = DM.sGold.Value;
        }
        if(mInventoryCash != DM.sCash.Value)
        {
            CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
            mInventoryCash = DM.sCash.Value;
        }
    }

    public void MagicStoneInitialize()
    {
        // Cells scale from a 720-wide layout. If the screen is narrower than the background, the
        // screen width is used instead. Example: on a 600-wide screen with a 720-wide background,
        // fRatio = 600/720 ≈ 0.833, so each cell is 550×150.
        float fRatio = MainBackgroundSprite.width / 720f;

        if (DM.ScreenSize.x < MainBackgroundSprite.width)
            fRatio = DM.ScreenSize.x / 720f;

        MagicStoneCellSize = new Vector2(660 * fRatio, 180 * fRatio);

        MagicStoneGrid.cellWidth = MagicStoneCellSize.x;
        MagicStoneGrid.cellHeight = MagicStoneCellSize.y;

        for (int i = 0; i < vMagicStoneCell.Length; i++)
        {
            vMagicStoneCell[i].GetComponent<UIWidget>().width = (int)MagicStoneCellSize.x;
        }

        for (int i = 0; i < vMagicStoneCell.Length; i++)
        {
            // The first two cells are shown only while their buy count is 0. Once bought, they are
            // moved under BackupMagicStoneCellParent and hidden, so Reposition lays out only the
            // remaining grid children.
            if(i < 2)
            {
                if(DM.vMagicStoneBuyCountList[i] == 0)
                {
                    vMagicStoneCell[i].gameObject.SetActive(true);
                }
                else
                {
                    vMagicStoneCell[i].gameObject.transform.parent = BackupMagicStoneCellParent;
                    vMagicStoneCell[i].gameObject.SetActive(false);
                }
            }
            else
            {
                vMagicStoneCell[i].gameObject.SetActive(true);
            }

            // Every cell is given its index, including the hidden ones.
            vMagicStoneCell[i].Setting(i);
        }

        MagicStoneGrid.Reposition();
        MagicStoneScrollView.ResetPosition();
    }

    public void Setting()
    {
        GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);

        MagicStoneInitialize();
    }

    void InventoryRefresh()
    {

    }

    public void clickAdView()
    {
        AdsManager.Instance.ShowAd(OnAdsShowResultCallBack);
        // Stores the show time in DataManager. The callback compares against this time.
        DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
    }

    void OnAdsShowResultCallBack(bool finished)
    {
        // An ad reported as ending less than 2 seconds after it was started is treated as not
        // finished, so no reward is given.
        if (Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 2f)
        {
            Debug.Log("TelviNo Ad Abusing");
            finished = false;
        }

        Debug.Log("Telvino OnAdsShowResultCallBack : " + finished);

        if (finished == true)
        {
            PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("GetMagicPowderText"), 1), false, PopupAddType.Overlap);
            // A finished ad grants exactly one magic powder point. The same count is passed into
            // the message text.
            DataManager.instance.addMagicPowderPoint(1);
        }
        else
        {
            PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("GetFailedMagicPowderText"), false, PopupAddType.Overlap);
        }
    }
}
