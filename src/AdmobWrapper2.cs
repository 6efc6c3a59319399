/// <summary>
/// 광고 : AdMob rewarded video on the second ad unit, so the rotation has another AdMob source
/// when the first one has no fill.
/// </summary>
public class AdmobWrapper2 : AdmobWrapper
{
	protected override string AdUnitId
	{
		get { return "YOUR_ADMOB_REWARDED_AD_UNIT_ID_2"; }
	}

	public override string getName()
	{
		return "Admob Wrapper 2";
	}
}
