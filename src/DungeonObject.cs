using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DormeBex;
using HDTextLanguage;

public partial class DungeonObject : MonoBehaviour
{
    #region 변수 정의

    #region public 변수

    public HDDefine.DungeonState mDungeonState;
    public HDDefine.DungeonType mDungeonType;
    /// <summary>
    /// 몬스터 이미지.
    /// </summary>
    public UISprite mMonsterSprite;
    /// <summary>
    /// 몬스터 Trans
    /// </summary>
    public Transform mMonsterTrans;

    /// <summary>
    /// 스페셜 몬스터 이미지와 트랜스폼 (주인공 3명용)
    /// </summary>
    public Transform[] mSpecialMonsterTrans;
    public UISprite[] mSpecialMonsterSprites;

    /// <summary>
    /// UI효과를 담당하는 Parent Trans
    /// </summary>
    public Transform mEffectUIParent;

    /// <summary>
    /// Unity효과를 담당하는 Parent Trans
    /// </summary>
    public Transform mEffectParent;

    /// <summary>
    /// 던전별 유저 DPS
    /// </summary>
    public HDLabel mDPSLabel;

    /// <summary>
    /// 던전 파티 경험치 슬라이더
    /// </summary>
    public UISlider mDungeonPartyExpSlider;

    /// <summary>
    /// 던전 파티 경험치 라벨
    /// </summary>
    public HDLabel mDungeonPartyExpLabel;

    /// <summary>
    /// 던전 파티 레벨 라벨
    /// </summary>
    public HDLabel mDungeonPartyLevelLabel;

    /// <summary>
    /// 던전 구조체
    /// </summary>
    public HDStruct.DungeonData mDungeonData;

    /// <summary>
    /// 몬스터 구조체
    /// </summary>
    public HDStruct.MonsterInfo mMonsterData;

    #endregion

    #region Protected 변수

    /// <summary>
    /// DataManager Instance
    /// </summary>
    private DataManager DM;

    /// <summary>
    /// 보스스테이지인지 아닌지확인
    /// </summary>
    private bool mBossStageFlag;

    /// <summary>
    /// 보스몬스터 제한시간
    /// </summary>
    private float mBossMonsterLimitTime;

    /// <summary>
    /// 유저 DPS
    /// </summary>
    private float mDPS;

    /// <summary>
    /// 몬스터 기본 Size
    /// </summary>
    private Vector2 DefaultSize;

    /// <summary>
    /// 실제 몬스터 크기 배율 (Object마다 배율이 달라서 이것도 조정해야함)
    /// </summary>
    private float RealSizePercent;

    private Vector2 SpecialMonsterDefaultSize = new Vector2();
    private float SpecialMonsterRealSizePercent = 0.0f;

    /// <summary>
    /// 궁극기 파티클
    /// </summary>
    public ParticleSystem mSuperAttackParticle;

    /// <summary>
    /// 스킬1번 공격 파티클
    /// </summary>
    public ParticleSystem mSkillParticle1;

    /// <summary>
    /// 회복 파티클
    /// </summary>
    public ParticleSystem mHealParticle;

    /// <summary>
    /// 죽는 파티클
    /// </summary>
    public ParticleSystem mDieParticle;

    /// <summary>
    /// 제한에 걸려서 잠겨있어요
    /// </summary>
    public GameObject mLockSprite;

    /// <summary>
    /// 제한에 걸려서 잠겨있어요 라벨
    /// </summary>
    public HDLabel mDungeonLockLabel;

    /// <summary>
    /// 이펙트 갯수에 따른 스킬 이펙트 주기 타임체크 - 1스킬, 2스킬.
    /// </summary>
    private float[] skillUseEffectTime = new float[5];

    /// <summary>
    /// 던전 무기들 제어용
    /// </summary>
    public DungeonEquipObject[] mDungeonEquipObjects;

    /// <summary>
    /// 던전 배경화면
    /// </summary>
    public UI2DSprite BackgroundSpriteObject;

    /// <summary>
    /// 던전 현재순위 라벨
    /// </summary>
    public HDLabel RankingTitleLabel;

    /// <summary>
    /// 던전 순위 라벨
    /// </summary>
    public HDLabel RankingCountLabel;

    /// <summary>
    /// 보스 이펙트
    /// </summary>
    public GameObject BossEffect;

    public UISprite[] SkillUsingSprites;

    #endregion

    #region private 변수

    /// <summary>
    /// 보스몬스터 실패 했는지 확인
    /// </summary>
    private bool mBossFailed;

    /// <summary>
    /// 몬스터 Dead 후 애니용 타임
    /// </summary>
    private float DeadWaitTime;

    #region private component 관련

    /// <summary>
    /// 던전 충돌체 - 몬스터 클릭 기능 추가용.
    /// </summary>
    public BoxCollider mCollider;

    /// <summary>
    /// 드래그 이벤트
    /// </summary>
    public UIDragScrollView mDrag;

    #endregion

    #region 사이즈

    /// <summary>
    /// mDPS를 Long 형태로 변경해서 표시.
    /// </summary>
    public long mLongDPS;

    #endregion

    /// <summary>
    /// 랭킹 백그라운드
    /// </summary>
    public GameObject RankingBackgroundObject;

    /// <summary>
    /// 드래곤 레이드 스킬보드 - 스킬사용 온오프 기능에 추가로 필요.
    /// </summary>
    public GameObject DragonRaidSkillBoardObject;

    /// <summary>
    /// 드래곤 레이드 스킬보드 텍스트
    /// </summary>
    public HDLabel DragonRaidSkillBoardLabel;

    #region 스킬 끝난시간

    /// <summary>
    /// 스킬 공격력 업
    /// </summary>
    private float mSkillBuffAttUp;

    /// <summary>
    /// 스킬 최대 공격력 업
    /// </summary>
    private float mSkillBuffAttMaxUp;

    /// <summary>
    /// 스킬 공격속도 업
    /// </summary>
    private float mSkillBuffAttSpeedUp;

    /// <summary>
    /// 스킬 크리티컬(결정타) 퍼센트 업
    /// </summary>
    private float mSkillBuffCriticalPerUp;

    /// <summary>
    /// 스킬 크리티컬(결정타) 업
    /// </summary>
    private float mSkillBuffCriticalUp;

    /// <summary>
    /// 스킬 방어력 다운
    /// </summary>
    private float mSkillBuffDurabilityDown;

    /// <summary>
    /// 스킬 경험치 업
    /// </summary>
    private float mSkillBuffExpUp;

    /// <summary>
    /// 스킬 파티 경험치 업
    /// </summary>
    private float mSkillBuffPartyExpUp;

    /// <summary>
    /// 스킬 골드 업
    /// </summary>
    private float mSkillBuffGoldUp;

    /// <summary>
    /// 스킬 더블공격 시간.
    /// </summary>
    private float mSkillDoubleAttack;

    /// <summary>
    /// 스킬 트리플 어택 여부
    /// </summary>
    private float mSkillTripleAttack;

    /// <summary>
    /// 스킬 보스 공격력 증가
    /// </summary>
    private float mSkillBossAttDmgUp;

    /// <summary>
    /// 일반몹 공격력 증가
    /// </summary>
    private float mSkillNormalMonAttDmgUp;

    /// <summary>
    /// 스킬 쿨타임 감소
    /// </summary>
    private float mSkillCooltimeDown;

    /// <summary>
    /// 스킬 쿨타임 스피드 감소
    /// </summary>
    private float mSkillCooltimeSpeedDown;

    /// <summary>
    /// 몬스터 방어력 보여줌
    /// </summary>
    private float mSkillDeBuffMonsterDefDown;

    /// <summary>
    /// 몬스터 공속 보여줌
    /// </summary>
    private float mSkillDeBuffMonsterDexDown;

    /// <summary>
    /// 몬스터 힐 보여줌
    /// </summary>
    private float mSkillDeBuffMonsterHealDown;

    private float[] mSkillBuffAttributeAttUp = new float[7];

    #endregion

    #region 던전 기본 값 받는 변수

    /// <summary>
    /// 몬스터 사이즈
    /// </summary>
    private HDStruct.HDSize NormalMonsterSize;
    private HDStruct.HDSize SpecialMonsterSize;

    #region 각 액션별 타임

    /// <summary>
    /// 일정주기 회복
    /// </summary>
    private float HealCoolTime;

    /// <summary>
    /// 회복 사용해요
    /// </summary>
    private bool isHealer;

    /// <summary>
    /// 백업용 시간
    /// </summary>
    private float backupTime;

    private float mCommonDeltaTime;
    #endregion

    /// <summary>
    /// 스킬 사용 파티클
    /// </summary>
    private bool mSkillEffectFlag;

    /// <summary>
    /// 스킬 발동 원트 체크 시 확인
    /// </summary>
    private int skillValue;

    /// <summary>
    /// 스킬 발동 원트 체크 레이트
    /// </summary>
    private float skillValueAcc;

    /// <summary>
    /// 몬스터 쉐이크 플래그
    /// </summary>
    private bool mMonsterShockFlag;

    /// <summary>
    /// 몬스터 쉐이크 예상 시간 (각 몬스터마다 다르게 작동 하게끔)
    /// </summary>
    private float mMonsterShockTime;

    #region 추가 GiftBox관련

    // 기프트 순서 관리.
    private int mGiftOrder;

    // 기프트 지나간시간.
    private float mGiftWaitTime;

    /// <summary>
    /// 아이템 겟 이펙트
    /// </summary>
    public ItemGetEffect[] mItemGetEffects;

    /// <summary>
    /// 아이템 겟 오더
    /// </summary>
    private int mItemGetEffectOrder;

    /// <summary>
    /// 아이템 겟오브젝트
    /// </summary>
    public GetItemObject mGetItemObject;

    #endregion

    #region 체력 감소관련

    private bool bHpDecreasingFlag;

    private float fHPDecreasingGapPercent;

    #endregion

    #region 버프 관련

    /// <summary>
    /// 공격력, 공속, 크리티컬, 크리티컬퍼센트, 보스공격력, 내구력, 데미지업 등등 스킬로 사용되는건 여기에 들어옴. (버프류)
    /// </summary>
    public GameObject[] BuffObjects;
    /// <summary>
    /// 버프 관련 시간표시.
    /// </summary>
    public HDLabel[] BuffTimeLabels;

    #endregion

    #endregion

    #region 몬스터 연출 및 효과

    /// <summary>
    /// 몬스터 히트시 쉐이크. --- 일단 배경,몬스터만 던전오브젝트에서 관리. (0 : Background, 1 : Monster)
    /// </summary>
    public Transform[] ShakeObjects;

    /// <summary>
    /// 몬스터의 히트 쉐이크 하기전 기본 위치
    /// </summary>
    public Vector3[] ShakeObjectsBasicPosition;

    #endregion

    #region 장비 수리관련

    public GameObject RepairObject;

    public HDLabel RepairLabel;

    #endregion

    #region 무기 오브젝트 회전

    // 무기오브젝트 트랜스폼 - Rotation을 제어하기위해.
    public TweenRotation[] EquipObjectsTrans;

    // 무기가 회전중인지 확인.
    public bool EquipRotationFlag;

    #endregion

    #region 영웅오브젝드들

    public UISprite[] HeroObjectSprites;
    public UISprite[] HeroObjectGradeSprites;

    #endregion

    #region 스페셜던전 타이머.

    public HDLabel SpecialDungeonLimitTimeLabel;
    public UILabel[] BuffLevelLabels;

    /// <summary>
    /// 던전 최상위 오브젝트
    /// </summary>
    public Transform DungeonInfoUI;

    /// <summary>
    /// 던전 오브젝트 위젯 최상위 오브젝트
    /// </summary>
    public UIWidget DungeonInfoUIWidget;

    /// <summary>
    /// 스페셜 던전 끝나는 시간
    /// </summary>
    private int SpecialDungeonEndNowTime;

    /// <summary>
    /// 스페셜 던전 끝나는 제한시간.
    /// </summary>
    public float SpecialDungeonEndTime = Common.SpecialDungeonEndTime;

    /// <summary>
    /// 스페셜 던전 결과 골드
    /// </summary>
    public int SpecialDungeonGold;

    /// <summary>
    /// 스페셜 던전 결과 스톤
    /// </summary>
    public int SpecialDungeonStone;
    #endregion

    #region 오토 수리 음수체크용

    /// <summary>
    /// 초기 자동수리권 확인용 - 자동수리권 처리용
    /// </summary>
    private int backupAutoRepairTicket;

    #endregion

    #region ??

    /// <summary>
    /// 도플갱어 몹고정위해 작성.
    /// </summary>
    private bool DoubleIsLeft;

    /// <summary>
    /// 몬스터 구조체
    /// </summary>
    private HDStruct.TreasureDungeonMonData mTreasureMonsterData;

    #endregion

    #region 월드던전 관련
    /// <summary>
    /// 터치 영역 오브젝트들
    /// </summary>
    public GameObject[] WorldTouchSprites;

    /// <summary>
    /// 터치 이팩트
    /// </summary>
    public ParticleSystem[] WorldTouchParticles;

    /// <summary>
    /// 터치 렉트
    /// </summary>
    public UIWidget WorldTouchRect;

    /// <summary>
    /// 터치시 대기 타임.
    /// </summary>
    private Vector2 WorldTouchPos = Vector2.zero;
    private float mWorldTouchWaitTime = Common.WorldDungeonTouchRandomTime;

    /// <summary>
    /// 터치 한지점
    /// </summary>
    private HDDefine.WorldMonsterTouchType mWorldTouchIndex = HDDefine.WorldMonsterTouchType.None;

    /// <summary>
    /// 터치한 유저가 기록리스트에 넣을 값.
    /// </summary>
    private HDDefine.WorldMonsterTouchType mWorldTouchUserIndex = HDDefine.WorldMonsterTouchType.None;

    /// <summary>
    /// 유저의 누적 데미지.
    /// </summary>
    private long mTotalDamage;
    #endregion

    /// <summary>
    /// 사망 처리 중인지 확인.
    /// </summary>
    private bool DeadProcessingFlag;

    /// <summary>
    /// 사망 보상 처리 여부.
    /// </summary>
    private bool DeadRewardFlag;

    /// <summary>
    /// 이전의 골드값
    /// </summary>
    private int backupDisplayGold;
    #endregion

    #region 각무기마다 스킬 사용값 확인.

    public HDDefine.SkillUseState[] mSkillUseState = new HDDefine.SkillUseState[5];

    #endregion

    #region 몬스터 사망 연출...
    /// <summary>
    /// 위치 이동 여부.
    /// </summary>
    private HDDefine.MonsterDeadAnimationState mMonDeadAniState;
    #endregion

    #region 시간 타이머

    /// <summary>
    /// 각 무기당 스킬 이펙트 타임값 사용.
    /// </summary>
    private float[] AttackCoolTime = new float[5];
    private float[] SkillCoolTime = new float[5];
    private float[] SkillRetainTime = new float[5];
    private float[] AttackSpeedTime = new float[5];

    /// <summary>
    /// 부활 던전 몬스터 죽을때 사용.
    /// </summary>
    private float SkillEffectTime;

    /// <summary>
    /// 이미지 변경 제어
    /// </summary>
    private bool changeflag;

    private int SecBackup;
    private int[] backupSeconds = new int[6];

    #endregion

    #region 크리티컬 확률 관련

    private int[] CriticalPercent = new int[5];
    private float[] CriticalValue = new float[5];
    private int[] SpecialCriCount = new int[5];
    private bool[] SpecialAttackFlag = new bool[5];

    #endregion

    #region 일정 값 사용 스킬에 대한 기능.

    public float[] mWeaponInabilityTime = new float[5];
    public bool[] mWeaponInabilityFlag = new bool[5];
    public bool[] mInabilityUsedFlag  = new bool[2];

    #endregion

    #region 던전 이름 렌더링 관련

    private System.Text.StringBuilder LockSB = new System.Text.StringBuilder();

    #endregion
    #region 월드던전 관련

    private string MonsterBackupName = string.Empty;
    #endregion

    #region 우선도 처리 관련

    private List<int> randomList = new List<int>();

    #endregion

    /// <summary>
    /// 월드던전 속성 데미지 체크.
    /// </summary>
    private long[] mDamageScore = new long[5];

    #endregion

    void Awake()
    {
        // 처리값 초기화.
        mDungeonData = new HDStruct.DungeonData();
        mMonsterData = new HDStruct.MonsterInfo();

        DM = DataManager.instance;
        // 보스스테이지 처리 확인 
        mBossStageFlag = false;
        // 보스몬스터 제한시간 초기화
        mBossMonsterLimitTime = 0.0f;
        // These are the fixed monster sizes, in UI units, used for normal and special monsters.
        NormalMonsterSize.Width = 460f; NormalMonsterSize.Height = 550f;
        SpecialMonsterSize.Width = 400f; SpecialMonsterSize.Height = 500f;
    }

    #region 몬스터 던전 Init, Attack, DungeonReset, DeadProcessing

    public void InitializeDungeon(int index)
    {
        {
            // The index is cast to the dungeon type, so it must match an existing key in
            // vDungeonDataList.
            mDungeonData = DM.vDungeonDataList[(HDDefine.DungeonType)index];

            // 던전 값 설정 (DungeonInfo에서 읽는 값)
            switch (mDungeonData.mDungeonType)
            {
                case HDDefine.DungeonType.NormalDungeon2:
                    LockSB.Remove(0, LockSB.Length);
                    // Each prerequisite gets one line, using column i of DungeonOpenCondition for
                    // this index, followed by the closing text. The number of lines per case must
                    // match the number of columns checked in OpenWaitCo.
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[index, 0].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                    mDungeonLockLabel.ForceText(LockSB.ToString());
                    break;
                case HDDefine.DungeonType.NormalDungeon3:
                    LockSB.Remove(0, LockSB.Length);
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[index, 0].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[index, 1].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                    mDungeonLockLabel.ForceText(LockSB.ToString());
                    break;
                case HDDefine.DungeonType.RebirthDungeon:
                    LockSB.Remove(0, LockSB.Length);
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[index, 0].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[index, 1].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"), Common.DungeonOpenCondition[index, 2].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                    mDungeonLockLabel.ForceText(LockSB.ToString());
                    break;
                case HDDefine.DungeonType.MagicDungeon:
                    LockSB.Remove(0, LockSB.Length);
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[index, 0].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[index, 1].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"), Common.DungeonOpenCondition[index, 2].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("RebirthDungeonTitleText"), Common.DungeonOpenCondition[index, 3].ToString()));
                    LockSB.Append("\n");
                    LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                    mDungeonLockLabel.ForceText(LockSB.ToString());
                    break;
                // 스페셜 던전 Level은 1로 고정.
                case HDDefine.DungeonType.GoldDungeon:
                case HDDefine.DungeonType.FireDungeon:
                case HDDefine.DungeonType.WaterDungeon:
                case HDDefine.DungeonType.ThunderDungeon:
                case HDDefine.DungeonType.EarthDungeon:
                case HDDefine.DungeonType.DarkDungeon:
                case HDDefine.DungeonType.LightDungeon:
                case HDDefine.DungeonType.NoneDungeon:
                case HDDefine.DungeonType.TreasureDungeon:
                case HDDefine.DungeonType.WorldDungeon:
                    mDungeonData.sDungeonLevel.Value = 1;
                    break;
            }

            // This branch reads the mDungeonType field, not mDungeonData.mDungeonType. The two
            // must agree for the label to be written for the dungeon in view. Types below 5 show
            // "MAX" once the level equals the monster count for that type.
            if ((int)mDungeonType < 5 && DM.mNowViewDungeon == mDungeonData.mDungeonType)
            {
                DM.GM.StageLabel.text = mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType)
                    ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();
            }
            else if (mDungeonType == HDDefine.DungeonType.GoldDungeon
                && DM.mNowViewDungeon == mDungeonData.mDungeonType)
            {
                DM.GM.StageLabel.text = mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType)
                    ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();
            }
            else switch (mDungeonType)
                {
                    case HDDefine.DungeonType.TreasureDungeon:
                        DM.GM.StageLabel.text = DM.mTreasureSelectFloor.ToString();
                        break;
                    case HDDefine.DungeonType.WorldDungeon:
                        // World stages are shown 1-based as "stage-level". For example, stage
                        // index 2 at level 7 shows "3-7".
                        DM.GM.StageLabel.text = string.Format("{0}-{1}", (DM.mWorldMapNowStageIndex + 1),
                            mDungeonData.sDungeonLevel.Value.ToString());
                        break;
                    default:
                        // Every other type, including DragonRaid and the elemental dungeons, shows
                        // the weekly floor and the level as "floor-level".
                        DM.GM.StageLabel.text = string.Format("{0}-{1}", DM.mWeeklySelectFloor,
                            mDungeonData.sDungeonLevel.Value.ToString());
                        break;
                }

            DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Stage"));
            DefaultSize = mMonsterTrans.localScale;

            // 몬스터 사이즈
            for (int i = 0; i < 3; ++i)
            {
                // Each pass overwrites both values, so after the loop they hold only the scale of
                // mSpecialMonsterTrans[2]. The array must have at least 3 entries. A localScale.x
                // of 2.5 gives a percent of 10 / 2.5 = 4.
                SpecialMonsterDefaultSize = mSpecialMonsterTrans[i].localScale;
                SpecialMonsterRealSizePercent = 10.0f / mSpecialMonsterTrans[i].localScale.x;
            }

            // The ratio that turns the current x scale into a reference scale of 10. A
            // localScale.x of 5 gives 2. A zero x scale would give infinity.
            RealSizePercent = 10.0f / mMonsterTrans.localScale.x;

            // 몬스터 오브젝트.
            MonsterChange();


            // 커스텀 이후의 던전은 드래그, 몬스터 오브젝트 잠시 정지. - 초기값 세팅처리.
            if (index >= 5)
            {
                mCollider.enabled = false;
                mDrag.enabled = false;
            }

            // Dungeon 0 always starts Playing, whatever its unlock flag says. Others follow
            // mDungeonData.mUnlockFlag.
            if (index == 0)
                mDungeonState = HDDefine.DungeonState.Playing;
            else if (!mDungeonData.mUnlockFlag)
                mDungeonState = HDDefine.DungeonState.Lock;
            else
                mDungeonState = HDDefine.DungeonState.Playing;


            if (mDungeonState == HDDefine.DungeonState.Lock)
            {
                mLockSprite.SetActive(true);
                mMonsterSprite.gameObject.SetActive(false);
            }
            else if (mDungeonState == HDDefine.DungeonState.Playing)
            {
                mLockSprite.SetActive(false);

                // 주인공 특수 소환처리.
                switch (mDungeonType)
                {
                    // 주인공 DPS에서 특수 소환몬스터 부분 출력여부 처리.
                    case HDDefine.DungeonType.NormalDungeon1:
                    case HDDefine.DungeonType.NormalDungeon2:
                    case HDDefine.DungeonType.NormalDungeon3:
                    case HDDefine.DungeonType.RebirthDungeon:
                    case HDDefine.DungeonType.MagicDungeon:
                    case HDDefine.DungeonType.DragonRaid:
                        mMonsterSprite.gameObject.SetActive(true);
                        for (int i = 0; i < 3; ++i)
                        {
                            mSpecialMonsterSprites[i].gameObject.SetActive(false);
                        }
                        break;
                    default:
                        for (int i = 0; i < 3; ++i)
                        {
                            mSpecialMonsterSprites[i].gameObject.SetActive(true);
                        }
                        mMonsterSprite.gameObject.SetActive(false);
                        break;
                }

            }

            PartyInfoRefresh();
            // A locked dungeon skips the equipment refresh until it is opened.
            if (mDungeonState != HDDefine.DungeonState.Lock)
                DungeonEquipInfoRefresh(false, true, true);

            // 배경 이미지 자동 크기 조절

            var SetWidth = DM.ScreenSize.y / BackgroundSpriteObject.height;
            // Because this is a strict less-than, an exact width match falls through to the
            // width-based branch, which produces the same size.
            if (DM.ScreenSize.x < BackgroundSpriteObject.width * SetWidth)
            {
                // The width is scaled before the height is overwritten, so it uses the original
                // aspect. The int casts truncate, so the size can end up a pixel short.
                BackgroundSpriteObject.width = (int)(BackgroundSpriteObject.width * SetWidth);
                BackgroundSpriteObject.height = (int)(DM.ScreenSize.y);
            }
            else
            {
                // SetWidth is recomputed here from the still-unchanged width before either side is
                // assigned.
                SetWidth = DM.ScreenSize.x / BackgroundSpriteObject.width;
                BackgroundSpriteObject.width = (int)(DM.ScreenSize.x);
                BackgroundSpriteObject.height = (int)(BackgroundSpriteObject.height * SetWidth);
            }

            // 던전 무기 오브젝트 초기화 (던전 구조체에 대입후)
            for (int i = 0; i < 5; ++i)
            {
                // This assumes exactly 5 equip objects. Weapon-open text is set only for types
                // below 5.
                mDungeonEquipObjects[i].mParentObject = this;

                if ((int)mDungeonType < 5)
                {
                    mDungeonEquipObjects[i].LockLabel.text = string.Format(
                        HDTextLanguage.TextManager.instance.GetText("WeaponOpenText"),
                        mDungeonData.mOpenEquipLevel[i]);
                }
                SpecialAttackFlag[i] = false;
            }

            // Only dungeon types 1 to 4 are polled for unlocking, and only while still locked.
            // Type 0 never locks, and higher types are not polled here.
            if ((int)mDungeonType > 0 && (int)mDungeonType < 5 && !mDungeonData.mUnlockFlag)
                StartCoroutine(OpenWaitCo());


            // 맵스프라이트 설정.
            BackgroundSpriteObject.sprite2D = MapManager.instance.GetMapSprite(mDungeonType);

            // 기본 몬스터, BG 위치 조정.
            ShakeObjects[1].transform.localPosition = new Vector3(0, -200, 0);
            mMonsterTrans.localPosition = new Vector3(0, -200, 0);

            // A fresh array is allocated here, which replaces any size set in the inspector. Index
            // 0 is the background and index 1 is the monster.
            ShakeObjectsBasicPosition = new Vector3[2];
            ShakeObjectsBasicPosition[0] = ShakeObjects[0].transform.localPosition;
            ShakeObjectsBasicPosition[1] = ShakeObjects[1].transform.localPosition;

            switch (mDungeonType)
            {
                case HDDefine.DungeonType.NormalDungeon1:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.NormalDungeon2:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"));
                    break;
                case HDDefine.DungeonType.NormalDungeon3:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"));
                    break;
                case HDDefine.DungeonType.RebirthDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("RebirthDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.MagicDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("MagicDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.FireDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("FireDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.GoldDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("GoldDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.LightDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("LightDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.NoneDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("NoneDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.ThunderDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("ThunderDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.WaterDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("WaterDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.DarkDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("DarkDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.EarthDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("EarthDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.TreasureDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("TreasureDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.WorldDungeon:
                    RankingTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTitleText"));
                    break;
                case HDDefine.DungeonType.DragonRaid:
                    // DragonRaid sits 2 units lower, so its basic position is captured again after
                    // the move.
                    mMonsterTrans.localPosition = new Vector3(0, -202f, 0);
                    ShakeObjects[1].transform.localPosition = new Vector3(0, -202f, 0);
                    ShakeObjectsBasicPosition[1] = ShakeObjects[1].transform.localPosition;
                    break;
            }

            // This reads the ranking entry for this type, so one must exist in vRankingList.
            RankingRefresh(DataManager.instance.vRankingList[mDungeonType].nPrevRanking, DataManager.instance.vRankingList[mDungeonType].nNowRanking);
        }
    }


    /// <summary>
    /// 몬스터 던전 재 시작 초기화.
    /// </summary>
    public void DungeonReset()
    {
        if (mDungeonState != HDDefine.DungeonState.Lock)
            DungeonEquipInfoRefresh(false, true, true);
        // NormalDungeon3 keeps its boss-stage flag across resets. Every other type clears it.
        if (mDungeonType != HDDefine.DungeonType.NormalDungeon3)
            mBossStageFlag = false;

        mBossFailed = false;
        MonsterChange();

        CommonUIRefresh();
    }

    /// <summary>
    /// 던전 해금여부 체크.
    /// 이전 던전들의 최고 레벨과 오픈 조건 비교 후 해금.
    /// 계속 체크하면 문제되니 코루틴으로 돌림.
    /// </summary>
    /// <returns></returns>
    IEnumerator OpenWaitCo()
    {
        // This polls once per frame until the condition holds. It never times out, so it runs for
        // as long as the object is active and the dungeon stays locked.
        while (true)
        {
            var check = false;

            switch (mDungeonType)
            {
                case HDDefine.DungeonType.NormalDungeon2:
                    // The enum arithmetic assumes the normal dungeons are consecutive in
                    // HDDefine.DungeonType. Type - 1 is the dungeon just before this one. The row
                    // of DungeonOpenCondition is this dungeon, and column 0 is the earliest
                    // prerequisite.
                    if (DM.vDungeonDataList[mDungeonType - 1].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 0])
                        check = true;

                    break;
                case HDDefine.DungeonType.NormalDungeon3:
                    // Every prerequisite must be met. Column 0 checks the dungeon two back, and
                    // column 1 checks the one just before.
                    if (DM.vDungeonDataList[mDungeonType - 2].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 0] &&
                        DM.vDungeonDataList[mDungeonType - 1].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 1])
                        check = true;

                    break;
                case HDDefine.DungeonType.RebirthDungeon:
                    if (DM.vDungeonDataList[mDungeonType - 3].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 0] &&
                        DM.vDungeonDataList[mDungeonType - 2].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 1] &&
                        DM.vDungeonDataList[mDungeonType - 1].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 2])
                        check = true;

                    break;
                case HDDefine.DungeonType.MagicDungeon:
                    // Column k checks dungeon (type - 4 + k), so all four earlier dungeons must
                    // reach their best level. The same columns fill the lock text built in
                    // InitializeDungeon.
                    if (DM.vDungeonDataList[mDungeonType - 4].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 0] &&
                        DM.vDungeonDataList[mDungeonType - 3].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 1] &&
                        DM.vDungeonDataList[mDungeonType - 2].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 2] &&
                        DM.vDungeonDataList[mDungeonType - 1].sDungeonBestLevel.Value >= Common.DungeonOpenCondition[(int)mDungeonType, 3])
                        check = true;

                    break;
            }

            if (check)
            {
                mLockSprite.SetActive(false);

                // 주인공 특수 소환처리.
                switch (mDungeonType)
                {
                    // 주인공 DPS에서 특수 소환몬스터 부분 출력여부 처리.
                    case HDDefine.DungeonType.NormalDungeon1:
                    case HDDefine.DungeonType.NormalDungeon2:
                    case HDDefine.DungeonType.NormalDungeon3:
                    case HDDefine.DungeonType.RebirthDungeon:
                    case HDDefine.DungeonType.MagicDungeon:
                    case HDDefine.DungeonType.DragonRaid:
                        mMonsterSprite.gameObject.SetActive(true);
                        for (int index = 0; index < 3; ++index)
                        {
                            mSpecialMonsterSprites[index].gameObject.SetActive(false);
                        }
                        break;
                    default:
                        for (int index = 0; index < 3; ++index)
                        {
                            mSpecialMonsterSprites[index].gameObject.SetActive(true);
                        }
                        mMonsterSprite.gameObject.SetActive(false);
                        break;
                }


                mDungeonState = HDDefine.DungeonState.Playing;
                DungeonEquipInfoRefresh(false, false, false);
                // The unlock flag is set after the equipment refresh, so the refresh runs while
                // the data still reads as locked.
                mDungeonData.mUnlockFlag = true;
                PopupManager.instance.CreateToast(
                    TextManager.instance.GetText("NewDungeonOpenText"), false);

                // Only the automatic unlock records the newly opened dungeon and turns on the drag
                // helper. OpenDungeon does neither.
                DM.NewOpenDungeonType = mDungeonType;
                DM.GM.SetDrageHelper(true);
                // Leaving the loop ends the coroutine, so the unlock toast and helper fire only
                // once per coroutine.
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 던전을 강제로 오픈해야할때 쓰임.
    /// </summary>
    public void OpenDungeon()
    {
        // Forces the unlock without checking any conditions. It sets the same state and shows the
        // same toast as the automatic unlock.
        mLockSprite.SetActive(false);

        // 주인공 특수 소환처리.
        switch (mDungeonType)
        {
            // 주인공 DPS에서 특수 소환몬스터 부분 출력여부 처리.
            case HDDefine.DungeonType.NormalDungeon1:
            case HDDefine.DungeonType.NormalDungeon2:
            case HDDefine.DungeonType.NormalDungeon3:
            case HDDefine.DungeonType.RebirthDungeon:
            case HDDefine.DungeonType.MagicDungeon:
            case HDDefine.DungeonType.DragonRaid:
                mMonsterSprite.gameObject.SetActive(true);
                for (int index = 0; index < 3; ++index)
                {
                    mSpecialMonsterSprites[index].gameObject.SetActive(false);
                }
                break;
            default:
                for (int index = 0; index < 3; ++index)
                {
                    mSpecialMonsterSprites[index].gameObject.SetActive(true);
                }
                mMonsterSprite.gameObject.SetActive(false);
                break;
        }


        mDungeonState = HDDefine.DungeonState.Playing;
        DungeonEquipInfoRefresh(false, false, false);
        mDungeonData.mUnlockFlag = true;
        PopupManager.instance.CreateToast(
            TextManager.instance.GetText("NewDungeonOpenText"), false);

    }
    #endregion
}
