/*
 * Loads a particle prefab from Resources as a child of this object and plays it for a set time.
 * Initialize must run before Play, which shows the object, places it and starts a timer; Update
 * advances that timer each frame and stops the particles when it reaches the completion time,
 * leaving the object active.
 */
using UnityEngine;

public class ParticleEffectObject : MonoBehaviour
{
	//----------------------------------------------------------
	// Field
	//----------------------------------------------------------
	#region Field

	private ParticleSystem mParticleSystem;
	private GameObject mObject;

	private HDDefine.EffectState mEffectState;

	private float mPlayTime;
	private float mCompleteTime;

	#endregion
	//----------------------------------------------------------
	// Method
	//----------------------------------------------------------
	#region Unity Method

	private void Start ()
	{
	}
	
	private void Update ()
	{
		if (mEffectState == HDDefine.EffectState.Play)
		{
			mPlayTime += Time.deltaTime;

			// With completeTime 2 at 60 fps the effect stops after about 120 frames; zero or less
			// stops it on the first Update.
			if (mPlayTime >= mCompleteTime)
			{
				mParticleSystem.Stop();
				mPlayTime = 0.0f;
				mEffectState = HDDefine.EffectState.None;
			}
		} 
	}
	#endregion

	public void Initialize(string path)
	{
		mObject = Instantiate(Resources.Load(path), new Vector3(0.0f, 0.0f, 10.0f), Quaternion.identity) as GameObject;
		mParticleSystem = mObject.GetComponent<ParticleSystem>();
		// Setting parent this way keeps the spawned object's world position.
		mObject.transform.parent = this.transform;
		// Only this holder's layer changes, not the spawned child's.
		this.gameObject.layer	 = 5;
		mEffectState = HDDefine.EffectState.None;
		this.gameObject.SetActive(false);
	}

	public void Play(Vector3 pos, Vector3 scale, Quaternion rotate, float completeTime)
	{
		mPlayTime = 0.0f;
		mCompleteTime = completeTime;
		mEffectState = HDDefine.EffectState.Play;
		this.gameObject.SetActive(true);
		// Values are relative to this object's parent, not world space.
		this.transform.localPosition = pos;
		this.transform.localScale = scale;
		this.transform.localRotation = rotate;
		mParticleSystem.Play();
	}
}
