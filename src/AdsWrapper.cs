/// <summary>
/// Declares the common contract for ad sources: setup, availability, show, reload and lifecycle
/// calls, plus public state and type fields that AdsManager reads and writes.
/// </summary>
public abstract class AdsWrapper
{
	public int m_playCount;
	public int PlayCount { get { return m_playCount; } }
	public HDDefine.AdsType			mAdsType;
	public HDDefine.AdsResultType	mAdsState;
	public int mFailedCount;
	public abstract void InitAds(string Version);
	public abstract bool IsAvailable();
	public abstract bool TryShow();
	public abstract void onPause();
	public abstract void onResume();
	public abstract string getName();
	public abstract bool IsLoading();
	public abstract void ReLoad ();
}
