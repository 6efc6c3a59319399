/*
 * Popup that reveals the ten items of a ten-draw gamble. Each item is shown in one of ten
 * ArtifactGambleObjects, filled from DataManager.mGamble10UOList. After the popup opens,
 * OpenCeremony arms the objects, and each completed reveal is counted through CompleteOpen. After
 * ten, the OK button closes the popup and a discounted buy-again option appears. Buying again
 * builds ten new items locally and sends an action request. Gamble10Callback spends cash and adds
 * the items only when the server answers with result 0, then it refills and replays this same
 * popup. Effects are turned off while another popup covers this one.
 */
using UnityEngine;
using LitJson;
using DormeBex;
using HDTextLanguage;
using HDSound;
using LanviRex;
using System.Text;
using Model;

public class ArtifactGamblePackagePopup : PopupBase
{	
	public ArtifactGambleObject[]		mAGOs;
	public HDLabel						mOKButtonLabel;
	
	/// <summary>
	/// Number of item reveals reported through CompleteOpen. At 10, the single OK button is
	/// replaced by the close and buy-again buttons.
	/// </summary>
	public int							CompleteCount = 0;
	
	public GameObject					MoreBuyButton;

	public GameObject					MoreOkayButton;
	
	public GameObject					SingleOKayButton;

	public HDLabel						MoreBuySaleLabel;
	
	private DataManager					DM;
	
	/// <summary>
	/// True after effects were turned off because another popup covered this one. It makes
	/// LateUpdatePopup restore them once when this popup is on top again.
	/// </summary>
	private bool						EffectOff;

	public HDButton CloseButton;

	/// <summary>
	/// Cost in cash recorded when the request is sent. The callback deducts exactly this value and
	/// reports it for top-grade items.
	/// </summary>
	private SecValueInt32				useCost;
	
	/// <summary>
	/// Limits BlockYes to opening the VOC popup once per instance of this popup.
	/// </summary>
	int vocCount = 0;

	protected override void InitializePopup()
	{
		m_MeObject = gameObject;
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
		m_TweenScale = GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = GetComponent<UIPanel>();
		BackgroundObject = transform.Find( "BackgroundPanel" ).gameObject;
		SetAppearAnimationType( HDDefine.PopupAnimationType.Scale2 );

		DM = DataManager.instance;
		
		// Closing through the base popup runs DeleteMethod, which turns item effects off before
		// ClosePopup. OpenAfterDelegate arms the reveal once opening finishes.
		DeleteDelegate = DeleteMethod;

		OpenAfterDelegate = OpenCeremony;
		mOKButtonLabel.ForceText( TextManager.instance.GetText( "GamblePackagePopupAllOpenText" ) );

		if( CloseButton != null )
			CloseButton.NoButtonFlag = true;

		useCost = new SecValueInt32();
		useCost.Value = 0;
	}

	public void Setting()
	{
		for( int i = 0; i < 10; i++ )
		{
			// The first argument counts down from 10 to 1 across the objects. Both arrays must
			// hold at least ten entries. The guide mission count is bumped once per item, ten
			// times per Setting.
			mAGOs[i].Setting( 10 - i, DM.mGamble10UOList[i].UniversalIndex );

			DataManager.instance.AddGuideCount( HDDefine.GuideMissionType.ItemGamble, 0 );
		}
		
		for( int i = 0; i < 10; i++ )
			mAGOs[i].OpenCelomonyEndFlag = false;

		SingleOKayButton.SetActive( true );
		
		MoreOkayButton.SetActive( false );
		
		MoreBuyButton.SetActive( false );
		
		CompleteCount = 0;

		mOKButtonLabel.ForceText( TextManager.instance.GetText( "GamblePackagePopupAllOpenText" ) );

		// Shows the full ten-draw price and the discounted price, rounded to a whole number. For
		// example, 3000 at 0.9 gives 2700, the amount ClickMoreBuyButton checks and charges.
		MoreBuySaleLabel.SetText( new string[]{ DM.GambleBestX10Cost.Value.ToString(), Mathf.RoundToInt( DM.GambleBestX10Cost.Value * DM.BestGambleDiscount.Value ).ToString() } );
	}
	
	protected override void StartPopup()
	{
		m_Panel.sortingOrder = 2;
	}
	
	protected override void EnablePopup()
	{
	}
	
	protected override void DisablePopup()
	{
	}
	
	protected override void UpdatePopup ()
	{
	}
	
	protected override void LateUpdatePopup()
	{
		// While another popup is topmost, every object's effect is switched off each frame; on
		// return, EffectCheck runs once and the flag is cleared.
		if( PopupManager.instance.GetTopDepthPopupType() != ePopupType )
		{
			EffectOff = true;
			for( int i = 0; i < 10; i++ )
				mAGOs[i].EffectOff();
		}
		else if( EffectOff )
		{
			for( int i = 0; i < 10; i++ )
				mAGOs[i].EffectCheck();

			EffectOff = false;
		}
	}
	
	private void OpenCeremony()
	{
		for( int i = 0; i < 10; i++ )
			mAGOs[i].OpenCelomonyEndFlag = true;
	}
	
	public void CompleteOpen()
	{
		CompleteCount++;

		// Until all ten are revealed, the OK label is reset to the open-all text after each
		// reveal.
		if( CompleteCount >= 10 )
		{
			MoreBuyButton.SetActive( true );
			
			MoreOkayButton.SetActive( true );
			
			SingleOKayButton.SetActive( false );
		}
		else
			mOKButtonLabel.ForceText( TextManager.instance.GetText( "GamblePackagePopupAllOpenText" ) );
	}
	
	public void ClickMoreBuyButton()
	{
		// The inventory check for 9 runs before any cash check, and a full inventory stops the
		// purchase here.
		if( DataManager.instance.isInventoryFullAndAdvice( 9 ) == true )
			return;

		if( DataManager.instance.sCash.Value >= Mathf.RoundToInt( DM.GambleBestX10Cost.Value * DM.BestGambleDiscount.Value ) )
		{
			// Touch stays blocked until Gamble10Callback clears it, whatever the outcome.
			DataManager.instance.TouchBlock( true, true );

			useCost.Value = Mathf.RoundToInt( DM.GambleBestX10Cost.Value * DM.BestGambleDiscount.Value );

			// The new ten items are built locally before the request: nine from Gamble3 at Star1
			// and one GambleBonus at Star6. They are added to the inventory only when the callback
			// gets result 0.
			DataManager.instance.mGamble10UOList.Clear();
			
			for( int i = 0; i < 9; i++ )
			{
				DataManager.instance.mGamble10UOList.Add( DM.BuyNetworkItem( HDDefine.ItemGambleType.Gamble3, HDDefine.Grade.Star1 ) );
			}
			
			DataManager.instance.mGamble10UOList.Add( DM.BuyNetworkItem( HDDefine.ItemGambleType.GambleBonus, HDDefine.Grade.Star6 ) );
			
			
			// The query carries the account's action and cash counters and useCost under behavior
			// GambleX10More; the reply goes to Gamble10Callback.
			string mURL = string.Format( "{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), Common.Version, "GambleX10More" , useCost.Value, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value );
			
			LanviRex.NetworkManager.instance.DirectWeb_Request( mURL, Gamble10Callback );
		}
		else
		{
			SelectPopup mSP = PopupManager.instance.CreatePopup<SelectPopup>( HDDefine.PopupType.SelectPopup );
			mSP.Setting( TextManager.instance.GetText( "MagicStoneLackTitleText" ), string.Format( TextManager.instance.GetText( "MagicStoneLackCommentText" ) ), false, DataManager.instance.MagicStoneLackGotoShop, null, true );
		}
	}
	
	public void ClickOkButton()
	{
		// Before all ten are revealed, OK forces every object to reveal and relabels the button;
		// after that it closes the popup.
		if( CompleteCount >= 10 )
			CloseGamblePopup();
		else
		{
			for( int i = 0; i < 10; i++ )
				mAGOs[i].ClickTouchButton();

			mOKButtonLabel.text = TextManager.instance.GetText( "Common_Okay" );
		}
	}
	
	public void CloseGamblePopup()
	{
		DeleteMethod();
	}
	
	private void DeleteMethod()
	{
		for( int i = 0; i < 10; i++ )
			mAGOs[i].EffectOff();
		
		ClosePopup();
	}
	
	void Gamble10Callback( LanviRexCode netCode, string strResult )
	{
		// Runs for every network outcome: touch is unblocked and the store-buying flag cleared
		// before the result is examined.
		DataManager.instance.TouchBlock( false );

		DataManager.instance.mStoreBuyingFlag = false;
				
		switch( netCode )
		{
			case LanviRex.LanviRexCode.NetworkSuccess:
				JsonData jd = JsonMapper.ToObject( strResult );

				// Result codes from the reply: 0 applies the purchase, -10 marks a blocked user,
				// -1 shows a network error, -2 records abuse and resyncs the action count, and -4
				// reports a sign-token error. Any other code changes nothing further.
				switch( int.Parse( jd[ "result" ].ToString() ) )
				{
					case 0:
						DataManager.instance.IsAbusingUser = false;

						DataManager.instance.sActionCount.Value++;
						
						// The action counter is incremented locally and then sent to the server
						// before any cash is spent.
						LanviRex.NetworkManager.instance.Web_Request( new Web_ActionCount( null ), false );
						
						DataManager.instance.useCash( useCost.Value );
						
						for( int i = 0; i < 10; i++ )
						{
							// Each item is added to the inventory, and its weapon info is looked
							// up from the returned inventory index to read its grade.
							int index = DataManager.instance.AddGambleItem( DataManager.instance.mGamble10UOList[i] );
							
							HDStruct.WeaponInfo weaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo( DataManager.instance.GetInventoryItem(index).ItemInfoIndex );
							
							// A Star6 result is announced in chat, if chat is available, as a JSON
							// object with the nickname, type 0 and weapon index. It is also
							// reported through sendGetSuperItem with the cost.
							if( weaponInfo.mGrade == HDDefine.Grade.Star6 )
							{
								if( HDChat.HDChat.instance.CanChat() == true )
								{
									StringBuilder sb = new StringBuilder();

									JsonWriter w = new JsonWriter( sb );

									w.WriteObjectStart();

									w.WritePropertyName( "name" );
									w.Write( DataManager.instance.mNickName );
									w.WritePropertyName( "type" );
									w.Write( 0 );
									w.WritePropertyName( "index" );
									w.Write( weaponInfo.mIndex );

									w.WriteObjectEnd();

									HDChat.HDChat.instance.Send( sb.ToString(), false, "" );
								}
								
								DataManager.instance.sendGetSuperItem( DataManager.instance.mNickName, "GambleX10More", weaponInfo.mIndex, weaponInfo.mName, useCost.Value );
							}
						}

						// Setting is called again for the new list, and OpenCeremony is called
						// directly because the popup is already open and its open delegate will
						// not run again.
						Setting();

						OpenCeremony();
						
						DataManager.instance.BuidingExpUp( HDDefine.BuildingType.LegendLab, Common.LegendLabPoint_Gamble3x10 );
						
						DataManager.instance.SaveDataFile();
						break;
						
					case -10:
						DataManager.instance.IsAbusingUser = true;
						
						SelectPopup sp = PopupManager.instance.CreatePopup<SelectPopup>( HDDefine.PopupType.SelectPopup );
						
						sp.Setting( TextManager.instance.GetText( "BlockTitleText" ), TextManager.instance.GetText( "BlockCommentText" ), true, BlockYes, null, false );
						break;
						
					case -1:
						SelectPopup selectPopup = PopupManager.instance.CreatePopup<SelectPopup>( HDDefine.PopupType.SelectPopup );
						
						selectPopup.Setting( TextManager.instance.GetText( "NetworkErrorTitleText" ), TextManager.instance.GetText( "NetworkErrorCommentText" ), true, ErrorCallback, null, false );
						break;
						
					case -2:
						DataManager.instance.sAbusingCount.Value++;
						
						Slack mSlack = new Slack();
						
						mSlack.PushAbusing( Slack.Channel.Abusing );
						
						// The server's action_count replaces the local counter and is saved
						// immediately.
						DataManager.instance.sActionCount.Value = int.Parse( jd[ "action_count" ].ToString() );
						
						DataManager.instance.SaveDataFile();
						
						SelectPopup abusingPopup = PopupManager.instance.CreatePopup<SelectPopup>( HDDefine.PopupType.SelectPopup );
						
						abusingPopup.Setting( TextManager.instance.GetText( "AbusingTitleText" ), TextManager.instance.GetText( "AbusingCommentText" ), true, AbusingCheckYes, null, true );
						break;
					case -4:
						PopupManager.instance.CreateTextPopup( TextManager.instance.GetText( "SignTokenErrorText" ), false , HDDefine.PopupAddType.Overlap );
						break;
						
				}
				break;

			case LanviRex.LanviRexCode.NetworkPoor:
			case LanviRex.LanviRexCode.NotReachable:
				PopupManager.instance.CreateTextPopup( TextManager.instance.GetText( "Common_NetworkError" ), false, HDDefine.PopupAddType.Overlap );
				break;

		}
	}
	
	private void BlockYes()
	{
		if( vocCount == 0 )
		{
			PopupManager.instance.CreatePopup<VocPopup>( HDDefine.PopupType.VocPopup );
			vocCount++;
		}
	}
	
	private void AbusingCheckYes()
	{
		PopupManager.instance.CloseSelectPopup( HDDefine.PopupType.SelectPopup );
	}
	
	private void ErrorCallback()
	{
		PopupManager.instance.CloseSelectPopup( HDDefine.PopupType.SelectPopup );
	}
}
