using System;
// unity
using UnityEngine;
// admob
using GoogleMobileAds.Api;

/// <summary>
/// 광고 : AdMob rewarded video (first ad unit). Loads on InitAds and ReLoad; a shown ad counts as
/// watched only when its reward is earned.
/// </summary>
public class AdmobWrapper : AdsWrapper
{
	protected RewardedAd m_rewardedAd;
	bool m_rewardEarned;

	/// <summary>
	/// The AdMob ad unit this wrapper plays.
	/// </summary>
	protected virtual string AdUnitId
	{
		get { return "YOUR_ADMOB_REWARDED_AD_UNIT_ID_1"; }
	}

	public AdmobWrapper()
	{
	}

	public override void InitAds( string Version )
	{
		mAdsType = HDDefine.AdsType.Admob;

		if( m_rewardedAd == null )
		{
			m_rewardedAd = new RewardedAd( AdUnitId );
			m_rewardedAd.OnAdLoaded += HandleAdLoaded;
			m_rewardedAd.OnAdFailedToLoad += HandleAdFailedToLoad;
			m_rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
			m_rewardedAd.OnAdClosed += HandleAdClosed;
		}

		LoadAD();
	}

	public override void ReLoad()
	{
		if( m_rewardedAd == null )
		{
			InitAds( string.Empty );
			return;
		}
		LoadAD();
	}

	void LoadAD()
	{
		if( m_rewardedAd.IsLoaded() )
		{
			mAdsState = HDDefine.AdsResultType.Ready;
			return;
		}
		mAdsState = HDDefine.AdsResultType.Loading;
		AdRequest request = new AdRequest.Builder().Build();
		m_rewardedAd.LoadAd( request );
	}

	public override bool IsAvailable()
	{
		return m_rewardedAd != null && m_rewardedAd.IsLoaded();
	}

	public override bool IsLoading()
	{
		return mAdsState == HDDefine.AdsResultType.Loading;
	}

	public override bool TryShow()
	{
		if( !IsAvailable() )
			return false;

		m_rewardEarned = false;
		// Playing until the reward or the close event sets Success or Failed.
		mAdsState = HDDefine.AdsResultType.Playing;
		m_rewardedAd.Show();
		return true;
	}

	public override void onPause()
	{
	}

	public override void onResume()
	{
	}

	public override string getName()
	{
		return "Admob Wrapper";
	}

	void HandleAdLoaded( object sender, EventArgs args )
	{
		mFailedCount = 0;
		// A load that ends while the ad plays does not change the play state.
		if( mAdsState != HDDefine.AdsResultType.Playing )
			mAdsState = HDDefine.AdsResultType.Ready;
	}

	void HandleAdFailedToLoad( object sender, AdFailedToLoadEventArgs args )
	{
		mFailedCount++;
		mAdsState = HDDefine.AdsResultType.LoadingFailed;
	}

	void HandleUserEarnedReward( object sender, Reward args )
	{
		m_rewardEarned = true;
		m_playCount++;
		mAdsState = HDDefine.AdsResultType.Success;
	}

	void HandleAdClosed( object sender, EventArgs args )
	{
		// Closed before the reward: the play counts as failed.
		if( !m_rewardEarned )
		{
			mAdsState = HDDefine.AdsResultType.Failed;
		}
		m_rewardEarned = false;
	}
}
