/*
 * Shows and pays an offline gold reward: Setting turns the seconds away into a capped gold amount
 * and shows it, and closing the popup by either button adds that gold and hides the offline
 * button.
 */
using UnityEngine;

public class OfflineRewardPopup : DormeBex.PopupBase
{
    public HDLabel MoneyLabel;

    public HDButton CloseButton;

    int mSec;
    int cost;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;

        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();

        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DeleteDelegate = DeleteMethod;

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

    protected override void LateUpdatePopup()
    {

    }

    public void Setting(int sec)
    {
        mSec = sec;

        // The cost is the smaller of seconds times the per-second rate and the cap; at a rate of 2
        // gold a second and a cap of 500, 100 seconds gives 200 and 400 seconds gives 500.
        if (Common.OfflineGoldMaxReward <= mSec * Common.OfflineGoldSec)
        {
            cost = Common.OfflineGoldMaxReward;
        }
        else
        {
            cost = mSec * Common.OfflineGoldSec;
        }

        MoneyLabel.text = string.Format(Common.numberFormat, cost);
    }

    public void ClickOkay()
    {
        // DeleteDelegate is DeleteMethod, so OK pays the same way as the close button.
        DeleteDelegate();
    }

    public void CloseOfflineRewardPopup()
    {
        DeleteMethod();
    }

    void DeleteMethod()
    {
        // If Setting was never called, cost is 0 and no gold is added.
        DataManager.instance.GM.OfflineButtonObject.SetActive(false);
        DataManager.instance.addGold(cost);

        ClosePopup();
    }
}
