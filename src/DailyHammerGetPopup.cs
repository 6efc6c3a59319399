/*
 * Grants daily reinforce hammers when Setting is called. Tiers 4, 5 and 6 each check their own
 * last-claim date and remaining-day counter. An eligible tier spends one day from its counter,
 * adds one hammer of that tier, stamps the current time and appends a message line. The combined
 * lines go to CommentLabel and the data file is saved. InitializePopup must run first to cache DM
 * and flag the close button.
 */
using System.Text;

public class DailyHammerGetPopup : DormeBex.PopupBase
{
	public HDButton CloseButton;

	public HDLabel CommentLabel;

	private DataManager DM;

	private StringBuilder sb = new StringBuilder();

	protected override void InitializePopup()
	{
		base.m_MeObject = base.gameObject;
		base.m_TweenPosition = GetComponentInChildren<TweenPosition>();
		base.m_TweenRotation = GetComponentInChildren<TweenRotation>();
		base.m_TweenScale = GetComponentInChildren<TweenScale>();
		base.m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		base.m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		base.m_Panel = GetComponent<UIPanel>();
		base.BackgroundObject = base.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
		DM = DataManager.instance;
		if (CloseButton != null)
		{
			CloseButton.NoButtonFlag = true;
		}
	}

	protected override void StartPopup()
	{
	}

	protected override void EnablePopup()
	{
	}

	protected override void DisablePopup()
	{
	}

	protected override void UpdatePopup()
	{
	}

	public void Setting()
	{
		sb.Remove(0, sb.Length);
		int grantCount = 0;
		// A tier is eligible only when the day-of-month of its stored claim differs from now and
		// days remain. The tiers are checked independently, so any subset can pay on the same
		// call.
		if (DM.mLastDatesDailyHammer4.Day != HDTime.Time.Day && DM.sDailyHammer4.Value > 0)
		{
			DM.sDailyHammer4.Value--;
			// The format arguments are the tier and the days left after the decrement.
			sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DailyHammerPossibleCommentText"), 4, DM.sDailyHammer4.Value));
			DM.mLastDatesDailyHammer4 = HDTime.Time;
			DataManager.instance.sReinforceHammer4.Value++;
			// grantCount only tracks whether an earlier line was written, so the next entry gets
			// a leading newline; the last tier needs no increment.
			grantCount++;
		}
		if (DM.mLastDatesDailyHammer5.Day != HDTime.Time.Day && DM.sDailyHammer5.Value > 0)
		{
			if (grantCount != 0)
			{
				sb.Append("\n");
			}
			DM.sDailyHammer5.Value--;
			sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DailyHammerPossibleCommentText"), 5, DM.sDailyHammer5.Value));
			DM.mLastDatesDailyHammer5 = HDTime.Time;
			DataManager.instance.sReinforceHammer5.Value++;
			grantCount++;
		}
		if (DM.mLastDatesDailyHammer6.Day != HDTime.Time.Day && DM.sDailyHammer6.Value > 0)
		{
			if (grantCount != 0)
			{
				sb.Append("\n");
			}
			DM.sDailyHammer6.Value--;
			sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DailyHammerPossibleCommentText"), 6, DM.sDailyHammer6.Value));
			DM.mLastDatesDailyHammer6 = HDTime.Time;
			DataManager.instance.sReinforceHammer6.Value++;
		}
		// If no tier was eligible, the label gets an empty string, but the data is still saved.
		CommentLabel.ForceText(sb.ToString());
		DM.SaveDataFile();
	}
}
