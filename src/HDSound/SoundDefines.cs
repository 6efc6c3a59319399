/// <summary>
/// 사운드 관련 정의
/// </summary>
namespace HDSound
{
    public enum SoundType
    {
        BGM,
        SOUND
    }

    /// <summary>
    /// None is -1, so TitleBGM is 0, the five names ending in BGM take 0 to 4, and Max is 39, the
    /// number of named sounds.
    /// </summary>
    public enum eSound
    {
        None = -1,
        TitleBGM,
        DungeonBGM,
        DungeonBGM2,
        VillageBGM,
        SpecialDungeonBGM,
        Door,
        Hit1,
        Hit2,
        Hit3,
        Hit4,
        Hit5,
        Hit6,
        Hit7,
        ButtonClick,
        AchievementGet,
        ItemGet,
        ReinforceMaterial,
        SkillUse,
        DoubleAttack,
        TripleAttack,
        BackButtonClick,
        AbilityReset,
        BossStart,
        ConstructureComplete,
        Disassamble,
        HeroHouseLevelUp,
        JobReinforce,
        LegendItemGet,
        LevelupPopupLevelUp,
        Rebirth,
        ReinforceComplete,
        ReinforceFailed,
        ReinforceSuccess,
        Repair,
        Sell,
        SkillUsePossible,
        SlideButton,
        Mix,
        Gamble,
        /// <summary>
        /// Max follows Gamble (38); a new sound added just above it keeps Max equal to the count.
        /// </summary>
        Max
    }
}
