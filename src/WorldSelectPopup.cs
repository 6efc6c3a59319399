/*
 * Stage selection popup for one world at one difficulty. Setting writes the choice into
 * DataManager and loads the stage list, clear records and reward data. It also adds up the stars
 * earned, lights every reward whose star threshold is met and not yet claimed, sizes the cells to
 * the screen and fills the list from the highest cleared stage downwards. UpdatePopup then
 * recycles a ring of eight cells as the list scrolls. The ClickReward handlers go through Reward,
 * which grants the item, saves and refreshes the world map. Setting must run before any scrolling
 * or reward click, because those read its state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using HDStruct;
using DormeBex;
using HDTextLanguage;

public class WorldSelectPopup : PopupBase {

	/// <summary>
	/// Cached DataManager.instance, set in InitializePopup.
	/// </summary>
	DataManager DM;

	// 세로 스크롤
	public Transform WorldSelectTrans;
	public UIPanel WorldSelectPanel;
	public UIScrollView WorldSelectScrollView;
	public UIGrid WorldSelectGrid;
	public WorldSelectCell[] vWorldSelectCellList;
	/// <summary>
	/// Row size computed in Setting. UpdatePopup divides by its y, so scrolling depends on Setting
	/// having run first.
	/// </summary>
	private Vector2 mWorldSelectCellSize;

	/// <summary>
	/// Number of rows crossed since the last recycle, recomputed on each pass.
	/// </summary>
	private int InvenCellPlusMinus;

	/// <summary>
	/// Upper limit for JobCellIndex, set to clearCount - 5 in Setting. Once it is reached, the
	/// bottom row shows stage index 0.
	/// </summary>
	private int sItemInventoryValue = 2;
	/// <summary>
	/// Scroll cursor: the topmost recycled row is JobCellIndex - 2 and the lowest row in the ring
	/// is JobCellIndex + 5. It starts at 2.
	/// </summary>
	private int JobCellIndex = 2;

	private HDDefine.DeckType mDeckType;

	public HDLabel mTitleLabel;
	public HDLabel mNowStarCountLabel;

	public UISprite mBackgroundSprite;

	public GameObject[] mReward1Products;
	public GameObject[] mReward2Products;
	public GameObject[] mReward3Products;
	public UISlider mStarSlider;
	public GameObject mReward1BackLight;
	public GameObject mReward2BackLight;
	public GameObject mReward3BackLight;

	/// <summary>
	/// Reused holder for the amount Reward grants; it is reset to 0 on every call.
	/// </summary>
	private SecValueInt32 mRewardValue;
	private StringBuilder stringBuilder;


	private int mHeroIndex;

	private HDDefine.DungeonType mType;
	private int mOrder;

    public HDButton CloseButton;

	private HDDefine.WorldMapDifficultyType mDifficultyType;
	private int mWorld;

	/// <summary>
	/// Claim flags for this world's three star rewards, read from DataManager in Setting.
	/// </summary>
	HDStruct.WorldDungeonRewardInfo mWorldDungeonRewardInfo;

	HDStruct.WorldMapRewardData mWorldRewardData;

	List<HDStruct.WorldMapInfoData> vWorldMapDataList;
	List<HDStruct.WorldDungeonClearInfo> vWorldClearInfoList;

	/// <summary>
	/// Total stars across all clear records of the world, compared against 20, 40 and 60 for the
	/// three rewards.
	/// </summary>
	private int mStar;
	/// <summary>
	/// Number of cleared stages, capped at 19. Row r of the list shows vWorldMapDataList[clearCount
	/// - r].
	/// </summary>
	private int clearCount;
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

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

		// 초기 세팅
		DM = DataManager.instance;


		// Sends the base class delete hook down the same close path the close button uses.
		DeleteDelegate = new CloseDelegate(DeleteMethod);


        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;

		mRewardValue = new SecValueInt32();

	}
	
	protected override void StartPopup()
	{
	
	}
	
	protected override void EnablePopup()
	{
		// Keeps the scroll panel drawn above this popup's own panel: one depth higher, the same
		// sorting order and a render queue 10 higher.
		WorldSelectPanel.depth = m_Panel.depth + 1;
		WorldSelectPanel.sortingOrder = m_Panel.sortingOrder;
		WorldSelectPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
	}
	
	protected override void DisablePopup()
	{
	
	}
	
	protected override void UpdatePopup()
	{
		#region 세로 스크롤의 Update 부분.


		// The content has moved up past the current top row and the cursor is below its limit, so
		// rows are recycled from the top to the bottom.
		if (WorldSelectTrans.localPosition.y > JobCellIndex * mWorldSelectCellSize.y && sItemInventoryValue > JobCellIndex)
		{
			// UP DROP
			InvenCellPlusMinus = Mathf.CeilToInt((WorldSelectTrans.localPosition.y - JobCellIndex*mWorldSelectCellSize.y) / mWorldSelectCellSize.y);

			// Rows crossed is ceil((y - JobCellIndex*h)/h). With h = 150, JobCellIndex 2 and y =
			// 320 that is ceil(20/150) = 1 pass. The limit check stops early at the last stage.
			for (int i = 0; i < InvenCellPlusMinus; ++i)
			{
				if (sItemInventoryValue == JobCellIndex)
					break;

				// 아이템 셀 위치, 데이터 교환
				// 현재 보여지는 줄에서 8줄 밑으로 내리고
				WorldSelectCell cell = vWorldSelectCellList[(JobCellIndex - 2) % 8];

				// The top cell of the ring moves eight rows down, to just below the lowest one.
				// With clearCount 12 and JobCellIndex 2, cell 0 (row 0, index 12) goes to row 8.
				// After the increment it shows index 12 - 3 - 5 = 4.
				Vector3 localpos = cell.CellTrans.localPosition;
				localpos.y -= mWorldSelectCellSize.y * 8;
				cell.CellTrans.localPosition = localpos;

				// 인덱스는 1줄 보여지는 것으로 바꾸고
				JobCellIndex++;

				// 새로운 데이터를 셋팅한다.
				cell.Setting(vWorldMapDataList[clearCount - JobCellIndex - 5]);
			}

			// 만약 아무리 위로 올려도 현재 보여지지 않는 가장 아래로 끌어 내렸다면 잘못된 인덱스라 아이템 표시가 바뀌는 증상이 있었음
			// 이걸 위해 새로 바운드를 갱신해 주고 스프링을 끄도록 만든다
			WorldSelectScrollView.UpdateBounds();
			WorldSelectScrollView.DisableSpring();

		}
		else if (JobCellIndex > 2)
		{
			// 다시 위로 올린 상태에서 DOWN DROP
			if (WorldSelectTrans.localPosition.y < (JobCellIndex - 1) * mWorldSelectCellSize.y)
			{
				// The content has scrolled back above row JobCellIndex - 1, so the rows crossed
				// are counted the same way, measured upwards.
				InvenCellPlusMinus = Mathf.CeilToInt(((JobCellIndex - 1) * mWorldSelectCellSize.y -
					WorldSelectTrans.localPosition.y) / mWorldSelectCellSize.y);

				for (int i = 0; i < InvenCellPlusMinus; ++i)
				{
					if (JobCellIndex == 2)
						break;

					// The lowest cell of the ring, at row JobCellIndex + 5, moves eight rows up.
					// Continuing the example, JobCellIndex 3 picks cell 0, moves it back to row 0,
					// and after the decrement it shows index 12 - 2 + 2 = 12 again.
					WorldSelectCell cell = vWorldSelectCellList[(JobCellIndex + 5) % 8];

					Vector3 localpos = cell.CellTrans.localPosition;
					localpos.y += mWorldSelectCellSize.y * 8;
					cell.CellTrans.localPosition = localpos;

					JobCellIndex--;

					cell.Setting(vWorldMapDataList[clearCount - JobCellIndex + 2]);
				}

				WorldSelectScrollView.UpdateBounds();
				WorldSelectScrollView.DisableSpring();
			}
		}

		#endregion
	}
	
	protected override void LateUpdatePopup()
	{

	}

	public void Setting(HDDefine.WorldMapDifficultyType difficultyType, int world)
	{
		mDifficultyType = difficultyType;
		mWorld = world;

		DM.mDifficultyType = difficultyType;
		DM.mWorldMapNowWorldIndex = world;

		// The background sprite name is offset from the world index, so world 0 uses
		// ui_worldmap_24.
		mBackgroundSprite.spriteName = "ui_worldmap_" + (world + 24);

		// Stage data that the cells display; clearCount indexes into this list.
		vWorldMapDataList = DM.mWorldMapData.GetData(mDifficultyType, mWorld);

		// 현재 클리어 최대 스테이지 안내 리스트
		vWorldClearInfoList = DM.vWorldDungeonInfo[mDifficultyType][mWorld];

		mWorldRewardData = DM.mWorldRewardData.GetData(mDifficultyType, mWorld);

		mWorldDungeonRewardInfo = DM.vWorldDungeonRewardInfo[mDifficultyType][mWorld];

		// Text key built from the 1-based world number, so world 0 reads WorldMap_1WorldTitle.
		mTitleLabel.ForceText(TextManager.instance.GetText("WorldMap_" + (mWorld + 1) + "WorldTitle"));

		mStar = 0;

		for (int i = 0; i < vWorldClearInfoList.Count; ++i)
			mStar += vWorldClearInfoList[i].nStar;


		// The slider below divides the stars by three per stage, so 45 stars over 20 stages gives
		// 0.75.
		mNowStarCountLabel.ForceText(mStar.ToString());

		// 리워드 셋팅
		rewardSpriteSetting(mReward1Products, mWorldRewardData.eReward1Type);
		rewardSpriteSetting(mReward2Products, mWorldRewardData.eReward2Type);
		rewardSpriteSetting(mReward3Products, mWorldRewardData.eReward3Type);

		// 별 슬라이더 값 calc
		mStarSlider.value = (float)mStar / (float)(3 * vWorldMapDataList.Count);


		// A reward glows only while its threshold is met and it is unclaimed. Reward runs these
		// same checks again after a claim.
		if (mStar >= 20 && mWorldDungeonRewardInfo.bGetRewardFlag1 == false)
			mReward1BackLight.SetActive(true);
		else
			mReward1BackLight.SetActive(false);


		if (mStar >= 40 && mWorldDungeonRewardInfo.bGetRewardFlag2 == false)
			mReward2BackLight.SetActive(true);
		else
			mReward2BackLight.SetActive(false);


		if (mStar >= 60 && mWorldDungeonRewardInfo.bGetRewardFlag3 == false)
			mReward3BackLight.SetActive(true);
		else
			mReward3BackLight.SetActive(false);




        // 해상도에 따른 셀 사이즈 변경
        float bgScaleType = MainBackgroundSprite.width / 720f;

        // Cells are scaled from a 720-wide layout, using the screen width when the screen is
        // narrower than the background. For example, a 540 screen gives scale 0.75, so cells are
        // 505.5 × 112.5 and the widget width is cast to 505.
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
            bgScaleType = DM.ScreenSize.x / 720f;


        mWorldSelectCellSize = new Vector2(674f * bgScaleType, 150f * bgScaleType);


        WorldSelectGrid.cellWidth = mWorldSelectCellSize.x;
        WorldSelectGrid.cellHeight = mWorldSelectCellSize.y;

        // Every cell is switched on for the Reposition and ResetPosition calls. The loop further
        // down then hides the cells beyond clearCount.
        for (int i = 0; i < vWorldSelectCellList.Length; ++i)
		{
			vWorldSelectCellList[i].GetComponent<UIWidget>().width = (int)mWorldSelectCellSize.x;
			vWorldSelectCellList[i].gameObject.SetActive(true);
		}

		WorldSelectGrid.Reposition();
		WorldSelectScrollView.ResetPosition();


		clearCount = 0;
		// Counts the clear records whose flag is set.
		for (int i = 0; i < vWorldClearInfoList.Count ; ++i)
		{
			if (vWorldClearInfoList[i].bClearFlag == true)
				clearCount++;
		}

		// With all 20 cleared the count becomes 19, so the top cell reads index 19.
		if (clearCount == 20)
			clearCount--;


		// 처음 들어갈때 초기 스크롤 세팅
		sItemInventoryValue = clearCount - 5;

		// Puts the scroll cursor back at the top. With clearCount 7 or less the limit above is 2
		// or lower, so UpdatePopup never recycles.
		JobCellIndex = 2;

		for (int i = 0; i < vWorldSelectCellList.Length; ++i)
		{
			// Cell i shows stage index clearCount - i, highest first, and only clearCount + 1
			// cells are shown. For example, clearCount 3 shows indices 3, 2, 1, 0 in cells 0–3 and
			// hides the rest.
			if (i <= clearCount)
			{
				vWorldSelectCellList[i].gameObject.SetActive(true);
				vWorldSelectCellList[i].Setting(vWorldMapDataList[clearCount - i]);
			}
			else
			{
				vWorldSelectCellList[i].gameObject.SetActive(false);
			}
		}
	}

	public void Refresh()
	{
		for (int i = 0; i < vWorldSelectCellList.Length; ++i)
		{
			// Passes mHeroIndex to every cell, hidden ones included.
			vWorldSelectCellList[i].Refresh(mHeroIndex);

		}
	}

	//-------------------------------------------------------
	// 팝업 닫기
	//-------------------------------------------------------
	public void ClickClosePopup()
	{
		DeleteMethod();
	}


	//-------------------------------------
	// 팝업 닫는 델리게이트 메소드
	//-------------------------------------
	private void DeleteMethod()
	{
		ClosePopup();
	}



	public void ClickReward1()
	{
		// The threshold and claim flag are checked again, so clicking an unlit reward does
		// nothing.
		if (mStar >= 20 && mWorldDungeonRewardInfo.bGetRewardFlag1 == false)
		{
			Reward(0);
		}
	}



	public void ClickReward2()
	{
		// The same check as ClickReward1, at the 40-star threshold.
		if (mStar >= 40 && mWorldDungeonRewardInfo.bGetRewardFlag2 == false)
		{
			Reward(1);
		}
	}


	public void ClickReward3()
	{
		// The same check as ClickReward1, at the 60-star threshold.
		if (mStar >= 60 && mWorldDungeonRewardInfo.bGetRewardFlag3 == false)
		{
			Reward(2);
		}
	}


	private void Reward(int RewardIndex)
	{
		// Starts from 0 and Gold, so an index outside 0–2 grants 0 gold.
		mRewardValue.Value = 0;

		HDDefine.RewardType eRewardType = HDDefine.RewardType.Gold;

		switch (RewardIndex)
		{
			// Each case copies the amount and type for that reward and marks it claimed before
			// anything is granted.
			case 0:
				mRewardValue.Value = mWorldRewardData.sReward1Value.Value;
				eRewardType = mWorldRewardData.eReward1Type;

				mWorldDungeonRewardInfo.bGetRewardFlag1 = true;

				break;


			case 1:
				mRewardValue.Value = mWorldRewardData.sReward2Value.Value;
				eRewardType = mWorldRewardData.eReward2Type;

				mWorldDungeonRewardInfo.bGetRewardFlag2 = true;
				break;


			case 2:
				mRewardValue.Value = mWorldRewardData.sReward3Value.Value;
				eRewardType = mWorldRewardData.eReward3Type;

				mWorldDungeonRewardInfo.bGetRewardFlag3 = true;
				break;
		}


		
		// 우선 토스트로 어떤 보상을 받앗는지 안내하자

		// 보상 타입에 따라 처리
		switch (eRewardType)
		{
			// 골드, 자원
			case HDDefine.RewardType.Gold:
			{
				// Each reward type credits DataManager and shows a toast with the amount; the
				// attribute stone toasts also pass the element's name text.
				DM.addGold(mRewardValue.Value);
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("SellAllGetGoldText"), mRewardValue.Value), false);
			}
			break;


			case HDDefine.RewardType.Cash:
				DM.addCash(mRewardValue.Value);
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("GetMagicStoneText"), mRewardValue.Value), false);

				break;


			case HDDefine.RewardType.FireAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Fire, mRewardValue.Value);
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("FireAttStoneText"), mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.WaterAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Water, mRewardValue.Value);

				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("WaterAttStoneText"), mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.ThunderAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Thunder, mRewardValue.Value);

				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("ThunderAttStoneText"), mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.EarthAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Earth, mRewardValue.Value);


				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("EarthAttStoneText"), mRewardValue.Value), false);
				break;


			case HDDefine.RewardType.DarkAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Dark, mRewardValue.Value);

				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("DarkAttStoneText"), mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.LightAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Light, mRewardValue.Value);

				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("LightAttStoneText"), mRewardValue.Value), false);
				break;
				
			case HDDefine.RewardType.NeutralAttributeStone:
				DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Neutral, mRewardValue.Value);

				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardAttributeStoneText"), TextManager.instance.GetText("NeutralAttStoneText"), mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.Define1Ticket:
				// Ticket types add to sGambleDefines at index n - 1 and show n in the toast, so
				// Define3Ticket adds to sGambleDefines[2].
				DM.sGambleDefines[0].Value += mRewardValue.Value;
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardDefineWeaponText"), 1, mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.Define2Ticket:
				DM.sGambleDefines[1].Value += mRewardValue.Value;
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardDefineWeaponText"), 2, mRewardValue.Value), false);
				break;

			case HDDefine.RewardType.Define3Ticket:
				DM.sGambleDefines[2].Value += mRewardValue.Value;
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardDefineWeaponText"), 3, mRewardValue.Value), false);

				break;

			case HDDefine.RewardType.Define4Ticket:
				DM.sGambleDefines[3].Value += mRewardValue.Value;
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardDefineWeaponText"), 4, mRewardValue.Value), false);

				break;

			case HDDefine.RewardType.Define5Ticket:
				DM.sGambleDefines[4].Value += mRewardValue.Value;
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardDefineWeaponText"), 5, mRewardValue.Value), false);

				break;
			case HDDefine.RewardType.Define6Ticket:
				DM.sGambleDefines[5].Value += mRewardValue.Value;
				PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("WorldRewardDefineWeaponText"), 6, mRewardValue.Value), false);

				break;

		}


		// The save runs after every claim, including one whose type has no case and grants
		// nothing.
		DM.SaveDataFile();

		// restart...
		if (mStar >= 20 && mWorldDungeonRewardInfo.bGetRewardFlag1 == false)
			mReward1BackLight.SetActive(true);
		else
			mReward1BackLight.SetActive(false);


		// The same glow rules as in Setting, run again so the claimed reward's light goes off.
		if (mStar >= 40 && mWorldDungeonRewardInfo.bGetRewardFlag2 == false)
			mReward2BackLight.SetActive(true);
		else
			mReward2BackLight.SetActive(false);


		if (mStar >= 60 && mWorldDungeonRewardInfo.bGetRewardFlag3 == false)
			mReward3BackLight.SetActive(true);
		else
			mReward3BackLight.SetActive(false);

		// Rebuilds the world map for the current difficulty, then checks the main tab notices
		// again after the claim.
		DM.GM.WorldMapInitialize(DM.mDifficultyType);
		if (DataManager.instance.GM != null)
		{
			DataManager.instance.GM.MainTabNotiCheck();
		}
	}



	private void rewardSpriteSetting(GameObject[] objects, HDDefine.RewardType rType)
	{

		// Every slot is hidden first so that at most one category shows. objects needs at least
		// four entries for ticket rewards, and a type with no case leaves every slot hidden.
		for (int i = 0; i < objects.Length; ++i)
			objects[i].SetActive(false);

		switch(rType)
		{
			case HDDefine.RewardType.Gold:
				objects[0].SetActive(true);
				break;

			case HDDefine.RewardType.Cash:
				objects[1].SetActive(true);
				break;

			case HDDefine.RewardType.FireAttributeStone:
			case HDDefine.RewardType.WaterAttributeStone:
			case HDDefine.RewardType.ThunderAttributeStone:
			case HDDefine.RewardType.EarthAttributeStone:
			case HDDefine.RewardType.DarkAttributeStone:
			case HDDefine.RewardType.LightAttributeStone:
			case HDDefine.RewardType.NeutralAttributeStone:
			{
				objects[2].SetActive(true);
				// The icon suffix comes from the enum value: a type whose value is 6 gives
				// ui_attributestone3.
				objects[2].GetComponent<UISprite>().spriteName = "ui_attributestone" + (((int)rType - 4) + 1);
			}
			break;


			// 변신 이벤트용 소환 티켓 6개
			case HDDefine.RewardType.Define1Ticket:
			case HDDefine.RewardType.Define2Ticket:
			case HDDefine.RewardType.Define3Ticket:
			case HDDefine.RewardType.Define4Ticket:
			case HDDefine.RewardType.Define5Ticket:
			case HDDefine.RewardType.Define6Ticket:
				// All six ticket types share slot 3.
				objects[3].SetActive(true);
				break;

		}

	}

}
