/*
 * Applies the result of an in-app purchase to game state through DataManager. PurchaseDelegator is
 * the entry point. On success it grants magic stones, package contents or auto-item time according
 * to the product. On failure it shows an error popup. In both cases it then clears the buying
 * flags, saves locally and requests a cloud save. Package purchases first rebuild vPackageDataList
 * with PackageInit, then PackageLoad and packageSetting pick the matching list into
 * mPackageStoreData, and PackageGiveProduct hands out its entries one by one. The class is a
 * lazily created singleton that caches DataManager.instance in DM during Awake.
 */
using HDDefine;
using HDStruct;
using HDStore;
using System.Collections.Generic;
using UnityEngine;

namespace HDStore {
    public class StoreManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for instance. Unity's overloaded == reports a destroyed component as null,
        /// so after destruction the getter searches or creates again.
        /// </summary>
        static StoreManager _instance;
        public static StoreManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // Prefers a StoreManager already present in the loaded scene; a new persistent
                    // object is created below only when none is found.
                    _instance = FindObjectOfType<StoreManager>();
                    if (_instance == null)
                    {
                        GameObject g = new GameObject("StoreManager");
                        // DontDestroyOnLoad keeps the created object across scene loads, so later
                        // calls reuse it instead of building another.
                        DontDestroyOnLoad(g);
                        // AddComponent runs Awake at once on an active object, so DM is already
                        // set when the instance is returned.
                        _instance = g.AddComponent<StoreManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Cached DataManager singleton. Several grant paths in PackageGiveProduct reassign it from
        /// DataManager.instance before using it.
        /// </summary>
        public DataManager DM;

        void Awake ()
        {
            DM = DataManager.instance;
        }

        void Update()
        {
            


        }

        /// <summary>
        /// Reset to false at the end of every PurchaseDelegator call, whether the purchase
        /// succeeded or failed.
        /// </summary>
        public bool m_bNowBuyFlag = false;

        /// <summary>
        /// When true, the next PurchaseDelegator call closes every popup before showing results and
        /// resets the flag, so it affects only one call.
        /// </summary>
        public bool mPackageFlag = false;

        /// <summary>
        /// The package list being granted. When it is null at purchase time, packageSetting fills
        /// it from vPackageDataList. Element 0 supplies the package number and title used after
        /// granting.
        /// </summary>
        public List<PackageStoreData> mPackageStoreData = null;
        public ItemStoreData mItemStoreData = null;
        public MagicStoneStoreData mMagicStoneStoreData = null;

        /// <summary>
        /// Package lists keyed 0 upward in insertion order. PackageInit clears and rebuilds this on
        /// every package purchase.
        /// </summary>
        Dictionary<int, List<PackageStoreData>> vPackageDataList;



        /// <summary>
        /// Callback for a finished purchase attempt. succeed chooses between granting the product
        /// and showing the failure popup. The steps after the if/else run for both outcomes.
        /// </summary>
        public void PurchaseDelegator(Purchaser.IAPProduct product , bool succeed)
        {
            DataManager.instance.mPurchaseFlag = true;
            if(mPackageFlag == true)
            {
                DormeBex.PopupManager.instance.CloseAllPopup();
                mPackageFlag = false;
            }


            if (succeed == true)
            {
                // Counts successful purchases only; the failure branch leaves pcCount unchanged.
                DM.pcCount.Value += 1;
                switch(product)
                {
                    case Purchaser.IAPProduct.GEM_01:
                    case Purchaser.IAPProduct.GEM_02:
                    case Purchaser.IAPProduct.GEM_03:
                    case Purchaser.IAPProduct.GEM_04:
                        // The store row is the product's enum integer plus 2, so a product whose
                        // value is 1 reads row 3. Rows 0 and 1 are read directly by the two event
                        // products below. The same row's nGiveValue feeds the cash grant, the
                        // popup text and the running total.
                        DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData((int)product + 2).nGiveValue);
                        DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData((int)product + 2).nGiveValue), false, PopupAddType.Overlap);
                        DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData((int)product + 2).nGiveValue;
                        break;
                    case Purchaser.IAPProduct.GEM_EVENT_01:
                        DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData(0).nGiveValue);
                        DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData(0).nGiveValue), false, PopupAddType.Overlap);
                        // Sets buy-count slot 0 to 1 rather than incrementing it. The shop and
                        // magic stone popups, when open, are then refreshed so they redraw from
                        // the new count.
                        DataManager.instance.vMagicStoneBuyCountList[0] = 1;

                        ShopPopup foundPopup = DormeBex.PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
                        if (foundPopup != null)
                            foundPopup.ClickMagicStone();
                        MagicStoneShopPopup foundPopup2 = DormeBex.PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
                        if (foundPopup2 != null)
                            foundPopup2.MagicStoneInitialize();
                        DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData(0).nGiveValue;
                        break;
                    case Purchaser.IAPProduct.GEM_EVENT_02:
                        DataManager.instance.addCash(DM.mMagicStoneStoreData.GetData(1).nGiveValue);
                        DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyMagicStoneText"), DM.mMagicStoneStoreData.GetData(1).nGiveValue), false, PopupAddType.Overlap);
                        // Same steps as GEM_EVENT_01, but against store row 1 and buy-count slot
                        // 1.
                        DataManager.instance.vMagicStoneBuyCountList[1] = 1;

                        ShopPopup foundPopup3 = DormeBex.PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
                        if (foundPopup3 != null)
                            foundPopup3.ClickMagicStone();
                        MagicStoneShopPopup foundPopup4 = DormeBex.PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
                        if (foundPopup4 != null)
                            foundPopup4.MagicStoneInitialize();
                        DataManager.instance.sBuyTotalMagicStone.Value += DM.mMagicStoneStoreData.GetData(1).nGiveValue;
                        break;
                    case Purchaser.IAPProduct.PACKAGE_BEGINNER_01:
                    case Purchaser.IAPProduct.PACKAGE_BEGINNER_02:
                    case Purchaser.IAPProduct.PACKAGE_BEGINNER_03:
                    case Purchaser.IAPProduct.PACKAGE_BEGINNER_04:
                    case Purchaser.IAPProduct.PACKAGE_HERO_MASTER:
                    case Purchaser.IAPProduct.PACKAGE_HERO_04:
                    case Purchaser.IAPProduct.PACKAGE_HERO_03:
                    case Purchaser.IAPProduct.PACKAGE_HERO_02:
                    case Purchaser.IAPProduct.PACKAGE_HERO_01:
                        // PackageInit rebuilds vPackageDataList from the current hero job state,
                        // so the lookup in PackageLoad sees up-to-date hero entries.
                        PackageInit();
                        // A list already held in mPackageStoreData is used as is. Otherwise
                        // PackageLoad picks one from the product. If no package number matches,
                        // the field stays null and nothing is granted.
                        if(mPackageStoreData == null)
                        {
                            PackageLoad(product);
                        }
                        if (mPackageStoreData != null)
                        {
                            // Every entry of the package is granted in list order through
                            // PackageGiveProduct.
                            for (int i = 0; i < mPackageStoreData.Count; i++)
                            {
                                PackageGiveProduct(mPackageStoreData[i].nGiveType, mPackageStoreData[i].nGiveValue);
                            }
                            // The bought flag is set only for package numbers already present in
                            // vPackageBuyInfo; an unknown number adds no key.
                            if (DataManager.instance.vPackageBuyInfo.ContainsKey(mPackageStoreData[0].nPackageNumber))
                            {
                                DataManager.instance.vPackageBuyInfo[mPackageStoreData[0].nPackageNumber] = true;
                            }
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format("[{0}] {1}",HDTextLanguage.TextManager.instance.GetText(mPackageStoreData[0].strTitle), HDTextLanguage.TextManager.instance.GetText("Common_Got")), false, HDDefine.PopupAddType.Overlap);
                        }
                        // Refreshes the package tab whenever the shop popup is open, whether or
                        // not anything was granted.
                        if (DormeBex.PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup) != null)
                            DormeBex.PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup).ClickPackage();

                        break;
                    case Purchaser.IAPProduct.AUTO_ITEM:
                        DM.ItemManageUseFlag = true;
                        // Time is added to what remains, so a second purchase extends the duration
                        // instead of resetting it.
                        DM.ItemManageRemainingLongTime.Value += Common.ItemManageTime3;
                        var foundPopup5 = DormeBex.PopupManager.instance.GetPopup<ItemManagePopup>(PopupType.ItemManagePopup);
                        if (foundPopup5 != null)
                            foundPopup5.Refresh();
                        break;
                }
            }
            else
            {
                // The failure path only shows a popup; nothing is granted and no counter changes.
                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Popup_StorePurchaseFailedText"), false, PopupAddType.Overlap);
            }

            // From here the steps run after success and failure alike: toast, flags cleared, local
            // save, cloud save request, then the shop refresh.
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_CashBuyComplete"), false);

            DataManager.instance.mAdPlayFlag = false;
            DataManager.instance.TouchBlock(false, false);
            m_bNowBuyFlag = false;
            // The local save runs before the cloud request. That request reads the SaveData
            // PlayerPrefs string and decodes it from Base64. Convert.FromBase64String throws
            // FormatException on text that is not valid Base64, and in that case mStoreBuyingFlag
            // and misPurchasing are not cleared.
            DataManager.instance.SaveDataFile();
            HDModel.CloudSaveManager.SaveRequest(System.Convert.FromBase64String(PlayerPrefs.GetString("SaveData")));
            DataManager.instance.mStoreBuyingFlag = false;

            var foundPopup6 = DormeBex.PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
            if (foundPopup6 != null)
                foundPopup6.GambleTabRefresh();
            // misPurchasing is cleared last, after saving and the shop refresh.
            DataManager.instance.misPurchasing = false;
        }

        /// <summary>
        /// Grants one package entry. productType is cast to PackageProductType. value is the
        /// amount, the buff duration factor, or a job index for the hero types. A type not listed
        /// in the switch grants nothing.
        /// </summary>
        void PackageGiveProduct(int productType, int value)
        {
            switch((PackageProductType)productType)
            {
                case PackageProductType.MagicStone:
                    DataManager.instance.addCash(value);
                    DataManager.instance.sBuyTotalMagicStone.Value += value;
                    break;
                case PackageProductType.Gold:
                    DataManager.instance.addGold(value);
                    break;
                case PackageProductType.GoldBuff:
                    // Loops DungeonType values 0 to 4, so the buff is bought for each of five
                    // dungeons. value is multiplied by 60, so value 30 passes 1800 to BuyBuff.
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.GoldAcc, value * 60);
                    }
                    break;
                case PackageProductType.PartyExpBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.PartyExpAcc, value * 60);
                    }
                    break;
                case PackageProductType.AutoSkillBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.AutoSkill, value * 60);
                    }
                    break;
                case PackageProductType.AutoGetBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.AutoGetBox, value * 60);
                    }
                    break;
                case PackageProductType.AttUpBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.AttUp, value * 60);
                    }
                    break;
                case PackageProductType.GameSpeedBuff:
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((DungeonType)i, BuffType.GameSpeed, value * 60);
                    }
                    break;

                case PackageProductType.Gamble1:
                    DataManager.instance.addGambleTicket(ItemGambleType.Normal, value);
                    break;
                case PackageProductType.Gamble2:
                    DataManager.instance.addGambleTicket(ItemGambleType.Best, value);
                    break;
                case PackageProductType.Define1:
                    // Define1 to Define6 add to sGambleDefines slots 0 to 5. MainTabNotiCheck is
                    // called only when GM is not null.
                    DataManager.instance.sGambleDefines[0].Value += value;
                    if(DataManager.instance.GM != null)
                    {
                        DataManager.instance.GM.MainTabNotiCheck();
                    }
                    break;
                case PackageProductType.Define2:
                    DataManager.instance.sGambleDefines[1].Value += value;
                    if (DataManager.instance.GM != null)
                    {
                        DataManager.instance.GM.MainTabNotiCheck();
                    }
                    break;
                case PackageProductType.Define3:
                    DataManager.instance.sGambleDefines[2].Value += value;
                    if (DataManager.instance.GM != null)
                    {
                        DataManager.instance.GM.MainTabNotiCheck();
                    }
                    break;
                case PackageProductType.Define4:
                    DataManager.instance.sGambleDefines[3].Value += value;
                    if (DataManager.instance.GM != null)
                    {
                        DataManager.instance.GM.MainTabNotiCheck();
                    }
                    break;
                case PackageProductType.Define5:
                    DataManager.instance.sGambleDefines[4].Value += value;
                    if (DataManager.instance.GM != null)
                    {
                        DataManager.instance.GM.MainTabNotiCheck();
                    }
                    break;
                case PackageProductType.Define6:
                    DataManager.instance.sGambleDefines[5].Value += value;
                    if (DataManager.instance.GM != null)
                    {
                        DataManager.instance.GM.MainTabNotiCheck();
                    }
                    break;
                case PackageProductType.SpecialDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.SpecialDungeon);
                    break;
                case PackageProductType.RepairKit:
                    // Adds repair tickets, then calls RepairRefresh on the dungeon objects for
                    // DungeonType 0 to 4.
                    DataManager.instance.sAutoRepairTicket .Value += value;
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.mDungeonObjectList[(DungeonType)i].RepairRefresh();
                    }
                    break;
                case PackageProductType.Rune10:
                    DM = DataManager.instance;
                    // Rolls value runes one at a time. Each is bought with argument 9, added,
                    // counted for two achievements and synchronized, so value 3 runs the whole
                    // sequence three times.
                    for (int i = 0; i < value; i++)
                    {
                        RuneItem Data = DM.BuyRuneItem(9, false);
                        DataManager.instance.AddRuneItem(Data);
                        // The reinforce achievement is set directly to the rune's reinforce plus
                        // 1; a rune at reinforce 2 reports 3.
                        DM.AddAchievementCountDirect(AchievementType.RuneReinforce, Data.nRuneReinforce.Value + 1);
                        DM.AddAchievementCount(AchievementType.RuneGet, 1);
                        DM.SynchronizationRuneItem();
                    }
                    break;
                case PackageProductType.BestRune:
                    DataManager.instance.sBestRuneGamble.Value += value;
                    break;
                case PackageProductType.Hammer6:
                    DataManager.instance.sReinforceHammer6.Value += value;
                    break;
                case PackageProductType.GoldDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.GoldDungeon);
                    break;
                case PackageProductType.TreasureDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.TreasureDungeon);
                    break;
                case PackageProductType.WorldDungeonTicket:
                    DataManager.instance.AddTicket(value, SelectDungeonType.WorldDungeon);
                    // DM.GM is dereferenced here without a null check. The label, when present,
                    // shows current world tickets over Common.WorldTicketMax.
                    if(DM.GM.WorldTicketLabel != null)
                    {
                        DM.GM.WorldTicketLabel.text = string.Format("{0} / {1}", DM.mWorldDungeonTicket.Value, Common.WorldTicketMax);
                    }
                    break;
                case PackageProductType.Hammer5:
                    DataManager.instance.sReinforceHammer5.Value += value;
                    break;
                // Hero types open job vHeroJobList[value] and set it to reinforce 4 whatever its
                // previous level, and mark the job tutorial as done. In this case the main
                // progress index moves to 65 only when the town tutorial is complete.
                case PackageProductType.HeroMaster:
                    DM = DataManager.instance;
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo Data2 = DataManager.instance.vHeroJobList[value];
                    Data2.bIsOpened = true;
                    Data2.nReinforce = 4;
                    // Removes the first backup entry equal to value. The loop breaks right after
                    // Remove, so the shifted list is not iterated further.
                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }
                    // JobAbilityRefresh runs after the job's open flag and reinforce have been
                    // changed.
                    DataManager.instance.JobAbilityRefresh(0, true);

                    HeroJobLocalData heroJobLocalData = DataManager.instance.mHeroJobData.GetData(value);
                    // Logs the bought job's localized name through mSlack.LogPush.
                    DM.mSlack.LogPush(HDTextLanguage.TextManager.instance.GetText(heroJobLocalData.mJobName) + "를 미보유 상태에서 구매하였습니다");

                    break;
                // Same unlock steps as HeroMaster; only the logged message differs.
                case PackageProductType.Hero1:
                    DM = DataManager.instance;
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo Data3 = DataManager.instance.vHeroJobList[value];
                    Data3.bIsOpened = true;
                    Data3.nReinforce = 4;
                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }
                    DataManager.instance.JobAbilityRefresh(0, true);

                    HeroJobLocalData heroJobLocalData2 = DataManager.instance.mHeroJobData.GetData(value);
                    DataManager.instance.mSlack.LogPush(HDTextLanguage.TextManager.instance.GetText(heroJobLocalData2.mJobName) + "를 1성에서 구매하였습니다");
                    break;
                case PackageProductType.Hero2:
                    DM = DataManager.instance;
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo Data4 = DataManager.instance.vHeroJobList[value];
                    Data4.bIsOpened = true;
                    Data4.nReinforce = 4;
                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }
                    DataManager.instance.JobAbilityRefresh(0, true);

                    HeroJobLocalData heroJobLocalData3 = DataManager.instance.mHeroJobData.GetData(value);
                    DataManager.instance.mSlack.LogPush(HDTextLanguage.TextManager.instance.GetText(heroJobLocalData3.mJobName) + "를 2성에서 구매하였습니다");
                    break;
                case PackageProductType.Hero3:
                    DM = DataManager.instance;
                    DM.mTutorialJobCompleteFlag = true;
                    DM.mTutorialMainProgressIndex = 65;

                    HeroJobInfo Data5 = DataManager.instance.vHeroJobList[value];
                    Data5.bIsOpened = true;
                    Data5.nReinforce = 4;
                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }
                    DataManager.instance.JobAbilityRefresh(0, true);

                    HeroJobLocalData heroJobLocalData4 = DataManager.instance.mHeroJobData.GetData(value);
                    DataManager.instance.mSlack.LogPush(HDTextLanguage.TextManager.instance.GetText(heroJobLocalData4.mJobName) + "를 3성에서 구매하였습니다");
                    break;
                case PackageProductType.Hero4:
                    DM = DataManager.instance;
                    DM.mTutorialJobCompleteFlag = true;
                    if (DM.mTutorialTownCompleteFlag)
                    {
                        DM.mTutorialMainProgressIndex = 65;
                    }

                    HeroJobInfo Data6 = DataManager.instance.vHeroJobList[value];
                    Data6.bIsOpened = true;
                    Data6.nReinforce = 4;
                    for (int i = 0; i < DM.vPackageHeroBuyBackupList.Count; i++)
                    {
                        if (DM.vPackageHeroBuyBackupList[i] == value)
                        {
                            DM.vPackageHeroBuyBackupList.Remove(DM.vPackageHeroBuyBackupList[i]);
                            break;
                        }
                    }
                    DataManager.instance.JobAbilityRefresh(0, true);

                    HeroJobLocalData heroJobLocalData5 = DataManager.instance.mHeroJobData.GetData(value);
                    DataManager.instance.mSlack.LogPush(HDTextLanguage.TextManager.instance.GetText(heroJobLocalData5.mJobName) + "를 4성에서 구매하였습니다");
                    break;
            }
        }

        void PackageBuy(int ProductIndex , bool FullLevelUp = false)
        {

        }

        
        /// <summary>
        /// Rebuilds vPackageDataList in two passes. The first keeps source lists whose first entry
        /// has the Normal or Hero product type, renumbered from 0. The second appends generated
        /// single-entry lists for hero jobs that can still be upgraded or unlocked.
        /// </summary>
        void PackageInit()
        {
            if(vPackageDataList == null)
            {
                vPackageDataList = new Dictionary<int, List<PackageStoreData>>();
            }
            vPackageDataList.Clear();
            // The loop reads keys 0 to Count-1 and element 0 of each list. The source dictionary
            // therefore needs contiguous keys from 0 and non-empty lists; otherwise
            // KeyNotFoundException or ArgumentOutOfRangeException is thrown.
            Dictionary<int, List<PackageStoreData>> SourceData = DM.mPackageStoreData.GetOriginalData();

            for (int i = 0; i < SourceData.Count; i++)
            {
                if (SourceData[i][0].nProductType == (int)StoreProductType.Normal)
                {
                    // Using the current Count as the key keeps keys dense. If only source lists 0
                    // and 2 qualify, they become keys 0 and 1.
                    vPackageDataList.Add(vPackageDataList.Count, SourceData[i]);
                    continue;
                }
                if (SourceData[i][0].nProductType == (int)StoreProductType.Hero)
                {
                    vPackageDataList.Add(vPackageDataList.Count, SourceData[i]);
                    continue;
                }
            }

            // Job index 0 is skipped; generated hero entries start at job 1.
            for (int i = 1; i < DM.vHeroJobList.Count; i++)
            {
                // 히어로 1~4성
                HeroJobInfo hero = DM.vHeroJobList[i];
                HeroJobLocalData data = DM.mHeroJobData.GetData(i);
                // A job below reinforce 4 gets an offer. An opened job is offered the next
                // reinforce level; a locked job uses the Non comment.
                if (hero.nReinforce < 4)
                {
                    PackageStoreData packageData;
                    packageData = new PackageStoreData();
                    // The package number is 3 plus the job index, so job 5 gets 8. packageSetting
                    // later matches this number.
                    packageData.nPackageNumber = 3 + i;
                    packageData.nInNumber = 0;
                    packageData.nProductType = (int)StoreProductType.Hero;
                    packageData.strTitle = "PacakgeStore_HeroTitle";
                    packageData.strComment = hero.bIsOpened == true ? GetHeroPackageComment(hero.nReinforce + 1, HDTextLanguage.TextManager.instance.GetText(data.mJobName)) : GetHeroPackageComment((int)HeroJobState.Non, HDTextLanguage.TextManager.instance.GetText(data.mJobName));
                    packageData.nMissionType = 0;
                    packageData.nMissionCondition = 0;
                    // The give type encodes the target level: 24 for a locked job, otherwise 24
                    // plus reinforce plus 1, so an opened job at reinforce 2 gets 27.
                    // PackageGiveProduct casts this value to PackageProductType.
                    packageData.nGiveType = hero.bIsOpened == true ? 24 + hero.nReinforce + 1 : 24;
                    packageData.nGiveValue = hero.nIndex;

                    List<PackageStoreData> eachData = new List<PackageStoreData>();
                    eachData.Add(packageData);

                    vPackageDataList.Add(vPackageDataList.Count, eachData);
                }
                // Jobs from index 24 up that are still locked get an entry with give type 24,
                // built the same way as the locked offer above.
                if (i >= 24 && !hero.bIsOpened)
                {
                    PackageStoreData packageData;
                    packageData = new PackageStoreData();
                    packageData.nPackageNumber = 3 + i;
                    packageData.nInNumber = 0;
                    packageData.nProductType = (int)StoreProductType.Hero;
                    packageData.strTitle = "PacakgeStore_HeroTitle";
                    packageData.strComment = hero.bIsOpened == true ? GetHeroPackageComment(hero.nReinforce + 1, HDTextLanguage.TextManager.instance.GetText(data.mJobName)) : GetHeroPackageComment((int)HeroJobState.Non, HDTextLanguage.TextManager.instance.GetText(data.mJobName));
                    packageData.nMissionType = 0;
                    packageData.nMissionCondition = 0;
                    packageData.nGiveType = 24;
                    packageData.nGiveValue = hero.nIndex;

                    List<PackageStoreData> eachData = new List<PackageStoreData>();
                    eachData.Add(packageData);

                    vPackageDataList.Add(vPackageDataList.Count, eachData);
                }

                // JobInitialize is called once per job iteration, after that job's entries have
                // been added.
                DataManager.instance.JobInitialize();
            }
        }


        /// <summary>
        /// Maps a target reinforce to a localized text key and formats the job name into it.
        /// HeroJobState.Non selects the unlock text, 1 to 4 select the upgrade texts, and any other
        /// value returns string.Empty.
        /// </summary>
        string GetHeroPackageComment(int reinforce, string name)
        {
            switch (reinforce)
            {
                case (int)HeroJobState.Non:
                    return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero0_5"), name);
                case 1:
                    return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero1_5"), name);
                case 2:
                    return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero2_5"), name);
                case 3:
                    return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero3_5"), name);
                case 4:
                    return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero4_5"), name);
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets mPackageStoreData to the list whose first entry carries package number index.
        /// Scanning does not stop at a match, so when several lists match, the last one wins. With
        /// no match the field keeps its previous value. Each list must be non-empty.
        /// </summary>
        void packageSetting(int index)
        {
            for (int i = 0; i < vPackageDataList.Count; i++)
            {
                if (vPackageDataList[i][0].nPackageNumber == index)
                {
                    mPackageStoreData = vPackageDataList[i];
                }
            }
        }

        /// <summary>
        /// Beginner products map to fixed StorePackageType numbers. Every other product, including
        /// all hero packages, uses the first value in vPackageHeroBuyBackupList as the package
        /// number, and selects nothing when that list is empty.
        /// </summary>
        void PackageLoad(Purchaser.IAPProduct product)
        {
            switch (product)
            {
                case Purchaser.IAPProduct.PACKAGE_BEGINNER_01:
                    packageSetting((int)StorePackageType.Beginner1);
                    break;
                case Purchaser.IAPProduct.PACKAGE_BEGINNER_02:
                    packageSetting((int)StorePackageType.Beginner2);
                    break;
                case Purchaser.IAPProduct.PACKAGE_BEGINNER_03:
                    packageSetting((int)StorePackageType.Beginner3);
                    break;
                case Purchaser.IAPProduct.PACKAGE_BEGINNER_04:
                    packageSetting((int)StorePackageType.Beginner4);
                    break;
                default:
                    // 히어로 구매
                    if (DM.vPackageHeroBuyBackupList.Count > 0)
                    {
                        packageSetting(DM.vPackageHeroBuyBackupList[0]);
                    }
                    break;
            }
        }

    }
}
