/*
 * Shows the rebirth screen. While it is open, the first five dungeons are paused and each frame it
 * recomputes the rebirth points a reset would grant: per-dungeon stage sums with compounding
 * percent bonuses, a village bonus, a building bonus and a flat amount per seven-star weapon. It
 * also keeps the rebirth point and magic stone labels current. A rebirth click may first go
 * through an anti-macro popup, then plays a tween animation and blocks touch. About 3.6 seconds of
 * real time later, UpdatePopup calls RebirthProcess, which resets progress, grants the last
 * computed total (doubled for a magic stone cost on the paid path) and closes all popups.
 */
using System.Text;

using UnityEngine;

using HDDefine;
using DormeBex;
using HDTextLanguage;


public class RebirthHousePopup : PopupBase
{
	/// <summary>
	/// Cached in InitializePopup; LateUpdatePopup reads it every frame, so initialization must run
	/// before any refresh.
	/// </summary>
	private DataManager								DM;

	public	HDLabel					MagicStoneLabel;
	public	HDLabel					RebirthPointLabel;
	/// <summary>
	/// Indexed 0 to 4 alongside the first five DungeonType values, so this array and the next need
	/// at least five labels each.
	/// </summary>
	public	HDLabel[]				mDungeonStageLabels;
	public	HDLabel[]				mDungeonRebirthPoints;
	public	HDLabel					mWeapon7GradeCountLabel;
	public	HDLabel					mWeaponRebirthPointLabel;
	public	HDLabel					mRebirthBonusLabel;
	public	HDLabel					mVillageBonusLabel;
	public	HDLabel					mTotalLabel;

	public	GameObject				RebornObject;

	/// <summary>
	/// Running total rebuilt by Setting and by every LateUpdatePopup; RebirthProcess grants
	/// whatever value it held after the last refresh.
	/// </summary>
	private	int						rebirthPoint;

	private	StringBuilder			stringBuilder;

	/// <summary>
	/// Real-time stamp taken in RebornPlay; UpdatePopup measures the 3.6 second animation delay
	/// from it.
	/// </summary>
	private	float					ReborningTime;
	/// <summary>
	/// Set by RebornPlay and cleared once RebirthProcess has run, so the delayed rebirth fires only
	/// once per start.
	/// </summary>
	private	bool					ReborningInit;
	/// <summary>
	/// True when the anti-macro popup was shown for this rebirth; RebirthProcess then uses the
	/// completion toast that also reports Gold.
	/// </summary>
	private	bool					MacroFlag;

	/// <summary>
	/// Value returned by UnMacroPopup.Setting; it only appears in the toast when MacroFlag is set.
	/// </summary>
	private	int						Gold;

	/// <summary>
	/// Caches the tween and panel components into the inherited fields, picks the Scale2 appear
	/// animation and routes deletion through DeleteMethod, so closing also unpauses the dungeons.
	/// </summary>
	protected		override void		InitializePopup()
	{
		m_MeObject = gameObject;

		m_TweenPosition		= GetComponentInChildren<TweenPosition>();
		m_TweenRotation		= GetComponentInChildren<TweenRotation>();
		m_TweenScale		= GetComponentInChildren<TweenScale>();
		m_TweenAlpha		= MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha	= BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel				= GetComponent<UIPanel>();

		BackgroundObject		= transform.Find("BackgroundPanel").gameObject;

		SetAppearAnimationType(PopupAnimationType.Scale2);

		DM = DataManager.instance;

		DeleteDelegate = DeleteMethod;

		if (CloseButton != null)
		{
			CloseButton.NoButtonFlag	= true;
		}
	}

	protected		override void		StartPopup()		{		}
	protected		override void		EnablePopup()		{		}
	protected		override void		DisablePopup()		{		}

	/// <summary>
	/// Runs the pending rebirth once its delay has passed, then rewrites the rebirth point and
	/// magic stone labels only when their values have changed.
	/// </summary>
	protected		override void		UpdatePopup()
	{
		if (DataManager.instance.GM.ReborningFlag == true && ReborningInit == true)
		{
			// Real time is used rather than scaled time, so the 3.6 second wait does not depend on
			// Time.timeScale.
			if (Time.realtimeSinceStartup - ReborningTime > 3.6f)
			{
				RebirthProcess();
				ReborningInit	= false;
			}
		}

		// The backups start at -1, so the first frame writes both labels unless a stored value is
		// itself -1.
		if (backupRebirthPoint != DataManager.instance.sRebirthPoint.Value)
		{
			backupRebirthPoint	= DataManager.instance.sRebirthPoint.Value;
			RebirthPointLabel.text	= string.Format(Common.numberFormat, DataManager.instance.sRebirthPoint.Value);
		}
		if (backupMagicStone != DataManager.instance.sCash.Value)
		{
			backupMagicStone	= DataManager.instance.sCash.Value;
			MagicStoneLabel.text	= string.Format(Common.numberFormat, DataManager.instance.sCash.Value);
		}
	}

	protected		override void		LateUpdatePopup()			{ RealTimeRefresh(); }

	/// <summary>
	/// Sums ceil(i / divisor) for every stage i from 1 to stageCount, with the divisor taken from
	/// Common.RebirthStagePoint for this dungeon. With a divisor of 10 and stageCount 25, stages
	/// 1-10 give 1 each, 11-20 give 2 and 21-25 give 3, for 10 + 20 + 15 = 45. A stageCount of 0 or
	/// less returns 0.
	/// </summary>
	private int						PointCalculate(int index, int stageCount)
	{
		int rebirthPoint	= 0;

		for (int i = 1; i <= stageCount; i++)
		{
			// The cast makes this a float division, so each partial step is rounded up instead of
			// being truncated.
			rebirthPoint	+= Mathf.CeilToInt((float)i / Common.RebirthStagePoint[index]);
		}

		return rebirthPoint;
	}

	/// <summary>
	/// Repeats the total computation of Setting every frame, so the shown and granted amounts
	/// follow live dungeon progress. Unlike Setting, it leaves the seven-star weapon labels as they
	/// were.
	/// </summary>
	private void RealTimeRefresh()
	{
		rebirthPoint	= 0;

		int total	= 0;

		for (int i = 0; i < 5; i++)
		{
			// Re-pauses each dungeon every frame while the popup is open; DeleteMethod and
			// CompleteEndRebirth unpause them.
			DM.mDungeonObjectList[(DungeonType)i].DungeonPause(true);
			mDungeonStageLabels[i].text		= string.Format
				("{0} Stage", DM.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value);

			// Locked dungeons still show their stage but contribute 0 points.
			if (DM.vDungeonDataList[(DungeonType)i].mUnlockFlag == true)
			{
				int point		= PointCalculate
					(i, DM.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value);

				// Each floor the stage has reached adds a percentage of the running point, so the
				// bonuses compound. For example, 100 points with 10 at two reached floors becomes
				// 110, then 110 + 11 = 121.
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[0])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce2) * point * 0.01f);
				}
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[1])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce3) * point * 0.01f);
				}
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[2])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce4) * point * 0.01f);
				}
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[3])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce5) * point * 0.01f);
				}

				mDungeonRebirthPoints[i].text	= point.ToString();

				rebirthPoint	+= point;

				total			+= DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value;
			}
			else
			{
				mDungeonRebirthPoints[i].text	= "0";
			}
		}

		// Snapshot of the dungeon-only points; the village and building bonuses are both
		// percentages of this, not of each other.
		int dungeonPoints	= rebirthPoint;

		// Village points times ten, divided by RebirthVillageBonusPoint and scaled by 0.1, give a
		// percentage of dungeonPoints, rounded up. With 50 village points, a divisor of 10 and 200
		// dungeon points: 50 * 10 / 10 = 50, times 0.1 is 5 percent, which adds 10.
		int villagepoint		= Mathf.CeilToInt
			(DataManager.instance.sVillagePoint.Value * 10 / Common.RebirthVillageBonusPoint  * 0.1f * dungeonPoints * 0.01f);
		mVillageBonusLabel.text			= villagepoint.ToString();
		rebirthPoint			+= villagepoint;

		// RebirthReinforce is a percentage of dungeonPoints; a value of 20 on 200 dungeon points
		// adds 40.
		int buildingpoint		= Mathf.CeilToInt
			(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce) * dungeonPoints * 0.01f);
		mRebirthBonusLabel.text			= buildingpoint.ToString();
		rebirthPoint			+= buildingpoint;


		// Flat amount: each seven-star weapon adds Common.Rebirth7GradePoint, independent of
		// dungeon progress.
		int weaponpoint			= DataManager.instance.GetWeaponCountFormGrade(Grade.Star7) * Common.Rebirth7GradePoint;
		rebirthPoint			+= weaponpoint;

		mTotalLabel.text	= string.Format(Common.numberFormat, rebirthPoint);
	}

	/// <summary>
	/// Prepares the popup when it opens. It refreshes the currency labels, clears the macro state
	/// and Gold, and computes the same breakdown as RealTimeRefresh plus the seven-star weapon
	/// labels. It also hides the rebirth animation object and clears its timer.
	/// </summary>
	public void Setting()
	{
		rebirthPoint		= 0;

		RebirthPointLabel.text	= string.Format(Common.numberFormat, DataManager.instance.sRebirthPoint.Value);
		MagicStoneLabel.text	= string.Format(Common.numberFormat, DataManager.instance.sCash.Value);


		MacroFlag			= false;
		Gold				= 0;

		int total			= 0;

		for (int i = 0; i < 5; i++)
		{
			DataManager.instance.mDungeonObjectList[(DungeonType)i].DungeonPause(true);
			mDungeonStageLabels[i].text		= string.Format
				("{0} Stage", DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value);

			if (DataManager.instance.vDungeonDataList[(DungeonType)i].mUnlockFlag == true)
			{
				int point		= PointCalculate
					(i, DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value);

				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[0])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce2) * point * 0.01f);
				}
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[1])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce3) * point * 0.01f);
				}
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[2])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce4) * point * 0.01f);
				}
				if (DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value >= Common.RebirthAbilityFloorValue[3])
				{
					point		+= Mathf.CeilToInt
						(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce5) * point * 0.01f);
				}

				mDungeonRebirthPoints[i].text	= point.ToString();

				rebirthPoint	+= point;

				total			+= DataManager.instance.vDungeonDataList[(DungeonType)i].sDungeonLevel.Value;
			}
			else
			{
				mDungeonRebirthPoints[i].text	= "0";
			}
		}

		int dungeonPoints	= rebirthPoint;

		int villagepoint		= Mathf.CeilToInt
			(DataManager.instance.sVillagePoint.Value * 10 / Common.RebirthVillageBonusPoint  * 0.1f * dungeonPoints * 0.01f);
		mVillageBonusLabel.text			= villagepoint.ToString();
		rebirthPoint			+= villagepoint;

		int buildingpoint		= Mathf.CeilToInt
			(DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce) * dungeonPoints * 0.01f);
		mRebirthBonusLabel.text			= buildingpoint.ToString();
		rebirthPoint			+= buildingpoint;


		int weaponpoint			= DataManager.instance.GetWeaponCountFormGrade(Grade.Star7) * Common.Rebirth7GradePoint;
		mWeapon7GradeCountLabel.text	= DataManager.instance.GetWeaponCountFormGrade(Grade.Star7).ToString();
		mWeaponRebirthPointLabel.text	= weaponpoint.ToString();
		rebirthPoint			+= weaponpoint;

		mTotalLabel.text				= string.Format(Common.numberFormat, rebirthPoint);

		// Clearing ReborningInit here keeps a leftover animation state from a previous opening
		// from triggering RebirthProcess.
		RebornObject.SetActive(false);
		ReborningTime				= 0;
		ReborningInit				= false;
	}

	/// <summary>
	/// Starts the rebirth, free or paid according to Cash. Setting mRebirthingFlag makes
	/// ClickRebirth ignore further clicks until CompleteEndRebirth clears it. Called directly or
	/// handed to UnMacroPopup as its callback.
	/// </summary>
	private void MacroCheckCallback()
	{
		DataManager.instance.mRebirthingFlag	= true;

		RebornPlay(Cash);
	}

	/// <summary>
	/// Free rebirth. It requires the first normal dungeon to be strictly above
	/// Common.RebirthStageMinValue, while Click2xRebirth also accepts a stage equal to it.
	/// </summary>
	public void ClickRebirth()
	{
		if (DataManager.instance.mRebirthingFlag == true) return;

		if (DataManager.instance.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonLevel.Value > Common.RebirthStageMinValue)
		{
			Cash		= false;

			// When the counter equals Common.RebirthMacroRewardCount, the anti-macro popup is
			// shown, the start is left to MacroCheckCallback as that popup's callback, and the
			// counter restarts at 0. Otherwise the counter goes up and the rebirth starts at once,
			// with MacroFlag keeping the value Setting gave it.
			if (DataManager.instance.sMacroCheckCount.Value == Common.RebirthMacroRewardCount)
			{
				UnMacroPopup PopupObject = PopupManager.instance.CreatePopup<UnMacroPopup>(PopupType.UnMacroPopup);
				PopupObject.mCallbackDelegate	= MacroCheckCallback;
				Gold							= PopupObject.Setting();

				MacroFlag						= true;

				DataManager.instance.sMacroCheckCount.Value			= 0;
			}
			else
			{
				DataManager.instance.sMacroCheckCount.Value++;

				MacroCheckCallback();
			}
		}
		else
		{
			PopupManager.instance.CreateToast(
				string.Format(TextManager.instance.GetText("RebirthLessStageText"), Common.RebirthStageMinValue));
		}
	}

	/// <summary>
	/// Paid rebirth that doubles the reward for Common.RebirthCost magic stones. Both the stage
	/// check and the magic stone check stop with a message before any state changes.
	/// </summary>
	public void Click2xRebirth()
	{
		if (DataManager.instance.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonLevel.Value < Common.RebirthStageMinValue)
		{
			PopupManager.instance.CreateToast(
				string.Format(TextManager.instance.GetText("RebirthLessStageText"), Common.RebirthStageMinValue));
			return;
		}

		// When magic stones are short, a prompt wired to MagicStoneLackGotoShop opens and no
		// rebirth starts.
		if (DataManager.instance.sCash.Value < Common.RebirthCost)
		{
			SelectPopup	PopupObject	= PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);

			PopupObject.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"),
				string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false,
				DataManager.instance.MagicStoneLackGotoShop, null, true);

			return;
		}

		// Set before the macro check because RebirthProcess reads it later, after the delay, to
		// choose the doubled path.
		Cash		= true;

		if (DataManager.instance.sMacroCheckCount.Value == Common.RebirthMacroRewardCount)
		{
			UnMacroPopup PopupObject = PopupManager.instance.CreatePopup<UnMacroPopup>(PopupType.UnMacroPopup);
			PopupObject.mCallbackDelegate	= MacroCheckCallback;
			Gold							= PopupObject.Setting();

			MacroFlag						= true;

			DataManager.instance.sMacroCheckCount.Value			= 0;
		}
		else
		{
			MacroFlag						= false;

			DataManager.instance.sMacroCheckCount.Value++;

			MacroCheckCallback();
		}
	}

	public void CloseRebirthHousePopup()
	{
		DeleteMethod();
	}

	/// <summary>
	/// Finishes a rebirth: unpauses the dungeons, starts the game manager's rebirth play and hides
	/// the animation and town rebirth indicators. It also clears mRebirthingFlag, records the new
	/// rebirth and closes every popup, this one included.
	/// </summary>
	private void CompleteEndRebirth()
	{
		for (int i = 0; i < 5; i++)
		{
			DataManager.instance.mDungeonObjectList[(DungeonType)i].DungeonPause(false);
		}

		DM.GM.RebirthPlay();

		RebornObject.SetActive(false);
		DataManager.instance.mRebirthingFlag	= false;
		DM.GM.TownQuickMenuNotiObjects[8].gameObject.SetActive(false);
		DM.GM.RebirthHouseBackground.SetActive(false);
		DataManager.instance.RebirthNewRecord();
		PopupManager.instance.CloseAllPopup();
	}

	/// <summary>
	/// Assigned as DeleteDelegate, so every close of this popup undoes the pausing done by Setting
	/// and RealTimeRefresh before closing all popups.
	/// </summary>
	private void DeleteMethod()
	{
		for (int i = 0; i < 5; i++)
		{
			DataManager.instance.mDungeonObjectList[(DungeonType)i].DungeonPause(false);
		}

		PopupManager.instance.CloseAllPopup();
	}

	/// <summary>
	/// Starts the timed animation. It stamps the start time here and on the game manager, shows the
	/// rebirth object, restarts each tween from its beginning and blocks touch input. UpdatePopup
	/// later uses the stamp to run RebirthProcess.
	/// </summary>
	private void RebornPlay(bool DoubleReward = false)
	{
		ReborningTime		= Time.realtimeSinceStartup;
		ReborningInit		= true;

		DataManager.instance.GM.ReborningFlag			= true;
		DataManager.instance.GM.ReborningTime			= Time.realtimeSinceStartup;

		RebornObject.SetActive(true);
		RebrithObjectTP.Play(true);
		RebrithObjectTP.ResetToBeginning();
		RebrithObjectTA.Play(true);
		RebrithObjectTA.ResetToBeginning();
		BackLight1TR.Play(true);
		BackLight1TR.ResetToBeginning();
		BackLight2TS.Play(true);
		BackLight2TS.ResetToBeginning();
		BackLight2TR.Play(true);
		BackLight2TR.ResetToBeginning();
		DataManager.instance.TouchBlock(true);
	}

	/// <summary>
	/// Applies the rebirth after the animation; nothing happens unless the first normal dungeon is
	/// at stage 100 or above. The reward is the rebirthPoint from the last refresh, taken before
	/// DataManager.Rebirth resets progress, since nothing here recomputes it.
	/// </summary>
	private void RebirthProcess()
	{
		if (DataManager.instance.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonLevel.Value >= 100)
		{
			if (Cash == true)
			{
				DataManager.instance.TouchBlock(true);

				DataManager.instance.Rebirth();

				DataManager.instance.useCash(Common.RebirthCost);
				// Paid path: the granted points and the RebirthLab experience both use twice the
				// computed total, and the magic stone cost is taken.
				DataManager.instance.addRebirthPoint(rebirthPoint * 2);
				DataManager.instance.BuidingExpUp(BuildingType.RebirthLab,
					rebirthPoint * 2 * Common.RebirthPointPerExp);

				if (MacroFlag == false)
				{
					PopupManager.instance.CreateToast(
						string.Format(TextManager.instance.GetText("RebirthCompleteText"), rebirthPoint * 2));
				}
				else
				{
					PopupManager.instance.CreateToast(
						string.Format(TextManager.instance.GetText("RebirthCompleteAndGoldText"), rebirthPoint * 2, Gold));
				}

				DataManager.instance.AddAchievementCount(AchievementType.Rebirth, 1);
				DataManager.instance.AddGuideCount(GuideMissionType.Rebirth, 0);

				DataManager.instance.addDailyMission(DailyMissionType.Rebirth, 1);

				DataManager.instance.mDailyMissionStageUpFlag	= true;

				// A view left on the world dungeon is moved to the first normal dungeon before its
				// common UI is refreshed.
				if (DataManager.instance.mNowViewDungeon		== DungeonType.WorldDungeon)
				{
					DataManager.instance.mNowViewDungeon		= DungeonType.NormalDungeon1;
				}

				DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon]
					.CommonUIRefresh();

				DataManager.instance.TouchBlock(false);

				CompleteEndRebirth();
			}
			else
			{
				// Free path: same steps as the paid one, without the cost or doubling. Here touch
				// is unblocked before the toast rather than after the UI refresh.
				DataManager.instance.TouchBlock(true);

				DataManager.instance.Rebirth();

				DataManager.instance.addRebirthPoint(rebirthPoint);

				DataManager.instance.TouchBlock(false);

				if (MacroFlag == false)
				{
					PopupManager.instance.CreateToast(
						string.Format(TextManager.instance.GetText("RebirthCompleteText"), rebirthPoint));
				}
				else
				{
					PopupManager.instance.CreateToast(
						string.Format(TextManager.instance.GetText("RebirthCompleteAndGoldText"), rebirthPoint, Gold));
				}

				DataManager.instance.AddAchievementCount(AchievementType.Rebirth, 1);
				DataManager.instance.BuidingExpUp(BuildingType.RebirthLab, rebirthPoint * Common.RebirthPointPerExp);
				DataManager.instance.AddGuideCount(GuideMissionType.Rebirth, 0);

				DataManager.instance.addDailyMission(DailyMissionType.Rebirth, 1);

				DataManager.instance.mDailyMissionStageUpFlag	= true;

				if (DataManager.instance.mNowViewDungeon		== DungeonType.WorldDungeon)
				{
					DataManager.instance.mNowViewDungeon		= DungeonType.NormalDungeon1;
				}

				DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon]
					.CommonUIRefresh();

				CompleteEndRebirth();
			}
		}
	}

	[Header("Rebirth")]
	public TweenPosition RebrithObjectTP;
	public TweenAlpha RebrithObjectTA;
	public TweenRotation BackLight1TR;

	public TweenScale BackLight2TS;
	public TweenRotation BackLight2TR;

	public HDButton CloseButton;

	/// <summary>
	/// True for Click2xRebirth and false for ClickRebirth; read by RebirthProcess after the delay.
	/// </summary>
	private bool Cash;

	/// <summary>
	/// Last values written to the labels; UpdatePopup compares against them to skip formatting when
	/// nothing has changed.
	/// </summary>
	private int backupRebirthPoint = -1;
	private int backupMagicStone = -1;
}
