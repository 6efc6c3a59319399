/*
 * Displays the player's currencies: gold, rebirth points, magic stones (cash), magic powder, and
 * seven attribute stone counts. Setting writes every label once. UpdatePopup then keeps them
 * current each frame, redrawing the four single currencies only when they differ from their cached
 * copies.
 */
using UnityEngine;
using DormeBex;
using HDStruct;
using HDDefine;
using HDTextLanguage;

public class MoneyStorePopup : PopupBase
{
    public HDButton CloseButton;
    public HDLabel mGoldLabel;
    public HDLabel mRebirthPointLabel;
    public HDLabel mMagicStoneLabel;
    public HDLabel mMagicPowderLabel;
    public HDLabel[] mAttributeStone;

    /// <summary>
    /// Cached copies of the last values shown. They start at 0, so the first frame after a nonzero
    /// balance redraws those labels.
    /// </summary>
    private long goldbackup;
    private long rebirthpointbackup;
    private int magicstonebackup;
    private int magicpowderbackup;

    private DataManager DM;
    /// <summary>
    /// Holds the latest count for each of the seven attribute types, indexed by the AttributeType
    /// cast.
    /// </summary>
    private int[] attributestone = new int[7];

    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();
        m_TweenAlpha = this.MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = this.BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = this.GetComponent<UIPanel>();
        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(PopupAnimationType.Scale2);

        DM = DataManager.instance;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup() { }

    protected override void EnablePopup() { }

    protected override void DisablePopup() { }

    protected override void UpdatePopup()
    {
        if(goldbackup != DM.sGold.Value)
        {
            mGoldLabel.ForceText(string.Format(Common.numberFormat, DM.sGold.Value));
            goldbackup = DM.sGold.Value;
        }

        if (rebirthpointbackup != DM.sRebirthPoint.Value)
        {
            mRebirthPointLabel.ForceText(string.Format(Common.numberFormat, DM.sRebirthPoint.Value));
            rebirthpointbackup = DM.sRebirthPoint.Value;
        }

        if(magicstonebackup != DM.sCash.Value)
        {
            mMagicStoneLabel.ForceText(string.Format(Common.numberFormat, DM.sCash.Value));
            magicstonebackup = DM.sCash.Value;
        }

        if (magicpowderbackup != DM.sMagicPowderPoint.Value)
        {
            mMagicPowderLabel.ForceText(string.Format(Common.numberFormat, DM.sMagicPowderPoint.Value));
            magicpowderbackup = DM.sMagicPowderPoint.Value;
        }

        // The attribute stone labels are rewritten every frame without a change check.
        // mAttributeStone needs at least seven entries, matching the cast of 0–6 to AttributeType.
        for (int i = 0; i < 7; i++)
        {
            mAttributeStone[i].ForceText(string.Format(Common.numberFormat, DM.getAttributeGoods(AttributeGoodsType.Stone, (AttributeType)i)));
            attributestone[i] = DM.getAttributeGoods(AttributeGoodsType.Stone, (AttributeType)i);

        }
    }

    public void Setting()
    {
        mGoldLabel.ForceText(string.Format(Common.numberFormat, DM.sGold.Value));
        mRebirthPointLabel.ForceText(string.Format(Common.numberFormat, DM.sRebirthPoint.Value));
        mMagicStoneLabel.ForceText(string.Format(Common.numberFormat, DM.sCash.Value));
        mMagicPowderLabel.ForceText(string.Format(Common.numberFormat, DM.sMagicPowderPoint.Value));

        for (int i = 0; i < 7; i++)
        {
            mAttributeStone[i].ForceText(string.Format(Common.numberFormat, DM.getAttributeGoods(AttributeGoodsType.Stone, (AttributeType)i)));
        }
    }
}
