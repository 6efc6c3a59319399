/*
 * Shows a damage or status text above a target. Both entry points restart their tweens, set the
 * text, and place the label under the given parent at scale 1.5 and local position (0, 120, 0).
 */
using UnityEngine;
using HDTextLanguage;

public class NormalDamageEffect : MonoBehaviour {
	public TweenAlpha mDamageLabelTA;
	public TweenPosition mDamageLabelTP;
	public TweenScale mDamageLabelTS;

	public UILabel mDamageLabel;
	public Transform mTrans;
	void Start () {
		TextManager.instance.SetFont (mDamageLabel);
	}
	public void DamageEffectPlay(Transform parent, int damage, bool critical = false) {
		// Critical hits restart the scale and fade tweens, while normal hits restart the fade and
		// position tweens.
		if(critical == true) {
			mDamageLabelTS.Play (true);
			mDamageLabelTS.ResetToBeginning ();
			mDamageLabelTA.Play (true);
			mDamageLabelTA.ResetToBeginning ();
		}
		else {
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
			mDamageLabelTP.Play (true);
			mDamageLabelTP.ResetToBeginning ();
		}
		// Color is not set here, so the label keeps whatever color was assigned last, including
		// one from IMSIEffectPlay.
		mDamageLabel.text = string.Format(Common.numberFormat, damage);
		mDamageLabel.gameObject.SetActive (true);
		mTrans.parent = parent;
		mTrans.localScale = Vector3.one * 1.5f;
		mTrans.localPosition = new Vector3 (0, 120, 0);
	}
	public void IMSIEffectPlay(Transform parent, string text, Color color, bool move = true) {
		if(move == true) {
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
			mDamageLabelTP.enabled = true;
			mDamageLabelTP.Play (true);
			mDamageLabelTP.ResetToBeginning ();
		}
		else {
			mDamageLabelTA.Play(true);
			mDamageLabelTA.ResetToBeginning();
			// With move false the position tween is disabled, so the label stays where it is
			// placed below.
			mDamageLabelTP.enabled = false;
		}
		mDamageLabel.text = text;
		mDamageLabel.gameObject.SetActive (true);
		mDamageLabel.color = color;
		mTrans.parent = parent;
		mTrans.localScale = Vector3.one * 1.5f;
		mTrans.localPosition = new Vector3 (0, 120, 0);
	}
}
