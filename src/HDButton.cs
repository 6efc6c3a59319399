using UnityEngine;
using HDSound;

/// <summary>
/// NGUI button that plays the button click sound when pressed. NoButtonFlag marks a button that
/// plays no sound of its own (the close buttons: ClosePopup already plays the back sound).
/// </summary>
public class HDButton : UIButton
{
    public bool NoButtonFlag = false;

    protected override void OnPress(bool isPressed)
    {
        if (isPressed && !NoButtonFlag)
        {
            SoundManager.instance.SoundPlay(eSound.ButtonClick, 1f);
        }
        base.OnPress(isPressed);
    }
}
