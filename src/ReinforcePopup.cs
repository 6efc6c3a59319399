/*
 * Runs an equipment reinforcement screen: one base item is upgraded by consuming a
 * lower-or-equal-grade, unlocked material item chosen from a scrolling list of six recycled cells.
 * Setting builds the filtered material list, the cost and the before/after DPS preview, and
 * SelectItem works out the success chance from the grade gap. ClickReinforce then spends gold,
 * directly for low grades or after a server check in ReinforceCallback for grade 5 and up, and
 * switches aniState to Result. UpdatePopup advances that state on timers, calling ReinforceProcess
 * to roll the outcome and then unblocking touches. The success chance and its accumulated bonus
 * are shared through SuccessPercent, mBasicUO and mSelectUO, which Setting resets after every
 * attempt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using DormeBex;
using LitJson;


/// <summary>
/// 장비강화 팝업
/// </summary>
public class ReinforcePopup : PopupBase
{
	/// <summary>
	/// 애니메이션 상태머신용 enum
	/// </summary>
	enum ReinforeAniState
	{
		/// <summary>
		/// None is idle, Result waits one second before ReinforceProcess rolls the outcome, and End
		/// waits half a second before touches are released; Start is never assigned here.
		/// </summary>
		None,
		Start,
		Result,
		End,
	}

	/// <summary>
	/// 기본 강화 파트 오브젝트
	/// </summary>
	public InventoryObject BasicObject;
	/// <summary>
	/// Shows the same base item as BasicObject, but Setting labels it with the next reinforcement
	/// level to preview the result.
	/// </summary>
	public InventoryObject MixObject;
	/// <summary>
	/// 소모품(골드)
	/// </summary>
	public HDLabel GoldLabel;
	/// <summary>
	/// 소모품(캐시)
	/// </summary>
	public HDLabel CashLabel;
	/// <summary>
	/// 재료 선택창에서 능력치 퍼센트
	/// </summary>
	public HDLabel AbilityUpPercentLabel;
	/// <summary>
	/// DPS 타이틀 텍스트
	/// </summary>
	public HDLabel DPSTitleLabel;
	/// <summary>
	/// 좌측(강화하기 전 DPS)
	/// </summary>
	public HDLabel LeftDPSLabel;
	/// <summary>
	/// 우측(강화 후의 DPS)
	/// </summary>
	public HDLabel RightDPSLabel;
	/// <summary>
	/// 재료무기를 선택해 주세요 라벨
	/// </summary>
	public HDLabel MaterialLabel;

	/// <summary>
	/// 선택한 강화 재료 창에 들어가는 이미지 스프라이트(무기)
	/// </summary>
	public UISprite ItemSprite;
	/// <summary>
	/// 선택한 강화 재료 창에 들어가는 이미지 스프라이트(백그라운드)
	/// </summary>
	public UISprite ItemSpriteBackground;
	/// <summary>
	/// 재료가 +1,+2,...+성공일 때, 각각에 대한 몇 퍼센트 상승
	/// </summary>
	public HDLabel SuccessPercentUpLabel;
	/// <summary>
	/// SuccessPercentUpLabel 에 대한 +x% 글씨
	/// </summary>
	public HDLabel SuccessPercentUpButtonLabel;

	/// <summary>
	/// 무기강화에 필요한 재료
	/// </summary>
	public HDLabel NeedGoldLabel;

	/// <summary>
	/// 강화버튼
	/// </summary>
	public HDLabel ReinforceButtonLabel;

	/// <summary>
	/// 타입별 정렬 버튼 라벨
	/// </summary>
	public HDLabel SortLevelButtonLabel;
	/// <summary>
	/// 타입별 정렬 버튼 라벨
	/// </summary>
	public HDLabel SortGradeButtonLabel;
	/// <summary>
	/// 타입별 정렬 버튼 라벨
	/// </summary>
	public HDLabel SortReinforceButtonLabel;
	/// <summary>
	/// 타입별 정렬 버튼 라벨
	/// </summary>
	public HDLabel SortAttributeButtonLabel;

	/// <summary>
	/// 레벨순 정렬 버튼 라벨
	/// </summary>
	public HDLabel Level1ButtonLabel;

	/// <summary>
	/// 강화 실패연출 파티클
	/// </summary>
	public ParticleLabelScript FailedEffect;
	/// <summary>
	/// 강화 성공연출 파티클
	/// </summary>
	public ParticleLabelScript SuccessEffect;
	/// <summary>
	/// 강화 중 연출 파티클
	/// </summary>
	public ParticleSystem WriteEffect;

	/// <summary>
	/// 강화재료 선택 시, 이팩트 가리키기용 RectEffect 배열
	/// </summary>
	public HDRectEffect[] RectEffect;

	/// <summary>
	/// 강화재료 인벤토리 이동용 트랜스폼
	/// </summary>
	public Transform InventoryTrans;
	/// <summary>
	/// 인벤토리 패널
	/// </summary>
	public UIPanel InventoryPanel;
	/// <summary>
	/// 인벤토리 스크롤뷰
	/// </summary>
	public UIScrollView InventoryScrollView;

	/// <summary>
	/// Its cell width and height are overwritten in InventoryInitialize with the screen-scaled cell
	/// size.
	/// </summary>
	public UIGrid InventoryGrid;
	/// <summary>
	/// 인벤토리 강화 재료 아이템
	/// </summary>
	public UniversalInvenCell[] vInventoryCell;
	/// <summary>
	/// 인벤토리 정렬에 사용될 리스트
	/// </summary>
	List<UniversalObject> vInventoryItemList;
	/// <summary>
	/// 인벤토리 아이템 정렬 버튼들
	/// </summary>
	public UISprite[] InventorySortButtonsSprite;
	/// <summary>
	/// 인벤토리 아이템 정렬 버튼들
	/// </summary>
	public UIButton[] InventorySortButtons;

	/// <summary>
	/// 닫기 버튼
	/// </summary>
	public HDButton CloseButton;

	/// <summary>
	/// 현재 인벤토리의 시작 인덱스
	/// </summary>
	int InventoryCellIndex = 2;
	/// <summary>
	/// 강화할 기준의 인벤토리 인덱스
	/// </summary>
	int BasicIndex = -1;
	/// <summary>
	/// 강화할 재료 인벤토리 인덱스
	/// </summary>
	int SelectIndex = -1;
	/// <summary>
	/// Sort direction flags, one per sort button; each Click sort method toggles its flag first, so
	/// true sorts the primary key descending and false ascending.
	/// </summary>
	bool LevelSortFlag;
	bool GradeSortFlag;
	bool ReinforceFlag;
	bool AttributeFlag;

	/// <summary>
	/// Number of rows the scroll moved past the recycling threshold this frame, i.e. how many cells
	/// UpdatePopup may move at once.
	/// </summary>
	int InvenCellPlusMinus;
	/// <summary>
	/// 인벤토리 셀 사이즈
	/// </summary>
	Vector2 InventoryCellSize;

	/// <summary>
	/// Upper limit for InventoryCellIndex while scrolling down; Setting derives it from the
	/// material count, so with 30 or fewer items no downward recycling happens.
	/// </summary>
	int sItemInventoryValue = 2;
	DataManager DM;
	StringBuilder stringBuilder;
	/// <summary>
	///	강화될 백업 대상의 UO
	/// </summary>
	UniversalObject mBasicUO;
	/// <summary>
	/// 강화할 재료의 UO
	/// </summary>
	UniversalObject mSelectUO;

	/// <summary>
	/// 무조건 성공 플래그
	/// </summary>
	public bool UnconditionalSuccessFlag = false;
	/// <summary>
	/// 강화 성공 퍼센트
	/// </summary>
	int SuccessPercent;

	/// <summary>
	/// Gold price of one attempt, looked up in Setting from grade and current reinforcement and
	/// deducted either at click time or in ReinforceCallback.
	/// </summary>
	int needGold;

	/// <summary>
	/// Seconds spent in the current aniState; it is zeroed on every state change so each timer
	/// starts fresh.
	/// </summary>
	float WaitTime;

	/// <summary>
	/// Drives the timed result sequence in UpdatePopup; ClickReinforce and ReinforceCallback move
	/// it to Result, and Setting and DeleteMethod reset it to None.
	/// </summary>
	ReinforeAniState aniState = ReinforeAniState.None;
	/// <summary>
	/// 이전 골드 보유량
	/// </summary>
	long mInventoryGold;
	/// <summary>
	/// 이전 캐시 보유량
	/// </summary>
	long mInventoryCash;

	/// <summary>
	/// Last sort applied; IneventorySortRefresh reapplies it after a reinforcement so the list
	/// keeps its order.
	/// </summary>
	public HDDefine.SortType mInventorySortType;

	/// <summary>
	/// Counts VocPopup openings so BlockYes opens it at most once for this popup instance.
	/// </summary>
	int vocCount = 0;

	/// <summary>
	/// Caches tweens, panel and background, and registers DeleteMethod as DeleteDelegate, so
	/// closing through the base popup runs the same cleanup as the close button.
	/// </summary>
	protected override void InitializePopup()
	{
		// 오브젝트 얻기.
		m_MeObject = this.gameObject;
		m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
		m_TweenScale = this.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();

		m_Panel = GetComponent<UIPanel>();

		BackgroundObject = transform.Find("BackgroundPanel").gameObject;

		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

		DM = DataManager.instance;
		vInventoryItemList = new List<UniversalObject>();
		stringBuilder = new StringBuilder();

		DeleteDelegate = DeleteMethod;
		if (CloseButton != null)
		{
			CloseButton.NoButtonFlag = true;
		}
	}
	protected override void StartPopup()
	{

	}
	/// <summary>
	/// Keeps the inventory panel one depth above the popup panel and in the same sorting order so
	/// material cells render on top of the popup background.
	/// </summary>
	protected override void EnablePopup()
	{
		InventoryPanel.depth = m_Panel.depth + 1;
		InventoryPanel.sortingOrder = m_Panel.sortingOrder;
		InventoryPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;// 이 이상으로 올리지 말것.

	}
	protected override void DisablePopup()
	{


	}
	/// <summary>
	/// Recycles six cells as the list scrolls. Moving down, the top cell (InventoryCellIndex - 2) %
	/// 6 is moved six rows lower; moving up, the bottom cell (InventoryCellIndex + 3) % 6 is moved
	/// six rows higher. For example, with a cell height of 165, index 2 and y = 400: 400 &gt; 330,
	/// so ceil(70 / 165) = 1 row, cell 0 moves down 990 and the index becomes 3. Scrolling back
	/// picks (3 + 3) % 6 = 0, the same cell.
	/// </summary>
	protected override void UpdatePopup()
	{
		// 스크롤 유지될 인벤토리의 경우
		// 현재 스크롤 중인 셀 인덱스가 유지되는 인덱스보다 높을 경우
		if (InventoryTrans.localPosition.y > InventoryCellIndex * InventoryCellSize.y && sItemInventoryValue > InventoryCellIndex)
		{
			// Rounds up so that a partial row past the threshold still counts as a full row to
			// recycle.
			InvenCellPlusMinus = Mathf.CeilToInt((InventoryTrans.localPosition.y - (InventoryCellIndex * InventoryCellSize.y)) / InventoryCellSize.y);

			for (int i = 0; i < InvenCellPlusMinus; ++i)
			{
				// 유지되지 않는 셀 인덱스보다 높아지는 상황이 발생하면, 루프 종료.
				if (sItemInventoryValue == InventoryCellIndex)
				{
					break;
				}

				UniversalInvenCell tempCell = vInventoryCell[(InventoryCellIndex - 2) % 6];

				Vector3 tempPos = tempCell.CellTrans.localPosition;

				tempPos.y -= InventoryCellSize.y * 6f;

				tempCell.CellTrans.localPosition = tempPos;

				InventoryCellIndex++;

				// Rebinds the moved cell to the list position it now shows.
				tempCell.Init(InventoryCellIndex + Common.DefaultInventoryCount - 1);
			}

			// Bounds are recalculated after moving cells, and the spring is turned off so the
			// scroll view does not snap back toward the old content edges.
			InventoryScrollView.UpdateBounds();
			InventoryScrollView.DisableSpring();
		}
		// 현재 인벤토리의 셀 인덱스가 디폴트 인벤토리 셀 인덱스보다 높을 경우
		else if (InventoryCellIndex > 2)
		{
			// 스크롤 위치가 현재 셀 인덱스보다 낮을 경우.
			if (InventoryTrans.localPosition.y < (InventoryCellIndex - 1) * InventoryCellSize.y)
			{
				// 몇칸 가야하는 지 구함
				InvenCellPlusMinus = Mathf.CeilToInt(((InventoryCellIndex - 1) * InventoryCellSize.y - InventoryTrans.localPosition.y) / InventoryCellSize.y);

				for (int i = 0; i < InvenCellPlusMinus; ++i)
				{
					// 디폴트 셀 인덱스까지 내려가면, 루프 종료.
					if (InventoryCellIndex == 2)
					{
						break;
					}

					UniversalInvenCell tempCell = vInventoryCell[(InventoryCellIndex + 3) % 6];

					Vector3 tempPos = tempCell.CellTrans.localPosition;

					tempPos.y += InventoryCellSize.y * 6f;

					tempCell.CellTrans.localPosition = tempPos;

					InventoryCellIndex--;

					// With the index already decremented, the moved cell is bound to index - 2, so
					// going from 3 back to 2 rebinds it to position 0.
					tempCell.Init(InventoryCellIndex - 2);
				}

				InventoryScrollView.UpdateBounds();
				InventoryScrollView.DisableSpring();
			}
		}

		// Only Result and End advance here; None waits for ClickReinforce or the server callback
		// to start the sequence.
		switch (aniState)
		{
			case ReinforeAniState.Result:
				WaitTime += Time.deltaTime;
				if (WaitTime >= 1)
				{
					// The roll happens only after the one-second write effect has run, while
					// touches are still blocked.
					ReinforceProcess();
					aniState = ReinforeAniState.End;
					WaitTime = 0;
				}
				break;
			case ReinforeAniState.End:
				WaitTime += Time.deltaTime;
				if (WaitTime >= 0.5f)
				{
					DataManager.instance.TouchBlock(false);
					UnconditionalSuccessFlag = false;
					aniState = ReinforeAniState.None;
					WaitTime = 0;

					// mBasicUO was refreshed by Setting inside ReinforceProcess, so this compares
					// the post-attempt reinforcement with the maximum; when they match, the
					// congratulation popup offers only CompleteReinforce for both buttons.
					if (mBasicUO.stat.sReinforcement.Value == mBasicUO.stat.sMaxReinforcement.Value)
					{
						SelectPopup selectPopup = PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);

						selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("Common_Congratulation"), HDTextLanguage.TextManager.instance.GetText("ReinforceMaxMentText"), true, CompleteReinforce, CompleteReinforce, false);
						HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.ReinforceComplete, 1);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Closes the congratulation popup and then this popup, since a fully reinforced item has
	/// nothing left to do here.
	/// </summary>
	void CompleteReinforce()
	{
		if (!DM.mTutorialCompleteFlag)
		{
			TutorialManager.instance.endTutorial();
		}
		DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
		CloseReinforcePopup();
	}

	/// <summary>
	/// Updates the gold and cash labels only while this popup is topmost and only when the stored
	/// values differ, so text is not reformatted every frame.
	/// </summary>
	protected override void LateUpdatePopup()
	{
		if (DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
		{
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
	/// Rebuilds the whole screen for the item at SelectItemIndex and clears any selected material.
	/// It is called on open and again after every attempt or rejected selection, with sortFlag
	/// false so the current sort is kept.
	/// </summary>
	public void Setting(int SelectItemIndex, bool sortFlag = true)
	{
		aniState = ReinforeAniState.None;
		WaitTime = 0;

		BasicIndex = SelectItemIndex;
		vInventoryItemList.Clear();

		mBasicUO = DataManager.instance.GetInventoryItem(BasicIndex);
		// 설정되면 연산
		needGold = Common.WeaponReinforceCost[mBasicUO.stat.sGrade.Value - 1, mBasicUO.stat.sReinforcement.Value];
		NeedGoldLabel.text = string.Format(Common.numberFormat, needGold);

		// 강화될 장비 셋팅
		BasicObject.ItemSetting(BasicIndex, false);

		mInventoryGold = DM.sGold.Value;
		mInventoryCash = DM.sCash.Value;
		GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
		CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);

		// Materials must be of equal or lower grade, unlocked, and not the base item itself; the
		// grade rule keeps the grade difference used by the success tables non-negative.
		for (int i = 0; i < DataManager.instance.vInventoryItemList.Count; i++)
		{
			// 예외 처리.
			// 1. 같거나 낮은 등급만.
			// 2. 즐찾되지 않은 장비만. 그리고 선택된 장비는 같은 것도 피해야
			if (DataManager.instance.vInventoryItemList[i].stat.sGrade.Value <= mBasicUO.stat.sGrade.Value && !DataManager.instance.vInventoryItemList[i].stat.mLock && DataManager.instance.vInventoryItemList[i].UniversalIndex != BasicIndex)
			{
				vInventoryItemList.Add(DataManager.instance.vInventoryItemList[i]);
			}
		}

		for (int i = 0; i < 6; i++)
		{
			vInventoryCell[i].UnSelect();
		}

		MixObject.ItemSetting(BasicIndex, false);

 		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("+");
		stringBuilder.Append(mBasicUO.stat.sReinforcement.Value.ToString());
		BasicObject.ReinforcementLabel.text = stringBuilder.ToString();
		BasicObject.ReinforcementLabel.gameObject.SetActive(true);
		LeftDPSLabel.text = mBasicUO.stat.sDPS.Value.ToString();

		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("+");
		stringBuilder.Append(mBasicUO.stat.sReinforcement.Value + 1);
		MixObject.ReinforcementLabel.text = stringBuilder.ToString();
		MixObject.ReinforcementLabel.gameObject.SetActive(true);

		// Preview of the DPS after one more reinforcement: the level ability plus the per-grade
		// reinforce value times (reinforcement + 1) as a percent on both attack bounds. For
		// example, ability 10, reinforce value 5 and reinforcement 1 give 20, so 0.2; attack
		// 100–200 becomes 120–240, and with speed 1.5 the result is (360 × 0.5) / 1.5 = 120.
		float DPSUpValue = 0;
		long MinDPS = 0;
		long MaxDPS = 0;
		long RDPSValue;

		// 기본 각성 무기 어빌리티 증가값
		DPSUpValue += DataManager.instance.mWeaponeLevelData.GetWeaponInfo((HDDefine.Grade)(mBasicUO.stat.sGrade.Value - 1), mBasicUO.stat.sLevel.Value).mAbility;
		// 강화 무기 어빌리티 증가값
		DPSUpValue += Common.ReinforceAbilityValue[mBasicUO.stat.sGrade.Value - 1] * (mBasicUO.stat.sReinforcement.Value + 1);

		DPSUpValue *= 0.01f;

		MinDPS = mBasicUO.stat.sMinAtt.Value + (long)(mBasicUO.stat.sMinAtt.Value * DPSUpValue);
		MaxDPS = mBasicUO.stat.sMaxAtt.Value + (long)(mBasicUO.stat.sMaxAtt.Value * DPSUpValue);

		RDPSValue = (long)((MinDPS + MaxDPS) * 0.5f / mBasicUO.stat.sAttSpeed.Value);
		// Shows the new DPS and, in green NGUI color markup, the gain over the current DPS.
		RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", RDPSValue, RDPSValue - mBasicUO.stat.sDPS.Value);

		// 강화 성공확률 누적치 셋팅
		SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSuccPerText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value);

		SelectIndex = -1;

		#region 최대 강화 단계일 때
		// At maximum reinforcement both item labels turn red and the success text is replaced,
		// since no further attempt is allowed.
		if (mBasicUO.stat.sMaxReinforcement.Value == mBasicUO.stat.sReinforcement.Value)
		{
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("[FF0000]+");
			stringBuilder.Append(mBasicUO.stat.sReinforcement.Value);
			stringBuilder.Append("[-]");
			BasicObject.ReinforcementLabel.text = stringBuilder.ToString();
			MixObject.ReinforcementLabel.text = stringBuilder.ToString();
			AbilityUpPercentLabel.text = "";
			SuccessPercentUpLabel.text = HDTextLanguage.TextManager.instance.GetText("ReinforceComplete");
		}
		#endregion
		MaterialLabel.gameObject.SetActive(true);
		ItemSprite.gameObject.SetActive(false);

		SelectIndex = -1;
		mSelectUO = null;

		// Each scroll row adds 5 items beyond the first 30. For example, 43 items gives 2 +
		// ceil(13 / 5) = 5. With 30 or fewer items it is 2.
		sItemInventoryValue = 2;
		if (vInventoryItemList.Count > 30)
		{
			sItemInventoryValue += Mathf.CeilToInt(((float)vInventoryItemList.Count - 30) / 5f);
		}

		InventoryCellIndex = 2;

		InventoryInitialize();
		// 강화후 정렬이 변하지 않게 기본으로 등급순 정렬만하고 끝낸다.
		if (sortFlag)
		{
			LevelSortFlag = false;
			GradeSortFlag = false;
			ReinforceFlag = false;
			AttributeFlag = false;
			ClickGradeSort();
		}
		// 강화 정렬인 경우
		else
		{
			IneventorySortRefresh();
		}
	}

	/// <summary>
	/// Each Click sort method toggles its flag before sorting, so toggling here first leaves the
	/// direction unchanged and simply re-sorts the rebuilt list the same way.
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
	/// Sizes cells from a 660 × 165 layout scaled by the background width over 720, or by the
	/// screen width over 720 when the screen is narrower. Cells are shown only while
	/// DM.sItemInventoryValue + 4 exceeds their index; the others are hidden.
	/// </summary>
	void InventoryInitialize()
	{
		float tempPercent = MainBackgroundSprite.width / 720.0f;

		if (DM.ScreenSize.x < MainBackgroundSprite.width)
		{
			tempPercent = DM.ScreenSize.x / 720.0f;
		}
			//잡템정렬 인벤토리(덮개셀)
		InventoryCellSize = new Vector2(660.0f * tempPercent, 165.0f * tempPercent);

		InventoryGrid.cellWidth = InventoryCellSize.x;
		InventoryGrid.cellHeight = InventoryCellSize.y;

		for (int i = 0; i < vInventoryCell.Length; i++)
		{
			vInventoryCell[i].GetComponent<UIWidget>().width = (int)InventoryCellSize.x;
			vInventoryCell[i].GetComponent<UIWidget>().height = (int)InventoryCellSize.y;

			if (DM.sItemInventoryValue.Value + 4 > i)
			{
				vInventoryCell[i].EnableInit(vInventoryItemList);
			}
			// 해당 인벤토리의 셀은 비활성화.
			else
			{
				vInventoryCell[i].gameObject.SetActive(false);
			}
		}
		// The grid and scroll position are reset before cells are bound, so the first six cells
		// start at list positions 0–5 and InventoryCellIndex 2 matches the layout.
		InventoryGrid.Reposition();
		InventoryScrollView.ResetPosition();
		for (int i = 0; i < 6; i++)
		{
			if (DM.sItemInventoryValue.Value + 4 > i)
			{
				vInventoryCell[i].Init(i);
			}
		}

		// Clears any guaranteed-success choice and its highlight, since a rebuilt list has no
		// selected material.
		UnconditionalSuccessFlag = false;
		RectEffect[0].gameObject.SetActive(false);
		RectEffect[1].gameObject.SetActive(false);

		InventoryScrollView.enabled = true;
	}
	/// <summary>
	/// 강화재료 선택
	/// </summary>
	/// <param name="io">강화재료 인벤토리 셀</param>
	public void SelectItem(GameObject io)
	{
		// A cell with mObjectIndex -1 holds no item, so the click is ignored.
		InventoryObject inventoryObject = io.GetComponent<InventoryObject>();
		SelectIndex = inventoryObject.mObjectIndex;

		if (SelectIndex == -1)
		{
			return;
		}

		if (!DM.mTutorialCompleteFlag)
		{
			TutorialManager.instance.endTutorial();
		}
 
		#region 선택하는 순간 강화 가능 상태인지 체크
		// The grade gap between base and material indexes the success table; grade 7 uses its own
		// table. A zero entry means that material cannot be used, so a toast is shown and Setting
		// clears the selection while keeping the sort.
		mSelectUO = DataManager.instance.GetInventoryItem(SelectIndex);

		if (mBasicUO.stat.sGrade.Value == 7)
		{
			if (Common.ReinforceSuccess7GradePercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value] == 0)
			{
				DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ImpossibleReinforceItemText"), false);
				Setting(BasicIndex, false);
				return;
			}
		}
		else
		{
			if (Common.ReinforceSucccessPercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value] == 0)
			{
				DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ImpossibleReinforceItemText"), false);
				
				Setting(BasicIndex,false);
				return;
			}
		}
		#endregion
		// Any earlier guaranteed-success choice is dropped, because it was priced for the previous
		// material.
		UnconditionalSuccessFlag = false;
		RectEffect[0].gameObject.SetActive(false);
		RectEffect[1].gameObject.SetActive(false);
		for (int i = 0; i < 6; i++)
		{
			vInventoryCell[i].UnSelect();
		}
		MaterialLabel.gameObject.SetActive(false);
		inventoryObject.SelectRectSprite.SetActive(true);
		ItemSprite.gameObject.SetActive(true);
		ItemSprite.spriteName = DataManager.instance.GetInventoryItem(SelectIndex).SpriteName;
		Util.PerfectRectSetting(ItemSpriteBackground, ItemSprite, 0.05f);

		//강화성공확률 & 강화누적치 장비 클릭시 
		if (!UnconditionalSuccessFlag)
		{
			if (mBasicUO.stat.sGrade.Value == 7)
			{
				SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSucPerPlusText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value, Common.ReinforceSuccess7GradePercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value]);

				SuccessPercent = mBasicUO.stat.sReinforceSuccessAccPercent.Value + Common.ReinforceSuccess7GradePercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value];
				SuccessPercent = SuccessPercent >= 100 ? 100 : SuccessPercent;
			}
			else
			{
				SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSucPerPlusText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value, Common.ReinforceSucccessPercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value]);

				SuccessPercent = mBasicUO.stat.sReinforceSuccessAccPercent.Value + Common.ReinforceSucccessPercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value];
				SuccessPercent = SuccessPercent >= 100 ? 100 : SuccessPercent;
			}
		}
		else
		{
			if (mBasicUO.stat.sGrade.Value == 7)
			{
				int tempValue = Common.ReinforceSuccess7GradePercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value] * 2;
				if (100 <= tempValue)
				{
					tempValue = 100;
				}

				SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSucPerPlusText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value, tempValue);

				SuccessPercent = mBasicUO.stat.sReinforceSuccessAccPercent.Value + tempValue;
				SuccessPercent = SuccessPercent >= 100 ? 100 : SuccessPercent;
			}
			else
			{
				int tempValue = Common.ReinforceSucccessPercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value] * 2;
				if (100 <= tempValue)
				{
					tempValue = 100;
				}

				SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSucPerPlusText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value, tempValue);

				SuccessPercent = mBasicUO.stat.sReinforceSuccessAccPercent.Value + tempValue;
				SuccessPercent = SuccessPercent >= 100 ? 100 : SuccessPercent;
			}
		}
	}
	/// <summary>
	/// 강화하기 선택 시
	/// </summary>
	public void ClickReinforce()
	{
		// Checks run in order: a material must be selected, the item must be below maximum, and
		// gold must cover needGold; each failure shows a toast and changes nothing.
		if (SelectIndex == -1)
		{
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ReinforceSelectWeaponText"), false);
			return;
		}

		if (mBasicUO.stat.sReinforcement.Value >= mBasicUO.stat.sMaxReinforcement.Value)
		{
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WeaponReinforceMaxText"), false);
			return;
		}
		if (!DM.mTutorialCompleteFlag)
		{
			TutorialManager.instance.endTutorial();
		}

		if (needGold <= DataManager.instance.sGold.Value)
		{
			// Grade 5 and above first asks the server to allow the action; gold is deducted and
			// the animation started only in ReinforceCallback on result 0. Touches stay blocked
			// until the callback.
			if (mBasicUO.stat.sGrade.Value >= 5)
			{
				DataManager.instance.TouchBlock(true, true);

				// The request carries the account's counters and cash totals together with the
				// action name; the reply is handled by ReinforceCallback.
				string tempURL = Common.commonURL + "profiles/action"
					+ "?uuid=" + DataManager.instance.UniqueID
					+ "&action_count=" + DataManager.instance.sActionCount.Value
					+ "&token=" + DataManager.instance.mServerConfirmToken
					+ "&playtime=" + DataManager.instance.sTotalPlayLongTime.Value
					+ "&nowcash=" + DataManager.instance.sCash.Value
					+ "&getcash=" + DataManager.instance.sGetTotalMagicStone.Value
					+ "&usedcash=" + DataManager.instance.sUseTotalMagicStone.Value
					+ "&buycash=" + DataManager.instance.sBuyTotalMagicStone.Value
					+ "&code=" + Model.HDAppCheck.GetCode()
					+ "&appversion=" + Common.Version
					+ "&behavior=" + "Reinforce" 
					+ "&usecash=" + 1
					+ "&logger=" + NativeManager.Logger
					+ "&ij=" + DataManager.instance.ijCount.Value
					+ "&sp=" + DataManager.instance.spCount.Value
					+ "&purchase_count=" + DataManager.instance.pcCount.Value;

				LanviRex.NetworkManager.instance.DirectWeb_Request(tempURL, ReinforceCallback);
			}
			else
			{
				// Below grade 5 the gold is spent at once, touches are blocked, and the Result
				// state lets UpdatePopup call ReinforceProcess after one second.
				DataManager.instance.useGold(needGold);
				DataManager.instance.TouchBlock(true);
				WriteEffect.gameObject.SetActive(true);
				WriteEffect.Stop();
				WriteEffect.Play();

				HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.ReinforceMaterial, 1);

				RectEffect[0].gameObject.SetActive(false);
				RectEffect[1].gameObject.SetActive(false);

				WaitTime = 0;
				aniState = ReinforeAniState.Result;
			}
		}
		else
		{
			// 강화 골드 부족
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_GoldLack"), false);
		}
	}
	/// <summary>
	/// 실제 강화 처리
	/// </summary>
	void ReinforceProcess()
	{
		// Called from UpdatePopup once the Result wait ends. The material is always consumed and
		// the mission and achievement counters always advance, whether the roll succeeds or fails.
		MaterialLabel.gameObject.SetActive(true);
		ItemSprite.gameObject.SetActive(false);

		#region 무조건 성공일 시
		// The cash for guaranteed success is charged here, at roll time, not when the option is
		// chosen.
		if (UnconditionalSuccessFlag)
		{
			DataManager.instance.useCash(Common.WeaponReinforceBlessCost[mBasicUO.stat.sGrade.Value - 1]);
		}
		#endregion
		DataManager.instance.DeleteItem(SelectIndex);
		SelectIndex = -1;
		DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.ItemReinforce);
		DataManager.instance.addDailyMission(HDDefine.DailyMissionType.Reinfroce);
		DataManager.instance.AddAchievementCount(HDDefine.AchievementType.ItemReinforce, 1);
		// Random.Range with ints returns 0 to 99, so a SuccessPercent of 100 always succeeds and 0
		// never does.
		int tempValue = UnityEngine.Random.Range(0, 100);
		if (tempValue < SuccessPercent)
		{
			// A success clears the accumulated bonus that earlier failures built up.
			mBasicUO.stat.sReinforceSuccessAccPercent.Value = 0;
			SuccessEffect.gameObject.SetActive(true);
			SuccessEffect.StartEffect(DM.GM.mEffectParent, new Vector3(0,0,0));

			HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.ReinforceSuccess, 1);

			// DPS is read from the viewed dungeon before ReinforceItem so that the change shown
			// afterwards reflects this reinforcement; the world dungeon is swapped for the first
			// normal dungeon first.
			if (DM.mNowViewDungeon == HDDefine.DungeonType.WorldDungeon)
			{
				DM.mNowViewDungeon = HDDefine.DungeonType.NormalDungeon1;
			}
			long BeforeDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;

			DM.ReinforceItem(BasicIndex);

			// Setting reloads mBasicUO, so the switch below sees the new reinforcement level.
			Setting(BasicIndex, false);

			// When the new level is between 2 and 7 and does not exceed the item's grade, a toast
			// announces a newly opened skill.
			switch (mBasicUO.stat.sReinforcement.Value)
			{
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
					if (mBasicUO.stat.sGrade.Value >= mBasicUO.stat.sReinforcement.Value)
					{
						DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("NewSkillOpenMent"), false);
					}
					break;
			}

			// DPS change is shown only for an equipped item, after the dungeon's equipment info is
			// refreshed; both values are cast to int for display.
			if (mBasicUO.stat.mUseFlag)
			{
				if (DM.mNowViewDungeon == HDDefine.DungeonType.WorldDungeon)
				{
					DM.mNowViewDungeon = HDDefine.DungeonType.NormalDungeon1;
				}
				DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);

				long AfterDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;

                DM.GM.ShowDPSChange((int)BeforeDPS, (int)AfterDPS, DM.mNowViewDungeon);
			}
			#region 최상위 무기 강화완료 시 레전드이펙트
			DataManager.instance.LegendItemReinforce(mBasicUO.ItemInfoIndex);
			#endregion
			mSelectUO = null;
		}
		else
		{
			// A failure adds to the accumulated bonus from the failure table for the grade gap.
			// mSelectUO must still be set here, which is why Setting, which clears it, runs only
			// after this step.
			if (mBasicUO.stat.sGrade.Value == 7)
			{
				mBasicUO.stat.sReinforceSuccessAccPercent.Value += Common.ReinforceFailed7Exp[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value];
			}
			else
			{
				mBasicUO.stat.sReinforceSuccessAccPercent.Value += Common.ReinforceFailedExp[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value];
			}
			FailedEffect.gameObject.SetActive(true);
			FailedEffect.StartEffect(DM.GM.mEffectParent, new Vector3(0, 0, 0));

			HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.ReinforceFailed, 1);
			Setting(BasicIndex, false);

			mSelectUO = null;
		}	
	}
	/// <summary>
	/// 강화성공확률 & 강화누적치 버튼 클릭시
	/// </summary>
	public void ClickReinforcePercentUp()
	{
		// Needs a selected material. Equal grades exit silently, otherwise the confirmation popup
		// opens with the base table value for the grade gap, and it does nothing if guaranteed
		// success is already set.
		if (mSelectUO == null)
		{
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ReinforceSelectWeaponText"), false);
			return;
		}
		if (mSelectUO != null && mBasicUO.stat.sGrade.Value == mSelectUO.stat.sGrade.Value)
		{
			return;
		}
		if (!UnconditionalSuccessFlag)
		{
			if (mBasicUO.stat.sGrade.Value == 7)
			{
				UnconditionalPopup unconditionalPopup = DormeBex.PopupManager.instance.CreatePopup<UnconditionalPopup>(HDDefine.PopupType.UnconditionalPopup);
				unconditionalPopup.Setting(mBasicUO.stat.sGrade.Value, Common.ReinforceSuccess7GradePercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value]);
			}
			else
			{
				UnconditionalPopup unconditionalPopup = DormeBex.PopupManager.instance.CreatePopup<UnconditionalPopup>(HDDefine.PopupType.UnconditionalPopup);
				unconditionalPopup.Setting(mBasicUO.stat.sGrade.Value, Common.ReinforceSucccessPercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value]);
			}
		}
	}

	/// <summary>
	/// Turns on guaranteed success for the current material: the table value is doubled and capped
	/// at 100, then added to the accumulated bonus and capped again. For example, a table value of
	/// 40 becomes 80, plus 30 accumulated gives 110, so 100. The two rect effects mark the choice
	/// from opposite corners.
	/// </summary>
	public void ClickUnConditinal()
	{
		UnconditionalSuccessFlag = true;
		RectEffect[0].PosSetting(HDRectEffect.RectEffectStartPos.TopLeft);
		RectEffect[1].PosSetting(HDRectEffect.RectEffectStartPos.BottomRight);

		int tempValue;

		if (mBasicUO.stat.sGrade.Value == 7)
		{
			tempValue = Common.ReinforceSuccess7GradePercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value] * 2;

			if (100 <= tempValue)
			{
				tempValue = 100;
			}

			SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSucPerPlusText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value, tempValue);

			SuccessPercent = mBasicUO.stat.sReinforceSuccessAccPercent.Value + tempValue;
			SuccessPercent = SuccessPercent >= 100 ? 100 : SuccessPercent;
		}
		else
		{
			tempValue = Common.ReinforceSucccessPercent[mBasicUO.stat.sGrade.Value - mSelectUO.stat.sGrade.Value] * 2;

			if (100 <= tempValue)
			{
				tempValue = 100;
			}

			SuccessPercentUpLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceAccSucPerPlusText"), mBasicUO.stat.sReinforceSuccessAccPercent.Value, tempValue);

			SuccessPercent = mBasicUO.stat.sReinforceSuccessAccPercent.Value + tempValue;
			SuccessPercent = SuccessPercent >= 100 ? 100 : SuccessPercent;
		}
	}
	/// <summary>
	/// 닫기 버튼을 통해 닫음
	/// </summary>
	public void CloseReinforcePopup()
	{
		// Goes through DeleteMethod so this close path does the same cleanup as the registered
		// DeleteDelegate.
		DeleteMethod();
	}

	/// <summary>
	/// Stops and hides all effects and resets the animation state so a reopened popup starts idle,
	/// then refreshes the open inventory item popup and the inventory views so they reflect
	/// consumed or upgraded items before closing.
	/// </summary>
	void DeleteMethod()
	{
		SuccessEffect.gameObject.SetActive(false);
		FailedEffect.gameObject.SetActive(false);
		WriteEffect.Stop();
		WriteEffect.gameObject.SetActive(false);

		RectEffect[0].gameObject.SetActive(false);
		RectEffect[1].gameObject.SetActive(false);

		aniState = ReinforeAniState.None;
		WaitTime = 0;

        InventoryItemPopup itemPopup = PopupManager.instance.GetPopup<InventoryItemPopup>(HDDefine.PopupType.InventoryItemPopup);
        if (itemPopup != null)
        {
            itemPopup.Refresh();
        }

		DataManager.instance.GM.InventoryUseEquipRefresh();
		DataManager.instance.GM.InventoryRefresh();

		ClosePopup();
	}

	#region 인벤토리 관련 메쏘드
	/// <summary>
	/// 인벤토리 새로고침
	/// </summary>
	void InventoryRefresh ()
	{
		// Rebinds only the cells InventoryInitialize left active, using the same
		// DM.sItemInventoryValue + 4 rule, after the list has been re-sorted.
		for (int i = 0; i < 6; i++)
		{
			if (DM.sItemInventoryValue.Value + 4 > i)
			{
				vInventoryCell[i].Refresh();
			}
		}
	}

	#region 신 정렬 작업
	/// <summary>
	/// 인벤토리 아이템 정렬 버튼 스프라이트 스이치
	/// </summary>
	/// <param name="index">0:레벨순, 1:등급순, 2:강화순, 3:속성순</param>
	void sortButtonChangeImage(int index)
	{
		// Index 0 to 3 follows the button order level, grade, reinforce, attribute; the chosen
		// button gets the selected sprite for both its sprite and its normal state, and the others
		// get the unselected one.
		for (int i = 0; i < 4; ++i)
		{
			if(i== index)
			{
				InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
				InventorySortButtons[i].normalSprite = "ui_inven_4";
			}
			else
			{
				InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
				InventorySortButtons[i].normalSprite = "ui_inven_5";
			}
		}
	}
	/// <summary>
	/// 레벨순 정렬 버튼 클릭(1)
	/// </summary>
	public void ClickLevelSort ()
	{		
		// Toggles the direction, then sorts by level, descending when the flag is true and
		// ascending when false; equal levels always fall back to DPS descending. It records the
		// sort type and refreshes the cells.
		LevelSortFlag = !LevelSortFlag;
		if(LevelSortFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 레벨 순으로 정렬을 한다.
				if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
				{
					return -1;
				}
				else if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
				{
					return 1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 레벨 순으로 정렬을 한다.
				if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
				{
					return 1;
				}
				else if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
				{
					return -1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		mInventorySortType = HDDefine.SortType.Level;
		InventoryRefresh();
		sortButtonChangeImage(0);
	}
	/// <summary>
	/// 등급별 정렬 버튼 클릭
	/// </summary>
	public void ClickGradeSort ()
	{		
		// Same pattern as ClickLevelSort with grade as the primary key; ties are broken by DPS
		// descending in both directions.
		GradeSortFlag = !GradeSortFlag;
		if(GradeSortFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 등급 순으로 정렬을 한다.
				if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
				{
					return -1;
				}
				else if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
				{
					return 1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 등급 순으로 정렬을 한다.
				if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
				{
					return 1;
				}
				else if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
				{
					return -1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		mInventorySortType = HDDefine.SortType.Grade;
		InventoryRefresh();
		sortButtonChangeImage(1);
	}
	/// <summary>
	/// 강화별 정렬 버튼 클릭
	/// </summary>
	public void ClickReinforceSort ()
	{		
		// Same pattern with reinforcement level as the primary key and DPS descending for ties.
		ReinforceFlag = !ReinforceFlag;
		if(ReinforceFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 강화 순으로 정렬을 한다.
				if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
				{
					return -1;
				}
				else if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
				{
					return 1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 강화 순으로 정렬을 한다.
				if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
				{
					return 1;
				}
				else if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
				{
					return -1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		mInventorySortType = HDDefine.SortType.Reinforce;
		InventoryRefresh();
		sortButtonChangeImage(2);
	}
	/// <summary>
	/// 속성 별로 정렬
	/// </summary>
	public void ClickAttributeSort ()
	{		
		// Same pattern using the attribute type's ordering as the primary key and DPS descending
		// for ties.
		AttributeFlag = !AttributeFlag;
		if(AttributeFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 속성 순으로 정렬을 한다.
				if (u1.stat.mAttributeType > u2.stat.mAttributeType)
				{
					return -1;
				}
				else if (u1.stat.mAttributeType < u2.stat.mAttributeType)
				{
					return 1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				// 1차 적으로 속성 순으로 정렬을 한다.
				if (u1.stat.mAttributeType > u2.stat.mAttributeType)
				{
					return 1;
				}
				else if (u1.stat.mAttributeType < u2.stat.mAttributeType)
				{
					return -1;
				}
				else
				{
					// 2차 적으로 DPS 순으로 정렬을 한다.
					if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
					{
						return -1;
					}
					else if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				}
			});
		}
		mInventorySortType = HDDefine.SortType.Attribute;
		InventoryRefresh();
		sortButtonChangeImage(3);
	}
	/// <summary>
	/// 인벤토리 확장 버튼 클릭
	/// </summary>
	public void PlusInventory()
	{
		// Expands the inventory through DataManager; the cells here are not rebuilt by this call.
		DataManager.instance.InventoryPlus();
	}
	#endregion
	#endregion

	/// <summary>
	/// Releases the touch block first, so every outcome, including network failure, leaves the
	/// screen usable. Only result 0 spends gold and starts the Result animation; the other handled
	/// codes show a popup and leave aniState at None, and an unlisted result does nothing.
	/// </summary>
	void ReinforceCallback(LanviRex.LanviRexCode netCode, string strResult)
	{
		DataManager.instance.TouchBlock(false);
		DataManager.instance.mStoreBuyingFlag = false;
		switch (netCode)
		{
			case LanviRex.LanviRexCode.NetworkSuccess:
				JsonData jd = JsonMapper.ToObject(strResult);

				// The server's action_count replaces the local one on results 0 and -2, and the
				// data file is saved on those paths.
				switch (int.Parse(jd["result"].ToString()))
				{
					case 0:
						DataManager.instance.IsAbusingUser = false;
						DataManager.instance.sActionCount.Value = int.Parse(jd["action_count"].ToString());
						DataManager.instance.useGold(needGold);
						DataManager.instance.TouchBlock(true);
						WriteEffect.gameObject.SetActive(true);
						WriteEffect.Stop();
						WriteEffect.Play();

						HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.ReinforceMaterial, 1);

						RectEffect[0].gameObject.SetActive(false);
						RectEffect[1].gameObject.SetActive(false);

						WaitTime = 0;
						aniState = ReinforeAniState.Result;

						DataManager.instance.SaveDataFile();
						break;
					// The account is flagged and a popup is shown whose confirm button runs
					// BlockYes.
					case -10:
						DataManager.instance.IsAbusingUser = true;

						SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
						selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText")
							, HDTextLanguage.TextManager.instance.GetText("BlockCommentText")
							, true, BlockYes, null, false);
						break;
					case -1:
						selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
						selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText")
							, HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText")
							, true, ErrorCallback, null, false);

						break;
					// The abuse counter is raised, a report is pushed through tempSlack, and the
					// popup's confirm button only closes it.
					case -2:

						// 어뷰징 카운트 추가
						DataManager.instance.sAbusingCount.Value++;
						// 어뷰징 발생, 슬랙으로 전송
						Model.Slack tempSlack = new Model.Slack();
						tempSlack.PushAbusing(Model.Slack.Channel.Abusing);
						DataManager.instance.sActionCount.Value = int.Parse(jd["action_count"].ToString());
						DataManager.instance.SaveDataFile();
						
						selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
						selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText")
							, HDTextLanguage.TextManager.instance.GetText("AbusingCommentText")
							, true, AbusingCheckYes, null, true);
						break;
					
					case -4:
						DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
						break;
				}
				break;
			// Poor or unreachable network shows a single error popup; the gold and the selection
			// are left untouched.
			case LanviRex.LanviRexCode.NetworkPoor:
			case LanviRex.LanviRexCode.NotReachable:
				DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
				break;
		}
	}

	/// <summary>
	/// vocCount keeps repeated confirmations from opening more than one VocPopup while this popup
	/// instance exists.
	/// </summary>
	void BlockYes()
	{
		if (vocCount == 0)
		{
			PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
			vocCount++;
		}
	}

	/// <summary>
	/// Closes the abuse notice and nothing more; the attempt is not retried.
	/// </summary>
	void AbusingCheckYes()
	{
		PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
	}

	// 네트워크 오류 시
	void ErrorCallback()
	{
		// Closes the network error notice without retrying the request.
		PopupManager.instance.CloseSelectPopup (HDDefine.PopupType.SelectPopup);
	}
}
