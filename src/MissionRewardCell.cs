/*
 * Shows one day of a seven-day attendance reward row and grants that day's reward. Setting stores
 * the cell's index, writes the title and reward description from Common.AttendRewardValue, and
 * calls Refresh. Refresh compares the shared DataManager's last claim date and claim count with
 * the current HDTime.Time. From that it decides whether this cell's button is live and whether the
 * claimed mark shows. ClickGetButton repeats the same check, applies the reward for this index,
 * advances the count, stamps the date, saves and redraws.
 */
using UnityEngine;
using System;
using DormeBex;

public class MissionRewardCell : MonoBehaviour {
	public Transform CellTrans;
	public GameObject GetRewardMarkObject;

	public UISprite ProductSprite;
	public HDLabel TitleLabel;
	public HDLabel CommentLabel;
	public UIWidget ProductBack;

	public UISprite GetButtonSprite;
	public UIButton GetButton;
	
	DateTime NextDay;

	/// <summary>
	/// This cell's position in the seven-day row, 0 to 6 in the Setting switch; it is compared
	/// directly with the claim count.
	/// </summary>
	public int mIndex;
	/// <summary>
	/// Cached DataManager, assigned only inside Refresh; ClickGetButton relies on Refresh running
	/// before it reads this field.
	/// </summary>
	DataManager DM;

	public void Setting(int Index) {
		mIndex = Index;
		// The title shows the day counted from one, e.g. index 0 becomes day 1.
		TitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), Index + 1));
		// An index outside 0 to 6 leaves the comment label with its previous text.
		switch(Index) {
		case 0:
			CommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("ItemStore_Text29") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		case 1:
			CommentLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendNormalGambleText"), Common.AttendRewardValue[Index]));
			break;
		case 2:
			// The gold amount uses the shared number format, followed directly by the gold word
			// with no space.
			CommentLabel.ForceText(string.Format(Common.numberFormat, Common.AttendRewardValue[Index]) + HDTextLanguage.TextManager.instance.GetText("Common_Gold"));
			break;
		case 3:
			CommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		case 4:
			CommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_MagicStone") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		case 5:
			CommentLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendAllAttributeText"), Common.AttendRewardValue[Index]));
			break;
		case 6:
			CommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[Index]));
			break;
		}
		Refresh();
	}
	public void Refresh() {
		// Lazy assignment lets Refresh run before any other method touches DM.
		if(DM == null)
			DM = DataManager.instance;
		// Taken together, the three clauses mean that the month or the day of month differs, i.e.
		// nothing was claimed on the current calendar day; only month and day are compared.
		if(DM.mAttend7RewardLastGotDate.Month == HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day ||
		   DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day == HDTime.Time.Day ||
		   DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day) {
			// Only the cell whose index equals the claim count is claimable. For example, with a
			// count of 3, cell 3 is enabled, cells 0 to 2 show the claimed mark, and cells 4 to 6
			// stay disabled without the mark.
			if(DM.mAttend7RewardGetCount == mIndex) {
				GetButtonSprite.spriteName = "ui_store_9";
				GetButton.normalSprite = "ui_store_9";
				GetButton.enabled = true;
				GetRewardMarkObject.SetActive(false);
			}
			else if(DM.mAttend7RewardGetCount > mIndex) {
				GetButtonSprite.spriteName = "ui_inven_5";
				GetButton.normalSprite = "ui_inven_5";
				GetButton.enabled = false;
				GetRewardMarkObject.SetActive(true);
			}
			else {
				GetButtonSprite.spriteName = "ui_inven_5";
				GetButton.normalSprite = "ui_inven_5";
				GetButton.enabled = false;
				GetRewardMarkObject.SetActive(false);
			}
		}
		else {
			// If a claim was already made today, every button is disabled and only cells below the
			// count show the mark, so the cell just claimed keeps its mark.
			if(DM.mAttend7RewardGetCount > mIndex) {
				GetButtonSprite.spriteName = "ui_inven_5";
				GetButton.normalSprite = "ui_inven_5";
				GetButton.enabled = false;
				GetRewardMarkObject.SetActive(true);
			}
			else {
				GetButtonSprite.spriteName = "ui_inven_5";
				GetButton.normalSprite = "ui_inven_5";
				GetButton.enabled = false;
				GetRewardMarkObject.SetActive(false);
			}
		}			
	}

	public void ClickGetButton() {
		// Runs first so DM is assigned and the button state matches the current date before the
		// claim check.
		Refresh();
		// Same check as Refresh; a second tap on the same day fails it and only triggers the
		// redraws below.
		if(DM.mAttend7RewardLastGotDate.Month == HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day ||
		   DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day == HDTime.Time.Day ||
		   DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day) {
			if(DM.mAttend7RewardGetCount == mIndex) {
				// Each case grants its reward, stamps the claim date, advances the count by one,
				// shows the mark, saves, and shows a toast whose text matches what Setting wrote.
				switch (mIndex)
				{
					case 0:
						{
								DM.AddTicket(Common.AttendRewardValue[mIndex], HDDefine.SelectDungeonType.SpecialDungeon);
								DM.mAttend7RewardLastGotDate = HDTime.Time ;
								DM.mAttend7RewardGetCount ++;
								GetRewardMarkObject.SetActive (true);
								DM.SaveDataFile ();
								PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
				    						string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
						                                                HDTextLanguage.TextManager.instance.GetText("ItemStore_Text29") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), 
															false);
						}
						break;
					case 1:
						{
								DM.addGambleTicket(HDDefine.ItemGambleType.Normal, Common.AttendRewardValue[mIndex]);
								DM.mAttend7RewardLastGotDate = HDTime.Time;
								DM.mAttend7RewardGetCount++;
								GetRewardMarkObject.SetActive (true);
								DM.SaveDataFile ();
								PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
				    						string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
				                                                string.Format(HDTextLanguage.TextManager.instance.GetText("AttendNormalGambleText"), Common.AttendRewardValue[mIndex]))
									,false);
						}
						break;
					case 2:
						{
								
								// Gold is added straight to the stored value rather than through a
								// DataManager method.
								DM.sGold.Value  += Common.AttendRewardValue[mIndex];
								
								DM.mAttend7RewardLastGotDate = HDTime.Time;
								DM.mAttend7RewardGetCount++;
								GetRewardMarkObject.SetActive (true);
								DM.SaveDataFile ();
								PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
				    						string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
				                                                string.Format(Common.numberFormat, Common.AttendRewardValue[mIndex]) + HDTextLanguage.TextManager.instance.GetText("Common_Gold")), false);
						}
						break;
					case 3:
						{
								// Index 3 adds the reward value to sGambleBest, and index 6 does
								// the same.
								DM.sGambleBest.Value += Common.AttendRewardValue[mIndex];
								DM.mAttend7RewardLastGotDate = HDTime.Time;
								DM.mAttend7RewardGetCount += 1;
								GetRewardMarkObject.SetActive (true);
								DM.SaveDataFile ();
								PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
				    						string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
						                                                HDTextLanguage.TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
						}
						break;
					case 4:
						{
								DM.addCash(Common.AttendRewardValue[mIndex]);
								DM.mAttend7RewardLastGotDate = HDTime.Time ;
								DM.mAttend7RewardGetCount ++;
								GetRewardMarkObject.SetActive (true);
								DM.SaveDataFile ();
								// The magic stone UI is refreshed here and again after the switch.
								DM.RefreshMagicStoneUI ();
								PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
				    						string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
						                                                HDTextLanguage.TextManager.instance.GetText("Common_MagicStone") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
						}
						break;
					case 5:
						{
								// Gives the reward amount of stone goods to each of the seven
								// attribute types, cast from 0 to 6.
								for(int i = 0 ; i < 7 ; i ++)
									DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, (HDDefine.AttributeType)i, Common.AttendRewardValue[mIndex]);
								DM.mAttend7RewardLastGotDate = HDTime.Time;
								DM.mAttend7RewardGetCount++;
								GetRewardMarkObject.SetActive (true);
								DM.SaveDataFile ();
								PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
				    						string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
				                                                string.Format(HDTextLanguage.TextManager.instance.GetText("AttendAllAttributeText"), Common.AttendRewardValue[mIndex])), false);
						}
						break;
					case 6:
						{
							DM.sGambleBest.Value += Common.AttendRewardValue[mIndex];
						DM.mAttend7RewardLastGotDate = HDTime.Time;
						DM.mAttend7RewardGetCount += 1;
						GetRewardMarkObject.SetActive (true);
						DM.SaveDataFile ();
						PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), 
						                                                string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), mIndex + 1),
						                                                HDTextLanguage.TextManager.instance.GetText("GambleCellTitle1") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.AttendRewardValue[mIndex])), false);
						}
						break;
				}
			}
		}

		// Runs on every tap, claimed or not, so the currency labels and this cell always redraw.
		DM.RefreshGoldUI ();
		DM.RefreshMagicStoneUI ();
		Refresh();

	}
}
