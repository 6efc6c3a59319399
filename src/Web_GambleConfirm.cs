/*
 * Reports one weapon that has already been created to the gotcha confirm endpoint, under a unique
 * index the caller supplies and a type keyword chosen from the gamble kind. Unlike the register
 * requests, it sends gotcha as a single object, not an array. Receive only reports success or
 * failure through the callback and does not touch the inventory.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_GambleConfirm : NetworkBase
{
    LanviRex.NetworkCallBack callback;

    UniversalObject mUO;
    private string mType;

    /// <summary>
    /// Sent as idx exactly as given; it is not taken from DataManager's running index.
    /// </summary>
    private int mUniqueIndex;

    private HDDefine.ItemGambleType mGambleType;
    /// <summary>
    /// Read only for the Legend gamble kind, where its decimal text becomes the type.
    /// </summary>
    private int mLegendIndex;

    public Web_GambleConfirm(UniversalObject uo, int UniqueIndex, HDDefine.ItemGambleType gambleType, LanviRex.NetworkCallBack del, int LegendIndex = 0)
    {
        mUO = uo;
        mGambleType = gambleType;
        callback = del;
        mUniqueIndex = UniqueIndex;
        mLegendIndex = LegendIndex;

       // Maps the gamble kind to a type keyword, and Gamble3 and Best share one keyword. Kinds
       // without a case leave mType null.
       switch (mGambleType)
        {
            case HDDefine.ItemGambleType.Define5:
                mType = Common.GambleDefineKeyword[0];
                break;

            case HDDefine.ItemGambleType.Define6:
                mType = Common.GambleDefineKeyword[1];
                break;

            case HDDefine.ItemGambleType.Gamble3:
            case HDDefine.ItemGambleType.Best:
                mType = Common.GambleBestKeyword;
                break;

            case HDDefine.ItemGambleType.Mix:
                // A Mix of a grade-5 item uses the Mix5 keyword; any other grade falls to Mix6.
                if (mUO.stat.sGrade.Value == 5)
                {
                    mType = Common.Mix5Keyword;
                }
                else
                {
                    mType = Common.Mix6Keyword;
                }
                break;

            case HDDefine.ItemGambleType.Legend:
                // A LegendIndex of 12 sends the type "12".
                mType = mLegendIndex.ToString();
                break;
        }
    }

    public override string GetURL()
    {
        return Common.commonURL + "gotcha/confirm/";
    }

    /*
     * Start
     * uuid
     * type
     * Gotcha Start
     *  idx
     *  opt Start
     *      아템인덱스
     *      minAtt
     *      maxAtt
     *      attSpeed
     *      criPer
     *      criDmg 
     *      durability
     *      
     *      기본 6 개 하위 변수 3개 
     *      아템인덱스
     *      스킬인덱스
     *      어빌리티 
     *  
     *      opt End
     *  Gotcha End
     * 
     * End 
     * 
    */
    public override string Request()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        {
            writer.WritePropertyName("uuid");
            writer.Write(DataManager.instance.UniqueID);

            writer.WritePropertyName("locale");
            if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
            {
                writer.Write("KR");
            }
            else
            {
                writer.Write(DataManager.instance.mCountryCode);
            }

            writer.WritePropertyName("type");
            writer.Write(mType);

            //Gotcha ID
            writer.WritePropertyName("gotcha");

            // A single object here, where the register endpoint takes an array of objects.
            writer.WriteObjectStart();
            {
                writer.WritePropertyName("idx");
                writer.Write(mUniqueIndex);


                writer.WritePropertyName("option");

                writer.WriteArrayStart();
                {
                    // Same option layout as registration: item index, six stats with speed and
                    // crit times 1000, then three values per skill.
                    writer.Write(mUO.ItemInfoIndex);
                    writer.Write(mUO.stat.sMinAtt.Value);
                    writer.Write(mUO.stat.sMaxAtt.Value);
                    writer.Write((int)(mUO.stat.sAttSpeed.Value * 1000));
                    writer.Write((int)(mUO.stat.sCriticalPercent.Value * 1000));
                    writer.Write(mUO.stat.sCriticalDamage.Value);
                    writer.Write(mUO.stat.sDurability.Value);

                    for (int j = 0; j < mUO.vSkill.Count; j++)
                    {
                        writer.Write(mUO.vSkill[j].nSkillIndex);
                        writer.Write(mUO.vSkill[j].mSkillInfo.mIndex);
                        writer.Write((int)(mUO.vSkill[j].mAbility * 1000.0f));
                    }

                }
                writer.WriteArrayEnd();
            }
            writer.WriteObjectEnd();

            writer.WritePropertyName("logger");
            writer.Write(NativeManager.Logger);

            //ij
            writer.WritePropertyName("ij");
            writer.Write(DataManager.instance.ijCount.Value);

            //sp
            writer.WritePropertyName("sp");
            writer.Write(DataManager.instance.spCount.Value);

            //purchase_count
            writer.WritePropertyName("purchase_count");
            writer.Write(DataManager.instance.pcCount.Value);
        }
        writer.WriteObjectEnd();

        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            callback(false);
            return;
        }

        JsonData data = JsonMapper.ToObject(strResult);

        if (!data.Keys.Contains("result"))
        {
            callback(false);
        }
        else
        {
            int nRet = int.Parse(data["result"].ToString());

            // Only the result code is used; nothing else in the reply body is read.
            if (nRet == 0)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }
            else if (callback != null)
            {
                callback(false);
            }


        }
    }

}
