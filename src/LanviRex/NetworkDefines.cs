/// <summary>
/// 네트워크 관련 정의
/// </summary>
namespace LanviRex
{
    public delegate void NetworkCallBack(bool bResult);
    public delegate void DirectNetworkCallBack(LanviRexCode netCode, string bResult);

    /// <summary>
    /// Failures are negative (-10, -11) and success is 0, so a check for a code below zero catches
    /// both failures.
    /// </summary>
    public enum LanviRexCode
    {
        NotReachable = -10,
        NetworkPoor = -11,
        NetworkSuccess = 0
    }
}
