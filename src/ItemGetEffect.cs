/*
 * Shows a brief pickup popup for a gift. PlayEffect picks the icon and count, places the object
 * and restarts its fade and move tweens, and Update hides the object one second after the latest
 * call. The Effecting flag and the EffectTime timer are the only state the two share.
 */
using UnityEngine;

public class ItemGetEffect : MonoBehaviour {
    public TweenAlpha mTA;
    public TweenPosition mTP;
    public UILabel mCountLabel;
    public UISprite mItemSprite;

    public Transform mTrans;

    bool Effecting = false;
    float EffectTime = 0f;

    public void PlayEffect(HDDefine.GiftType gType, Vector3 position, int count, HDDefine.AttributeType aType = HDDefine.AttributeType.Fire)
    {
        gameObject.SetActive(true);

        switch (gType)
        {
            case HDDefine.GiftType.Gold:
                mItemSprite.spriteName = "ui_main_5";
                break;
            case HDDefine.GiftType.AttributeStone:
                // Attribute stone icons are numbered from 1, so an attribute whose value is 0
                // gives ui_attributestone1. Gift types not listed here keep the previous sprite
                // name.
                mItemSprite.spriteName = string.Format("ui_attributestone{0}", (int)aType + 1);
                break;
            case HDDefine.GiftType.MagicStone:
                mItemSprite.spriteName = "ui_main_6";
                break;
        }

        Util.PerfectRect(80, mItemSprite);

        mCountLabel.text = "x" + count;

        mTrans.localPosition = position;
        mTrans.localScale = new Vector3(0.7f, 0.7f, 1.0f);

        mTA.duration = 0.4f;
        mTA.delay = 0.2f;

        mTA.Play(true);
        // Rewinding right after Play makes a reused popup start the tween from its beginning
        // instead of where the last play stopped.
        mTA.ResetToBeginning();

        mTP.duration = 0.4f;

        mTP.Play(true);
        mTP.ResetToBeginning();

        Effecting = true;
        EffectTime = 0;
    }

    // Update is called once per frame
    void Update () {
        if (Effecting)
        {
            // The timer counts from the latest PlayEffect, so a new call within the second pushes
            // the hide back.
            EffectTime += Time.deltaTime;
            if(EffectTime >= 1f)
            {
                gameObject.SetActive(false);
                Effecting = false;
            }
        }
	}
}
