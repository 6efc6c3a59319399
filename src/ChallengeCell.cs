/*
 * Renders one step of a challenge package's reward list as a single label. Its colour and markup
 * depend on whether the step is already got, current, or still to come. Setting builds the text in
 * a reused StringBuilder. Update then animates the two side markers of the current step only,
 * moving them in and out around the label's width with a sine offset timed from StartTime.
 */
using System.Collections.Generic;
using UnityEngine;
using HDDefine;
using HDStruct;
using HDTextLanguage;
using System.Text;
using Model;

public class ChallengeCell : MonoBehaviour
{
    public Transform mLeftTrans;
    public Transform mRightTrans;
    public HDLabel mLabel;
    public UIWidget mLabelWidget;

    ChallengePackageState mChallengePackageState;
    PackageConditionProduct mProductData;
    PackageStoreData mPackageData;

    /// <summary>
    /// Start time of the sine animation; it is reset whenever a cell becomes the current step.
    /// </summary>
    float StartTime;

    StringBuilder sb;

    void Awake()
    {
        sb = new StringBuilder();
        StartTime = Time.realtimeSinceStartup;
    }

    public void Setting(PackageStoreData packageData, ChallengePackageState state)
    {
        mPackageData = packageData;
        mChallengePackageState = state;
        // Clears text left over from an earlier Setting call, since the builder is reused.
        sb.Remove(0, sb.Length);
        switch (mChallengePackageState)
        {
            case ChallengePackageState.Got:
                // A package with nInNumber 0 uses the first text, which takes only the reward
                // value; other packages also show the mission condition. Claimed steps are wrapped
                // in NGUI [s]...[-] strikethrough markup and greyed.
                if (mPackageData.nInNumber == 0)
                {
                    sb.Append("[s]");
                    sb.Append(string.Format(TextManager.instance.GetText("ChallegeGetPopupCommentText1"), mPackageData.nGiveValue));
                    sb.Append("[-]");
                }
                else
                {
                    sb.Append("[s]");
                    sb.Append(string.Format(TextManager.instance.GetText("ChallegeGetPopupCommentText2"), mPackageData.nMissionCondition, mPackageData.nGiveValue));
                    sb.Append("[-]");
                }
                mLabel.SetForceColor("9B9B9B");
                mLabel.ForceText(sb.ToString());
                mLeftTrans.gameObject.SetActive(false);
                mRightTrans.gameObject.SetActive(false);
                break;
            case ChallengePackageState.Now:
                sb.Append(string.Format(TextManager.instance.GetText("ChallegeGetPopupCommentText2"), mPackageData.nMissionCondition, mPackageData.nGiveValue));
                mLabel.SetForceColor("FFE744");
                mLabel.ForceText(sb.ToString());
                mLeftTrans.gameObject.SetActive(true);
                mRightTrans.gameObject.SetActive(true);
                StartTime = Time.realtimeSinceStartup;
                break;
            case ChallengePackageState.Will:
                sb.Append(string.Format(TextManager.instance.GetText("ChallegeGetPopupCommentText2"), mPackageData.nMissionCondition, mPackageData.nGiveValue));
                mLabel.SetForceColor("FFFFFF");
                mLabel.ForceText(sb.ToString());
                mLeftTrans.gameObject.SetActive(false);
                mRightTrans.gameObject.SetActive(false);
                break;
        }
    }

    void Start()
    {
    }
    
    void Update()
    {
        if (mChallengePackageState == ChallengePackageState.Now)
        {
            // GetSin receives StartTime, so the offset depends on the time elapsed since the step
            // became current.
            double Value = Util.instance.GetSin(180.0f, StartTime, 5, 0.6f);
            Vector3 position = mLeftTrans.localPosition;
            // Each marker sits 5 units beyond half the label width and is pushed further out by
            // the sine value. For a 200-wide label and a value of 3, the left marker goes to -108
            // and the right marker to 108.
            position.x = -(mLabelWidget.width / 2) - 5 - (float)Value;
            mLeftTrans.localPosition = position;

            position = mRightTrans.localPosition;
            position.x = (mLabelWidget.width / 2) + 5 + (float)Value;
            mRightTrans.localPosition = position;
        }
    }
}
