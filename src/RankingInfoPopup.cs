/*
 * Shows one ranked player's nickname and per-dungeon results, in either a normal list or a special
 * list of RankingInfoCell rows. Setting picks the list from the dungeon type and fills each cell
 * from the player's RankerPool. It then sizes both grids to the screen and resets their scroll
 * views. EnablePopup layers the two scroll panels above the popup's own panel each time the popup
 * is activated.
 */
using UnityEngine;
using DormeBex;
using HDModel;
using HDDefine;
using HDTextLanguage;
using HDStruct;

public class RankingInfoPopup : PopupBase {

  DataManager DM;

  public GameObject NormalParent;
  public GameObject SpecialParent;

  public GameObject NormalCommentObject;
  public GameObject SpecialCommentObject;


  public HDLabel NickNameLabel;

  /// <summary>
  /// Normal cell i shows DungeonType i, and special cell i shows DungeonType i + 5.
  /// </summary>
  public RankingInfoCell[] vNormalCellList;
  public RankingInfoCell[] vSpecialCellList;

  // 일반 던전 관련 리스팅
  public UIScrollView mNormalDungeonScrollview;
  public UIPanel mNormalDungeonPanel;
  public UIGrid mNormalDungeonGrid;
	Vector2 mNormalDungeonCellSize;

  // 특수 던전 관련 리스팅
	public UIScrollView mSpecialDungeonScrollview;
  public UIPanel mSpecialDungeonPanel;
	public UIGrid mSpecialDungeonGrid;
	Vector2 mSpecialDungeonCellSize;

  System.Text.StringBuilder stringBuilder;

  HDStruct.RankerPool mRankingData;

	public HDButton CloseButton;

  protected override void InitializePopup()
  {
    m_MeObject = gameObject;
    m_TweenPosition = GetComponentInChildren<TweenPosition>();
    m_TweenRotation = GetComponentInChildren<TweenRotation>();
    m_TweenScale = GetComponentInChildren<TweenScale>();
    m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
    m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
    m_Panel = GetComponent<UIPanel>();
    BackgroundObject = transform.Find("BackgroundPanel").gameObject;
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
    // Each activation puts both scroll panels one depth and ten render-queue slots above the popup
    // panel, with the same sortingOrder, so the lists draw over the popup even if its depth
    // changed since the last activation.
    mNormalDungeonPanel.depth         = m_Panel.depth + 1;
    mNormalDungeonPanel.sortingOrder      = m_Panel.sortingOrder;
    mNormalDungeonPanel.startingRenderQueue           = m_Panel.startingRenderQueue + 10;

    mSpecialDungeonPanel.depth        = m_Panel.depth + 1;
    mSpecialDungeonPanel.sortingOrder     = m_Panel.sortingOrder;
    mSpecialDungeonPanel.startingRenderQueue          = m_Panel.startingRenderQueue + 10;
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

  // 랭킹 정보창이 몇개의 셀만 출력하는지
  // normal : 5개 출력, special : 7개 출력
  public void Setting(HDStruct.RankerPool rData, HDDefine.DungeonType dType)
  {
    mRankingData = rData;

    NickNameLabel.SetText(new string[] { mRankingData.strNickName });

    // Max and every type below 5 both show the normal list; only types 5 and above reach the
    // special list.
    if (dType == DungeonType.Max)
    {
      NormalCommentObject.SetActive(true);
      SpecialCommentObject.SetActive(false);
      NormalParent.SetActive(true);
      SpecialParent.SetActive(false);
      for (int a = 0; a < vNormalCellList.Length; a++)
      {
        vNormalCellList[a].Setting((DungeonType)a, mRankingData.vRankingList[(DungeonType)a]);
      }
    }
    else if ((int)dType < 5)
    {
      NormalCommentObject.SetActive(true);
      SpecialCommentObject.SetActive(false);
      NormalParent.SetActive(true);
      SpecialParent.SetActive(false);
      for (int a = 0; a < vNormalCellList.Length; a++)
      {
        vNormalCellList[a].Setting((DungeonType)a, mRankingData.vRankingList[(DungeonType)a]);
      }
    }
    else
    {
      NormalCommentObject.SetActive(false);
      SpecialCommentObject.SetActive(true);
      NormalParent.SetActive(false);
      SpecialParent.SetActive(true);

      for (int a = 0; a < vSpecialCellList.Length; a++)
      {
        // null 체크
        if (mRankingData.vRankingList.Count - 5 > a) // Max : 12, special : 7
        {
          vSpecialCellList[a].Setting((DungeonType)(a + 5), mRankingData.vRankingList[(DungeonType)(a + 5)]);
        }
        else
        {
          vSpecialCellList[a].Setting((DungeonType)(a + 5), null);
        }
      }
    }

    // 셀 크기 계산

    // Normal Grid 처리
    float widthRatio = MainBackgroundSprite.width / 720.0f;
    if (DataManager.instance.ScreenSize.x < MainBackgroundSprite.width)
      widthRatio = DataManager.instance.ScreenSize.x / 720.0f;

    mNormalDungeonCellSize = new Vector2(684 * widthRatio, 295 * widthRatio);
    mNormalDungeonGrid.cellWidth = mNormalDungeonCellSize.x;
    mNormalDungeonGrid.cellHeight = mNormalDungeonCellSize.y;
    for (int i = 0; i < vNormalCellList.Length; i++)
    {
      // Widget widths are truncated to int, while the grid keeps the fractional cell size.
      vNormalCellList[i].GetComponent<UIWidget>().width = (int)mNormalDungeonCellSize.x;
    }
    // The grid is repositioned after the size change, and the scroll view is reset afterwards so
    // it measures the new layout.
    mNormalDungeonGrid.Reposition();
    mNormalDungeonScrollview.ResetPosition();

    // Special Grid 처리
    mSpecialDungeonCellSize = new Vector2(684 * widthRatio, 295 * widthRatio);
    mSpecialDungeonGrid.cellWidth = mSpecialDungeonCellSize.x;
    mSpecialDungeonGrid.cellHeight = mSpecialDungeonCellSize.y;
    for (int i = 0; i < vSpecialCellList.Length; i++)
    {
      vSpecialCellList[i].GetComponent<UIWidget>().width = (int)mSpecialDungeonCellSize.x;
    }
    mSpecialDungeonGrid.Reposition();
    mSpecialDungeonScrollview.ResetPosition();

    Refresh();
  }

  public void Refresh()
  {

  }

  public void ClickAbilityReset()
  {
  }

  /// <summary>
  /// Indexes 0 to 6 map to the commented colours; any other index returns white.
  /// </summary>
  Color GetSpecialTitleColor(int index)
  {
    switch(index)
    {
      case 0: // 빨강
        return new Color(1, 0.2784314f, 0.2784314f, 1);
      case 1: // 주황
        return new Color(1, 0.68235296f, 0.2784314f, 1);
      case 2: // 노랑
        return new Color(1, 0.98039216f, 0.2784314f, 1);
      case 3: // 초록
        return new Color(0.2901961f, 0.8784314f, 0.14117648f, 1);
      case 4: // 파랑
        return new Color(0.24313726f, 0.49803922f, 1, 1);
      case 5: // 남
        return new Color(0.2784314f, 0.28627452f, 1, 1);
      case 6: // 보라
        return new Color(0.48235294f, 0.2784314f, 1, 1);
      default:
        return Color.white;
    }
  }
}
