/*
 * Shows a short text toast that drifts upward, fades out and then deactivates its own GameObject.
 * Init sets the text, chooses the starting alpha and resets the timer. UpdatePopup advances that
 * timer on each call and moves and fades the toast from it. A toast not flagged as bottom starts
 * invisible; the first update moves it down 100 units and makes it visible.
 */
using UnityEngine;
using HDTextLanguage;
using HDDefine;

public class ToastPopup : DormeBex.PopupBase 
{
	public HDLabel TextLabel;
	float DeleteTime = 0f;
	public bool BottomFlag;
	public HDButton CloseButton;

	protected override void InitializePopup()
	{
		m_MeObject = this.gameObject;
		m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
		m_TweenScale = this.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = this.GetComponentInChildren<TweenAlpha>();
		m_Panel       = GetComponent<UIPanel>();

		BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(PopupAnimationType.Toast);

		if(CloseButton != null)
		{
			CloseButton.NoButtonFlag = true;
		}
	}

	/// <summary>
	/// Must run before the popup updates, because it resets DeleteTime; reusing a toast without
	/// calling Init would start it already faded.
	/// </summary>
	public void Init(string text, bool bottomFlag = false)
	{
		TextLabel.ForceText(text);
		BottomFlag = bottomFlag;

		if(!BottomFlag)
		{
			TextLabel.GetUILabel().alpha = BackgroundSprite.alpha = 0f;
		}
		else
		{
			BackgroundSprite.alpha = 0.733f;
			TextLabel.GetUILabel().alpha = 1f;
		}
		DeleteTime = 0f;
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
		// Adds the fixed step interval on each call, whatever the real frame time, so the toast's
		// speed and lifetime are counted in calls times that interval.
		DeleteTime += Time.fixedDeltaTime;
		if(!BottomFlag)
		{
			transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y - 100f, transform.localPosition.z );
			BottomFlag = true;
			BackgroundSprite.alpha = 0.733f;
			TextLabel.GetUILabel().alpha = 1f;
		}

		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y + 40f * Time.fixedDeltaTime, transform.localPosition.z );
		// Text alpha follows the background alpha, scaled so that a background at 0.733 gives
		// fully opaque text.
		TextLabel.GetUILabel().alpha = BackgroundSprite.alpha / 0.733f;

		if(DeleteTime >= 1.2f)
		{
			// The fade runs over 0.3 s after 1.2 s. For example, DeleteTime 1.35 gives progress
			// 0.5 and background alpha 0.3665; at 1.5 both alphas reach 0 and the object
			// deactivates.
			float fadeProgress = (DeleteTime - 1.2f) / 0.3f;
			BackgroundSprite.alpha = 0.733f - 0.733f * fadeProgress;

			if(fadeProgress >= 1.0f )
			{
				BackgroundSprite.alpha = 0f;
				TextLabel.GetUILabel().alpha = 0f;
				this.gameObject.SetActive(false);
			}
		}
	}
	
	protected override void LateUpdatePopup()
	{
	}
}
