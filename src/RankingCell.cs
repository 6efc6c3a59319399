/*
 * Shows one leaderboard row and, on request, opens that player's detail popup, either from a
 * ranker DataManager already holds or by fetching it from the server. Setting stores the row data,
 * the dungeon type and the index, and styles the background for the local player's own row.
 * ClickInfoView looks the ranker up by UUID. On a miss it turns TouchBlock on and sends a web
 * request, and UserInfoNetworkCallback parses the reply, passes it to addRanker and opens the same
 * popup. The reply's info array is read as a flat list of integers through GetIntData, whose
 * cursor must advance in exactly the order the values were written.
 */
using HDDefine;
using LanviRex;
using DormeBex;
using HDStruct;
using LitJson;
using System;
using UnityEngine;

public class RankingCell : MonoBehaviour
{
    public Transform CellTrans;
    public UISprite mBackgroundSprite;
    public HDLabel mTitleLabel;
    public HDLabel mScoreLabel;
    public GameObject mViewButtonObject;
    public TopRankingCellData mData;
    DungeonType mDungeonType;
    /// <summary>
    /// Cursor into jData used by GetIntData; it is reset to 0 before each reply is parsed.
    /// </summary>
    int parseIndex = 0;
    /// <summary>
    /// The current reply's info array, read only through GetIntData.
    /// </summary>
    JsonData jData;
    public int mCellIndex;

    /// <summary>
    /// A null rankingCellData leaves the labels and background as they were. The me flag picks the
    /// highlighted background for the local player's row.
    /// </summary>
    public void Setting(int CellIndex, DungeonType dType, TopRankingCellData rankingCellData, bool me)
    {
        mCellIndex = CellIndex;
        mData = rankingCellData;
        mDungeonType = dType;

        if (mData != null)
        {
            mTitleLabel.SetText(mData.nRankingCount.ToString(), mData.strNickName);
            mScoreLabel.SetText(mData.nScore.ToString());
            if(me)
            {
                mBackgroundSprite.spriteName = "ui_history_1";
            }else{
                mBackgroundSprite.spriteName = "ui_inven_2";
            }
        }
    }

    /// <summary>
    /// Requires mData to have been set by Setting, since its UUID is read first.
    /// </summary>
    public void ClickInfoView()
    {
        RankerPool pool = DataManager.instance.GetRanker(mData.strUUID);
        if (pool != null)
        {
            RankingInfoPopup popup = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
            popup.Setting(pool, mDungeonType);
        }
        else
        {
            DataManager.instance.TouchBlock(true, true);
            // The query carries the local player's id and country code, plus the UUID of the
            // player being viewed.
            string strRequestURL = string.Format("{0}?&uuid={1}&locale={2}&target={3}", Common.rURL + "/dinfo", DataManager.instance.UniqueID, DataManager.instance.mCountryCode, mData.strUUID);
            // TouchBlock stays on until UserInfoNetworkCallback runs and turns it off.
            NetworkManager.instance.DirectWeb_Request(strRequestURL, UserInfoNetworkCallback);
        }
    }

    /// <summary>
    /// Reads the element at the cursor as text, parses it as an int, then advances; with parseIndex
    /// 3 it returns jData[3] and leaves the cursor at 4. There is no bounds check, and a
    /// non-numeric element makes Int32.Parse throw.
    /// </summary>
    int GetIntData()
    {
        int returnData = Int32.Parse(jData[parseIndex].ToString());
        ++parseIndex;
        return returnData;
    }

    void UserInfoNetworkCallback(LanviRexCode netCode, string strResult)
    {
        // TouchBlock is released first, so every path below, error paths included, lets input
        // through again.
        DataManager.instance.TouchBlock(false, false);
        if (netCode == LanviRexCode.NetworkPoor || netCode == LanviRexCode.NotReachable)
        {
            PopupManager.instance.CreateToast("Network Error", false);
        }
        else
        {
            JsonData rootObject = JsonMapper.ToObject(strResult);
            // A reply without a result key is reported the same way as a network failure.
            if (!rootObject.Keys.Contains("result"))
            {
                PopupManager.instance.CreateToast("Network Error", false);
            }
            else
            {
                int nResult = int.Parse(rootObject["result"].ToString());
                parseIndex = 0;
                // Only result 0 together with an info key is parsed; any other result ends with no
                // toast and no popup.
                if (nResult == 0 && rootObject.Keys.Contains("info"))
                {
                    JsonData infoDataObject = rootObject["info"];

                    // The pool's UUID and nickname come from this row's data, not from the reply.
                    RankerPool pool = new RankerPool();
                    pool.vRankingList = new System.Collections.Generic.Dictionary<DungeonType, RankingData>();
                    pool.strUUID = mData.strUUID;
                    pool.strNickName = mData.strNickName;

                    if (infoDataObject.Count == 0) // 캐릭터가 없는 경
                    {
                        // Nothing is passed to addRanker and no popup opens in this case.
                        PopupManager.instance.CreateToast("Not User Infomation", false);
                    }
                    else
                    {
                        jData = infoDataObject;
                        // The first value selects the layout. Versions 1 and 2 hold 13 dungeon
                        // records and version 3 holds 15, while any other version ends with
                        // nothing added and no popup.
                        int nVersion = GetIntData();
                        switch(nVersion)
                        {
                            case 1:
                                // Each record is 2 + 5 × 11 = 57 integers, so a version 1 reply
                                // holds 1 + 13 × 57 = 742 values. Record i is keyed as
                                // (DungeonType)i, so records must arrive in key order starting at
                                // 0.
                                for (int i = 0; i < 13; ++i)
                                {
                                    RankingData data = new RankingData();
                                    data.vUOs = new UniversalObject[5] { new UniversalObject(), new UniversalObject(), new UniversalObject(), new UniversalObject(), new UniversalObject() };
                                    data.vHeroInfo = new HeroInfo[5] { new HeroInfo(), new HeroInfo(), new HeroInfo(), new HeroInfo(), new HeroInfo() };
                                    data.nFloor = new SecValueInt32();
                                    data.nPartyLevel = new SecValueInt32();
                                    data.nFloor.Value = GetIntData();
                                    data.nPartyLevel.Value = GetIntData();
                                    for (int j = 0; j < 5; ++j)
                                    {
                                        data.vUOs[j].ItemInfoIndex = GetIntData();
                                        data.vUOs[j].stat.sLevel.Value = GetIntData();
                                        data.vUOs[j].stat.sMinAtt.Value = GetIntData();
                                        data.vUOs[j].stat.sMaxAtt.Value = GetIntData();
                                        // Attack speed and critical percent arrive as integers
                                        // scaled by 1000; for example, 1250 becomes 1.25f.
                                        data.vUOs[j].stat.sAttSpeed.Value = GetIntData() * 0.001f;
                                        data.vUOs[j].stat.sCriticalPercent.Value = GetIntData() * 0.001f;
                                        data.vUOs[j].stat.sCriticalDamage.Value = GetIntData();
                                        data.vUOs[j].stat.sReinforcement.Value = GetIntData();

                                        // Hero fields are interleaved with the item fields, so all
                                        // 11 values of slot j are read before slot j + 1.
                                        data.vHeroInfo[j].nUseJobIndex = GetIntData();
                                        data.vHeroInfo[j].nReinforce = GetIntData();
                                        data.vHeroInfo[j].nLevel = GetIntData();
                                    }

                                    pool.vRankingList.Add((DungeonType)i, data);
                                }

                                // The pool reaches addRanker only after every record has parsed,
                                // so an exception earlier leaves nothing added.
                                DataManager.instance.addRanker(pool);
                                RankingInfoPopup popup = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
                                popup.Setting(pool, mDungeonType);
                                break;
                            case 2:
                                // Version 2 uses exactly the same layout and count as version 1.
                                for (int i = 0; i < 13; ++i)
                                {
                                    RankingData data = new RankingData();
                                    data.vUOs = new UniversalObject[5] { new UniversalObject(), new UniversalObject(), new UniversalObject(), new UniversalObject(), new UniversalObject() };
                                    data.vHeroInfo = new HeroInfo[5] { new HeroInfo(), new HeroInfo(), new HeroInfo(), new HeroInfo(), new HeroInfo() };
                                    data.nFloor = new SecValueInt32();
                                    data.nPartyLevel = new SecValueInt32();
                                    data.nFloor.Value = GetIntData();
                                    data.nPartyLevel.Value = GetIntData();
                                    for (int j = 0; j < 5; ++j)
                                    {
                                        data.vUOs[j].ItemInfoIndex = GetIntData();
                                        data.vUOs[j].stat.sLevel.Value = GetIntData();
                                        data.vUOs[j].stat.sMinAtt.Value = GetIntData();
                                        data.vUOs[j].stat.sMaxAtt.Value = GetIntData();
                                        data.vUOs[j].stat.sAttSpeed.Value = GetIntData() * 0.001f;
                                        data.vUOs[j].stat.sCriticalPercent.Value = GetIntData() * 0.001f;
                                        data.vUOs[j].stat.sCriticalDamage.Value = GetIntData();
                                        data.vUOs[j].stat.sReinforcement.Value = GetIntData();

                                        data.vHeroInfo[j].nUseJobIndex = GetIntData();
                                        data.vHeroInfo[j].nReinforce = GetIntData();
                                        data.vHeroInfo[j].nLevel = GetIntData();
                                    }

                                    pool.vRankingList.Add((DungeonType)i, data);
                                }

                                DataManager.instance.addRanker(pool);
                                RankingInfoPopup popupV2 = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
                                popupV2.Setting(pool, mDungeonType);
                                break;
                            case 3:
                                // The same 57-value record as the earlier versions, with two more
                                // records keyed 13 and 14, for 1 + 15 × 57 = 856 values in total.
                                for (int i = 0; i < 15; ++i)
                                {
                                    RankingData data = new RankingData();
                                    data.vUOs = new UniversalObject[5] { new UniversalObject(), new UniversalObject(), new UniversalObject(), new UniversalObject(), new UniversalObject() };
                                    data.vHeroInfo = new HeroInfo[5] { new HeroInfo(), new HeroInfo(), new HeroInfo(), new HeroInfo(), new HeroInfo() };
                                    data.nFloor = new SecValueInt32();
                                    data.nPartyLevel = new SecValueInt32();
                                    data.nFloor.Value = GetIntData();
                                    data.nPartyLevel.Value = GetIntData();
                                    for (int j = 0; j < 5; ++j)
                                    {
                                        data.vUOs[j].ItemInfoIndex = GetIntData();
                                        data.vUOs[j].stat.sLevel.Value = GetIntData();
                                        data.vUOs[j].stat.sMinAtt.Value = GetIntData();
                                        data.vUOs[j].stat.sMaxAtt.Value = GetIntData();
                                        data.vUOs[j].stat.sAttSpeed.Value = GetIntData() * 0.001f;
                                        data.vUOs[j].stat.sCriticalPercent.Value = GetIntData() * 0.001f;
                                        data.vUOs[j].stat.sCriticalDamage.Value = GetIntData();
                                        data.vUOs[j].stat.sReinforcement.Value = GetIntData();

                                        data.vHeroInfo[j].nUseJobIndex = GetIntData();
                                        data.vHeroInfo[j].nReinforce = GetIntData();
                                        data.vHeroInfo[j].nLevel = GetIntData();
                                    }

                                    pool.vRankingList.Add((DungeonType)i, data);
                                }

                                DataManager.instance.addRanker(pool);
                                RankingInfoPopup popupV3 = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
                                popupV3.Setting(pool, mDungeonType);
                                break;
                        }
                    }
                }
            }
        }
    }
}
