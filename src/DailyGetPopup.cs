/*
 * Grants the daily magic-stone rewards when Setting is called: each of two tiers (30 and 150
 * stones) pays once per day while its remaining-day counter is above zero. Each paid tier adds one
 * message line, and the popup shows the total, adds it as cash and saves. InitializePopup must run
 * first because it caches DataManager in DM.
 */
using System.Text;

public class DailyGetPopup : DormeBex.PopupBase
{
	public HDLabel DailyComment1;

	public HDLabel DailyComment2;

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

	protected override void LateUpdatePopup()
	{
	}

	public void Setting()
	{
		sb.Remove(0, sb.Length);
		int magicStones = 0;
		// A tier is eligible only when the day-of-month of its last claim differs from the current
		// one and days remain; a zero counter skips the tier entirely.
		if (DM.mLastDateMagicStoneDaily30.Day != HDTime.Time.Day && DM.sMagicStoneDaily30.Value > 0)
		{
			magicStones += 30;
			DM.sMagicStoneDaily30.Value--;
			// The format arguments are the tier number, the amount and the days left after the
			// decrement, so a counter of 5 shows 4.
			sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DailyMagicLeftCommentText"), 1, 30, DM.sMagicStoneDaily30.Value));
			DM.mLastDateMagicStoneDaily30 = HDTime.Time;
		}
		if (DM.mLastDateMagicStoneDaily150.Day != HDTime.Time.Day && DM.sMagicStoneDaily150.Value > 0)
		{
			// magicStones is still 0 only when the 30-stone tier paid nothing, so the newline
			// appears only between two lines.
			if (magicStones != 0)
			{
				sb.Append("\n");
			}
			magicStones += 150;
			DM.sMagicStoneDaily150.Value--;
			sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DailyMagicLeftCommentText"), 2, 150, DM.sMagicStoneDaily150.Value));
			DM.mLastDateMagicStoneDaily150 = HDTime.Time;
		}
		DailyComment2.ForceText(sb.ToString());
		DailyComment1.SetText(magicStones.ToString());
		// This runs even when nothing was granted, adding 0; when both tiers pay, the total is
		// 180.
		DM.addCash(magicStones);
		DM.SaveDataFile();
	}
}
