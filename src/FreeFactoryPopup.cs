/*
 * Shows a popup for one of four free daily rewards (magic-stone cash, gamble tickets, gold or
 * dungeon tickets) and lets the player claim it. Setting picks the kind, computes the next
 * midnight and fills the title, count, comment and remaining-time labels. UpdatePopup then keeps
 * the countdown current. ClickGetItem grants a reward only while claims remain and the cooldown
 * has passed. Daily counts, cooldown end times and the rewards themselves live on DataManager;
 * each claim decrements the count, starts a new cooldown and saves. NextDay and SecondBackup carry
 * state from Setting into UpdatePopup, so Setting must run before the popup updates.
 */
using UnityEngine;
using System;
using HDTextLanguage;
using DormeBex;
using HDDefine;
using HDModel;

public class FreeFactoryPopup : PopupBase {

	public HDLabel TitleLabel;

	/// <summary>
	/// Shows one of three things: the time left until NextDay when no claims remain, a
	/// minutes-and-seconds cooldown, or the ready text.
	/// </summary>
	public HDLabel ReaminTimeLabel;
	/// <summary>
	/// Shows the stored number of claims left today for the chosen kind, and is rewritten after
	/// each successful claim.
	/// </summary>
	public HDLabel TodayCountLabel;
	public HDLabel CommentLabel;

	public HDLabel ButtonLabel;
	/// <summary>
	/// Its default, hover and pressed colours are all set to ButtonSprite's colour, so the button
	/// looks the same in every state: grey while waiting, white when ready. The grey look does not
	/// block anything here, because ClickGetItem rechecks the count and cooldown itself.
	/// </summary>
	public UIButton buttonObject;
	public UISprite ButtonSprite;

	/// <summary>
	/// The start of the calendar day after the moment Setting ran. It is not recomputed in
	/// UpdatePopup, so the no-claims countdown runs toward this fixed point.
	/// </summary>
	DateTime NextDay;
	/// <summary>
	/// Holds the seconds component last written to ReaminTimeLabel, so UpdatePopup only rewrites
	/// the label when the second changes. The value -1 marks that the ready state has already been
	/// applied.
	/// </summary>
	int SecondBackup;

	/// <summary>
	/// Cached in InitializePopup. Only the Ticket branch of ClickGetItem uses it; the other
	/// branches read DataManager.instance directly.
	/// </summary>
	DataManager DM;

	public HDButton CloseButton;

	/// <summary>
	/// Set by Setting. UpdatePopup and ClickGetItem switch on it, so a kind with no case in those
	/// switches does nothing.
	/// </summary>
	FreeFactoryType mType;

	/// <summary>
	/// Caches the tween components from child objects, the TweenAlpha from MainBackgroundSprite,
	/// and the child named "BackgroundPanel". If that child is absent, transform.Find returns null
	/// and the .gameObject access throws.
	/// </summary>
	protected override void InitializePopup () {
		m_MeObject = gameObject;


		m_TweenPosition		= GetComponentInChildren<TweenPosition>();
		m_TweenRotation		= GetComponentInChildren<TweenRotation>();
		m_TweenScale		= GetComponentInChildren<TweenScale>();
		m_TweenAlpha		= MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel				= GetComponent<UIPanel>();
		BackgroundObject	= transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(PopupAnimationType.Scale2);


		DM = DataManager.instance;

		// Routes the base class's delete path to ClosePopup. OpenCeremony is empty, so nothing
		// extra happens after the popup opens.
		DeleteDelegate = DeleteMethod;
		OpenAfterDelegate = OpenCeremony;

		if(CloseButton != null){
			CloseButton.NoButtonFlag = true;
		}
	}
	protected override void StartPopup() {
	}

	/// <summary>
	/// Must be called once after the popup is created: it sets mType, NextDay and SecondBackup,
	/// which UpdatePopup and ClickGetItem depend on.
	/// </summary>
	public void Setting(FreeFactoryType type){
		mType = type;
		switch(type){
		case FreeFactoryType.MagicStone:
			TitleLabel.ForceText(TextManager.instance.GetText ("OfferwallButtonText1"));

			// Claims left today map to the reward index as min(daily max - count, 5), with the
			// daily max Common.FreeMagicStoneFactoryDailyMaxCount (20), and the result only drops
			// below 5 once more than 14 claims remain. With 18 left the index is 2; with 10 left
			// 20 - 10 = 10 is not below 6, so the index is 5. FreeMagicRewardValue must hold at
			// least six entries, from 0 through 5.
			int GetCountNumber = ((Common.FreeMagicStoneFactoryDailyMaxCount - DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value) < 6)
				? (Common.FreeMagicStoneFactoryDailyMaxCount - DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value) : 5;
			int gold_2 = Common.FreeMagicRewardValue[GetCountNumber];

			// Keeps only the year, month and day of now plus one day, which gives midnight at the
			// start of tomorrow. At 22:15:30, for example, the no-claims label reads 1 hour, 44
			// minutes and 30 seconds.
			NextDay = new DateTime (HDTime.Time.AddDays (+1).Year, HDTime.Time.AddDays (+1).Month, HDTime.Time.AddDays (+1).Day);
			// A zero count means no claims are left today, so the label counts down to midnight
			// and the button is grey.
			if(DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				// Seeds SecondBackup with the second just drawn, so the first UpdatePopup does not
				// redraw the same text.
				SecondBackup = WaitDate.Seconds;
				ButtonSprite.color = HDUtil.hexToColor("777777");
				buttonObject.defaultColor = ButtonSprite.color;
				buttonObject.hover = ButtonSprite.color;
				buttonObject.pressed = ButtonSprite.color;
			}else{
				// Time until the stored cooldown end. Zero or negative means the cooldown is over
				// and a claim is possible.
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeMagicStoneFactoryWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0){
					// This ready branch leaves SecondBackup as it was, so unless it is already -1,
					// the first UpdatePopup reapplies the ready state once and then sets -1.
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else{
					// Only the Minutes and Seconds components of the span are shown.
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
					ButtonSprite.color = HDUtil.hexToColor("777777");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}
			}

			TodayCountLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward5Text"), DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value));
			// gold_2 is the reward the next claim would give, computed from the current count just
			// above.
			CommentLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward6Text"), gold_2));
			break;
		// Same three label states as MagicStone, but read from the gamble count and wait date. The
		// comment label uses fixed text here, with no reward amount.
		case FreeFactoryType.Gamble:
			TitleLabel.ForceText(TextManager.instance.GetText ("OfferwallButtonText2"));

			NextDay = new DateTime (HDTime.Time.AddDays (+1).Year, HDTime.Time.AddDays (+1).Month, HDTime.Time.AddDays (+1).Day);
			if(DataManager.instance.sFreeGambleFactoryTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				SecondBackup = WaitDate.Seconds;
				ButtonSprite.color = HDUtil.hexToColor("777777");
				buttonObject.defaultColor = ButtonSprite.color;
				buttonObject.hover = ButtonSprite.color;
				buttonObject.pressed = ButtonSprite.color;
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeGambleFactoryWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else{
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
					ButtonSprite.color = HDUtil.hexToColor("777777");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}
			}

			TodayCountLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward8Text"), DataManager.instance.sFreeGambleFactoryTodayCount.Value));
			CommentLabel.ForceText (TextManager.instance.GetText ("FactoryReward9Text"));
			break;
		// Same structure, driven by the gold count and FreeGoldADWaitDate.
		case FreeFactoryType.Gold:
			TitleLabel.ForceText(TextManager.instance.GetText ("OfferwallFreeFactoryGoldTitle"));

			NextDay = new DateTime (HDTime.Time.AddDays (+1).Year, HDTime.Time.AddDays (+1).Month, HDTime.Time.AddDays (+1).Day);
			if(DataManager.instance.sFreeGoldADTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				SecondBackup = WaitDate.Seconds;
				ButtonSprite.color = HDUtil.hexToColor("777777");
				buttonObject.defaultColor = ButtonSprite.color;
				buttonObject.hover = ButtonSprite.color;
				buttonObject.pressed = ButtonSprite.color;
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else{
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
					ButtonSprite.color = HDUtil.hexToColor("777777");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}
			}

			TodayCountLabel.ForceText (string.Format (TextManager.instance.GetText ("OfferwallFreeFactoryGoldToday"), DataManager.instance.sFreeGoldADTodayCount.Value));
			CommentLabel.ForceText (TextManager.instance.GetText ("OfferwallFreeFactoryGoldGetPossible"));
			break;
		// Same structure, driven by the ticket count and FreeTicketADWaitDate.
		case FreeFactoryType.Ticket:
			TitleLabel.ForceText(TextManager.instance.GetText ("FreeAdsPopupButtonText3"));

			NextDay = new DateTime (HDTime.Time.AddDays (+1).Year, HDTime.Time.AddDays (+1).Month, HDTime.Time.AddDays (+1).Day);
			if(DataManager.instance.sFreeTicketADTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				SecondBackup = WaitDate.Seconds;
				ButtonSprite.color = HDUtil.hexToColor("777777");
				buttonObject.defaultColor = ButtonSprite.color;
				buttonObject.hover = ButtonSprite.color;
				buttonObject.pressed = ButtonSprite.color;
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeTicketADWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else{
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
					ButtonSprite.color = HDUtil.hexToColor("777777");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}
			}

			TodayCountLabel.ForceText (string.Format (TextManager.instance.GetText ("OfferwallFreeFactoryTicketToday"), DataManager.instance.sFreeTicketADTodayCount.Value));
			CommentLabel.ForceText (TextManager.instance.GetText ("OfferwallFreeFactoryTicketGetPossible"));
			break;
		}
	}

	protected override void EnablePopup () {
	}

	protected override void DisablePopup () {
	}

	/// <summary>
	/// Redraws only what changed since the last call, using SecondBackup to tell whether the
	/// displayed second or the ready state needs updating.
	/// </summary>
	protected override void UpdatePopup () {
		switch(mType){
		case FreeFactoryType.MagicStone:
			// When no claims are left, only the midnight countdown text changes; the button
			// colours set by Setting or ClickGetItem stay as they are.
			if(DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				// Compares seconds components only. At 1:44:30 followed by 1:44:30.4, nothing is
				// redrawn; at 1:44:29 the label is rewritten.
				if(SecondBackup != WaitDate.Seconds){
					SecondBackup = WaitDate.Seconds;
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				}
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeMagicStoneFactoryWaitDate - HDTime.Time).TotalSeconds);
				// The SecondBackup != -1 test stops the ready state from being reapplied every
				// frame once the cooldown has run out. Setting SecondBackup to -1, which no
				// countdown second takes, right after this marks that state.
				if(WaitDate.TotalSeconds <= 0 && SecondBackup != -1){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					SecondBackup = -1;
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else if(WaitDate.TotalSeconds > 0 && SecondBackup != WaitDate.Seconds){
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
				}
			}
			break;
		// Same logic as MagicStone, using the gamble count and wait date.
		case FreeFactoryType.Gamble:
			if(DataManager.instance.sFreeGambleFactoryTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				if(SecondBackup != WaitDate.Seconds){
					SecondBackup = WaitDate.Seconds;
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				}
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeGambleFactoryWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0 && SecondBackup != -1){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					SecondBackup = -1;
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else if(WaitDate.TotalSeconds > 0 && SecondBackup != WaitDate.Seconds){
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
				}
			}
			break;
		// Same logic, using the gold count and wait date.
		case FreeFactoryType.Gold:
			if(DataManager.instance.sFreeGoldADTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				if(SecondBackup != WaitDate.Seconds){
					SecondBackup = WaitDate.Seconds;
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				}
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0 && SecondBackup != -1){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					SecondBackup = -1;
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else if(WaitDate.TotalSeconds > 0 && SecondBackup != WaitDate.Seconds){
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
				}
			}
			break;
		// Same logic, using the ticket count and wait date.
		case FreeFactoryType.Ticket:
			if(DataManager.instance.sFreeTicketADTodayCount.Value == 0){
				TimeSpan WaitDate = NextDay - HDTime.Time;
				if(SecondBackup != WaitDate.Seconds){
					SecondBackup = WaitDate.Seconds;
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward10Text"), WaitDate.Hours, WaitDate.Minutes, WaitDate.Seconds));
				}
			}else{
				TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeTicketADWaitDate - HDTime.Time).TotalSeconds);
				if(WaitDate.TotalSeconds <= 0 && SecondBackup != -1){
					ReaminTimeLabel.ForceText (TextManager.instance.GetText ("FactoryReward11Text"));
					SecondBackup = -1;
					ButtonSprite.color = HDUtil.hexToColor("FFFFFF");
					buttonObject.defaultColor = ButtonSprite.color;
					buttonObject.hover = ButtonSprite.color;
					buttonObject.pressed = ButtonSprite.color;
				}else if(WaitDate.TotalSeconds > 0 && SecondBackup != WaitDate.Seconds){
					ReaminTimeLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward4Text"), WaitDate.Minutes, WaitDate.Seconds));
					SecondBackup = WaitDate.Seconds;
				}
			}
			break;
		}
	}
		
	protected override void LateUpdatePopup () {
	}

	/// <summary>
	/// Public way to close the popup; it takes the same path that DeleteDelegate uses.
	/// </summary>
	public void CloseGamblePopup(){
		DeleteMethod();
	}

	void DeleteMethod(){
		ClosePopup();
	}

	void OpenCeremony(){
	}

	/// <summary>
	/// Grants one claim of the kind in mType. Each branch checks that the count is not zero and
	/// that the cooldown has passed, then grants the reward, decrements the count, starts the next
	/// cooldown from now, saves and refreshes the labels. If either check fails, nothing is granted
	/// or saved.
	/// </summary>
	public void ClickGetItem(){
		switch(mType){
		case FreeFactoryType.MagicStone:
			// Computed before the check so that the claim condition uses the current time.
			TimeSpan WaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeMagicStoneFactoryWaitDate - HDTime.Time).TotalSeconds);
			if(DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value != 0
				&& WaitDate.TotalSeconds <= 0){

				// Uses the count before this claim. If the count equals the daily max, the index
				// is 0; it rises by one per claim until it is capped at 5. The count must not
				// exceed the daily max, or the index goes negative.
				int GetCountNumber = ((Common.FreeMagicStoneFactoryDailyMaxCount - DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value) < 6)
					? (Common.FreeMagicStoneFactoryDailyMaxCount - DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value) : 5;
				int gold = Common.FreeMagicRewardValue[GetCountNumber];

				// Decremented only after the reward is read, so this claim is paid at its
				// pre-claim index.
				DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value -= 1;

				PopupManager.instance.CreateToast (string.Format (TextManager.instance.GetText("FactoryReward7Text"), gold), false);

				// GetADCash keeps a running total of cash from this source; addCash credits the
				// player.
				DataManager.instance.GetADCash += gold;
				DataManager.instance.addCash (gold);

				// The cooldown runs from the moment of the claim for
				// Common.FreeMagicStoneFactoryRemainTime seconds.
				DataManager.instance.FreeMagicStoneFactoryWaitDate = (HDTime.Time.AddSeconds (Common.FreeMagicStoneFactoryRemainTime));
				// Saved after the count, cash and cooldown have all changed, so all three are
				// stored together.
				DataManager.instance.SaveDataFile ();

				TodayCountLabel.text = string.Format (TextManager.instance.GetText ("FactoryReward5Text"), DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value);

				// Recomputed after the decrement so that the comment shows the next claim's
				// reward. For example, a claim at index 0 leaves the label showing the index-1
				// amount.
				GetCountNumber = ((Common.FreeMagicStoneFactoryDailyMaxCount - DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value) < 6)
					? (Common.FreeMagicStoneFactoryDailyMaxCount - DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value) : 5;
				gold = Common.FreeMagicRewardValue[GetCountNumber];
				CommentLabel.ForceText (string.Format (TextManager.instance.GetText ("FactoryReward6Text"), gold));
			}
			break;
		case FreeFactoryType.Gamble:
			TimeSpan GambleWaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeGambleFactoryWaitDate - HDTime.Time).TotalSeconds);
			if(DataManager.instance.sFreeGambleFactoryTodayCount.Value != 0
				&& GambleWaitDate.TotalSeconds <= 0){
				DataManager.instance.sFreeGambleFactoryTodayCount.Value -= 1;

				// The lottery result selects both the ticket grade and the amount taken from
				// FreeGambleRewardValue. A result outside 0 to 6 grants nothing, but the count has
				// already been decremented and the cooldown below is still set.
				int gamble_check = DataManager.instance.GetLottery (Common.FreeGambleLottery);
				switch(gamble_check){
				// Results 0 through 3 give Normal gamble tickets.
				case 0:case 1:case 2:case 3:
					DataManager.instance.addGambleTicket (ItemGambleType.Normal, Common.FreeGambleRewardValue[gamble_check]);
					PopupManager.instance.CreateToast (string.Format (TextManager.instance.GetText ("FactoryReward12Text"), Common.FreeGambleRewardValue[gamble_check]), false);
					break; 
				// Results 4 through 6 give Best gamble tickets.
				case 4:case 5:case 6:
					DataManager.instance.addGambleTicket (ItemGambleType.Best, Common.FreeGambleRewardValue[gamble_check]);
					PopupManager.instance.CreateToast (string.Format (TextManager.instance.GetText ("FactoryReward13Text"), Common.FreeGambleRewardValue[gamble_check]), false);
					break; 
				}

				// Set whatever the lottery result was, so every accepted claim starts a cooldown.
				DataManager.instance.FreeGambleFactoryWaitDate = (HDTime.Time.AddSeconds (Common.FreeGambleFactoryRemainTime));
				DataManager.instance.SaveDataFile ();

				TodayCountLabel.text = string.Format (TextManager.instance.GetText ("FactoryReward8Text"), DataManager.instance.sFreeGambleFactoryTodayCount.Value);
			}
			break;
		case FreeFactoryType.Gold:
			TimeSpan GoldADWaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
			if(DataManager.instance.sFreeGoldADTodayCount.Value != 0
				&& GoldADWaitDate.TotalSeconds <= 0){

				DataManager.instance.sFreeGoldADTodayCount.Value -= 1;

				// A fixed amount, Common.FreeGoldADRewardValue, on every claim.
				DataManager.instance.addGold (Common.FreeGoldADRewardValue);

				DataManager.instance.FreeGoldADWaitDate = (HDTime.Time.AddSeconds (Common.FreeGoldADRemainTime));
				DataManager.instance.SaveDataFile ();

				PopupManager.instance.CreateToast (string.Format(TextManager.instance.GetText ("OfferwallFreeFactoryGoldGetReward"), Common.FreeGoldADRewardValue), false);
				TodayCountLabel.text = string.Format (TextManager.instance.GetText ("OfferwallFreeFactoryGoldToday"), DataManager.instance.sFreeGoldADTodayCount.Value);
			}
			break;
		case FreeFactoryType.Ticket:
			TimeSpan TicketADWaitDate = TimeSpan.FromSeconds ((DataManager.instance.FreeTicketADWaitDate - HDTime.Time).TotalSeconds);
			if(DataManager.instance.sFreeTicketADTodayCount.Value != 0
				&& TicketADWaitDate.TotalSeconds <= 0){

				DataManager.instance.sFreeTicketADTodayCount.Value -= 1;

				// The integer form of Random.Range excludes its upper bound, so this picks 0 to 3
				// with equal chance. Each case pairs a dungeon type with a fixed amount: 2, 2, 1
				// or 15 tickets.
				switch(UnityEngine.Random.Range(0, 4)){
				case 0:
					// Uses DM, which is set in InitializePopup, so that method must have run
					// before this click.
					DM.AddTicket(2, SelectDungeonType.SpecialDungeon);
					PopupManager.instance.CreateToast (string.Format(TextManager.instance.GetText ("OfferwallFreeFactoryTicketGetReward"),
						TextManager.instance.GetText ("ItemStore_Text29"), 2), false);
					break;
				case 1:
					DM.AddTicket(2, SelectDungeonType.GoldDungeon);
					PopupManager.instance.CreateToast (string.Format(TextManager.instance.GetText ("OfferwallFreeFactoryTicketGetReward"),
						TextManager.instance.GetText ("ItemStore_Text35"), 2), false);
					break;
				case 2:
					DM.AddTicket(1, SelectDungeonType.TreasureDungeon);
					PopupManager.instance.CreateToast (string.Format(TextManager.instance.GetText ("OfferwallFreeFactoryTicketGetReward"),
						TextManager.instance.GetText ("ItemStore_Text39"), 1), false);
					break;
				case 3:
					DM.AddTicket(15, SelectDungeonType.WorldDungeon);
					PopupManager.instance.CreateToast (string.Format(TextManager.instance.GetText ("OfferwallFreeFactoryTicketGetReward"),
						TextManager.instance.GetText ("ItemStore_Text43"), 15), false);
					break;
				}

				// Starts the ticket cooldown only after a ticket has been granted.
				DataManager.instance.FreeTicketADWaitDate = (HDTime.Time.AddSeconds (Common.FreeTicketADRemainTime));
				DataManager.instance.SaveDataFile ();

				TodayCountLabel.text = string.Format (TextManager.instance.GetText ("OfferwallFreeFactoryTicketToday"), DataManager.instance.sFreeTicketADTodayCount.Value);
			}
			break;
		}

		// This runs whether or not a claim went through, so the button greys out after every
		// click. If the cooldown has already run out, the next UpdatePopup brightens it again only
		// when SecondBackup is not -1.
		ButtonSprite.color = HDUtil.hexToColor("777777");
		buttonObject.defaultColor = ButtonSprite.color;
		buttonObject.hover = ButtonSprite.color;
		buttonObject.pressed = ButtonSprite.color;
	}
}
