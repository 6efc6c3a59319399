/*
 * Shows the result of an item gamble as a closed box that the player taps open, then reveals the
 * obtained item with buttons that depend on the gamble type. Setting resets the view to the
 * closed-box state and either obtains the item or takes an index it is given. When the appear
 * animation ends, OpenCeremony sets a flag that enables ClickTouchButton, which starts the effect;
 * UpdatePopup reveals the item 0.4 seconds later. For Gamble2 and Gamble3 the reveal offers a
 * repeat purchase: Gamble2 charges and rolls on the client, while Gamble3 sends a server request
 * that GambleCallback completes by calling Setting again.
 */
using System.Resources;
using System.Text;
using UnityEngine;
using HDDefine;
using HDTextLanguage;
using HDSound;
using DormeBex;
using HDStruct;
using System;
using HDChat;
using LitJson;
using LanviRex;
using Model;

public class ArtifactGamblePopup : PopupBase
{
	public InventoryObject mItemObject;
	public HDLabel mNameLabel;
	public GameObject MoreBuyButton;
	public GameObject MoreOkayButton;
	public GameObject OkayButton;
	public HDLabel mAbilityLabel;
	public HDLabel mOKButtonLabel;
	public HDLabel mTouchButtonLabel;
	public HDLabel MoreBuySaleLabel;
	public ParticleSystem OpenEffect;
	public GameObject TouchButtonObject;
	public GameObject BackLightObject;
	public GameObject BoxObject;
	public HDRectEffect[] SSRectEffect;

	/// <summary>
	/// Item prepared by BuyNetworkItem before a Gamble3 repeat request; GambleCallback adds it to
	/// the inventory only when the server answers with result 0.
	/// </summary>
	private UniversalObject mNowGambleUO;

	private DataManager DM;

	/// <summary>
	/// Set by OpenCeremony once the appear animation ends. Nothing in this class clears it, so
	/// after the first opening, later reveals need only a tap.
	/// </summary>
	private bool OpenCelomonyEndFlag;
	/// <summary>
	/// Real time of the last accepted tap; UpdatePopup measures the reveal delay from it while
	/// OpenFlag is set.
	/// </summary>
	private float OpenTime;
	private bool OpenFlag;

	private int mItemIndex;
	private ItemGambleType mGambleType;

	/// <summary>
	/// Price of a pending Gamble3 repeat, stored before the request so the callback charges and
	/// reports the same amount that was sent.
	/// </summary>
	private SecValueInt32 useCost;

	public HDButton CloseButton;

	/// <summary>
	/// Wires the base popup's tweens and panel, routes closing to DeleteMethod and routes the end
	/// of the appear animation to OpenCeremony.
	/// </summary>
	protected override void InitializePopup ()
	{
        // 만약에 떠 있는 상태에서 이 팝업이 다른 팝업에 의해서 재활성화가 될 경우를 대비하여 초기화를 여기서 함
        base.m_MeObject = gameObject;

        base.m_TweenPosition = GetComponentInChildren<TweenPosition>();
        base.m_TweenRotation = GetComponentInChildren<TweenRotation>();
        base.m_TweenScale = GetComponentInChildren<TweenScale>();
        base.m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        base.m_Panel = GetComponent<UIPanel>();

        base.BackgroundObject = transform.Find("BackgroundPanel").gameObject;

		SetAppearAnimationType (PopupAnimationType.Scale2);
        
		DM = DataManager.instance;

		DeleteDelegate = new CloseDelegate(this.DeleteMethod);
		OpenAfterDelegate = new OpenDelegate (OpenCeremony);

		if (CloseButton != null) {
			CloseButton.NoButtonFlag = true;
		}

		// Created here so ClickMoreButton can assign its Value before any request.
		useCost = new SecValueInt32 ();
	}

	protected override void StartPopup( )
	{
	}

	//스태틱한 팝업창이 아니라면 이 함수에서 재설정을 한다. 
	public void Setting( ItemGambleType type, int UniqueIndex = 0)
	{
		// Every call starts from the closed-box state: result widgets are hidden and the box and
		// tap button are shown, so a repeat purchase makes the player tap again to see the new
		// item.
		MoreBuyButton.gameObject.SetActive (false);
		MoreOkayButton.SetActive (false);
		OkayButton.SetActive (false);
		mItemObject.gameObject.SetActive (false);
		mNameLabel.gameObject.SetActive (false);
		mAbilityLabel.gameObject.SetActive (false);
		OpenEffect.gameObject.SetActive (false);
		BackLightObject.SetActive (false);
		mTouchButtonLabel.gameObject.SetActive (true);
		BoxObject.SetActive (true);
		TouchButtonObject.SetActive (true);

		mGambleType = type;

		DataManager.instance.AddGuideCount (GuideMissionType.ItemGamble, 0);

		// Gamble1, Gamble2 and Normal roll a Star1 item through BuyItem. Define1 to Define4 roll
		// Star1 to Star4 through BuyItemSelectGrade. Gamble3, Best, Define5 and Define6 show the
		// index passed in as UniqueIndex, which the caller has already obtained. A type with no
		// case leaves mItemIndex and the labels unchanged.
		switch (type) {
		case ItemGambleType.Gamble1:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			
			mItemIndex = DataManager.instance.BuyItem (type, Grade.Star1);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Gamble2:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = DataManager.instance.BuyItem (type, Grade.Star1);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			// Shows the full price and the discounted repeat price. For example, a cost of 300
			// with a discount of 0.9 shows 300 and 270; 270 is the amount ClickMoreButton checks
			// and charges.
			MoreBuySaleLabel.SetText (new string[]{DM.GambleNormalCost.Value.ToString (),
				Mathf.RoundToInt (DM.GambleNormalCost.Value * DM.NormalGambleDiscount.Value).ToString ()
			});
			break;

		case ItemGambleType.Gamble3:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			// Uses the caller's index instead of buying here; GambleCallback passes the index
			// returned by AddGambleItem.
			mItemIndex = UniqueIndex;

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			// The shown discounted price uses GambleBestCost, the same amount ClickMoreButton
			// checks and charges.
			MoreBuySaleLabel.SetText (new string[]{DM.GambleBestCost.Value.ToString (),
				Mathf.RoundToInt (DM.GambleBestCost.Value * DM.BestGambleDiscount.Value).ToString ()
			});
			break;

		case ItemGambleType.Normal:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = DataManager.instance.BuyItem (ItemGambleType.Normal, Grade.Star1);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Best:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = UniqueIndex;

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Define1:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = DataManager.instance.BuyItemSelectGrade (Grade.Star1);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Define2:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = DataManager.instance.BuyItemSelectGrade (Grade.Star2);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Define3:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = DataManager.instance.BuyItemSelectGrade (Grade.Star3);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Define4:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = DataManager.instance.BuyItemSelectGrade (Grade.Star4);

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Define5:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = UniqueIndex;

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;

		case ItemGambleType.Define6:
			DM.AddAchievementCount (AchievementType.ItemGet, 1);

			mItemIndex = UniqueIndex;

			DM.GM.InventoryRefresh();
			mNameLabel.ForceText (TextManager.instance.GetText (DM.GetInventoryItem (mItemIndex).UniversalName));
			mItemObject.ItemSetting (mItemIndex, false);
			break;
		}
	}

	protected override void EnablePopup( )
	{

	}

	protected override void DisablePopup( )
	{
		
	}

	/// <summary>
	/// Runs once per tap. After 0.4 seconds of real time, which time scale does not affect, it
	/// swaps the box for the item and clears OpenFlag.
	/// </summary>
	protected override void UpdatePopup( )
	{
		if( OpenFlag )
		{
			if( Time.realtimeSinceStartup - OpenTime > 0.4f )
			{
				// Only Gamble2 and Gamble3 offer the repeat-purchase pair of buttons; every other
				// type gets a single Okay button.
				switch (mGambleType) {
				case ItemGambleType.Gamble2:
				case ItemGambleType.Gamble3:
					MoreBuyButton.gameObject.SetActive( true );
					MoreOkayButton.SetActive( true );
					OkayButton.SetActive( false );
					break;
				default:
					MoreBuyButton.gameObject.SetActive( false );
					MoreOkayButton.SetActive( false );
					OkayButton.SetActive( true );
					break;
				}

				mItemObject.gameObject.SetActive( true );
				mNameLabel.gameObject.SetActive( true );
				mAbilityLabel.gameObject.SetActive( false );
				BackLightObject.SetActive( true );
				BoxObject.SetActive( false );
				OpenEffect.gameObject.SetActive( false );
				mTouchButtonLabel.gameObject.SetActive( false );
				TouchButtonObject.SetActive( false );
				OpenFlag = false;
			}
		}
	}

	protected override void LateUpdatePopup( )
	{
	}

	public void CloseGamblePopup( )
	{
		DeleteMethod ();
	}

	/// <summary>
	/// Shared close path for the close delegate and CloseGamblePopup. It hides the first two
	/// SSRectEffect entries, so the array needs at least two. It then refreshes the shop's gamble
	/// tab if that popup exists and rechecks main tab notices before closing.
	/// </summary>
	void DeleteMethod()
	{
		SSRectEffect[0].gameObject.SetActive (false);
		SSRectEffect[1].gameObject.SetActive (false);

		ShopPopup tempShopPopup = PopupManager.instance.GetPopup<ShopPopup> (PopupType.ShopPopup);

		if (tempShopPopup != null) {		
			tempShopPopup.GambleTabRefresh ();
		}

		DataManager.instance.GM.MainTabNotiCheck ();

		// 이거 없으면 문제가 있으니까 호출해 주도록하자(AddPopup 으로 열린 팝업들끼리 켜지는 부분들 있어서. StackPopup 만 하다가 실상황에서 문제가 생김)
		ClosePopup();
	}

	void OpenCeremony( )
	{
		OpenCelomonyEndFlag = true;
	}

	public void ClickTouchButton( )
	{
		// Ignored until the appear animation has finished, and while a reveal is already pending,
		// so repeated taps do not restart the delay.
		if (OpenCelomonyEndFlag == false || OpenFlag == true)
			return;

		OpenTime = Time.realtimeSinceStartup;
		OpenEffect.gameObject.SetActive (true);
		// Stop before Play restarts the particle effect from its beginning even if it was still
		// running.
		OpenEffect.Stop ();
		OpenEffect.Play ();
		OpenFlag = true;

        SoundManager.instance.SoundPlay(eSound.Gamble, 1.0f);
	}

	public void ClickMoreButton()
	{
		// Checked first, so no cash is spent and no request is sent when the inventory is full.
		if (DataManager.instance.isInventoryFullAndAdvice (0)) {
			return;
		}

		// Only Gamble2 and Gamble3 are handled; a tap for any other type does nothing.
		switch (mGambleType) {
		case ItemGambleType.Gamble2:
			// Gamble2 repeats entirely on the client: the discounted price is charged, and Setting
			// then rolls a new item through BuyItem.
			if (DataManager.instance.sCash.Value >= Mathf.RoundToInt(DM.GambleNormalCost.Value * DM.NormalGambleDiscount.Value)) {
				DataManager.instance.useCash (Mathf.RoundToInt(DM.GambleNormalCost.Value * DM.NormalGambleDiscount.Value));
				Setting (mGambleType);
			} else {
				// When cash is short, a select popup opens whose confirm action is
				// MagicStoneLackGotoShop.
				SelectPopup tempPopup = PopupManager.instance.CreatePopup<SelectPopup> (PopupType.SelectPopup);
				tempPopup.Setting (TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format (TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
			}

			break;
		case ItemGambleType.Gamble3:
			// Gamble3 repeats through the server. Touches stay blocked and mStoreBuyingFlag stays
			// set until GambleCallback clears them, and the cash is charged only there.
			if (DataManager.instance.sCash.Value >= Mathf.RoundToInt(DM.GambleBestCost.Value * DM.BestGambleDiscount.Value)) {
				// 네트워크 입력 요청 중인것 잠깐 막기
				DataManager.instance.TouchBlock (true, true);

				useCost.Value = Mathf.RoundToInt(DM.GambleBestCost.Value * DM.BestGambleDiscount.Value);

				mNowGambleUO = DM.BuyNetworkItem( ItemGambleType.Gamble3, Grade.Star1 );

				DataManager.instance.mStoreBuyingFlag = true;

				// The query reports the player's identifiers, counters and cash totals together
				// with behavior Gamble3More and the cost being used; the server's result code then
				// decides the outcome in GambleCallback.
				string sendURL = string.Format (
                    "{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}",
				    Common.commonURL + "profiles/action",
				    DataManager.instance.UniqueID,
				    DataManager.instance.sActionCount.Value,
				    DataManager.instance.mServerConfirmToken,
				    DataManager.instance.sTotalPlayLongTime.Value,
				    DataManager.instance.sCash.Value,
				    DataManager.instance.sGetTotalMagicStone.Value,
				    DataManager.instance.sUseTotalMagicStone.Value,
				    DataManager.instance.sBuyTotalMagicStone.Value,
				    HDAppCheck.GetCode(),
				    Common.Version,
				    "Gamble3More",
	                    useCost.Value,
	                    NativeManager.Logger,
						DataManager.instance.ijCount.Value,
						DataManager.instance.spCount.Value,
						DataManager.instance.pcCount.Value
				);
				NetworkManager.instance.DirectWeb_Request (sendURL, GambleCallback );
			} else {
				SelectPopup tempPopup = PopupManager.instance.CreatePopup<SelectPopup> (PopupType.SelectPopup);
				tempPopup.Setting (TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format (TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
			}

			break;
		}
	}

	public void ClickItemInfo()
	{
		// Opens the detail popup for the item currently shown; mGamble is set after that popup's
		// Setting returns.
		CombinationResultPopup tempPopup = PopupManager.instance.CreatePopup<CombinationResultPopup>(PopupType.CombinationResultPopup);
		tempPopup.Setting (mItemIndex, mGambleType);
		tempPopup.mGamble = true;
	}

	/// <summary>
	/// Completes a Gamble3 repeat purchase from the server reply, or shows the matching error
	/// popup.
	/// </summary>
	private void GambleCallback( LanviRexCode netCode, string strResult )
	{
		// Touch blocking and the buying flag are released before any branch, so they are cleared
		// for every result and network code.
		DataManager.instance.TouchBlock (false, false);

		DataManager.instance.mStoreBuyingFlag = false;

		switch (netCode) {
		case LanviRexCode.NetworkSuccess:
			JsonData json = JsonMapper.ToObject(strResult);

			int returnValue = int.Parse (json ["result"].ToString ());

			// Result 0 completes the purchase. Results -10, -1, -2 and -4 show different popups
			// without charging or adding the item, and any other value does nothing.
			switch (returnValue) {
			case 0:
				DataManager.instance.IsAbusingUser = false;

				// The action count advances locally and is reported before the cash is used.
				DataManager.instance.sActionCount.Value++;
				NetworkManager.instance.Web_Request (new Web_ActionCount (null), false);

				DataManager.instance.useCash (useCost.Value);

				mItemIndex = DataManager.instance.AddGambleItem (mNowGambleUO);

				DataManager.instance.BuidingExpUp (BuildingType.LegendLab, Common.LegendLabPoint_Gamble3);

				// Setting receives the new index, so the Gamble3 case shows this item and the box
				// closes again for another tap.
				Setting (mGambleType, mItemIndex);

				WeaponInfo tempWeapon = DataManager.instance.mWeaponData.GetWeaponInfo (DataManager.instance.GetInventoryItem (mItemIndex).ItemInfoIndex);

				// For a Star6 result, a chat message holding name, type and weapon index is sent
				// when chat is available, and sendGetSuperItem is called either way.
				if (tempWeapon.mGrade == Grade.Star6) {
					if (HDChat.HDChat.instance.CanChat () == true) {
						StringBuilder builder = new StringBuilder ();

						JsonWriter writer = new JsonWriter (builder);

						writer.WriteObjectStart ();
						writer.WritePropertyName ("name");
						writer.Write (DataManager.instance.mNickName);
						writer.WritePropertyName ("type");
						writer.Write ((int)ModuleType.ModuleChat);
						writer.WritePropertyName ("index");
						writer.Write (tempWeapon.mIndex);
						writer.WriteObjectEnd ();

						HDChat.HDChat.instance.Send (builder.ToString (), false, string.Empty);
					}

					DataManager.instance.sendGetSuperItem (DataManager.instance.mNickName, "GambleMore", tempWeapon.mIndex, tempWeapon.mName, useCost.Value);
				}

				// Saves after the cash, item, building experience and any announcement are all
				// applied.
				DataManager.instance.SaveDataFile ();
				break;
			case -10:
				DataManager.instance.IsAbusingUser = true;

				SelectPopup tempPopup = PopupManager.instance.CreatePopup<SelectPopup> (PopupType.SelectPopup);
				tempPopup.Setting (TextManager.instance.GetText ("BlockTitleText"), TextManager.instance.GetText ("BlockCommentText"), true, this.BlockYes, null, false);
				break;
			case -1:
				SelectPopup tempPopup2 = PopupManager.instance.CreatePopup<SelectPopup> (PopupType.SelectPopup);
				tempPopup2.Setting (TextManager.instance.GetText ("NetworkErrorTitleText"), TextManager.instance.GetText ("NetworkErrorCommentText"), true, this.ErrorCallback, null, false);
				break;
			case -2:
				// Result -2 increases the abuse count and calls PushAbusing. It also replaces the
				// local action count with the server's action_count and saves before warning the
				// player.
				DataManager.instance.sAbusingCount.Value++;

				Slack redmine = new Slack ();
				redmine.PushAbusing (Slack.Channel.Abusing);

				DataManager.instance.sActionCount.Value = int.Parse (json ["action_count"].ToString ());
				DataManager.instance.SaveDataFile ();
				SelectPopup tempPopup3 = PopupManager.instance.CreatePopup<SelectPopup> (PopupType.SelectPopup);
				tempPopup3.Setting (TextManager.instance.GetText ("AbusingTitleText"), TextManager.instance.GetText ("AbusingCommentText"), true, this.AbusingCheckYes, null, true);
				break;
			case -4:
				PopupManager.instance.CreateTextPopup (TextManager.instance.GetText ("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
				break;
			}
			break;
		// Poor or unreachable network shows a text popup; other network codes only get the
		// unblocking done above.
		case LanviRexCode.NetworkPoor:
		case LanviRexCode.NotReachable:
			PopupManager.instance.CreateTextPopup( TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap );
			break;
		}
	}

	/// <summary>
	/// Limits BlockYes to opening VocPopup once per popup instance.
	/// </summary>
	private int vocCount = 0;

	private void BlockYes( )
	{
		if (vocCount == 0) {
			PopupManager.instance.CreatePopup<VocPopup> (PopupType.VocPopup);
			vocCount++;
		}
	}

	private void AbusingCheckYes()
	{
		PopupManager.instance.CloseSelectPopup (PopupType.SelectPopup);
	}

	private void ErrorCallback( )
	{
		PopupManager.instance.CloseSelectPopup (PopupType.SelectPopup);
	}
}
