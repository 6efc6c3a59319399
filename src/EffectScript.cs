/*
 * Shows a particle effect under a given parent at a local position with unit scale, restarting the
 * particle system from its start.
 */
using UnityEngine;

public class EffectScript : MonoBehaviour {

    public ParticleSystem PS;
    public Transform mTrans;
    
	// Use this for initialization
	void Start () {
        

	}

    public void EffectPlay(Transform parent, Vector3 pos)
    {
        base.gameObject.SetActive(true);
        mTrans.parent = parent;
        mTrans.localScale = Vector3.one;
        mTrans.localPosition = pos;
        PS.Stop();
        PS.Play();

    }
    
}
