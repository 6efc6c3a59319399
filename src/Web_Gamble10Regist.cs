/*
 * Registers a batch of locally rolled weapons with the gotcha endpoint and, on success, rebuilds
 * each weapon from the server's reply and adds it to the player's inventory. Callers construct it
 * with a type keyword and a callback, then queue weapons with addObject. Request packs every
 * queued weapon into one gotcha array entry with a flat integer option array, numbering entries
 * from DataManager's next unique item index. Receive parses that same option layout back and
 * advances the shared index once per created item. Float stats travel as thousandths so every
 * option value is an integer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class Web_Gamble10Regist : NetworkBase
{
    /// <summary>
    /// Invoked with true when the reply's result is 0, and with false on a -1 result code, a reply
    /// without a result key, or a nonzero result.
    /// </summary>
    LanviRex.NetworkCallBack callback;

    /// <summary>
    /// Weapons queued by addObject; each becomes one entry of the gotcha array, in insertion order.
    /// </summary>
    List<UniversalObject> mUOList;
    /// <summary>
    /// Written unchanged as the request's type field.
    /// </summary>
    private string mType;

    public Web_Gamble10Regist(string Type, LanviRex.NetworkCallBack del)
    {
      
        mUOList = new List<UniversalObject>();
        mType = Type;
        callback = del;
    }

    /// <summary>
    /// Request reads this list when it runs, so weapons must be queued before it; a weapon added
    /// twice is sent twice with consecutive idx values.
    /// </summary>
    public void addObject(UniversalObject uo)
    {
        mUOList.Add(uo);
    }


    public override string GetURL()
    {
        // Same endpoint as Web_GambleRegists; Web_GambleConfirm posts to the confirm subpath
        // instead.
        return Common.commonURL + "gotcha/";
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
            // The locale falls back to "KR" when the country code is null or empty.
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
            writer.WritePropertyName("gotcha");
            writer.WriteArrayStart();
            {
                for (int i = 0; i < mUOList.Count; i++)
                {
                    writer.WriteObjectStart();
                    {
                        //Gotcha ID
                        writer.WritePropertyName("idx");
                        // The i-th queued weapon is numbered mUniqueItemIndex + i, so with the
                        // index at 40 and three weapons the idx values are 40, 41 and 42. Receive
                        // hands out the same numbers by incrementing mUniqueItemIndex for each
                        // item it creates. They match only if the index is unchanged between
                        // Request and Receive and the reply lists items in this order.
                        writer.Write(DataManager.instance.mUniqueItemIndex + i);
                        writer.WritePropertyName("option");

                        writer.WriteArrayStart();
                        {
                            // Option layout: item info index first, then six stats at positions 1
                            // to 6, then three values per skill starting at position 7.
                            writer.Write(mUOList[i].ItemInfoIndex);
                            writer.Write(mUOList[i].stat.sMinAtt.Value);
                            writer.Write(mUOList[i].stat.sMaxAtt.Value);
                            // Attack speed and crit percent are scaled by 1000 and truncated, so
                            // 1.25 is sent as 1250; Receive multiplies by 0.001 to restore them.
                            writer.Write((int)(mUOList[i].stat.sAttSpeed.Value * 1000));
                            writer.Write((int)(mUOList[i].stat.sCriticalPercent.Value * 1000));
                            writer.Write(mUOList[i].stat.sCriticalDamage.Value);
                            writer.Write(mUOList[i].stat.sDurability.Value);

                            // Each skill adds its skill index, its skill info index and its
                            // ability times 1000. Seven skills give 7 + 21 = 28 option values, the
                            // length Receive reads.
                            for (int j = 0; j < mUOList[i].vSkill.Count; j++)
                            {
                                writer.Write(mUOList[i].vSkill[j].nSkillIndex);
                                writer.Write(mUOList[i].vSkill[j].mSkillInfo.mIndex);
                                writer.Write((int)(mUOList[i].vSkill[j].mAbility * 1000.0f));
                            }

                        }
                        writer.WriteArrayEnd();
                    }
                    writer.WriteObjectEnd();
                }
            }
            writer.WriteArrayEnd();

            // The trailing counters are read from DataManager at the moment the request is built.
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
        // A -1 result code counts as failure, and the callback is called before any parsing.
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
            // Only a result of 0 creates items; any other value reports failure.
            int nRet = int.Parse(data["result"].ToString());

            if (nRet == 0)
            {
                // A successful reply without a gotcha key creates no items but still reports true.
                if (data.Keys.Contains("gotcha"))
                {
                    JsonData js = data["gotcha"];

                    int getCount = js.Count;

                    for (int i = 0; i < getCount; i++)
                    {
                        JsonData eachValue = js[i]["option"];

                        //아이템 생성 부분

                        int nIndex = int.Parse(eachValue[0].ToString());
                        // The weapon template selected by option[0] supplies the name, sprite,
                        // grade, tier and the fixed properties. The level-1 entry for its grade
                        // supplies the experience cap.
                        HDStruct.WeaponInfo mWeapon = DataManager.instance.mWeaponData.GetWeaponInfo(nIndex);
                        HDStruct.WeaponLevelInfo mLevel = DataManager.instance.mWeaponeLevelData.GetWeaponInfo(mWeapon.mGrade, 1);

                        int minAttk = int.Parse(eachValue[1].ToString());
                        int maxAttk = int.Parse(eachValue[2].ToString());
                        float attackSpeed = (int.Parse(eachValue[3].ToString())) * 0.001f;
                        float crit = (int.Parse(eachValue[4].ToString())) * 0.001f;
                        int critDmg = int.Parse(eachValue[5].ToString());
                        int durab = int.Parse(eachValue[6].ToString());

                        UniversalObject uo = new UniversalObject();

                        uo.ItemInfoIndex = mWeapon.mIndex;
                        uo.UniversalIndex = DataManager.instance.mUniqueItemIndex;
                        uo.SpriteName = mWeapon.mSpriteName;
                        uo.UniversalName = mWeapon.mName;

                        // Grade is stored 1-based, and the Common tables below are indexed with
                        // grade - 1. Grade enum 0 becomes sGrade 1, which reads table slot 0.
                        uo.stat.sGrade.Value = (int)mWeapon.mGrade + 1;
                        uo.stat.sTier.Value = mWeapon.mTier;

                        uo.stat.sMinAtt.Value = minAttk;
                        uo.stat.sMaxAtt.Value = maxAttk;
                        uo.stat.sAttSpeed.Value = attackSpeed;
                        uo.stat.sCriticalDamage.Value = critDmg;
                        uo.stat.sCriticalPercent.Value = crit;
                        // Durability starts full: the maximum and the current value both take the
                        // server's value.
                        uo.stat.sDurabilityMax.Value = uo.stat.sDurability.Value = durab;

                        uo.stat.sLevel.Value = 1;
                        uo.stat.sMaxLevel.Value = Common.MaxLevel[uo.stat.sGrade.Value - 1];

                        uo.stat.sExp.Value = 0;
                        uo.stat.sExpMax.Value = mLevel.mExp;
                        uo.stat.sReinforcement.Value = 0;
                        uo.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[uo.stat.sGrade.Value - 1];
                        uo.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[uo.stat.sGrade.Value - 1];
                        uo.stat.mAttributeType = mWeapon.mAttributeType;
                        uo.stat.sSellCost.Value = mWeapon.mSellCost;
                        uo.stat.sAttributeStoneMin.Value = mWeapon.mAttributeStone.Min;
                        uo.stat.sAttributeStoneMax.Value = mWeapon.mAttributeStone.Max;
                        uo.stat.mLegendFlag = mWeapon.mLegendFlag;

                        // Seven empty skill slots are created first. The fill loop below always
                        // reads seven triples, whatever the server sent.
                        for (int j = 0; j < 7; j++)
                        {
                            uo.vSkill.Add(new HDStruct.SkillItem());
                        }

                        // The unique index is consumed here, so the next returned entry gets the
                        // next number, matching the idx values Request sent.
                        DataManager.instance.mUniqueItemIndex++;
                        DataManager.instance.AddItem(uo);
                        // Counts one acquisition for the weapon's group.
                        DataManager.instance.vWeaponUseInfo[mWeapon.mGroup].nGetCount += 1;

                        for (int j = 0; j < 7; j++)
                        {
                            // Slot j reads the skill index at 7+3j, the skill info index at 8+3j
                            // and the ability at 9+3j; slot 2, for example, reads positions 13, 14
                            // and 15.
                            uo.vSkill[j].nSkillIndex = int.Parse(eachValue[7 + (j * 3)].ToString());
                            uo.vSkill[j].mSkillInfo.mIndex = int.Parse(eachValue[8 + (j * 3)].ToString());

                            // A skill index of -1 marks an empty slot: ability and level are set
                            // to zero and the ability value is not read.
                            if (uo.vSkill[j].nSkillIndex == -1)
                            {
                                uo.vSkill[j].mAbility = 0;
                                uo.vSkill[j].mLevel = 0;
                            }
                            else
                            {
                                // Slot 0 is looked up as an active skill and slots 1 to 6 as
                                // passive, by 0-based grade, tier and skill index. The result
                                // replaces the mSkillInfo whose mIndex was set just above.
                                HDStruct.SkillInfo info = DataManager.instance.mSkillData.GetData((HDDefine.Grade)(uo.stat.sGrade.Value - 1), uo.stat.sTier.Value, j == 0 ? HDDefine.SkillUseType.Active : HDDefine.SkillUseType.Passive, uo.vSkill[j].nSkillIndex);
                                uo.vSkill[j].mSkillInfo = info;
                                // The ability comes back from thousandths, and a filled slot
                                // starts at level 1.
                                uo.vSkill[j].mAbility = (int.Parse(eachValue[9 + (j * 3)].ToString())) * 0.001f;
                                uo.vSkill[j].mLevel = 1;
                            }

                        }

                        // Runs only after every slot is filled, so it sees the final skill data.
                        uo.InitAbility();

                    }
                }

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
