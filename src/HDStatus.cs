/// <summary>
/// The stats of one item (UniversalObject.stat). Every guarded value is created here, so a new
/// status reads zero everywhere and its holders can be written at once. Grade, level and
/// reinforcement count from 1 and 0 as the save and the Common tables expect.
/// </summary>
public class HDStatus
{
    public SecValueInt32 sLevel;
    public SecValueInt32 sMaxLevel;
    public SecValueInt32 sGrade;                    // 1-based: Grade.Star1 is grade 1
    public SecValueInt32 sMaxGrade;
    public SecValueInt32 sTier;
    public SecValueInt32 sReinforcement;
    public SecValueInt32 sMaxReinforcement;
    public SecValueInt64 sHp;
    public SecValueInt64 sMaxHp;
    public SecValueInt64 sMinAtt;
    public SecValueInt64 sMaxAtt;
    public SecValueFloat sAttSpeed;
    public SecValueInt32 sCriticalDamage;
    public SecValueFloat sCriticalPercent;
    public SecValueInt32 sDurability;
    public SecValueInt32 sDurabilityMax;
    public SecValueInt32 sExp;
    public SecValueInt32 sExpMax;
    public SecValueInt32 sDef;
    public SecValueInt32 sDex;
    public SecValueInt64 sDPS;
    public SecValueInt32 sReinforceSuccessAccPercent;
    public SecValueFloat sReinforceAccPercent;
    public SecValueInt32 sAttributeStoneMin;
    public SecValueInt32 sAttributeStoneMax;
    public SecValueInt32 sSellCost;
    public SecValueInt32 sTranscendExp;

    public HDDefine.AttributeType mAttributeType;
    public bool mUseFlag;                           // equipped in a dungeon slot
    public bool mLock;
    public bool mLegendFlag;

    public HDStatus()
    {
        sLevel = new SecValueInt32();
        sMaxLevel = new SecValueInt32();
        sGrade = new SecValueInt32();
        sMaxGrade = new SecValueInt32();
        sTier = new SecValueInt32();
        sReinforcement = new SecValueInt32();
        sMaxReinforcement = new SecValueInt32();
        sHp = new SecValueInt64();
        sMaxHp = new SecValueInt64();
        sMinAtt = new SecValueInt64();
        sMaxAtt = new SecValueInt64();
        sAttSpeed = new SecValueFloat();
        sCriticalDamage = new SecValueInt32();
        sCriticalPercent = new SecValueFloat();
        sDurability = new SecValueInt32();
        sDurabilityMax = new SecValueInt32();
        sExp = new SecValueInt32();
        sExpMax = new SecValueInt32();
        sDef = new SecValueInt32();
        sDex = new SecValueInt32();
        sDPS = new SecValueInt64();
        sReinforceSuccessAccPercent = new SecValueInt32();
        sReinforceAccPercent = new SecValueFloat();
        sAttributeStoneMin = new SecValueInt32();
        sAttributeStoneMax = new SecValueInt32();
        sSellCost = new SecValueInt32();
        sTranscendExp = new SecValueInt32();

        mAttributeType = HDDefine.AttributeType.Fire;
        mUseFlag = false;
        mLock = false;
        mLegendFlag = false;
    }
}
