using System;
// unity
using UnityEngine;
// unity ad
using UnityEngine.Advertisements;

/// <summary>
/// 광고 : UnityAds
/// </summary>
public class FacebookWrapper : AdsWrapper
{

	ShowOptions _ShowOpt = new ShowOptions();

	public FacebookWrapper()
    {
		
    }

	/// <summary>
	///  광고 초기화
	/// </summary>
	public override void InitAds( string Version )
	{
		// Initialize runs only once here; ReLoad calls it without this guard.
		if( !Advertisement.isInitialized )
        {
			Advertisement.Initialize( "YOUR_UNITY_ADS_GAME_ID", false );
		}

        // AD 정보 설정
        mAdsType = HDDefine.AdsType.UnityAds;
        mAdsState = HDDefine.AdsResultType.Ready;
    }

    public override void ReLoad()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }

    /// <summary>
    /// 광고 준비가 되었는지 체크
    /// </summary>
    public override bool IsAvailable()
    {
        bool isAvailable = false;

        //광고가 준비중인지.
        if ( Advertisement.IsReady() )
        {
            switch ( Advertisement.GetPlacementState() )
            {
                // IsReady alone is not enough; these placement states still mean there is no ad to
                // play.
                case PlacementState.NotAvailable:
                case PlacementState.Waiting:
                case PlacementState.NoFill:
                    isAvailable = false;
                    mAdsState = HDDefine.AdsResultType.Failed;
                    break;
                default:
                    isAvailable = true;
                    break;
            }
        }
        else // 광고가 준비가 덜 되었으면
        {
            mAdsState = HDDefine.AdsResultType.Failed;
            return false;
        }

		return isAvailable;
    }

	/// <summary>
	///  중지시 실행 함수
	/// </summary>
	public override void onPause()
	{
	}

	/// <summary>
	///  재시작시 실행
	/// </summary>
	public override void onResume()
	{
	}

	/// <summary>
	///  광고 로딩중인지 체크
	/// </summary>
	public override bool IsLoading()
	{
		return false;
	}

	
	// 광고 재생 결과를 받는 함수.
	private void OnResultCallBack( ShowResult result )
    {
		switch( result )
        {
			case ShowResult.Finished:
				{
					mAdsState = HDDefine.AdsResultType.Success;
					// Only a fully watched ad counts; Skipped and Failed both fall to the default
					// branch.
					m_playCount++;
				}
				break;

			default:
				{
					mAdsState = HDDefine.AdsResultType.Failed;
				}
				break;
		}
			
		// Input is unblocked for every result, including skipped and failed ads, so the player
		// never stays locked after an ad closes.
		DataManager.instance.TouchBlock( false, false );

        if (Advertisement.IsReady())
        {
            switch (Advertisement.GetPlacementState())
            {
                case PlacementState.NoFill:
                    break;
                case PlacementState.Waiting:
                    // Waiting restarts the service so an ad can become ready, while NoFill is left
                    // alone.
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // When no ad is ready after playback, the service is restarted so a later IsAvailable
            // call can succeed.
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }

    }

    /// <summary>
    /// /광고 보여주기 ( 실행 )
    /// </summary>
    public override bool TryShow()
    {
        //광고가 준비중인지.
        if ( IsAvailable() )
        {
            // The single options instance is reused, so the callback is assigned again before each
            // show.
            _ShowOpt.resultCallback = OnResultCallBack;
            Advertisement.Show(null, _ShowOpt);
				
			// The state stays Playing until OnResultCallBack sets Success or Failed.
			mAdsState = HDDefine.AdsResultType.Playing;
			return true;
        }
        return false;
    }

	public override string getName()
	{
		return "UnityAds Wrapper";
	}

    void LoadAD()
    {
    }
};
