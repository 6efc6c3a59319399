/*
 * Runs the startup logo screen. Start caps the frame rate at 60, keeps the screen awake, scales
 * the resolution down to 720 wide, restores the saved language and initializes text. The first
 * LateUpdate starts LogoPlay once; it plays the logo tweens, shows the loading sprite and then
 * loads "Scene" asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HDModel;
using UnityEngine.SceneManagement;

public class LogoScript : MonoBehaviour {

	public TweenAlpha LogoAlpha;
	public TweenScale LogoScale;

	public GameObject LoadingSprite;

	bool m_bIsLoading;

	void Start ()
	{
		Application.targetFrameRate		= 60;
		Screen.sleepTimeout					= SleepTimeout.NeverSleep;

		if ( Screen.currentResolution.width >= 720 )
		{
			// Keeps the aspect ratio: 1080x1920 gives a ratio of 0.6667, so the new size is
			// 720x1280.
			float LRatio		= 720f / Screen.currentResolution.width;
			int IHeight			= (int) ( Screen.currentResolution.height * LRatio );

			Screen.SetResolution ( 720, IHeight, true );
		}

		m_bIsLoading = false;

		if(PlayerPrefs.HasKey("LanguageSave"))
		{
			DataManager.instance.m_eCountryCode = (HDDefine.HDCountryCode)PlayerPrefs.GetInt("LanguageSave");
		}

		HDTextLanguage.TextManager.instance.TextInitialize();
	}

	void LateUpdate ()
	{
		// The flag makes the logo coroutine start exactly once.
		if ( m_bIsLoading == false )
		{
			StartCoroutine ( LogoPlay () );

			
			m_bIsLoading = true;
		}
		
	}

	IEnumerator LogoPlay ()
	{
		// The timings add up to about 2.2 seconds before the scene load begins.
		yield return new WaitForSeconds(0.5f);

		LogoAlpha.duration = 0.2f;
		LogoAlpha.Play ( true );

		LogoScale.duration = 0.2f;
		LogoScale.Play ( true );

		yield return new WaitForSeconds(1.5f);

		LogoAlpha.duration = 0.1f;
		LogoAlpha.Play ( false );

		yield return new WaitForSeconds(0.1f);

		LoadingSprite.SetActive ( true );

		yield return new WaitForSeconds(0.1f);

		//(1) Stream 로딩 방식
		StartCoroutine(LoadGameScene());
	}

	/// <summary>
	/// 로딩씬 로드 코르틴
	/// </summary>
	IEnumerator LoadGameScene()
	{
		AsyncOperation sync = SceneManager.LoadSceneAsync("Scene");

		// Yields one frame at a time until the scene finishes loading.
		while(!sync.isDone)
		{
			yield return true;
		}
	}
}
