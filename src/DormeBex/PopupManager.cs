/*
 * Manages stacked NGUI popups and toasts for a Unity scene. A singleton keeps the open popups in
 * PopupList in the order they were added, and gives each new popup a render queue and panel depth
 * above every popup already open. It fades a shared dark backdrop in for the first popup and drops
 * it when the last one closes, and it turns a touch blocker on and off. Popups come either from
 * scene objects registered by index in Start and reused (CreatePopup<T>), or from Resources
 * prefabs that are instantiated (CreatePopup, CreateTextPopup), guarded by a busy flag. Toasts
 * come from a storage object and use their own wrapping depth band.
 */
using System.Collections;
using System.Collections.Generic;
using HDDefine;
using UnityEngine;

namespace DormeBex {
    /// <summary>
    /// Scene component that owns every popup and toast it shows. Callers usually reach it through
    /// instance, and Awake and Start must have run before a popup is created, because the list, the
    /// toast storage and the type-to-component map are built there.
    /// </summary>
    public class PopupManager : MonoBehaviour {
        /// <summary>
        /// Parent transform for every popup and toast. PopupSetting replaces it with the scene
        /// object of that name; per the Unity API, GameObject.Find returns only active objects.
        /// </summary>
        public GameObject PopupParent; //팝업들 여기에 붙임.
        /// <summary>
        /// Shared dark backdrop behind the popups. BackgroundAction fades its alpha between 0 and
        /// 0.7, and the closing paths force it to 0.
        /// </summary>
        public UISprite Bakcground; //뒷배경 어두운 놈
        /// <summary>
        /// PopupReset sets it to 3550 and each close lowers it by 50. Render queues for new popups
        /// are not read from it; getTopPanelDepth computes them from the open list.
        /// </summary>
        public int PanelDepth = 3550; //각 패널들 Depth(데이터 들어갈 곳 기준으로 wrap content 했음)
        /// <summary>
        /// Creation sequence counter. Each added popup or toast copies the current value into
        /// PopupCreateNumber, but only popups increment it, so a toast shares the number the next
        /// popup will get. PopupReset returns it to 0, and closing never lowers it.
        /// </summary>
        public int PopupCreateTotalNumber; //팝업들 total값
        /// <summary>
        /// PopupReset sets it to 50, and each close in DeletePopup or DeleteAfterCreatePopup lowers
        /// it by 3. The NGUI depth of a new popup comes from getTopNGUIDepth instead.
        /// </summary>
        public int PopupCreateTotalPanelDepthNumber = 50; //팝업들 켜질 때 마다 50씩 추가됨 (팝업 닫을 떄 아예 초기화!)
        /// <summary>
        /// Render queue for the next toast. It advances by 2 per toast and wraps back to 4001 once
        /// it reaches 4050, so toasts stay in the band 4001 to 4049.
        /// </summary>
        public int ToastPanelDepth = 4001; //토스트 패널 Depth(팝업보다 높게함)
        /// <summary>
        /// NGUI depth for the next toast. It advances by 1 per toast and resets to 55 together with
        /// ToastPanelDepth.
        /// </summary>
        public int ToastCreateTotalPanelDepthNumber = 55; //internal, 토스트 렌더큐 설정 위해서 추가함
        /// <summary>
        /// Activated whenever a popup is added or requested, and deactivated only when DeletePopup
        /// leaves the list empty.
        /// </summary>
        public GameObject TouchBlockingObject; //팝업 제작중에 공통으로 터치 막는 놈
        /// <summary>
        /// Backing field for instance, filled on first access.
        /// </summary>
        private static PopupManager _instance;
        /// <summary>
        /// Open popups in the order they were added. The last element counts as the top popup for
        /// the back key, for Push and PrevDelete, and for GetTopDepthPopupType. The backdrop
        /// fade-in starts only while this list is empty.
        /// </summary>
        private List<PopupBase> PopupList; //팝업들
        /// <summary>
        /// Busy flag. CreatePopup and CreateTextPopup set it and refuse further requests while it
        /// is true. The add routines, DeletePopup and a failed prefab load clear it. During Push or
        /// PrevDelete it stays set until the previous popup finishes its transition and the new
        /// popup is added.
        /// </summary>
        public bool PopupUseTouchImpossible; // popup create/delete check
        /// <summary>
        /// Resources path used by CreatePopup. Because it is a field, it keeps the last value
        /// assigned; while it is null or empty, no prefab is loaded.
        /// </summary>
        private string PopupPath;

        /// <summary>
        /// Popup objects placed in the scene. Start registers each one under the PopupType whose
        /// numeric value equals its index, so their order must follow the enum.
        /// </summary>
        public GameObject[] PopupObjects; //팝업 Prefab을 가짐.

        /// <summary>
        /// Maps each PopupType to the popup component found on its PopupObjects entry, and GetValue
        /// casts it back to the concrete class. An entry holds null when the object lacks the
        /// requested component.
        /// </summary>
        private Dictionary<PopupType, object> mPopupGeneric = new Dictionary<PopupType, object>();
        /// <summary>
        /// CreateToast takes toasts from this storage instead of instantiating one per message.
        /// Awake fills it from the ToastPopup prefab with a count of 20.
        /// </summary>
        public HDStorageObject<ToastPopup> ToastPopups; // 토스트 객체는 넉넉하게 만든다.

        // 여러개 팝업이 클리어되면 백그라운드를 꺼준다 플래그.
        public bool mBlockFlag;

        // 싱글턴 인스턴스
        public static PopupManager instance {
            // Uses an existing PopupManager in the loaded scenes first. It creates a new one, kept
            // across scene loads by DontDestroyOnLoad, only when none exists. AddComponent runs
            // the new component's Awake at once, before the getter returns.
            get {
                if(_instance == null) {
                    _instance = FindObjectOfType<PopupManager>();
                    if(_instance == null) {
                        GameObject objPopup = new GameObject("PopupManager");
                        DontDestroyOnLoad(objPopup);
                        _instance = objPopup.AddComponent<PopupManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the type is already present, which is why
        /// Start clears the map before registering.
        /// </summary>
        private void Add<T>(PopupType type, T value) where T : class {
            mPopupGeneric.Add(type, value);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a type Start never registered. The as cast
        /// yields null when the stored component is not a T.
        /// </summary>
        private T GetValue<T>(PopupType type) where T : class {
            return mPopupGeneric[type] as T;
        }

        /// <summary>
        /// 매니저 Awake(Popup Init)
        /// </summary>
        private void Awake() {
            // The list must exist before PopupReset, which clears it.
            PopupList = new List<PopupBase>();
            PopupReset();
            ToastPopups = new HDStorageObject<ToastPopup>();
            // Toasts are parented under PopupParent, so it must already be assigned when Awake
            // runs.
            ToastPopups.Initialize("Prefab/Popup/ToastPopup", PopupParent.transform, 20);
        }

        /// <summary>
        /// 팝업 프리팹 Load
        /// </summary>
        void Start() {
            // Every registered popup object is hidden first, so none shows until CreatePopup<T>
            // activates it.
            for(int n = 0; n < PopupObjects.Length; n++)
                PopupObjects[n].SetActive(false);

            // C# evaluates arguments left to right, so in each call the cast reads i before
            // PopupObjects[i++] increments it, and key k always maps to PopupObjects[k]. For
            // example, the fourteenth call (DungeonPopup) is stored under (PopupType)13. The
            // ArtifactGamblePopup call lands under (PopupType)26, which GetValue later fetches as
            // PopupType.GamblePopup.
            var i = 0;
            // Clearing first keeps Add from throwing on duplicate keys.
            mPopupGeneric.Clear();
            Add((PopupType)(i), PopupObjects[i++].GetComponent<InventoryItemPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<CombinationPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ReinforcePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<UnconditionalPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<LevelUpPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RepairPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<SellPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<SelectPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<DisassemblePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<CombinationResultPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<AbilityChangePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<SkillUpPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<BuyPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<DungeonPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<SpecialDungeonResultPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<TownCommonPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<HeroLevelUpPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<JobChangePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<JobReinforcePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RebirthHousePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<AchievementPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<OfflineRewardPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<LegendForgePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<LegendForgeItemPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<CollectPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ShopPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ArtifactGamblePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ArtifactGamblePackagePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<TodayRewardPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<PreferencePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<CouponPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<VocPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<BuffSelectPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<RankingPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RankingInfoPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<NicknameChangePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<UnMacroPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<RankingItemInfoPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<BannerPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ExitPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ReviewPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<MagicStoneShopPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ChallengeGetPopup>()); // 일일 과제
            Add((PopupType)(i), PopupObjects[i++].GetComponent<DailyGetPopup>()); // 매일 보상
            Add((PopupType)(i), PopupObjects[i++].GetComponent<LanguagePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<AllRepairPopup>()); //일괄 제련

            Add((PopupType)(i), PopupObjects[i++].GetComponent<SelectDeckPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<SelectJobPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<SelectItemPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<JuniorAttendPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<NormalAttendPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<DailyMissionPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<ItemManagePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<ItemManageTimeBuyPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<WorldSelectPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<RuneInventoryPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RuneInfoPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<RuneCombinationPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RuneUsePopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RuneEquipPopup>());
            Add((PopupType)(i), PopupObjects[i++].GetComponent<RuneGamblePopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<DailyHammerGetPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<EventBannerPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<MoneyStorePopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<TranscendPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<OfferwallPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<FreeFactoryPopup>());

            Add((PopupType)(i), PopupObjects[i++].GetComponent<EventPopup>());
            // The last registration reads index 68, so PopupObjects needs at least 69 entries or
            // Start stops with an IndexOutOfRangeException.
            Add((PopupType)(i), PopupObjects[i++].GetComponent<FreeHammerFactoryPopup>());
        }

        /// <summary>
        /// 씬 넘어갈 때 PopupCreateNumber 초기화
        /// </summary>
        public void PopupReset() {
            // Counters return to their starting values and the list is emptied. The popup objects
            // themselves are not closed or hidden here.
            PopupCreateTotalNumber = 0;
            PopupCreateTotalPanelDepthNumber = 50;
            PanelDepth = 3550;
            PopupList.Clear();
        }

        /// <summary>
        /// 타운에 PopupManager띄운 이후에만!
        /// 팝업에 대한 것을 셋팅한다.(Find할 때 씬 넘어갔는데 이전 씬 오브젝트 가져일 가능성 있으니 fix that)
        /// </summary>
        public void PopupSetting() {
            // The object is looked up by name again so the reference points at the current scene's
            // object.
            PopupParent = GameObject.Find("PopupParent");
            Bakcground.alpha = 0.0f;
            // The blocker is searched for only when no reference is set. It is then hidden,
            // because no popup is open at this point.
            if(TouchBlockingObject == null) {
                TouchBlockingObject = GameObject.Find("TouchBlocking");
            }
            TouchBlockingObject.SetActive(false);
        }

        /// <summary>
        /// 팝업 Load (복사본 아님 수정사항 저장됨) (GetObjectEx)
        /// </summary>
        /// <param name="type"></param>
        public T GetPopupFromLocalData<T>(PopupType type) {
            // The switch maps each registered PopupType to its concrete popup class and returns
            // the shared scene instance, so changes made to it persist for the next open.
            // GamblePopup and GamblePackagePopup resolve to the artifact gamble classes. A type
            // with no case, such as TextPopup, leaves ret null.
            PopupBase ret = null;

            switch(type) {
            case PopupType.InventoryItemPopup:
                ret = GetValue<InventoryItemPopup>(type);
                break;
            case PopupType.CombinationPopup:
                ret = GetValue<CombinationPopup>(type);
                break;
            case PopupType.ReinforcePopup:
                ret = GetValue<ReinforcePopup>(type);
                break;
            case PopupType.UnconditionalPopup:
                ret = GetValue<UnconditionalPopup>(type);
                break;
            case PopupType.LevelUpPopup:
                ret = GetValue<LevelUpPopup>(type);
                break;
            case PopupType.RepairPopup:
                ret = GetValue<RepairPopup>(type);
                break;
            case PopupType.SellPopup:
                ret = GetValue<SellPopup>(type);
                break;
            case PopupType.SelectPopup:
                ret = GetValue<SelectPopup>(type);
                break;
            case PopupType.DisassemblePopup:
                ret = GetValue<DisassemblePopup>(type);
                break;
            case PopupType.CombinationResultPopup:
                ret = GetValue<CombinationResultPopup>(type);
                break;
            case PopupType.AbilityChangePopup:
                ret = GetValue<AbilityChangePopup>(type);
                break;
            case PopupType.SkillUpPopup:
                ret = GetValue<SkillUpPopup>(type);
                break;
            case PopupType.BuyPopup:
                ret = GetValue<BuyPopup>(type);
                break;
            case PopupType.DungeonPopup:
                ret = GetValue<DungeonPopup>(type);
                break;
            case PopupType.SpecialDungeonResultPopup:
                ret = GetValue<SpecialDungeonResultPopup>(type);
                break;
            case PopupType.TownCommonPopup:
                ret = GetValue<TownCommonPopup>(type);
                break;
            case PopupType.HeroLevelUpPopup:
                ret = GetValue<HeroLevelUpPopup>(type);
                break;
            case PopupType.JobChangePopup:
                ret = GetValue<JobChangePopup>(type);
                break;
            case PopupType.JobReinforcePopup:
                ret = GetValue<JobReinforcePopup>(type);
                break;
            case PopupType.RebirthHousePopup:
                ret = GetValue<RebirthHousePopup>(type);
                break;
            case PopupType.AchievementPopup:
                ret = GetValue<AchievementPopup>(type);
                break;
            case PopupType.OfflineRewardPopup:
                ret = GetValue<OfflineRewardPopup>(type);
                break;
            case PopupType.LegendForgePopup:
                ret = GetValue<LegendForgePopup>(type);
                break;
            case PopupType.LegendForgeItemPopup:
                ret = GetValue<LegendForgeItemPopup>(type);
                break;
            case PopupType.CollectPopup:
                ret = GetValue<CollectPopup>(type);
                break;
            case PopupType.ShopPopup:
                ret = GetValue<ShopPopup>(type);
                break;
            case PopupType.GamblePopup:
                ret = GetValue<ArtifactGamblePopup>(type);
                break;
            case PopupType.GamblePackagePopup:
                ret = GetValue<ArtifactGamblePackagePopup>(type);
                break;
            case PopupType.TodayRewardPopup:
                ret = GetValue<TodayRewardPopup>(type);
                break;
            case PopupType.PreferencePopup:
                ret = GetValue<PreferencePopup>(type);
                break;
            case PopupType.CouponPopup:
                ret = GetValue<CouponPopup>(type);
                break;
            case PopupType.VocPopup:
                ret = GetValue<VocPopup>(type);
                break;
            case PopupType.BuffSelectPopup:
                ret = GetValue<BuffSelectPopup>(type);
                break;
            case PopupType.RankingPopup:
                ret = GetValue<RankingPopup>(type);
                break;
            case PopupType.RankingInfoPopup:
                ret = GetValue<RankingInfoPopup>(type);
                break;
            case PopupType.NicknameChangePopup:
                ret = GetValue<NicknameChangePopup>(type);
                break;
            case PopupType.UnMacroPopup:
                ret = GetValue<UnMacroPopup>(type);
                break;
            case PopupType.RankingItemInfoPopup:
                ret = GetValue<RankingItemInfoPopup>(type);
                break;
            case PopupType.BannerPopup:
                ret = GetValue<BannerPopup>(type);
                break;
            case PopupType.ExitPopup:
                ret = GetValue<ExitPopup>(type);
                break;
            case PopupType.ReviewPopup:
                ret = GetValue<ReviewPopup>(type);
                break;
            case PopupType.MagicStoneShopPopup:
                ret = GetValue<MagicStoneShopPopup>(type);
                break;
            case PopupType.ChallengeGetPopup:
                ret = GetValue<ChallengeGetPopup>(type);
                break;
            case PopupType.DailyGetPopup:
                ret = GetValue<DailyGetPopup>(type);
                break;
            case PopupType.LanguagePopup:
                ret = GetValue<LanguagePopup>(type);
                break;
            case PopupType.AllRepairPopup:
                ret = GetValue<AllRepairPopup>(type);
                break;
            case PopupType.SelectDeckPopup:
                ret = GetValue<SelectDeckPopup>(type);
                break;
            case PopupType.SelectJobPopup:
                ret = GetValue<SelectJobPopup>(type);
                break;
            case PopupType.SelectItemPopup:
                ret = GetValue<SelectItemPopup>(type);
                break;
            case PopupType.JuniorAttendPopup:
                ret = GetValue<JuniorAttendPopup>(type);
                break;
            case PopupType.NormalAttendPopup:
                ret = GetValue<NormalAttendPopup>(type);
                break;
            case PopupType.DailyMissionPopup:
                ret = GetValue<DailyMissionPopup>(type);
                break;
            case PopupType.ItemManagePopup:
                ret = GetValue<ItemManagePopup>(type);
                break;
            case PopupType.ItemManageTimeBuyPopup:
                ret = GetValue<ItemManageTimeBuyPopup>(type);
                break;

            case PopupType.WorldSelectPopup:
                ret = GetValue<WorldSelectPopup>(type);
                break;

            case PopupType.RuneInventoryPopup:
                ret = GetValue<RuneInventoryPopup>(type);
                break;

            case PopupType.RuneInfoPopup:
                ret = GetValue<RuneInfoPopup>(type);
                break;

            case PopupType.RuneCombinationPopup:
                ret = GetValue<RuneCombinationPopup>(type);
                break;
            case PopupType.RuneUsePopup:
                ret = GetValue<RuneUsePopup>(type);
                break;
            case PopupType.RuneEquipPopup:
                ret = GetValue<RuneEquipPopup>(type);
                break;
            case PopupType.RuneGamblePopup:
                ret = GetValue<RuneGamblePopup>(type);
                break;

            case PopupType.DailyHammerGetPopup:
                ret = GetValue<DailyHammerGetPopup>(type);
                break;

            case PopupType.EventBannerPopup:
                ret = GetValue<EventBannerPopup>(type);
                break;
            case PopupType.MoneyStorePopup:
                ret = GetValue<MoneyStorePopup>(type);
                break;
            case PopupType.TranscendPopup:
                ret = GetValue<TranscendPopup>(type);
                break;
            case PopupType.OfferwallPopup:
                ret = GetValue<OfferwallPopup>(type);
                break;

            case PopupType.FreeFactoryPopup:
                ret = GetValue<FreeFactoryPopup>(type);
                break;

            case PopupType.EventPopup:
                ret = GetValue<EventPopup>(type);
                break;
            case PopupType.FreeHammerFactoryPopup:
                ret = GetValue<FreeHammerFactoryPopup>(type);
                break;
            }

            // Casting through object lets the PopupBase be returned as any T. An incompatible T
            // throws InvalidCastException, and a null ret throws NullReferenceException when T is
            // a non-nullable value type.
            return (T)(object)ret;
        }

        /// <summary>
        /// Opens a registered, reusable popup object instead of instantiating one. The switch uses
        /// the same mapping as GetPopupFromLocalData, then PopupInitialize places the popup on top.
        /// Unlike the prefab-loading overload, it does not check or set the busy flag.
        /// </summary>
        public T CreatePopup<T>(PopupType type) {
            PopupBase ret = null;

            switch(type) {
            case PopupType.InventoryItemPopup:
                ret = GetValue<InventoryItemPopup>(type);
                break;
            case PopupType.CombinationPopup:
                ret = GetValue<CombinationPopup>(type);
                break;
            case PopupType.ReinforcePopup:
                ret = GetValue<ReinforcePopup>(type);
                break;
            case PopupType.UnconditionalPopup:
                ret = GetValue<UnconditionalPopup>(type);
                break;
            case PopupType.LevelUpPopup:
                ret = GetValue<LevelUpPopup>(type);
                break;
            case PopupType.RepairPopup:
                ret = GetValue<RepairPopup>(type);
                break;
            case PopupType.SellPopup:
                ret = GetValue<SellPopup>(type);
                break;
            case PopupType.SelectPopup:
                ret = GetValue<SelectPopup>(type);
                break;
            case PopupType.DisassemblePopup:
                ret = GetValue<DisassemblePopup>(type);
                break;
            case PopupType.CombinationResultPopup:
                ret = GetValue<CombinationResultPopup>(type);
                break;
            case PopupType.AbilityChangePopup:
                ret = GetValue<AbilityChangePopup>(type);
                break;
            case PopupType.SkillUpPopup:
                ret = GetValue<SkillUpPopup>(type);
                break;
            case PopupType.BuyPopup:
                ret = GetValue<BuyPopup>(type);
                break;
            case PopupType.DungeonPopup:
                ret = GetValue<DungeonPopup>(type);
                break;
            case PopupType.SpecialDungeonResultPopup:
                ret = GetValue<SpecialDungeonResultPopup>(type);
                break;
            case PopupType.TownCommonPopup:
                ret = GetValue<TownCommonPopup>(type);
                break;
            case PopupType.HeroLevelUpPopup:
                ret = GetValue<HeroLevelUpPopup>(type);
                break;
            case PopupType.JobChangePopup:
                ret = GetValue<JobChangePopup>(type);
                break;
            case PopupType.JobReinforcePopup:
                ret = GetValue<JobReinforcePopup>(type);
                break;
            case PopupType.RebirthHousePopup:
                ret = GetValue<RebirthHousePopup>(type);
                break;
            case PopupType.AchievementPopup:
                ret = GetValue<AchievementPopup>(type);
                break;
            case PopupType.OfflineRewardPopup:
                ret = GetValue<OfflineRewardPopup>(type);
                break;
            case PopupType.LegendForgePopup:
                ret = GetValue<LegendForgePopup>(type);
                break;
            case PopupType.LegendForgeItemPopup:
                ret = GetValue<LegendForgeItemPopup>(type);
                break;
            case PopupType.CollectPopup:
                ret = GetValue<CollectPopup>(type);
                break;
            case PopupType.ShopPopup:
                ret = GetValue<ShopPopup>(type);
                break;
            case PopupType.GamblePopup:
                ret = GetValue<ArtifactGamblePopup>(type);
                break;
            case PopupType.GamblePackagePopup:
                ret = GetValue<ArtifactGamblePackagePopup>(type);
                break;
            case PopupType.TodayRewardPopup:
                ret = GetValue<TodayRewardPopup>(type);
                break;
            case PopupType.PreferencePopup:
                ret = GetValue<PreferencePopup>(type);
                break;
            case PopupType.CouponPopup:
                ret = GetValue<CouponPopup>(type);
                break;
            case PopupType.VocPopup:
                ret = GetValue<VocPopup>(type);
                break;
            case PopupType.BuffSelectPopup:
                ret = GetValue<BuffSelectPopup>(type);
                break;
            case PopupType.RankingPopup:
                ret = GetValue<RankingPopup>(type);
                break;
            case PopupType.RankingInfoPopup:
                ret = GetValue<RankingInfoPopup>(type);
                break;
            case PopupType.NicknameChangePopup:
                ret = GetValue<NicknameChangePopup>(type);
                break;
            case PopupType.UnMacroPopup:
                ret = GetValue<UnMacroPopup>(type);
                break;
            case PopupType.RankingItemInfoPopup:
                ret = GetValue<RankingItemInfoPopup>(type);
                break;
            case PopupType.BannerPopup:
                ret = GetValue<BannerPopup>(type);
                break;
            case PopupType.ExitPopup:
                ret = GetValue<ExitPopup>(type);
                break;
            case PopupType.ReviewPopup:
                ret = GetValue<ReviewPopup>(type);
                break;
            case PopupType.MagicStoneShopPopup:
                ret = GetValue<MagicStoneShopPopup>(type);
                break;
            case PopupType.ChallengeGetPopup:
                ret = GetValue<ChallengeGetPopup>(type);
                break;
            case PopupType.DailyGetPopup:
                ret = GetValue<DailyGetPopup>(type);
                break;
            case PopupType.LanguagePopup:
                ret = GetValue<LanguagePopup>(type);
                break;
            case PopupType.AllRepairPopup:
                ret = GetValue<AllRepairPopup>(type);
                break;
            case PopupType.SelectDeckPopup:
                ret = GetValue<SelectDeckPopup>(type);
                break;
            case PopupType.SelectJobPopup:
                ret = GetValue<SelectJobPopup>(type);
                break;
            case PopupType.SelectItemPopup:
                ret = GetValue<SelectItemPopup>(type);
                break;
            case PopupType.JuniorAttendPopup:
                ret = GetValue<JuniorAttendPopup>(type);
                break;
            case PopupType.NormalAttendPopup:
                ret = GetValue<NormalAttendPopup>(type);
                break;
            case PopupType.DailyMissionPopup:
                ret = GetValue<DailyMissionPopup>(type);
                break;
            case PopupType.ItemManagePopup:
                ret = GetValue<ItemManagePopup>(type);
                break;
            case PopupType.ItemManageTimeBuyPopup:
                ret = GetValue<ItemManageTimeBuyPopup>(type);
                break;

            case PopupType.WorldSelectPopup:
                ret = GetValue<WorldSelectPopup>(type);
                break;

            case PopupType.RuneInventoryPopup:
                ret = GetValue<RuneInventoryPopup>(type);
                break;

            case PopupType.RuneInfoPopup:
                ret = GetValue<RuneInfoPopup>(type);
                break;

            case PopupType.RuneCombinationPopup:
                ret = GetValue<RuneCombinationPopup>(type);
                break;
            case PopupType.RuneUsePopup:
                ret = GetValue<RuneUsePopup>(type);
                break;
            case PopupType.RuneEquipPopup:
                ret = GetValue<RuneEquipPopup>(type);
                break;
            case PopupType.RuneGamblePopup:
                ret = GetValue<RuneGamblePopup>(type);
                break;

            case PopupType.DailyHammerGetPopup:
                ret = GetValue<DailyHammerGetPopup>(type);
                break;
            case PopupType.EventBannerPopup:
                ret = GetValue<EventBannerPopup>(type);
                break;

            case PopupType.MoneyStorePopup:
                ret = GetValue<MoneyStorePopup>(type);
                break;
            case PopupType.TranscendPopup:
                ret = GetValue<TranscendPopup>(type);
                break;
            case PopupType.OfferwallPopup:
                ret = GetValue<OfferwallPopup>(type);
                break;

            case PopupType.FreeFactoryPopup:
                ret = GetValue<FreeFactoryPopup>(type);
                break;

            case PopupType.EventPopup:
                ret = GetValue<EventPopup>(type);
                break;
            case PopupType.FreeHammerFactoryPopup:
                ret = GetValue<FreeHammerFactoryPopup>(type);
                break;
            }

            // PopupInitialize dereferences the popup, so the type must be one of the switch cases
            // and must have been registered in Start.
            PopupInitialize(ret, type);
            return (T)(object)ret;
        }

        /// <summary>
        /// Stacks a registered popup. It does the same placement as AddPopupObject plus a one-time
        /// size adjustment, but it does not call CreateInitialize.
        /// </summary>
        private void PopupInitialize(PopupBase popup, PopupType type) {
            // An empty list means this is the first popup, so the backdrop fades in. The check
            // must come before PopupList.Add below.
            if(PopupList.Count == 0) {
                StartCoroutine(BackgroundAction(true));
            }

            // The stored type is what IsOpened, GetPopup, CloseSelectPopup and
            // GetTopDepthPopupType match against.
            popup.ePopupType = type;

            for(var i = 0; i < popup.ActiveObjects.Length; i++) {
                popup.ActiveObjects[i].SetActive(true);
            }

            // The size adjustment runs once per object because the same instance is reused;
            // repeating it would shrink the sprite on every open.
            if(popup.mSizeFixInit == false) {
                // 만약에 3:4비율을 초과한 해상도면 스케일 다운해줌.
                var scale = popup.MainBackgroundSprite.width / 720.0f;
                // Both sides are multiplied by screenWidth / 720 only when the screen is narrower
                // than the sprite. Example: an 800 by 1000 sprite on a 540-wide screen gives scale
                // 0.75 and a size of 600 by 750.
                if(DataManager.instance.ScreenSize.x < popup.MainBackgroundSprite.width) {
                    scale = DataManager.instance.ScreenSize.x / 720.0f;
                    popup.MainBackgroundSprite.width = (int)(popup.MainBackgroundSprite.width * scale);
                    popup.MainBackgroundSprite.height = (int)(popup.MainBackgroundSprite.height * scale);
                }

                popup.mSizeFixInit = true;
            }

            // Reparenting under PopupParent and then resetting local scale to one puts the popup
            // under the popup root at unit scale.
            popup.gameObject.transform.parent = PopupParent.transform;
            popup.gameObject.transform.localScale = Vector3.one;
            popup.PopupAnimationTypeSetting();
            // The creation number is taken before the counter is incremented below, so the first
            // popup after PopupReset gets 0.
            popup.PopupCreateNumber = PopupCreateTotalNumber;
            // Render queue and depth are computed before this popup joins PopupList, so it lands
            // above every open popup and is not compared with itself.
            popup.m_Panel.startingRenderQueue = getTopPanelDepth();
            popup.m_Panel.depth = getTopNGUIDepth();
            // Every popup gets sortingOrder 15, so stacking among popups is decided by render
            // queue and depth.
            popup.m_Panel.sortingOrder = 15;
            PopupCreateTotalNumber++;
            popup.gameObject.SetActive(true);
            // Joining the list makes this popup the top one for the back key and for later depth
            // calculations.
            PopupList.Add(popup);
            popup.m_bSettingComplete = true;
            PopupUseTouchImpossible = false;
            popup.BackgroundObject.SetActive(true);
            // The touch blocker stays active until DeletePopup empties the list.
            TouchBlockingObject.SetActive(true);
        }

        /// <summary>
        /// 팝업 생성
        /// </summary>
        /// <param name="type"></param>
        /// <param name="AddType"></param>
        /// <returns></returns>
        public GameObject CreatePopup(PopupType type, PopupAddType AddType) {
            // While a previous request is still being set up, further requests return null instead
            // of stacking a second popup.
            if(PopupUseTouchImpossible) {
                return null;
            }
            PopupUseTouchImpossible = true;

            // Only TodayRewardPopup assigns a path here. The TextPopup case does nothing, and any
            // type without an assignment reuses whatever path was last set.
            switch(type) {
            case PopupType.TextPopup:
                break;

            case PopupType.TodayRewardPopup:
                PopupPath = "Prefab/Popup/TodayRewardPopup";
                break;
            }

            // A null or empty path skips Resources.Load. A failed load clears the busy flag and
            // returns null before anything is created.
            Object prefab = string.IsNullOrEmpty(PopupPath) ? null : Resources.Load(PopupPath);
            if(prefab == null) {
                PopupUseTouchImpossible = false;
                return null;
            }

            // The backdrop fades in only for the first popup; this is checked before the new popup
            // is listed.
            if(PopupList.Count == 0) {
                StartCoroutine(BackgroundAction(true));
            }

            GameObject tempObject;
            // The clone is created at z 800 with this manager's rotation and given its type before
            // stacking. Unity names it with a (Clone) suffix.
            tempObject = Instantiate(prefab, new Vector3(0, 0, 800), transform.rotation) as GameObject;
            var tempObjectBase = tempObject.GetComponent<PopupBase>();
            tempObjectBase.ePopupType = type;

            // Overlap stacks the new popup directly. PrevDelete and Push first wait in a coroutine
            // for the current top popup to close or settle, so the new popup is listed, and the
            // busy flag cleared, only on a later frame. With an empty list, both behave like
            // Overlap.
            switch(AddType) {
            case PopupAddType.Overlap:
                AddPopupObject(tempObjectBase);
                break;
            case PopupAddType.PrevDelete:
                if(PopupList.Count != 0)
                    StartCoroutine(DeleteAfterCreatePopup(PopupList[PopupList.Count - 1], tempObjectBase));
                else
                    AddPopupObject(tempObjectBase);

                break;
            case PopupAddType.Push:
                if(PopupList.Count != 0)
                    StartCoroutine(KeepAfterCreatePopup(PopupList[PopupList.Count - 1], tempObjectBase));
                else
                    AddPopupObject(tempObjectBase);

                break;
            }

            // The blocker turns on immediately, even while a coroutine is still waiting to add the
            // popup.
            TouchBlockingObject.SetActive(true);
            return tempObject;
        }

        // 배경 액션 true면 kop.
        private IEnumerator BackgroundAction(bool isActive) {
            // Elapsed time comes from Time.realtimeSinceStartup, so the fade runs at the same
            // speed when Time.timeScale is zero or changed.
            var cur = Time.realtimeSinceStartup;
            Bakcground.gameObject.SetActive(true);

            // Over 0.25 seconds, alpha moves linearly between 0 and 0.7. At 0.1 seconds a fade-in
            // gives 0.7 × 0.1 / 0.25 = 0.28, and a fade-out gives 0.42.
            while(Time.realtimeSinceStartup - cur < 0.25f) {
                if(isActive)
                    Bakcground.alpha = 0.7f * ((Time.realtimeSinceStartup - cur) / 0.25f);
                else
                    Bakcground.alpha = 0.7f - 0.7f * ((Time.realtimeSinceStartup - cur) / 0.25f);

                yield return null;
            }

            // The last frame usually ends short of 0.25 seconds, so the end value is set exactly
            // here.
            if(isActive)
                Bakcground.alpha = 0.7f;
            else
                Bakcground.alpha = 0.0f;
        }

        /// <summary>
        /// Hides the backdrop object; BackgroundAction activates it again at its next fade.
        /// </summary>
        public void BackgroundOff() {
            Bakcground.gameObject.SetActive(false);
        }

        /// <summary>
        /// CreateTextPopup
        /// 턴 && UIREdFrameControlMent 끝난 이후에 활성화됩니다. (Turn-ON) 작업중 텍스트팝업을 띄우면 안됩니다.
        /// </summary>
        public void CreateTextPopup(string Text, bool Unique = false, PopupAddType AddType = PopupAddType.Overlap) {
            // Same busy-flag guard as CreatePopup: a text popup requested during another creation
            // is dropped without notice.
            if(PopupUseTouchImpossible) {
                return;
            }
            PopupUseTouchImpossible = true;

            if(PopupList.Count == 0) {
                StartCoroutine(BackgroundAction(true));
            }

            GameObject tempObject;
            // Every call makes a new TextPopup clone. DeletePopup recognises it by the name
            // "TextPopup(Clone)" and destroys it.
            tempObject = Instantiate(Resources.Load("Prefab/Popup/TextPopup"), new Vector3(0, 0, 800), transform.rotation) as GameObject;
            var tempObjectBase = tempObject.GetComponent<PopupBase>();
            // CloseAllPopup leaves popups marked with mUnique open.
            tempObjectBase.mUnique = Unique;
            var tempObjectText = tempObject.GetComponent<TextPopup>();
            tempObjectText.TextLabel.text = Text;
            // Placement follows the same three modes as CreatePopup.
            switch(AddType) {
            case PopupAddType.Overlap:
                AddPopupObject(tempObjectBase);
                break;
            case PopupAddType.PrevDelete:
                if(PopupList.Count != 0)
                    StartCoroutine(DeleteAfterCreatePopup(PopupList[PopupList.Count - 1], tempObjectBase));
                else
                    AddPopupObject(tempObjectBase);

                break;
            case PopupAddType.Push:
                if(PopupList.Count != 0)
                    StartCoroutine(KeepAfterCreatePopup(PopupList[PopupList.Count - 1], tempObjectBase));
                else
                    AddPopupObject(tempObjectBase);

                break;
            }

            TouchBlockingObject.SetActive(true);
        }

        // 기존 팝업을 눌러도 꺼지지 않으면서, 새로운 팝업을 띄워줌.
        private IEnumerator KeepAfterCreatePopup(PopupBase PrevObject, PopupBase createObject) {
            // Asks the current top popup to stay open behind the new one, then polls each frame
            // until it reports m_bKeepCompleteFlag. The old popup remains in PopupList below the
            // new one.
            PrevObject.KeepAndDeletePopup(false);

            //Delete 끝날 때까지 기다림.
            while(PrevObject.m_bKeepCompleteFlag == false) {
                yield return null;
            }

            // Adding the popup also clears the busy flag, which ends the window in which other
            // requests were refused.
            AddPopupObject(createObject);
        }

        // 기존 팝업 삭제, 신규 팝업 생성.
        private IEnumerator DeleteAfterCreatePopup(PopupBase PrevObject, PopupBase createObject) {
            // Asks the top popup to close and waits each frame until m_bDeletePossibleFlag is set.
            // It then removes and hides the old popup before adding the new one.
            PrevObject.KeepAndDeletePopup(true);

            //Delete 끝날 때까지 기다림.
            while(PrevObject.m_bDeletePossibleFlag == false) {
                yield return null;
            }

            PopupList.Remove(PrevObject);
            PrevObject.gameObject.SetActive(false);
            // Same counter adjustments as DeletePopup, since one popup has left the stack.
            PanelDepth -= 50;
            PopupCreateTotalPanelDepthNumber -= 3;
            AddPopupObject(createObject);
        }

        /// <summary>
        /// Unique하지 않은 모든 팝업들 닫기(인벤토리, 클리어 제외)
        /// 배경이미지 이펙트 끄기 실행.
        /// </summary>
        public void CloseAllPopup() {
            // Unique popups are counted and left open. Every other popup gets its own ClosePopup
            // call.
            var UniqueCount = 0;
            for(var i = 0; i < PopupList.Count; i++) {
                if(PopupList[i].mUnique == false)
                    PopupList[i].ClosePopup();
                else
                    UniqueCount++;
            }

            // With no unique popup left, DeleteBackgroundAnimation starts a fade only if exactly
            // one popup is listed at this point, and the alpha is also set to zero directly.
            if(UniqueCount == 0) {
                DeleteBackgroundAnimation();
                Bakcground.alpha = 0.0f;
            }
        }

        /// <summary>
        /// 팝업 삭제 - Array로 뗀다 배경도 없앤다. (Destroy)
        /// </summary>
        /// <param name="GameObject"></param>
        public void DeletePopup(PopupBase GameObject) {
            // Removal happens first, so the checks below see the popup that is now on top.
            PopupList.Remove(GameObject);
            GameObject.gameObject.SetActive(false);

            // Only text popup clones are destroyed; other popups are only deactivated and stay in
            // the scene.
            if(GameObject.gameObject.name.Equals("TextPopup(Clone)")) {
                Destroy(GameObject.gameObject);
            }

            //텍스트 팝업 닫을 때
            if(PopupList.Count == 0)
                TouchBlockingObject.SetActive(false);
            else
            {
                // When a popup that a Push kept behind becomes the top again, its m_bShowInit is
                // reset to false.
                if(PopupList[PopupList.Count - 1].m_bKeepCompleteFlag)
                    PopupList[PopupList.Count - 1].m_bShowInit = false;
            }

            // Each close lowers both counters and clears the busy flag, so a new popup can be
            // requested.
            PanelDepth -= 50;
            PopupCreateTotalPanelDepthNumber -= 3;
            PopupUseTouchImpossible = false;
            // The list is already empty when DeleteBackgroundAnimation checks for one remaining
            // popup, so no fade starts here and the backdrop goes straight to zero alpha.
            if(PopupList.Count == 0) {
                DeleteBackgroundAnimation();
                Bakcground.alpha = 0.0f;
            }
        }

        /// <summary>
        /// Closes every open popup of the given type, SelectPopup by default, through each popup's
        /// ClosePopup.
        /// </summary>
        public void CloseSelectPopup(PopupType ePopupType = PopupType.SelectPopup) {
            for(int i = 0; i < PopupList.Count; i++) {
                if(PopupList[i].ePopupType == ePopupType) {
                    PopupList[i].ClosePopup();
                }
            }
        }

        /// <summary>
        /// Returns the shared registered instance for the type, but only while a popup of that type
        /// is listed. Otherwise it returns default(T), which is null for class types.
        /// </summary>
        public T GetPopup<T>(PopupType ePopupType) {
            for(int i = 0; i < PopupList.Count; i++) {
                if(PopupList[i].ePopupType == ePopupType) {
                    return GetPopupFromLocalData<T>(ePopupType);
                }
            }
            return default(T);
        }

        /// <summary>
        /// True when any listed popup has the type, found by a linear scan of the open list.
        /// </summary>
        public bool IsOpened(PopupType ePopupType) {
            for(int i = 0; i < PopupList.Count; i++) {
                if(PopupList[i].ePopupType == ePopupType) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 토스트 생성
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="bottom"></param>
        public void CreateToast(string msg, bool bottom = false) {
            // The toast is taken from storage rather than instantiated. Its local z is set to 0
            // with x and y kept, then it is initialised with the message and the bottom flag and
            // stacked.
            var toast = ToastPopups.GetStorageObject();
            toast.transform.localPosition = new Vector3(toast.gameObject.transform.localPosition.x, toast.gameObject.transform.localPosition.y, 0.0f);
            toast.Init(msg, bottom);
            AddToastObject(toast);
        }

        /// <summary>
        /// delay 토스트 생성(로컬라이즈, 버튼 클릭시 text 변경 이슈 해결용으로 현재는 중지함.)
        /// </summary>
        private void delayCreateToast() {
        }

        /// <summary>
        /// 이전에 출력된 토스트객체 숨김.
        /// </summary>
        public void DeletePrevToast() {
            // Hides every toast in storage, whatever its state.
            for(int i = 0; i < ToastPopups.Storage.Length; i++) {
                ToastPopups.Storage[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 토스트 화면에 붙임
        /// </summary>
        /// <param name="toastObject"></param>
        private void AddToastObject(ToastPopup toastObject) {
            // Toast placement mirrors AddPopupObject, but toasts never join PopupList, so they do
            // not affect the backdrop, the touch blocker or popup depths.
            toastObject.gameObject.SetActive(true);
            toastObject.transform.parent = PopupParent.transform;
            toastObject.transform.localScale = Vector3.one;
            toastObject.PopupAnimationTypeSetting();
            // Toasts take the current creation number without incrementing it.
            toastObject.PopupCreateNumber = PopupCreateTotalNumber;

            // Toasts get queues 4001, 4003 and so on. After the 25th toast, whose queue is 4049,
            // the value is 4051, so the 26th toast starts again at 4001 with depth 55.
            if(ToastPanelDepth >= 4050) {
                ToastPanelDepth = 4001;
                ToastCreateTotalPanelDepthNumber = 55;
            }
            // GetComponent is called for each property, so the toast object must carry a UIPanel.
            toastObject.GetComponent<UIPanel>().startingRenderQueue = ToastPanelDepth;
            toastObject.GetComponent<UIPanel>().depth = ToastCreateTotalPanelDepthNumber;
            ToastCreateTotalPanelDepthNumber++;
            ToastPanelDepth += 2;
            toastObject.CreateInitialize();
            toastObject.m_bSettingComplete = true;
        }

        public void DeleteBackgroundAnimation() {
            // Starts the fade-out only when exactly one popup is still listed, meaning the caller
            // is about to close the last one.
            if(PopupList.Count == 1) {
                StartCoroutine(BackgroundAction(false));
            }
        }

        /// <summary>
        /// Returns a render queue above every listed popup and never below 3550. Each popup whose
        /// queue is at least the running value raises it to that queue plus 50: with queues 3550
        /// then 3600 open, ret goes 3550, 3600, 3650.
        /// </summary>
        private int getTopPanelDepth() {
            var ret = 3550;
            for(var i = 0; i < PopupList.Count; i++) {
                if(ret <= PopupList[i].m_Panel.startingRenderQueue) {
                    ret = PopupList[i].m_Panel.startingRenderQueue + 50;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same scan for NGUI panel depth, with base 50 and step 3: open depths 50 and 53 give 56.
        /// </summary>
        private int getTopNGUIDepth() {
            var ret = 50;
            for(var i = 0; i < PopupList.Count; i++) {
                if(ret <= PopupList[i].m_Panel.depth) {
                    ret = PopupList[i].m_Panel.depth + 3;
                }
            }

            return ret;
        }

        /// <summary>
        /// Final placement for instantiated popups. It parents and scales the object, assigns the
        /// creation number, render queue and depth, lists it, clears the busy flag, and runs
        /// CreateInitialize before showing the popup's background and active objects.
        /// </summary>
        private void AddPopupObject(PopupBase popupObject) {
            popupObject.gameObject.SetActive(true);
            popupObject.transform.parent = PopupParent.transform;
            popupObject.transform.localScale = Vector3.one;
            popupObject.PopupAnimationTypeSetting();
            popupObject.PopupCreateNumber = PopupCreateTotalNumber;
            // Depths are computed before PopupList.Add so the popup is not compared with itself.
            popupObject.m_Panel.startingRenderQueue = getTopPanelDepth();
            popupObject.m_Panel.depth = getTopNGUIDepth();
            popupObject.m_Panel.sortingOrder = 15;
            PopupCreateTotalNumber++;
            PopupList.Add(popupObject);
            popupObject.m_bSettingComplete = true;
            PopupUseTouchImpossible = false;
            popupObject.CreateInitialize();
            popupObject.BackgroundObject.SetActive(true);
            for(var i = 0; i < popupObject.ActiveObjects.Length; i++) {
                popupObject.ActiveObjects[i].SetActive(true);
            }
        }

        /// <summary>
        /// Variant of PopupInitialize that takes a GameObject and its PopupBase. It scales the
        /// background on each call without the mSizeFixInit check, and it neither calls
        /// CreateInitialize nor starts the backdrop fade.
        /// </summary>
        private void AddPopupObjectEx(GameObject popupObject, PopupBase pBase) {
            for(var i = 0; i < pBase.ActiveObjects.Length; i++) {
                pBase.ActiveObjects[i].SetActive(true);
            }

            // 만약에 3:4비율을 초과한 해상도면 스케일 다운해줌.
            var scale = pBase.MainBackgroundSprite.width / 720.0f;
            // Same rule as PopupInitialize: a 1000-wide sprite on a 540-wide screen gives scale
            // 0.75 and a width of 750.
            if(DataManager.instance.ScreenSize.x < pBase.MainBackgroundSprite.width) {
                scale = DataManager.instance.ScreenSize.x / 720.0f;
                pBase.MainBackgroundSprite.width = (int)(pBase.MainBackgroundSprite.width * scale);
                pBase.MainBackgroundSprite.height = (int)(pBase.MainBackgroundSprite.height * scale);
            }

            popupObject.transform.parent = PopupParent.transform;
            popupObject.transform.localScale = Vector3.one;
            pBase.PopupAnimationTypeSetting();
            pBase.PopupCreateNumber = PopupCreateTotalNumber;
            pBase.m_Panel.startingRenderQueue = getTopPanelDepth();
            pBase.m_Panel.depth = getTopNGUIDepth();
            pBase.m_Panel.sortingOrder = 15;
            PopupCreateTotalNumber++;
            popupObject.SetActive(true);
            PopupList.Add(pBase);
            pBase.m_bSettingComplete = true;
            PopupUseTouchImpossible = false;
            pBase.BackgroundObject.SetActive(true);
        }

        /// <summary>
        /// Sends the back key to the top popup only. Returns true when a popup received it, and
        /// false when none is open.
        /// </summary>
        public bool AndroidBackKeyPopupCheck() {
            if(PopupList.Count != 0) {
                PopupList[PopupList.Count - 1].AndroidBackKeyPopup();
                return true;
            }

            return false;
        }

        public int PopupOpenCount() {
            return PopupList.Count;
        }

        /// <summary>
        /// The top popup is the last one added; PopupType.Max is returned when none is open.
        /// </summary>
        public PopupType GetTopDepthPopupType() {
            if(PopupList.Count > 0) {
                return PopupList[PopupList.Count - 1].ePopupType;
            } else {
                return PopupType.Max;
            }
        }
    }
}
