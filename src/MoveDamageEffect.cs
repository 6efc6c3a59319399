/*
 * Animates a floating text label that drifts sideways while a sine offset moves it vertically,
 * then hides itself. Play sets the text and color, restarts the fade tween, parents the label and
 * starts the motion. LateUpdate then moves the label for 0.6 seconds of real time and deactivates
 * the object.
 */
using UnityEngine;
using System;
using HDTextLanguage;

public class MoveDamageEffect : MonoBehaviour {
	public TweenAlpha mDamageLabelTA;
	public TweenScale mDamageLabelTS;
	public UILabel mDamageLabel;
	public Transform mTrans;
	private float StartTime;
	private float Y;
	private float RandomX;
	private float defaultPositionX;
	private bool mStartFlag = false;

	void Start () {
		TextManager.instance.SetFont (mDamageLabel);
		StartTime = Time.realtimeSinceStartup;
		if(mTrans != null)
			Y = mTrans.localPosition.y;
		if(mTrans != null)
			defaultPositionX = mTrans.localPosition.x;
	}
	void LateUpdate () {
		if(mTrans != null && mStartFlag) {
			// The vertical offset is added to the Y captured in Start; Play does not update Y.
			double Value = Util.instance.GetSin (90f, StartTime, 250f, 0.6f);
			float timeValue = (Time.realtimeSinceStartup - StartTime) / 0.6f;
			Vector3 vector = mTrans.localPosition;
			// The horizontal offset grows linearly with time, e.g. RandomX of -100 at the halfway
			// point moves x by +50.
			vector.x = defaultPositionX - RandomX * timeValue;
			vector.y = Y + (float)Value;
			mTrans.localPosition = vector;
			if(timeValue >= 1) {
				mStartFlag = false;
				gameObject.SetActive (false);
			}
		}
	}
	public void Play(Transform parent, string text, Color color, bool isLeft) {
		mDamageLabel.text = text;
		mDamageLabel.gameObject.SetActive (true);
		mDamageLabel.color = color;
		mDamageLabelTA.Play (true);
		mDamageLabelTA.ResetToBeginning ();
		gameObject.SetActive (true);
		StartTime = Time.realtimeSinceStartup;
		if (isLeft)
			RandomX = UnityEngine.Random.Range (-150, -20);
		else
			RandomX = UnityEngine.Random.Range (20, 150);
		mStartFlag = true;
		mTrans.parent = parent;
		mTrans.localScale = Vector3.one * 1.5f;
		mTrans.localPosition = new Vector3 (0, 120, 0);
		if(mTrans != null)
			defaultPositionX = mTrans.localPosition.x;
	}
}
