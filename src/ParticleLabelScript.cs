/*
 * Plays a reusable effect: a localized label, a particle system, and up to four optional tweens.
 * Setting fills the text, and StartEffect re-parents the object, places it, and restarts every
 * part from the beginning.
 */
using UnityEngine;
using HDTextLanguage;

public class ParticleLabelScript : MonoBehaviour
{
    public ParticleSystem mParticle;
    public Transform mTrans;
    public HDLabel mLabel;
    public TweenAlpha mTweenAlpha;
    public TweenPosition mTweenPosition;
    public TweenScale mTweenScale;
    public TweenRotation mTweenRotation;

    void Start ()
    {
        
    }

    void Update ()
    {
    
    }
    public void Setting(string label)
    {
        mLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(label));
    }
    public void StartEffect(Transform parent, Vector3 pos)
    {
        gameObject.SetActive(true);
        // The parent is set before local scale and position, so pos is taken in the new parent's
        // space and the scale is exactly one there.
        mTrans.parent = parent;
        mTrans.localScale = Vector3.one;
        mTrans.localPosition = pos;
        // Calling Stop before Play restarts a system that may still be running from an earlier
        // call.
        mParticle.Stop();
        mParticle.Play();
        // Each tween is optional, and a null one is skipped.
        if (mTweenAlpha != null)
        {
            mTweenAlpha.Play(true);
            mTweenAlpha.ResetToBeginning();
        }
        if (mTweenPosition != null)
        {
            mTweenPosition.Play(true);
            mTweenPosition.ResetToBeginning();
        }
        if (mTweenScale != null)
        {
            mTweenScale.Play(true);
            mTweenScale.ResetToBeginning();
        }
        if (mTweenRotation != null)
        {
            mTweenRotation.Play(true);
            mTweenRotation.ResetToBeginning();
        }
    }
}
