/*
 * Popup with a text label and OK and Cancel labels. Setup stores its own GameObject, picks the
 * Scale2 appear animation and flags an assigned close button. Every lifecycle hook and the style
 * setter are empty.
 */
using UnityEngine;
using HDTextLanguage;
using HDDefine;

public class TextPopup : DormeBex.PopupBase
{
    public UILabel TextLabel;
    public UILabel OKLabel;
    public UILabel CancelLabel;
	public HDButton CloseButton;

	protected override void InitializePopup()
	{
		m_MeObject = this.gameObject;
		SetAppearAnimationType(PopupAnimationType.Scale2);

		if(CloseButton != null)
		{
			// The close button is optional, so the flag is set only when one is assigned in the
			// inspector.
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
	
	protected override void LateUpdatePopup()
	{
	}
	
	public void PopupStyleSetting(HDDefine.PopupStyle Style)
	{
	}
}
