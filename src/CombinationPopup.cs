using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// 조합실
/// </summary>
public class CombinationPopup : DormeBex.PopupBase {

	/// <summary>
	/// 인벤토리 기본the index of what cell was located in
	/// </summary>
	private int InventoryCellIndex = 2;

	/// <summary>
	/// 조합하려는 아이템의 스탯the index of the item to combine 
	/// </summary>
	private int BasicIndex = -1;

	/// <summary>
	/// 조합재료로 선택된 아이템의 스탯the index of the item to add to BasicIndex item
	/// </summary>
	private int SelectIndex = -1;

	/// <summary>
	/// 인벤토리에 가지고 있는 재료 아이템의 개수the number of items that can be an ingredient 
	/// </summary>
	private int sItemInventoryValue = 2;


	public InventoryObject BasicObject;					//조합하려는 아이템the item to combine
	public InventoryObject MixObject;					//합성대상 재료가 되는 오브젝트the ingredient of the combination

	public HDLabel GoldLabel;							//조합비용the cost of combination
	public HDLabel CashLabel;							//캐쉬
	public HDLabel NeedGoldLabel; 						//현재 필요한 골드

	public HDLabel CombinationButtonLabel;				//조합 버튼 텍스트
	public HDLabel SortLevelButtonLabel;				//레벨 정렬 버튼 텍스트
	public HDLabel SortGradeButtonLabel;				//등급 정렬 버튼 텍스트
	public HDLabel SortReinforceButtonLabel;			//강화도 정렬 버튼 텍스트
	public HDLabel SortAttributeButtonLabel;			//속성 정렬 버튼 텍스트
	public HDLabel Level1ButtonLabel;					//랜덤 합성 버튼 텍스트

	public UISprite MixStarSprite;						//목표 아이템 등급 스프라이트
	public UISprite MixUniversalSprite;					//범용 아이템 조합 이미지
	public UISprite MixAttributeSprite;					//속성 아이템 조합 이미지
	public HDLabel MixOkayButtonLabel;					//랜덤으로 조합하기 버튼텍스트
	public GameObject MixOkayObject;					//랜덤으로 조합하기 버튼
	public GameObject MixQuestionObject;				//조합 버튼텍스트
	public GameObject CombinationButtonObject;			//조합버튼오브젝트
	public ParticleSystem mMixParticleSystem;			//조합완성 파티클 시스템

	private bool mClickFlag;							//버튼이중클릭방지

	public Transform InventoryTrans;					//인벤토리 스크롤의 transform
	public UIPanel InventoryPanel;						//인벤토리 스크롤의 panel
	public UIScrollView InventoryScrollView;			//인벤토리 스크롤 뷰
	public UIGrid InventoryGrid;						//인벤토리 스크롤의 셀
	public UniversalInvenCell[] vInventoryCell;			//보여줄 인벤토리 셀
	private List<UniversalObject> vInventoryItemList;	//인벤토리리스트


	public UISprite[] InventorySortButtonsSprite;		//정렬버튼 스프라이트
	public UIButton[] InventorySortButtons;				//정렬버튼

	//정렬버튼 플래그
	private bool LevelSortFlag;
	private bool GradeSortFlag;
	private bool ReinforceFlag;
	private bool AttributeFlag;
	
	private int InvenCellPlusMinus;						//인벤토리 셀 플러스 마이너스
	private Vector2 InventoryCellSize;					//인벤토리 셀 사이즈

	private DataManager DM;								//데이터 매니저
	private StringBuilder stringBuilder;				//스트링 빌더

	public Transform[] mMoveParticle;					//합성 진행시 보여줄 아이템의 트랜스폼(재배)
	public GameObject[] mMoveParticleObject;			//합성 진행시 보여줄 아이템의 오브젝트(재배)

	public HDButton CloseButton;


	private int needGold;								//필요한 골드

	private float WaitTime;								//기다리는 시간
	private float MoveTime;								//이동하는 시간

	private long mInventoryGold;						//현재 솔룸에 보여지는 골드
	private long mInventoryCash;						//현재 솔룸에 보여지는 캐시

	private UniversalObject mNowGambleUO;				//뭔도르프 통신 세팅

	private HDDefine.Grade BasicGrade;					//기존 등급

	private enum CombinationAniState {					//합성 단계
		None,
		Start,
		Result,
		End
	
	}

	private CombinationAniState aniState;

	private int MixCompleteIndex = -1;					//합성이 완성되면 보여줄 아이템의 인벤토리 인덱스
	private int vocCount;

	protected override void InitializePopup(){
		m_MeObject = gameObject;
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
		m_TweenScale = GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = GetComponent<UIPanel>();
		BackgroundObject = transform.Find("BackgroundPanel").gameObject;

		//조합실 open animation
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

		DM = DataManager.instance;

		//인벤토리 리스트 초기화
		vInventoryItemList = new List<UniversalObject>();

		stringBuilder = new StringBuilder();

		if(CloseButton != null){
			CloseButton.NoButtonFlag = true;
		}
	}

	protected override void StartPopup(){

	}

	protected override void EnablePopup(){
		//set depth

		//인벤토리 패널
		InventoryPanel.depth = m_Panel.depth + 1;
		InventoryPanel.sortingOrder = m_Panel.sortingOrder;
		InventoryPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
	}

	protected override void DisablePopup(){
	
	}

	protected override void UpdatePopup(){
		//인벤토리 스크롤 처리
		//하단으로 스크롤할때 
		if(InventoryTrans.localPosition.y > InventoryCellIndex * InventoryCellSize.y
		   && sItemInventoryValue > InventoryCellIndex){

			//delta 가져오기
			InvenCellPlusMinus = Mathf.CeilToInt(
				(InventoryTrans.localPosition.y - InventoryCellIndex * InventoryCellSize.y) / InventoryCellSize.y);

			//움직인 크기만큼 셀 갱신
			for(int i = 0; i < InvenCellPlusMinus; i++){
				//셀의 최대 크기 index에 도달하면 종료
				if(sItemInventoryValue == InventoryCellIndex){
					break;
				}


				// Recycles the cell that has scrolled off the top: six cells are reused, so the
				// one at (index-2)%6 moves down six rows and is rebound to the next inventory row.
				// With InventoryCellIndex 2, cell 0 is moved and then bound to row
				// Common.DefaultInventoryCount+2.
				UniversalInvenCell tempCell = vInventoryCell[(InventoryCellIndex - 2) % 6];
				Vector3 tempVec = tempCell.CellTrans.localPosition;
				tempVec.y -= InventoryCellSize.y * 6f;
				tempCell.CellTrans.localPosition = tempVec;

				InventoryCellIndex++;
				tempCell.Init(InventoryCellIndex + Common.DefaultInventoryCount - 1);
			}

			// Bounds must be recomputed after cells move, and spring is disabled so the scroll
			// view does not snap back to the old bounds.
			InventoryScrollView.UpdateBounds();
			InventoryScrollView.DisableSpring();

		//상단으로 스크롤할때
		}else if(InventoryCellIndex > 2){
			if(InventoryTrans.localPosition.y < (InventoryCellIndex - 1) * InventoryCellSize.y){
				//delta 가져오기
				InvenCellPlusMinus = Mathf.CeilToInt(
					((InventoryCellIndex - 1) * InventoryCellSize.y - InventoryTrans.localPosition.y) / InventoryCellSize.y);

				//움직인 크기만큼 셀 갱신
				for(int i = 0; i < InvenCellPlusMinus; i++){
					//셀의 최소 크기 index에 도달하면 종료
					if(InventoryCellIndex == 2){
						break;
					}


					// Reverse of the downward step: the cell at (index+3)%6 is the bottom-most of
					// the six, so it moves up six rows and is rebound to the row now entering at
					// the top. Index never drops below 2, which keeps the first two rows fixed.
					UniversalInvenCell tempCell = vInventoryCell[(InventoryCellIndex + 3) % 6];
					Vector3 tempVec = tempCell.CellTrans.localPosition;
					tempVec.y += InventoryCellSize.y * 6f;
					tempCell.CellTrans.localPosition = tempVec;

					InventoryCellIndex--;
					tempCell.Init(InventoryCellIndex - 2);
				}

				InventoryScrollView.UpdateBounds();
				InventoryScrollView.DisableSpring();
			}
		}


		//애니메이션 단계 체크 
		switch(aniState){
			case CombinationAniState.Result:
				WaitTime += Time.deltaTime;
				// MoveTime runs seven times faster than real time and drives the orbit angle; the
				// radius shrinks as 4 - MoveTime/4, so after about 16/7 seconds it is clamped at 0
				// and the orbiting items meet in the centre.
				MoveTime += Time.deltaTime * 7f;


				//합성 대상 재료가 시계 방향으로 돌아가는 효과를 연출
				float waveScale = 4f - MoveTime/4f;
				if(waveScale < 0f){
					waveScale = 0f;
				}

				for(int i = 0; i < mMoveParticle.Length; i++){
					// Each particle is offset by 90 radians (not degrees) of phase, spreading them
					// around the circle; radius in pixels is 70 × waveScale, so it starts at 280.
					Vector2 waveVec = new Vector2(Mathf.Sin(MoveTime + 90 * i),
						Mathf.Cos(MoveTime + 90 * i)) * (70f * waveScale);
					mMoveParticle[i].localPosition = Vector2.zero + waveVec;
				}

				//합성 완료 애니메이션 표시
				if(WaitTime >= 2.2f){
					for(int i = 0; i < mMoveParticleObject.Length; i++){
						mMoveParticleObject[i].SetActive(false);
					}

					mMixParticleSystem.gameObject.SetActive(true);
					mMixParticleSystem.Stop();
					mMixParticleSystem.Play();

					aniState = CombinationAniState.End;
					WaitTime = 0f;
				}


				break;
			case CombinationAniState.End:
				WaitTime += Time.deltaTime;
				// A further half second passes before the result popup opens and touch is
				// unblocked; the tutorial path opens the same popup with a Tutorial gamble type.
				if(WaitTime >= 0.5f){
					//튜토리얼일시 바로 결과 띄우기
					if(!DM.mTutorialCompleteFlag){
						CombinationResultPopup tempPopup = DormeBex.PopupManager.instance.CreatePopup<CombinationResultPopup>(HDDefine.PopupType.CombinationResultPopup);
						tempPopup.Setting(MixCompleteIndex, HDDefine.ItemGambleType.Tutorial);
					}else{
						CombinationResultPopup tempPopup = DormeBex.PopupManager.instance.CreatePopup<CombinationResultPopup>(HDDefine.PopupType.CombinationResultPopup);
						tempPopup.Setting(MixCompleteIndex, HDDefine.ItemGambleType.Mix);
					}
					DataManager.instance.TouchBlock(false, false);
					aniState = CombinationAniState.None;
					WaitTime = 0f;
				}
				break;
		}
	}

	protected override void LateUpdatePopup(){
		// Funds labels update only while this popup is on top, and only when the value changed, so
		// text is not rebuilt every frame.
		if(DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType){
			//자금 표시해줄 라벨 세팅
			if(mInventoryGold != DM.sGold.Value){
				GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
				mInventoryGold = DM.sGold.Value;
			}
			if(mInventoryCash != DM.sCash.Value){
				CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
				mInventoryCash = DM.sCash.Value;
			}
		}
	}

	/// <summary>
	/// 입장시 데이터 세팅
	/// </summary>
	/// <param name="SelectItemIndex"> Select item index.(조합 하려는 아이템의 인벤토리 인덱스)</param>
	public void Setting(int SelectItemIndex){
		// Clears the completion flag so SelectItem accepts a material again on re-entry or after a
		// chained merge.
		DataManager.instance.mMixCompleteFlag = false;

		//조합하는 아이템의 인벤토리 인벤스
		BasicIndex = SelectItemIndex;

		//리스트 초기화
		vInventoryItemList.Clear();

		//인벤토리 리스트에서 조합하려는 아이템 정보 가져오기
		UniversalObject tempItem = DM.GetInventoryItem(BasicIndex);

		//기존 아이템 등급 환산
		BasicGrade = ((HDDefine.Grade)tempItem.stat.sGrade.Value - 1);

		//조합하려는 아이템 오브젝트 세팅
		BasicObject.ItemSetting(BasicIndex);

		//조합시 소모 재화
		needGold = Common.CombinationCost[tempItem.stat.sGrade.Value - 1];
		NeedGoldLabel.text = string.Format(Common.numberFormat, needGold);

		//라벨 플레이
		GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);

		CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);

		//가진 재료 리스트 입력
		for(int i = 0; i < DM.vInventoryItemList.Count; i++){
			// A material must match the grade, be unlocked, be at max level and max reinforcement,
			// and must not be the base item itself.
			if(DM.vInventoryItemList[i].stat.sGrade.Value == tempItem.stat.sGrade.Value 
			   && !DM.vInventoryItemList[i].stat.mLock
			   && DM.vInventoryItemList[i].stat.sLevel.Value == DM.vInventoryItemList[i].stat.sMaxLevel.Value
			   && DM.vInventoryItemList[i].stat.sReinforcement.Value == DM.vInventoryItemList[i].stat.sMaxReinforcement.Value
			   && DM.vInventoryItemList[i].UniversalIndex != BasicIndex){
				vInventoryItemList.Add(DM.vInventoryItemList[i]);
			}
		}

		//초기화
		for(int i = 0; i < 6; i++){
			vInventoryCell[i].UnSelect();
		}
		MixObject.ItemSetting(-1);

		SelectIndex = -1;

		//조합할 아이템이 합성으로 만들수 있는 아이템의 등급
		//조합할 등급에 표시해줄 별 이미지 변경
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("star");
		// The target star sprite is one grade above the base item, e.g. grade 3 shows "star4".
		stringBuilder.Append(tempItem.stat.sGrade.Value + 1);
		MixStarSprite.spriteName = stringBuilder.ToString();

		//인벤토리 갯수계산
		sItemInventoryValue = 2;
		if(vInventoryItemList.Count > 30){
			sItemInventoryValue += Mathf.CeilToInt((vInventoryItemList.Count - 30f)/5f);
		}

		//인벤토리 기본 Cell index 초기화
		InventoryCellIndex = 2;

		InventoryInitialize();

		//이미지 리셋
		MixUniversalSprite.gameObject.SetActive(false);
		MixAttributeSprite.gameObject.SetActive(false);

		//버튼이미지리셋
		MixOkayObject.SetActive(false);
		MixQuestionObject.SetActive(true);
		CombinationButtonObject.SetActive(true);

		//파티클 리셋
		mMixParticleSystem.gameObject.SetActive(false);

		aniState = CombinationAniState.None;
		WaitTime = 0f;

		for(int i = 0; i < mMoveParticleObject.Length; i++){
			mMoveParticleObject[i].SetActive(false);
		}

		LevelSortFlag = false;
		GradeSortFlag = false;
		ReinforceFlag = false;
		AttributeFlag = false;

		mClickFlag = false;
	}

	/// <summary>
	/// 셀크기 세팅
	/// </summary>
	private void InventoryInitialize(){
		//셀 초기 크기 체크
		float SizeRatio = MainBackgroundSprite.width / 720f;

		if(DM.ScreenSize.x < MainBackgroundSprite.width){
			SizeRatio = DM.ScreenSize.x /720f;
		}

		//초기 셀크기 입력
		InventoryCellSize = new Vector2(660f * SizeRatio, 165f * SizeRatio);

		//셀 초기 크기 변경
		InventoryGrid.cellWidth = InventoryCellSize.x;
		InventoryGrid.cellHeight = InventoryCellSize.y;

		//하위 셀들 크기변경 
		for(int i = 0; i < vInventoryCell.Length; i++){
			// Widget sizes are integers, so the scaled size is truncated here while the grid keeps
			// the fractional size.
			vInventoryCell[i].GetComponent<UIWidget>().width = (int)InventoryCellSize.x;
			vInventoryCell[i].GetComponent<UIWidget>().height = (int)InventoryCellSize.y;

			//인벤토리 갯수에 따라서 셀 초기화 
			if(DM.sItemInventoryValue.Value + 4 > i){
				vInventoryCell[i].EnableInit(vInventoryItemList);
			}else{
				vInventoryCell[i].gameObject.SetActive(false);
			}
		}

		//스크롤뷰 초기화 
		InventoryGrid.Reposition();
		InventoryScrollView.ResetPosition();
		
		//하위 cell에 인벤토리 그누도트 인덱스 입력 
		for(int i = 0; i < 6; i++){
			if(DM.sItemInventoryValue.Value + 4 > i){
				vInventoryCell[i].Init(i);
			}
		}

		mNowGambleUO = null;
	}

	/// <summary>
	/// 재료 아이템 선택 
	/// </summary>
	/// <param name="io">Io.</param>
	public void SelectItem(GameObject io){
		// SelectIndex is set before the guard, so an empty cell (-1) also clears the current
		// selection.
		SelectIndex = io.GetComponent<InventoryObject>().mObjectIndex;

		// Once a merge has completed, further selections are ignored until Setting clears the
		// flag.
		if(SelectIndex == -1 || DataManager.instance.mMixCompleteFlag){
			return;
		}

		//셀초기화
		for(int i = 0; i < 6; i++){
			vInventoryCell[i].UnSelect();
		}

		//아이템 세팅
		io.GetComponent<InventoryObject>().SelectRectSprite.SetActive(true);
		MixObject.ItemSetting(SelectIndex);
		
		//튜토리얼 종료
		if(!DM.mTutorialCompleteFlag){
			TutorialManager.instance.endTutorial();
		}
	}

	/// <summary>
	/// 조합 버튼		
	/// </summary>
	public void ClickMix(){
		// mClickFlag blocks re-entry while this handler runs; it is reset at the end of the
		// method, including after a network request is only sent.
		if(mClickFlag || SelectIndex == -1){
			return;
		}

		mClickFlag = true;

		//골드가 충분할경우 
		if(DataManager.instance.sGold.Value >= needGold){
			//등급이 5번째 등급(상위 3개의 등급)이 아닐경우는 네트워크 미진행 
			//서버에서 조합진행

			if((int)BasicGrade < 3){
				//돈주차감
				DataManager.instance.useGold(needGold);

				//Animation
				MoveTime = 0f;

				for(int i = 0; i < mMoveParticleObject.Length; i++){
					mMoveParticleObject[i].SetActive(true);
				}

				//블록을 걸고 
				DataManager.instance.TouchBlock(true);

				//기다리는 시간초기화
				WaitTime = 0f;

				//조합연출 시작 
				aniState = CombinationAniState.Result;
				HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.Mix);

				//재료 아이템 조합리스트에서 제거 
				MixCompleteIndex = DataManager.instance.CombinationProcess(BasicIndex, SelectIndex);

				//튜토리얼 END
				if(!DM.mTutorialCompleteFlag){
					TutorialManager.instance.endTutorial();
				}
			}else{
				// The new item is prepared before the request so the callback can add it when the
				// server answers success.
				mNowGambleUO = DM.BuyNetworkItem(HDDefine.ItemGambleType.Mix, ((HDDefine.Grade)(BasicGrade + 1)));

				//네트워크 수행
				DataManager.instance.TouchBlock(true, true);

				string tempStr = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", 
				                               Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value,
				                               DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value,
					DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value,
					Model.HDAppCheck.GetCode(), Common.Version, "Mix", 1, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value
					, DataManager.instance.pcCount.Value);
				
				LanviRex.NetworkManager.instance.DirectWeb_Request(tempStr, 
				                                                    new LanviRex.DirectNetworkCallBack(GambleCallback));	
				
				// Marks a purchase-style request as in flight; GambleCallback clears it and the
				// touch block on any response.
				DataManager.instance.mStoreBuyingFlag = true;
			}

		}else{
			//실패
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("MixGoldLack"), false);
		}

		mClickFlag = false;
	}

	/// <summary>
	/// 조합 완료 버튼 (연속합성)
	/// </summary>
	public void ClickMixComplete(){
		DataManager.instance.mMixCompleteFlag = false;

		//만약 합성 완료된 아이템이 6등급일 경우에는 팝업 닫기
		UniversalObject tempObject = DM.GetInventoryItem(MixCompleteIndex);

		// Grade 6 ends chaining and closes every popup; below that, the result becomes the new
		// base item and the popup is rebuilt.
		if(tempObject.stat.sGrade.Value == 6){
			DormeBex.PopupManager.instance.CloseAllPopup();
		}else{
			//연속 합성일 경우
			Setting(MixCompleteIndex);		//다시 Init
		}
	}

	/// <summary>
	/// 재료 아이템 리스트를 새로 받고 초기화 
	/// </summary>
	private void InventoryRefresh(){
		for(int i = 0; i < 6; i++){
			if(DM.sItemInventoryValue.Value + 4 > i){
				vInventoryCell[i].Refresh();
			}
		}
	}

	/// <summary>
	/// 정렬버튼의 배경 이미지 변경 
	/// </summary>
	/// <param name="index">Index.</param>
	private void sortButtonChangeImage(int index){
		// Highlights only the pressed sort button; the order of 0 to 3 is level, grade,
		// reinforcement, attribute.
		for(int i = 0; i < 4; i++){
			if(i == index){
				//Sprite
				InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
				//Button
				InventorySortButtons[i].normalSprite = "ui_inven_4";
			}else{
				//Sprite
				InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
				//Button
				InventorySortButtons[i].normalSprite = "ui_inven_5";
			}
		}
	}

	/// <summary>
	/// 레벨정렬 
	/// </summary>
	public void ClickLevelSort(){
		// Each press flips between descending and ascending for the main key. Ties on that key are
		// always broken by DPS descending, in both directions.
		LevelSortFlag = !LevelSortFlag;

		if(LevelSortFlag){
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if(u1.stat.sLevel.Value > u2.stat.sLevel.Value){
					return -1;
				}else if(u1.stat.sLevel.Value < u2.stat.sLevel.Value){
					return 1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}else{
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if(u1.stat.sLevel.Value > u2.stat.sLevel.Value){
					return 1;
				}else if(u1.stat.sLevel.Value < u2.stat.sLevel.Value){
					return -1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}

		InventoryRefresh();
		sortButtonChangeImage(0);
	}

	/// <summary>
	/// 등급정렬 
	/// </summary>
	public void ClickGradeSort(){
		GradeSortFlag = !GradeSortFlag;

		if(GradeSortFlag){
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if(u1.stat.sGrade.Value > u2.stat.sGrade.Value){
					return -1;
				}else if(u1.stat.sGrade.Value < u2.stat.sGrade.Value){
					return 1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}else{
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if(u1.stat.sGrade.Value > u2.stat.sGrade.Value){
					return 1;
				}else if(u1.stat.sGrade.Value < u2.stat.sGrade.Value){
					return -1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}

		InventoryRefresh();
		sortButtonChangeImage(1);
	}

	/// <summary>
	/// 강화도정렬 
	/// </summary>
	public void ClickReinforceSort(){
		ReinforceFlag = !ReinforceFlag;

		if(ReinforceFlag){
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if(u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value){
					return -1;
				}else if(u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value){
					return 1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}else{
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if(u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value){
					return 1;
				}else if(u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value){
					return -1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}

		InventoryRefresh();
		sortButtonChangeImage(2);
	}

	/// <summary>
	/// 속성 정렬 
	/// </summary>
	public void ClickAttributeSort(){
		AttributeFlag = !AttributeFlag;

		if(AttributeFlag){
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if((int)u1.stat.mAttributeType > (int)u2.stat.mAttributeType){
					return -1;
				}else if((int)u1.stat.mAttributeType < (int)u2.stat.mAttributeType){
					return 1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}else{
			vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>{
				if((int)u1.stat.mAttributeType > (int)u2.stat.mAttributeType){
					return 1;
				}else if((int)u1.stat.mAttributeType < (int)u2.stat.mAttributeType){
					return -1;
				}else{
					//dps체크
					if(u1.stat.sDPS.Value > u2.stat.sDPS.Value){
						return -1;
					}else if(u1.stat.sDPS.Value < u2.stat.sDPS.Value){
						return 1;
					}else{
						return 0;
					}
				}
			});
		}

		InventoryRefresh();
		sortButtonChangeImage(3);
	}

	/// <summary>
	/// 아이템 인벤토리 확장 
	/// </summary>
	public void PlusInventory(){
		DataManager.instance.InventoryPlus();
	}

	private void GambleCallback(LanviRex.LanviRexCode netCode, string strResult){
		// Touch block and purchase flag are cleared first so every branch, including failures,
		// leaves input usable.
		DataManager.instance.TouchBlock(false, false);
		DataManager.instance.mStoreBuyingFlag = false;
		switch(netCode){
			case LanviRex.LanviRexCode.NetworkSuccess:
				{
					JsonData getData = JsonMapper.ToObject(strResult);
					
					// result 0 is success; -10 marks the user blocked; -1 a server error; -2
					// abuse, where the server's action count is adopted; -4 a token error. Other
					// codes fall through silently.
					switch(int.Parse(getData["result"].ToString())){
						case 0:

						DataManager.instance.IsAbusingUser = false;
						// The local action count is advanced and reported so it stays in step with
						// the count sent in the next request.
						DataManager.instance.sActionCount.Value++;
						LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null));

						//돈주차감
						DataManager.instance.useGold(needGold);

						//기존 아이템 2개 제거
						DM.DeleteItem(BasicIndex);
						DM.DeleteItem(SelectIndex);

						//Animation
						MoveTime = 0f;

						for(int i = 0; i < mMoveParticleObject.Length; i++){
							mMoveParticleObject[i].SetActive(true);
						}

						//블록을 걸고 
						DataManager.instance.TouchBlock(true);

						//기다리는 시간초기화
						WaitTime = 0f;

						//조합연출 시작 
						aniState = CombinationAniState.Result;
						HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.Mix);

						//아이템 세팅
						int itemIndex = DataManager.instance.AddGambleItem(mNowGambleUO);
						MixCompleteIndex = itemIndex;

						//6등급 아이템 얻은 유저 유저에게 바로 공지 보내기
						HDStruct.WeaponInfo tempWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(
							DataManager.instance.GetInventoryItem(itemIndex).ItemInfoIndex);

						// A grade 6 result is announced in chat as JSON (name, type 0, weapon
						// index) when chat is available, and is reported separately either way.
						if(tempWeaponInfo.mGrade == HDDefine.Grade.Star6){
							if(HDChat.HDChat.instance.CanChat()){
								StringBuilder stringBuilder = new StringBuilder();
								JsonWriter writer = new JsonWriter(stringBuilder);
								writer.WriteObjectStart();
								writer.WritePropertyName("name");
								writer.Write(DataManager.instance.mNickName);
								writer.WritePropertyName("type");
								writer.Write(0);
								writer.WritePropertyName("index");
								writer.Write(tempWeaponInfo.mIndex);
								writer.WriteObjectEnd();

								HDChat.HDChat.instance.Send(stringBuilder.ToString());
							}

							DataManager.instance.sendGetSuperItem(DataManager.instance.mNickName, "Mix", 
								tempWeaponInfo.mIndex, tempWeaponInfo.mName , 0);
						}

						//건물경험치 부여 및 미션 부여
						DM.BuidingExpUp(HDDefine.BuildingType.ForgeHouse, Common.WeaponCombinationPerExp * mNowGambleUO.stat.sGrade.Value);
						DM.AddGuideCount(HDDefine.GuideMissionType.ItemCombination);
						
						DataManager.instance.addDailyMission(HDDefine.DailyMissionType.Mix, 1);
						DM.AddAchievementCount(HDDefine.AchievementType.ItemCombination, 1);

						DM.SynchronizationItem();

						//인벤토리 갱신 
						DM.GM.InventoryRefresh();

						// Saved last so every change from this merge is persisted together.
						DataManager.instance.SaveDataFile();
						break;
					case -10:
						DataManager.instance.IsAbusingUser = true;
						SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
						selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"),
						                    HDTextLanguage.TextManager.instance.GetText("BlockCommentText"),
						                    true, BlockYes);
						break;
						case -1:
						SelectPopup networkpopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
						networkpopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"),
						                     HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"),
						                     true, ErrorCallback);
						break;
						
						case -2:
						DataManager.instance.sAbusingCount.Value++;

						Model.Slack tempSlack = new Model.Slack();
						tempSlack.PushAbusing(Model.Slack.Channel.Abusing);

						DataManager.instance.sActionCount.Value = int.Parse(getData["action_count"].ToString());
						DataManager.instance.SaveDataFile();
						
						SelectPopup abusingPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
						abusingPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), 
						                     HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"),
						                     true, AbusingCheckYes, null, true);
						break;
						
						case -4:
						DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"),
						                                              false, HDDefine.PopupAddType.Overlap);
						break;
					}
				}
				break;
			case LanviRex.LanviRexCode.NetworkPoor:
				case LanviRex.LanviRexCode.NotReachable:
				DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"),
				                                              false, HDDefine.PopupAddType.Overlap);
				break;
		}
	}

	private void BlockYes(){
		// The support popup opens at most once per instance of this popup, however many block
		// responses arrive.
		if(vocCount == 0){
			DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
				
			vocCount++;
		}
	}
	
	private void AbusingCheckYes(){
		DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
	}

	private void ErrorCallback(){
		DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
	}
}
