/*
 * Result codes for cloud save and load. CloudSaveResult numbers its outcomes 0 to 6.
 * CloudResultCode uses negatives for errors, 5 to 9 for shared outcomes and 100 for None.
 */
using HDDefine;
using LanviRex;
using HDSound;

/// <summary>
/// 게임 데이터베이스 및 로컬 세이브 데이터 구조체
/// </summary>
namespace HDModel
{
    public enum CloudSaveResult
    {        
        SaveSuccess = 0,
        SaveFailed,
        StillWorking,
        LoadSuccess,
        LoadFailed,
        LessPlayTime,
        NotCompatible
    }

    public enum CloudResultCode
    {
        SaveSuccess = 0,
        /// <summary>
        /// The shared names don't share numbers: StillWorking is 5 here but 2 in CloudSaveResult,
        /// and 5 there is LessPlayTime, so conversion must go by name.
        /// </summary>
        LowAppVersion = -1, 
        EmptySaveData = -2,
        LessPlayTime = -3,
        TokenMissMatch = -4,
        UnknownError = -5,
        StillWorking = 5,
        SaveFailed = 6,
        LoadSuccess = 7,
        LoadFailed = 8,
        NotCompatible = 9,
        None = 100
    }  
}
