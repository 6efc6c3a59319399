/*
 * Runs a singleton ad manager with two separate ad paths. One path is an array of Google Mobile
 * Ads interstitials, one per key in Common.InterstitialAdKey. The other is a list of three
 * AdsWrapper sources, used in fallback order. ShowAd blocks touch, stores the caller's callback
 * and acts on the current source's state: it shows that source, shows the first available source
 * in list order, or marks a pending wait. LateUpdate then polls the current source every frame to
 * finish the pending show, give up after 5 seconds of loading, or report success and rotate. Start
 * must run first, because it sets Instance and builds both collections.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{

	/// <summary>
	/// Sources in fallback order; positions 0 to 2 are the values AdsTypeInt cycles through.
	/// </summary>
	List<AdsWrapper> m_adsSources;
	/// <summary>
	/// The source whose state ShowAd and LateUpdate read; replaced when a fallback scan picks
	/// another source or NextAdsTypeInt rotates.
	/// </summary>
	AdsWrapper m_currentPlayingAds = null;
	/// <summary>
	/// Set by ShowAd; LateUpdate calls it only with true, on Success.
	/// </summary>
	AdsResultCallback m_currentCallback = null;
	public delegate void AdsResultCallback(bool succeed);

	/// <summary>
	/// One interstitial per key, indexed by interstitialType.
	/// </summary>
	InterstitialAd[] interstitial;
	/// <summary>
	/// When true, HandleOnAdLoaded shows the current interstitial as soon as it loads; the
	/// load-failure and close handlers clear it.
	/// </summary>
	public bool InterstitialFlag;

	int AdsTypeInt = 0;
	int interstitialType = 0;

	public HDDefine.AdsResultType mAdsResultType;
	public static AdsManager Instance { get { return m_instance; } }
	static AdsManager m_instance = null;

	private string Version = "0.1";

	/// <summary>
	/// WaitCooltime counts seconds a ShowAd request has waited on a Loading source; WaitLoading
	/// marks that pending request so LateUpdate can show the ad once the source is Ready.
	/// </summary>
	private float WaitCooltime;
	private bool WaitLoading;

	void Start()
	{
		// Instance stays null until this runs, so callers must not use it earlier.
		m_instance = this;
		initSources();
	}

	private void initSources()
	{
		MobileAds.Initialize(Common.MobileAdsInitKey);

		interstitial = new InterstitialAd[Common.InterstitialAdKey.Length];
		for (int i = 0; i < Common.InterstitialAdKey.Length; i++)
		{
			interstitial[i] = new InterstitialAd(Common.InterstitialAdKey[i]);

			interstitial[i].OnAdLoaded += HandleOnAdLoaded;
			interstitial[i].OnAdFailedToLoad += HandleOnAdFailedToLoad;
			interstitial[i].OnAdOpening += HandleOnAdOpened;
			interstitial[i].OnAdClosed += HandleOnAdClosed;
			interstitial[i].OnAdLeavingApplication += HandleOnAdLeavingApplication;

			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			// Load the interstitial with the request.
			interstitial[i].LoadAd(request);

			// Every interstitial starts with a load already requested and the auto-show flag
			// cleared.
			InterstitialFlag = false;
		}

		m_adsSources = new List<AdsWrapper>();

		m_adsSources.Add(new AdmobWrapper());
		m_adsSources.Add(new AdmobWrapper2());
		m_adsSources.Add(new FacebookWrapper());

		// A source whose InitAds throws is logged and skipped, so the remaining sources still
		// initialize.
		for(int i = 0; i < m_adsSources.Count; i++)
		{
			try
			{
				m_adsSources[i].InitAds(Version);
			}
			catch (Exception e)
			{
				log(e.StackTrace);
			}
		}

		// Rotation starts at index 0, matching AdsTypeInt.
		m_currentPlayingAds = m_adsSources[0];

		AdsTypeInt = 0;
		interstitialType = 0;
	}

	public void ShowAd(AdsResultCallback callback = null)
	{
		// Touch stays blocked while this method runs; the release at the end runs after every
		// branch, including Loading, which blocks again inside.
		DataManager.instance.TouchBlock(true,true);
		m_currentCallback = callback;

        if (m_currentPlayingAds != null)
        {
            switch (m_currentPlayingAds.mAdsState)
            {
                case HDDefine.AdsResultType.Ready:
                    {
                        WaitLoading = false;
                        // Ready: shows the current source if it is available; otherwise reloads it
                        // and scans all sources from index 0, making the first available one
                        // current.
                        if (m_currentPlayingAds.IsAvailable())
                        {
                            m_currentPlayingAds.TryShow();
                        }
                        else
                        {
							m_currentPlayingAds.ReLoad();
							bool check = false;
							for (int i = 0; i < m_adsSources.Count; i++)
							{
								if (m_adsSources[i].IsAvailable())
								{
									m_currentPlayingAds = m_adsSources[i];
									m_adsSources[i].TryShow();
									check = true;
									break;
								}
							}

							// With nothing available, a popup is shown and the source is marked
							// Failed, so the next ShowAd takes the Failed path and rotates.
							if (!check)
							{
								DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
								m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Failed;
							}
						}
                    }
                    break;
                case HDDefine.AdsResultType.Loading:
					{
						// Loading: nothing is shown now; LateUpdate shows the ad once the source
						// is Ready, or falls back after 5 seconds.
						WaitCooltime = 0;
						WaitLoading = true;
						DataManager.instance.TouchBlock(true, true);
					}
                    break;
                case HDDefine.AdsResultType.Playing:
					{
						if (!m_currentPlayingAds.IsAvailable())
						{
							DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
							m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Failed;
						}
						else
						{
							// The scan starts at index 0, so an earlier available source wins over
							// the current one.
							bool check = false;
							for (int i = 0; i < m_adsSources.Count; i++)
							{
								if (m_adsSources[i].IsAvailable())
								{
									m_currentPlayingAds = m_adsSources[i];
									m_adsSources[i].TryShow();
									check = true;
									break;
								}
							}

							if (!check)
							{
								DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
								m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Failed;
							}
						}
					}
					break;
				case HDDefine.AdsResultType.Failed:
				case HDDefine.AdsResultType.LoadingFailed:
					// Failed or LoadingFailed: reloads the failed source, then rotates before
					// trying, e.g. AdsTypeInt 1 moves to 2 and m_adsSources[2] is tried.
					WaitLoading = false;
					m_currentPlayingAds.ReLoad();
					NextAdsTypeInt();

					if (m_currentPlayingAds.IsAvailable())
					{
						m_currentPlayingAds.TryShow();
					}
					else
					{
						bool check = false;
						for (int i = 0; i < m_adsSources.Count; i++)
						{
							if (m_adsSources[i].IsAvailable())
							{
								m_currentPlayingAds = m_adsSources[i];
								m_adsSources[i].TryShow();
								check = true;
								break;
							}
						}

						if (!check)
						{
							DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
							m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Failed;
						}
					}
					break;
            }
        }

		DataManager.instance.TouchBlock(false, false);
    }

	public void InterstitialShow()
	{
		// If the ad is not loaded, this only requests a load and shows nothing; a later call, or
		// HandleOnAdLoaded when InterstitialFlag is set, shows it.
		if (interstitial[interstitialType].IsLoaded())
		{
			interstitial[interstitialType].Show();
		}
		else
		{
			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			// Load the interstitial with the request.
			interstitial[interstitialType].LoadAd(request);
		}
	}

	public void NextinterstitialType()
	{
		interstitialType++;
		if (interstitialType >= Common.InterstitialAdKey.Length)
		{
			interstitialType = 0;
		}
	}

	/// <summary>
	/// Advances from AdsTypeInt, which fallback scans do not update; e.g. with AdsTypeInt 0 after a
	/// fallback to index 2, this selects index 1.
	/// </summary>
	void NextAdsTypeInt()
	{
		AdsTypeInt++;
		if (AdsTypeInt >= 3)
		{
			AdsTypeInt = 0;
		}
		m_currentPlayingAds = m_adsSources[AdsTypeInt];
	}

	/// <summary>
	/// Only Admob and UnityAds sources are polled; sources of any other type are left alone here.
	/// </summary>
	void LateUpdate()
	{
        if(m_currentPlayingAds != null)
        {
			switch (m_currentPlayingAds.mAdsType)
			{
				case HDDefine.AdsType.Admob:
					switch (m_currentPlayingAds.mAdsState)
					{
						case HDDefine.AdsResultType.Ready:
							if (WaitLoading)
							{
								m_currentPlayingAds.TryShow();
								WaitLoading = false;
							}
							break;
						case HDDefine.AdsResultType.Loading:
							if (WaitLoading)
							{
								WaitCooltime += Time.deltaTime;

								// After 5 seconds of waiting, it tries any available source; if
								// none is available, it releases touch, marks LoadingFailed, shows
								// the popup and rotates.
								if (WaitCooltime >= 5.0f)
								{
									bool check = false;
									for (int i = 0; i < m_adsSources.Count; i++)
									{
										if (m_adsSources[i].IsAvailable())
										{
											m_currentPlayingAds = m_adsSources[i];
											m_adsSources[i].TryShow();
											check = true;
											break;
										}
									}

									if (!check)
									{
										WaitLoading = false;
										DataManager.instance.TouchBlock(false, false);
										m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.LoadingFailed;
										DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
										WaitCooltime = 0;
										NextAdsTypeInt();
									}
								}
							}
							
							
							break;
						case HDDefine.AdsResultType.Play:

							break;
						case HDDefine.AdsResultType.Playing:
							break;
						// Releases touch, reports true, reloads the finished source, rotates, and
						// sets the newly current source to Ready.
						case HDDefine.AdsResultType.Success:
							{
								DataManager.instance.TouchBlock(false, false);
								if (m_currentCallback != null)
									m_currentCallback(true);
								WaitLoading = false;
								m_currentPlayingAds.ReLoad();
								NextAdsTypeInt();
								m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Ready;
								WaitLoading = false;
							}
							break;
					}
					break;
				case HDDefine.AdsType.UnityAds:
					switch (m_currentPlayingAds.mAdsState)
					{
						case HDDefine.AdsResultType.Ready:
							break;
						// Reports and rotates like the Admob branch, but leaves touch blocking
						// unchanged.
						case HDDefine.AdsResultType.Success:
							if (m_currentPlayingAds != null)
							{
								if (m_currentCallback != null)
									m_currentCallback(true);

								WaitLoading = false;
								m_currentPlayingAds.ReLoad();
								NextAdsTypeInt();
								m_currentPlayingAds.mAdsState = HDDefine.AdsResultType.Ready;
							}
							break;
					}
					break;
			}
        }
	}

	public bool IsLoaded()
	{
		// Reflects only the current source, not the fallbacks ShowAd might use.
		if(m_currentPlayingAds != null)
			return m_currentPlayingAds.IsAvailable(); 
		return false;
	}

	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received");
		if (InterstitialFlag)
		{
			InterstitialFlag = false;
			interstitial[interstitialType].Show();
		}
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: "
							+ args.Message);

		// The load is retried on the current index, which then advances, so the next
		// InterstitialShow uses the next key.
		AdRequest request = new AdRequest.Builder().Build();
		interstitial[interstitialType].LoadAd(request);
		InterstitialFlag = false;
		NextinterstitialType();
		// Handle the ad failed to load event.
	}

	public void HandleOnAdOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");

		AdRequest request = new AdRequest.Builder().Build();

		// After a close, the same interstitial is reloaded and the index advances; bannerAdCount
		// grows by one per close.
		InterstitialFlag = false;
		interstitial[interstitialType].LoadAd(request);
		NextinterstitialType();
		DataManager.instance.bannerAdCount += 1;
	}

	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		print("HandleAdLeavingApplication event received");
	}

	public void HandleBannerOnAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received");
	}

	public void HandleBannerOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: "
							+ args.Message);
		// Handle the ad failed to load event.
	}

	public void HandleBannerOnAdOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}

	public void HandleBannerOnAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");
	}

	public void HandleBannerOnAdLeavingApplication(object sender, EventArgs args)
	{
		print("HandleAdLeavingApplication event received");
	}

	IEnumerator InitAds()
	{
		while (true)
		{
			// Every 30 seconds, calls InitAds again on each source that reports unavailable;
			// failures are logged and the loop continues.
			for (int i = 0; i < m_adsSources.Count; ++i)
			{
				AdsWrapper source = m_adsSources[i];
				try
				{
					if (!source.IsAvailable())
						source.InitAds(Version);
				}
				catch (Exception e)
				{
					Debug.Log(e);
				}
			}
			yield return new WaitForSeconds(30);
		}
	}

	private string getUUID()
	{
		return Util.instance.GetUniqueID();
	}

	//
	// Log
	//
	IEnumerator WaitForLogRequest(WWW www)
	{
		// Yields each frame until the request finishes.
		while (!www.isDone)
		{
			yield return www;
		}
	}

	public void log(string message)
	{
		// The message is URL-escaped into a query parameter of a fixed logging endpoint; the
		// response is not read.
		string escaped = WWW.EscapeURL(message);
		string url = "http://192.168.0.120:8000/log?message=" + escaped;
		WWW www = new WWW(url);
		StartCoroutine(WaitForLogRequest(www));
	}

	public void ShowButton()
	{

	}

	void OnApplicationPause(bool pauseStatus)
	{
        // Only the current source receives pause and resume.
        if (m_currentPlayingAds != null)
        {
            if(pauseStatus)
                m_currentPlayingAds.onPause();
            else
                m_currentPlayingAds.onResume();
        }
    }
}
