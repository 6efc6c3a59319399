/*
 * Shows a scrolling list of language choices and applies the one tapped. Setting sizes the list
 * cells to the popup width and resets the scroll view to its start. EnablePopup layers the list's
 * clipping panel above the popup panel. Each of the five button handlers passes its slot to
 * ChangeLanguage, which stores the country code in DataManager and PlayerPrefs and then asks
 * DataManager to switch.
 */
using UnityEngine;
using System.Text;


public class LanguagePopup : DormeBex.PopupBase
{
    private DataManager DM;

    public UIScrollView mLanguageScrollview;
    public UIPanel mLanguagePanel;
    public UIGrid mLanguageGrid;
    private Vector2 mLanguageCellSize;
    public Transform mLanguageTrans;

    public UIWidget[] vLanguageList;

    private StringBuilder stringBuilder;

    private HDStruct.RankerPool mRankingData;

    public HDButton CloseButton;

    public LanguagePopup() { }
    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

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
        // The scroll panel draws one depth above the popup panel in the same sorting order, with a
        // later render queue, so the clipped list appears over the popup background.
        mLanguagePanel.depth = m_Panel.depth + 1;
        mLanguagePanel.sortingOrder = m_Panel.sortingOrder;
        mLanguagePanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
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
        // Cells are laid out for a 720-wide reference and scaled by the narrower of the background
        // width and the screen width. Example: background 720 on a 540-wide screen gives 0.75.
        float mult = (MainBackgroundSprite.width / 720.0f);

        if (DM.ScreenSize.x < MainBackgroundSprite.width)
            mult = (DM.ScreenSize.x / 720.0f);

        // At 0.75 this gives a cell of 465 × 73.5.
        mLanguageCellSize = new Vector2(620.0f * mult, 98.0f * mult);

        mLanguageGrid.cellWidth = mLanguageCellSize.x;
        mLanguageGrid.cellHeight = mLanguageCellSize.y;

        // Each entry widget is set to the cell width, truncated to an int.
        for (int i = 0; i < vLanguageList.Length; i++)
        {
            vLanguageList[i].GetComponent<UIWidget>().width = (int)mLanguageCellSize.x;            
        }

        // The grid is repositioned, then the scroll view, the content transform and the clip
        // offset are reset so the list starts at its first entry.
        mLanguageGrid.Reposition();
        mLanguageScrollview.ResetPosition();

        mLanguageTrans.localPosition = Vector3.zero;

        mLanguagePanel.clipOffset = Vector2.zero;

        Refresh();
    }

    public void Refresh()
    {
    }

    public void ClickChangeLangauge1()
    {
        ChangeLanguage(0);
    }

    public void ClickChangeLangauge2()
    {
        ChangeLanguage(1);
    }

    public void ClickChangeLangauge3()
    {
        ChangeLanguage(2);
    }

    public void ClickChangeLangauge4()
    {
        ChangeLanguage(3);
    }

    public void ClickChangeLangauge5()
    {
        ChangeLanguage(4);
    }

    private void ChangeLanguage(int index)
    {
        // Slots 0–4 map to five country codes; any other index leaves the current code in place
        // but still saves it and triggers the switch.
        switch (index)
        {
            case 0:
                DataManager.instance.m_eCountryCode = HDDefine.HDCountryCode.US;
                break;
            case 1:
                DataManager.instance.m_eCountryCode = HDDefine.HDCountryCode.JP;
                break;
            case 2:
                DataManager.instance.m_eCountryCode = HDDefine.HDCountryCode.KR;
                break;
            case 3:
                DataManager.instance.m_eCountryCode = HDDefine.HDCountryCode.TW;
                break;
            case 4:
                DataManager.instance.m_eCountryCode = HDDefine.HDCountryCode.CN;
                break;
        }
        // Stored as an int under "LanguageSave" and flushed immediately so the choice persists
        // across sessions.
        PlayerPrefs.SetInt("LanguageSave", (int)DataManager.instance.m_eCountryCode);
        PlayerPrefs.Save();

        DataManager.instance.ChangeLanguage();
    }
}
