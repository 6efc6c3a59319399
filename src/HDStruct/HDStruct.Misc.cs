using System;
using System.Collections.Generic;
using UnityEngine;

namespace HDStruct
{
    /// <summary>
    /// Rune data holder. The empty constructor leaves every field at its default, so the secured
    /// value fields stay unset until assigned.
    /// </summary>
    public class RuneItem
    {
        public int nRuneIndex;          // 룬 고유번호
        public int nUniqueIndex;        // 인벤 상의 룬 고유번호
        public int nUseItemIndex;       // 착용 칸 수에 놓인 룬 고유번호
        public HDDefine.RuneType eRuneType;         // 룬 속성 타입
        public HDDefine.RuneAbilityType eRuneAbilityType;        // 룬 능력 타입
        public SecValueInt32 nRuneReinforce;    // 룬 강화 수치
        public SecValueFloat sRuneAbilityValue; // 룬 능력치
        public long UpgradeCoolTime;     // 룬 강화 시 쿨타임  
        public float UpgradeFloatCoolTime;      // 룬 강화 시 남은 쿨타임 표시용
        public bool bUpgradeFlag;          // 룬 강화 1회 끝난 후 변경 적용중인지 표시용
        public bool bUseFlag;               // 착용한 슬롯에 인벤상의 룬 정보 있는지 표시용
        public bool bLockFlag;              // 룬 잠금 여부

        public RuneItem()
        {

        }

    }

    /// <summary>
    /// Value type, so assignment copies both fields.
    /// </summary>
    public struct Tuple<T1, T2>
    {
        public T1 first;
        public T2 second;

        public Tuple(T1 First, T2 Second)
        {
            first = First;
            second = Second;
        }
    }

    /// <summary>
    /// Starts with order zero and an empty list, so vSoundIndexs is never null after construction.
    /// </summary>
    public class AndroidSoundObject
    {
        public int nOrder;
        public List<int> vSoundIndexs;

        public AndroidSoundObject()
        {
            nOrder = 0;
            vSoundIndexs = new List<int>();
        }
    }

    /// <summary>
    /// One entry per distinct text and size whose glyphs must be requested again after a font
    /// texture rebuild.
    /// </summary>
    public class DynamicFontData
    {
        public string text;
        public int size;
        public FontStyle style;
    }

    public struct HDTuple<T1, T2>
    {
        public T1 first;
        public T2 second;

        public HDTuple(T1 First, T2 Second)
        {
            first = First;
            second = Second;
        }
    }

    public class DailyRewardInfo
    {
        public SecValueInt32 ProductType;   // 데일리 보상 타입
        public SecValueInt64 ProductValue;  // 보상 값

        /// <summary>
        /// Both secured values are created before their Value is written, and both start at zero.
        /// </summary>
        public DailyRewardInfo()
        {
            ProductType = new SecValueInt32();
            ProductValue = new SecValueInt64();

            ProductType.Value = 0;
            ProductValue.Value = 0;
        }
    }

}
