using UnityEngine;
using LanviRex;
using HDDefine;
using HDTextLanguage;
using DormeBex;
using LitJson;
using System.Text;
using System.Linq;

#if CLIENT_RELEASE
using UnityEngine.Analytics;
#endif

public class Web_Coupon : NetworkBase
{
    private NetworkCallBack callback;
    
    public int nScore;

    public string couponText;

    public bool mTodayRewardFlag = false;

    public Web_Coupon(NetworkCallBack del)
    {
        callback = del;
    }

    override public string GetURL()
    {
        return NetworkManager.instance.DefaultURL + "sign/coupon";
    }

    override public string Request()
    {
        StringBuilder resultJSON = new StringBuilder();

        JsonWriter write = new JsonWriter(resultJSON);

        write.WriteObjectStart();
        write.WritePropertyName("app"); write.Write("stealerg");
        write.WritePropertyName("os"); write.Write("and");
        write.WritePropertyName("AppVersion"); write.Write(Common.Version);      
        write.WritePropertyName("uuid"); write.Write(Util.instance.GetUniqueID());
        write.WritePropertyName("CouponCode"); write.Write(couponText);
        write.WriteObjectEnd();

        return resultJSON.ToString();
    }

    override public void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            //네트워크 에러
            PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("Common_NetworkError"), false, PopupAddType.Overlap);
            return;
        }
        
        JsonData jsonData = JsonMapper.ToObject(strResult);
        
        
        int result = int.Parse(jsonData["result"].ToString());
        if (result == 1)
        {
            //보상 확인
            StringBuilder strChangeMessage = new StringBuilder();

            long Gold = 0;
            if (jsonData.Keys.Contains("Gold"))
            {
                Gold = long.Parse(jsonData["Gold"].ToString());
            }

            int MagicStone = 0;
            if (jsonData.Keys.Contains("MagicStone"))
            {
                MagicStone = int.Parse(jsonData["MagicStone"].ToString());
            }

            int RebirthPoint = 0;
            if (jsonData.Keys.Contains("RPoint"))
            {
                RebirthPoint = int.Parse(jsonData["RPoint"].ToString());
            }

            int MagicPowder = 0;
            if (jsonData.Keys.Contains("MPowder"))
            {
                MagicPowder = int.Parse(jsonData["MPowder"].ToString());
            }

            int FireStone = 0;
            if (jsonData.Keys.Contains("FireStone"))
            {
                FireStone = int.Parse(jsonData["FireStone"].ToString());
            }

            int WaterStone = 0;
            if (jsonData.Keys.Contains("WaterStone"))
            {
                WaterStone = int.Parse(jsonData["WaterStone"].ToString());
            }

            int ThunderStone = 0;
            if (jsonData.Keys.Contains("ThunderStone"))
            {
                ThunderStone = int.Parse(jsonData["ThunderStone"].ToString());
            }

            int EarthStone = 0;
            if (jsonData.Keys.Contains("EarthStone"))
            {
                EarthStone = int.Parse(jsonData["EarthStone"].ToString());
            }

            int DarkStone = 0;
            if (jsonData.Keys.Contains("DarkStone"))
            {
                DarkStone = int.Parse(jsonData["DarkStone"].ToString());
            }

            int LightStone = 0;
            if (jsonData.Keys.Contains("LightStone"))
            {
                LightStone = int.Parse(jsonData["LightStone"].ToString());
            }

            int NeutralStone = 0;
            if (jsonData.Keys.Contains("NeutralStone"))
            {
                NeutralStone = int.Parse(jsonData["NeutralStone"].ToString());
            }

            int AutoGetBuff = 0;
            if (jsonData.Keys.Contains("AutoGetBuff"))
            {
                AutoGetBuff = int.Parse(jsonData["AutoGetBuff"].ToString());
            }

            int GoldBuff1 = 0;
            if (jsonData.Keys.Contains("GoldBuff1"))
            {
                GoldBuff1 = int.Parse(jsonData["GoldBuff1"].ToString());
            }

            int PartyExpBuff1 = 0;
            if (jsonData.Keys.Contains("PartyExpBuff1"))
            {
                PartyExpBuff1 = int.Parse(jsonData["PartyExpBuff1"].ToString());
            }

            int AutoSkillBuff1 = 0;
            if (jsonData.Keys.Contains("AutoSkillBuff1"))
            {
                AutoSkillBuff1 = int.Parse(jsonData["AutoSkillBuff1"].ToString());
            }

            int AttUpBuff1 = 0;
            if (jsonData.Keys.Contains("AttUpBuff1"))
            {
                AttUpBuff1 = int.Parse(jsonData["AttUpBuff1"].ToString());
            }

            int SpeedUpBuff1 = 0;
            if (jsonData.Keys.Contains("SpeedUpBuff1"))
            {
                SpeedUpBuff1 = int.Parse(jsonData["SpeedUpBuff1"].ToString());
            }

            int GoldBuff2 = 0;
            if (jsonData.Keys.Contains("GoldBuff2"))
            {
                GoldBuff2 = int.Parse(jsonData["GoldBuff2"].ToString());
            }

            int PartyExpBuff2 = 0;
            if (jsonData.Keys.Contains("PartyExpBuff2"))
            {
                PartyExpBuff2 = int.Parse(jsonData["PartyExpBuff2"].ToString());
            }

            int AutoSkillBuff2 = 0;
            if (jsonData.Keys.Contains("AutoSkillBuff2"))
            {
                AutoSkillBuff2 = int.Parse(jsonData["AutoSkillBuff2"].ToString());
            }

            int AttUpBuff2 = 0;
            if (jsonData.Keys.Contains("AttUpBuff2"))
            {
                AttUpBuff2 = int.Parse(jsonData["AttUpBuff2"].ToString());
            }

            int SpeedUpBuff2 = 0;
            if (jsonData.Keys.Contains("SpeedUpBuff2"))
            {
                SpeedUpBuff2 = int.Parse(jsonData["SpeedUpBuff2"].ToString());
            }

            int GoldBuff3 = 0;
            if (jsonData.Keys.Contains("GoldBuff3"))
            {
                GoldBuff3 = int.Parse(jsonData["GoldBuff3"].ToString());
            }
 
            int PartyExpBuff3 = 0;
            if (jsonData.Keys.Contains("PartyExpBuff3"))
            {
                PartyExpBuff3 = int.Parse(jsonData["PartyExpBuff3"].ToString());
            }

            int AutoSkillBuff3 = 0;
            if (jsonData.Keys.Contains("AutoSkillBuff3"))
            {
                AutoSkillBuff3 = int.Parse(jsonData["AutoSkillBuff3"].ToString());
            }

            int AttUpBuff3 = 0;
            if (jsonData.Keys.Contains("AttUpBuff3"))
            {
                AttUpBuff3 = int.Parse(jsonData["AttUpBuff3"].ToString());
            }

            int SpeedUpBuff3 = 0;
            if (jsonData.Keys.Contains("SpeedUpBuff3"))
            {
                SpeedUpBuff3 = int.Parse(jsonData["SpeedUpBuff3"].ToString());
            }

            int GoldBuff4 = 0;
            if (jsonData.Keys.Contains("GoldBuff4"))
            {
                GoldBuff4 = int.Parse(jsonData["GoldBuff4"].ToString());
            }

            int PartyExpBuff4 = 0;
            if (jsonData.Keys.Contains("PartyExpBuff4"))
            {
                PartyExpBuff4 = int.Parse(jsonData["PartyExpBuff4"].ToString());
            }

            int AutoSkillBuff4 = 0;
            if (jsonData.Keys.Contains("AutoSkillBuff4"))
            {
                AutoSkillBuff4 = int.Parse(jsonData["AutoSkillBuff4"].ToString());
            }

            int AttUpBuff4 = 0;
            if (jsonData.Keys.Contains("AttUpBuff4"))
            {
                AttUpBuff4 = int.Parse(jsonData["AttUpBuff4"].ToString());
            }

            int SpeedUpBuff4 = 0;
            if (jsonData.Keys.Contains("SpeedUpBuff4"))
            {
                SpeedUpBuff4 = int.Parse(jsonData["SpeedUpBuff4"].ToString());
            }

            int GoldBuff5 = 0;
            if (jsonData.Keys.Contains("GoldBuff5"))
            {
                GoldBuff5 = int.Parse(jsonData["GoldBuff5"].ToString());
            }

            int PartyExpBuff5 = 0;
            if (jsonData.Keys.Contains("PartyExpBuff5"))
            {
                PartyExpBuff5 = int.Parse(jsonData["PartyExpBuff5"].ToString());
            }

            int AutoSkillBuff5 = 0;
            if (jsonData.Keys.Contains("AutoSkillBuff5"))
            {
                AutoSkillBuff5 = int.Parse(jsonData["AutoSkillBuff5"].ToString());
            }

            int AttUpBuff5 = 0;
            if (jsonData.Keys.Contains("AttUpBuff5"))
            {
                AttUpBuff5 = int.Parse(jsonData["AttUpBuff5"].ToString());
            }

            int SpeedUpBuff5 = 0;
            if (jsonData.Keys.Contains("SpeedUpBuff5"))
            {
                SpeedUpBuff5 = int.Parse(jsonData["SpeedUpBuff5"].ToString());
            }

            int NGambleTicket = 0;
            if (jsonData.Keys.Contains("NGambleTicket"))
            {
                NGambleTicket = int.Parse(jsonData["NGambleTicket"].ToString());
            }

            int BGambleTicket = 0;
            if (jsonData.Keys.Contains("BGambleTicket"))
            {
                BGambleTicket = int.Parse(jsonData["BGambleTicket"].ToString());
            }

            int DungeonTicket = 0;
            if (jsonData.Keys.Contains("DungeonTicket"))
            {
                DungeonTicket = int.Parse(jsonData["DungeonTicket"].ToString());
            }

            int Define1Ticket = 0;
            if (jsonData.Keys.Contains("Define1Ticket"))
            {
                Define1Ticket = int.Parse(jsonData["Define1Ticket"].ToString());
            }

            int Define2Ticket = 0;
            if (jsonData.Keys.Contains("Define2Ticket"))
            {
                Define2Ticket = int.Parse(jsonData["Define2Ticket"].ToString());
            }

            int Define3Ticket = 0;
            if (jsonData.Keys.Contains("Define3Ticket"))
            {
                Define3Ticket = int.Parse(jsonData["Define3Ticket"].ToString());
            }

            int Define4Ticket = 0;
            if (jsonData.Keys.Contains("Define4Ticket"))
            {
                Define4Ticket = int.Parse(jsonData["Define4Ticket"].ToString());
            }

            int Define5Ticket = 0;
            if (jsonData.Keys.Contains("Define5Ticket"))
            {
                Define5Ticket = int.Parse(jsonData["Define5Ticket"].ToString());
            }

            int Define6Ticket = 0;
            if (jsonData.Keys.Contains("Define6Ticket"))
            {
                Define6Ticket = int.Parse(jsonData["Define6Ticket"].ToString());
            }

            int PackageReset = 0;
            if (jsonData.Keys.Contains("PackageReset"))
            {
                PackageReset = int.Parse(jsonData["PackageReset"].ToString());
            }

            int AutoRepair = 0;
            if (jsonData.Keys.Contains("AutoRepair"))
            {
                AutoRepair = int.Parse(jsonData["AutoRepair"].ToString());
            }

            int AutoManage = 0;
            if (jsonData.Keys.Contains("AutoManage"))
            {
                AutoManage = int.Parse(jsonData["AutoManage"].ToString());
            }

            int Hammer3 = 0;
            if (jsonData.Keys.Contains("Hammer3"))
            {
                Hammer3 = int.Parse(jsonData["Hammer3"].ToString());
            }

            int Hammer4 = 0;
            if (jsonData.Keys.Contains("Hammer4"))
            {
                Hammer4 = int.Parse(jsonData["Hammer4"].ToString());
            }

            int Hammer5 = 0;
            if (jsonData.Keys.Contains("Hammer5"))
            {
                Hammer5 = int.Parse(jsonData["Hammer5"].ToString());
            }

            int Hammer6 = 0;
            if (jsonData.Keys.Contains("Hammer6"))
            {
                Hammer6 = int.Parse(jsonData["Hammer6"].ToString());
            }

            int TreasureTicket = 0;
            if (jsonData.Keys.Contains("TreasureTicket"))
            {
                TreasureTicket = int.Parse(jsonData["TreasureTicket"].ToString());
            }

            int GoldTicket = 0;
            if (jsonData.Keys.Contains("GoldTicket"))
            {
                GoldTicket = int.Parse(jsonData["GoldTicket"].ToString());
            }

            int NormalRune = 0;
            if (jsonData.Keys.Contains("NormalRune"))
            {
                NormalRune = int.Parse(jsonData["NormalRune"].ToString());
            }

            int BestRune = 0;
            if (jsonData.Keys.Contains("BestRune"))
            {
                BestRune = int.Parse(jsonData["BestRune"].ToString());
            }

            int RuneTicket = 0;
            if (jsonData.Keys.Contains("RuneTicket"))
            {
                RuneTicket = int.Parse(jsonData["RuneTicket"].ToString());
            }

            long BRebirthScore = 0;
            if (jsonData.Keys.Contains("BRebirthScore"))
            {
                BRebirthScore = long.Parse(jsonData["BRebirthScore"].ToString());
            }

            long BLegendLabeScore = 0;
            if (jsonData.Keys.Contains("BLegendLabeScore"))
            {
                BLegendLabeScore = long.Parse(jsonData["BLegendLabeScore"].ToString());
            }

            long BAttributeLabScore = 0;
            if (jsonData.Keys.Contains("BAttributeLabScore"))
            {
                BAttributeLabScore = long.Parse(jsonData["BAttributeLabScore"].ToString());
            }

            long BSpiritHouseScore = 0;
            if (jsonData.Keys.Contains("BSpiritHouseScore"))
            {
                BSpiritHouseScore = long.Parse(jsonData["BSpiritHouseScore"].ToString());
            }

            long BForgeHouseScore = 0;
            if (jsonData.Keys.Contains("BForgeHouseScore"))
            {
                BForgeHouseScore = long.Parse(jsonData["BForgeHouseScore"].ToString());
            }

            long BMarketScore = 0;
            if (jsonData.Keys.Contains("BMarketScore"))
            {
                BMarketScore = long.Parse(jsonData["BMarketScore"].ToString());
            }

            long BHeroHouseScore = 0;
            if (jsonData.Keys.Contains("BHeroHouseScore"))
            {
                BHeroHouseScore = long.Parse(jsonData["BHeroHouseScore"].ToString());
            }

            int MinusGold = 0;
            if (jsonData.Keys.Contains("MinusGold"))
            {
                MinusGold = int.Parse(jsonData["MinusGold"].ToString());
            }

            int MinusMS = 0;
            if (jsonData.Keys.Contains("MinusMS"))
            {
                MinusMS = int.Parse(jsonData["MinusMS"].ToString());
            }

            int WorldStage = 0;
            if (jsonData.Keys.Contains("WorldStage"))
            {
                WorldStage = int.Parse(jsonData["WorldStage"].ToString());
            }

            //여기에 지급진행

            //골드
            if (Gold > 0)
            {
                DataManager.instance.addGold(Gold);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldText"), Gold));
                strChangeMessage.Append("\n");
            }

            //마법석
            if (MagicStone > 0)
            {
                DataManager.instance.addCash(MagicStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GemText"), MagicStone));
                strChangeMessage.Append("\n");
            }

            //다시하기 포인트
            if (RebirthPoint > 0)
            {
                DataManager.instance.addRebirthPoint(RebirthPoint);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_RebirthPointText"), RebirthPoint));
                strChangeMessage.Append("\n");
            }

            //마법 가루
            if (MagicPowder > 0)
            {
                DataManager.instance.addMagicPowderPoint(MagicPowder);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_MagicPowderText"), MagicPowder));
                strChangeMessage.Append("\n");
            }

            //FireStone
            if (FireStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Fire, FireStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_FireAttStoneText"), FireStone));
                strChangeMessage.Append("\n");
            }

            //WaterStone
            if (WaterStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Water, WaterStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_WaterAttStoneText"), WaterStone));
                strChangeMessage.Append("\n");
            }

            //ThunderStone
            if (ThunderStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Thunder, ThunderStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_ThunderAttStoneText"), ThunderStone));
                strChangeMessage.Append("\n");
            }

            //EarthStone
            if (EarthStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Earth, EarthStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_EarthAttStoneText"), EarthStone));
                strChangeMessage.Append("\n");
            }

            //DarkStone
            if (DarkStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Dark, DarkStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DarkAttStoneText"), DarkStone));
                strChangeMessage.Append("\n");
            }

            //LightStone
            if (LightStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Light, LightStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_LightAttStoneText"), LightStone));
                strChangeMessage.Append("\n");
            }

            //NeutralStone
            if (NeutralStone > 0)
            {
                DataManager.instance.addAttributeGoods(AttributeGoodsType.Stone, AttributeType.Neutral, NeutralStone);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_NeutralAttStoneText"), NeutralStone));
                strChangeMessage.Append("\n");
            }

            //AutoGetBuff
            if (AutoGetBuff > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.AutoGetBox, AutoGetBuff);
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.AutoGetBox, AutoGetBuff);
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.AutoGetBox, AutoGetBuff);
                DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.AutoGetBox, AutoGetBuff);
                DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.AutoGetBox, AutoGetBuff);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoGetBuffText"), AutoGetBuff));
                strChangeMessage.Append("\n");
            }

            //GoldBuff1
            if (GoldBuff1 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.GoldAcc, GoldBuff1);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldBuffText"), TextManager.instance.GetText("ItemDungeonTitleText"), GoldBuff1));
                strChangeMessage.Append("\n");
            }

            //PartyExpBuff1
            if (PartyExpBuff1 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.PartyExpAcc, PartyExpBuff1);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_PartyExpBuffText"), TextManager.instance.GetText("ItemDungeonTitleText"), PartyExpBuff1));
                strChangeMessage.Append("\n");
            }

            //AutoSkillBuff1
            if (AutoSkillBuff1 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.AutoSkill, AutoSkillBuff1);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoSkillBuffText"), TextManager.instance.GetText("ItemDungeonTitleText"), AutoSkillBuff1));
                strChangeMessage.Append("\n");
            }

            //AttUpBuff1
            if (AttUpBuff1 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.AttUp, AttUpBuff1);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AttUpBuffText"), TextManager.instance.GetText("ItemDungeonTitleText"), AttUpBuff1));
                strChangeMessage.Append("\n");
            }

            //SpeedUpBuff1
            if (SpeedUpBuff1 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon1, BuffType.GameSpeed, SpeedUpBuff1);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GameSpeedBuffText"), TextManager.instance.GetText("ItemDungeonTitleText"), SpeedUpBuff1));
                strChangeMessage.Append("\n");
            }

            //GoldBuff2
            if (GoldBuff2 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.GoldAcc, GoldBuff2);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldBuffText"), TextManager.instance.GetText("ItemDungeonTitleText2"), GoldBuff2));
                strChangeMessage.Append("\n");
            }

            //PartyExpBuff2
            if (PartyExpBuff2 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.PartyExpAcc, PartyExpBuff2);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_PartyExpBuffText"), TextManager.instance.GetText("ItemDungeonTitleText2"), PartyExpBuff2));
                strChangeMessage.Append("\n");
            }

            //AutoSkillBuff2
            if (AutoSkillBuff2 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.AutoSkill, AutoSkillBuff2);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoSkillBuffText"), TextManager.instance.GetText("ItemDungeonTitleText2"), AutoSkillBuff2));
                strChangeMessage.Append("\n");
            }

            //AttUpBuff2
            if (AttUpBuff2 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.AttUp, AttUpBuff2);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AttUpBuffText"), TextManager.instance.GetText("ItemDungeonTitleText2"), AttUpBuff2));
                strChangeMessage.Append("\n");
            }

            //SpeedUpBuff2
            if (SpeedUpBuff2 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon2, BuffType.GameSpeed, SpeedUpBuff2);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GameSpeedBuffText"), TextManager.instance.GetText("ItemDungeonTitleText2"), SpeedUpBuff2));
                strChangeMessage.Append("\n");
            }

            //GoldBuff3
            if (GoldBuff3 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.GoldAcc, GoldBuff3);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldBuffText"), TextManager.instance.GetText("ItemDungeonTitleText3"), GoldBuff3));
                strChangeMessage.Append("\n");
            }

            //PartyExpBuff3
            if (PartyExpBuff3 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.PartyExpAcc, PartyExpBuff3);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_PartyExpBuffText"), TextManager.instance.GetText("ItemDungeonTitleText3"), PartyExpBuff3));
                strChangeMessage.Append("\n");
            }

            //AutoSkillBuff3
            if (AutoSkillBuff3 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.AutoSkill, AutoSkillBuff3);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoSkillBuffText"), TextManager.instance.GetText("ItemDungeonTitleText3"), AutoSkillBuff3));
                strChangeMessage.Append("\n");
            }

            //AttUpBuff3
            if (AttUpBuff3 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.AttUp, AttUpBuff3);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AttUpBuffText"), TextManager.instance.GetText("ItemDungeonTitleText3"), AttUpBuff3));
                strChangeMessage.Append("\n");
            }

            //SpeedUpBuff3
            if (SpeedUpBuff3 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.NormalDungeon3, BuffType.GameSpeed, SpeedUpBuff3);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GameSpeedBuffText"), TextManager.instance.GetText("ItemDungeonTitleText3"), SpeedUpBuff3));
                strChangeMessage.Append("\n");
            }

            //GoldBuff4
            if (GoldBuff4 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.GoldAcc, GoldBuff4);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldBuffText"), TextManager.instance.GetText("RebirthDungeonTitleText"), GoldBuff4));
                strChangeMessage.Append("\n");
            }

            //PartyExpBuff4
            if (PartyExpBuff4 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.PartyExpAcc, PartyExpBuff4);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_PartyExpBuffText"), TextManager.instance.GetText("RebirthDungeonTitleText"), PartyExpBuff4));
                strChangeMessage.Append("\n");
            }

            //AutoSkillBuff4
            if (AutoSkillBuff4 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.AutoSkill, AutoSkillBuff4);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoSkillBuffText"), TextManager.instance.GetText("RebirthDungeonTitleText"), AutoSkillBuff4));
                strChangeMessage.Append("\n");
            }

            //AttUpBuff4
            if (AttUpBuff4 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.AttUp, AttUpBuff4);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AttUpBuffText"), TextManager.instance.GetText("RebirthDungeonTitleText"), AttUpBuff4));
                strChangeMessage.Append("\n");
            }

            //SpeedUpBuff4
            if (SpeedUpBuff4 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.RebirthDungeon, BuffType.GameSpeed, SpeedUpBuff4);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GameSpeedBuffText"), TextManager.instance.GetText("RebirthDungeonTitleText"), SpeedUpBuff4));
                strChangeMessage.Append("\n");
            }

            //GoldBuff5
            if (GoldBuff5 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.GoldAcc, GoldBuff5);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldBuffText"), TextManager.instance.GetText("MagicDungeonTitleText"), GoldBuff5));
                strChangeMessage.Append("\n");
            }

            //PartyExpBuff5
            if (PartyExpBuff5 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.PartyExpAcc, PartyExpBuff5);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_PartyExpBuffText"), TextManager.instance.GetText("MagicDungeonTitleText"), PartyExpBuff5));
                strChangeMessage.Append("\n");
            }

            //AutoSkillBuff5
            if (AutoSkillBuff5 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.AutoSkill, AutoSkillBuff5);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoSkillBuffText"), TextManager.instance.GetText("MagicDungeonTitleText"), AutoSkillBuff5));
                strChangeMessage.Append("\n");
            }

            //AttUpBuff5
            if (AttUpBuff5 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.AttUp, AttUpBuff5);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AttUpBuffText"), TextManager.instance.GetText("MagicDungeonTitleText"), AttUpBuff5));
                strChangeMessage.Append("\n");
            }

            //SpeedUpBuff5
            if (SpeedUpBuff5 > 0)
            {
                DataManager.instance.BuyBuff(DungeonType.MagicDungeon, BuffType.GameSpeed, SpeedUpBuff5);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GameSpeedBuffText"), TextManager.instance.GetText("MagicDungeonTitleText"), SpeedUpBuff5));
                strChangeMessage.Append("\n");
            }

            //NGambleTicket
            if (NGambleTicket > 0)
            {
                DataManager.instance.addGambleTicket(ItemGambleType.Normal, NGambleTicket);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_NormalGambleText"), NGambleTicket));
                strChangeMessage.Append("\n");
            }

            //BGambleTicket
            if (BGambleTicket > 0)
            {
                DataManager.instance.addGambleTicket(ItemGambleType.Best, BGambleTicket);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_BestGambleText"), BGambleTicket));
                strChangeMessage.Append("\n");
            }

            //DungeonTicket
            if (DungeonTicket > 0)
            {
                DataManager.instance.AddTicket(DungeonTicket, SelectDungeonType.SpecialDungeon);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DungeonTicket"), DungeonTicket));
                strChangeMessage.Append("\n");
            }

            //Define1Ticket
            if (Define1Ticket > 0)
            {
                DataManager.instance.sGambleDefines[0].Value += Define1Ticket;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DefineTicketText"), 1, Define1Ticket));
                strChangeMessage.Append("\n");
            }

            //Define2Ticket
            if (Define2Ticket > 0)
            {
                DataManager.instance.sGambleDefines[1].Value += Define2Ticket;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DefineTicketText"), 2, Define2Ticket));
                strChangeMessage.Append("\n");
            }

            //Define3Ticket
            if (Define3Ticket > 0)
            {
                DataManager.instance.sGambleDefines[2].Value += Define3Ticket;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DefineTicketText"), 3, Define3Ticket));
                strChangeMessage.Append("\n");
            }

            //Define4Ticket
            if (Define4Ticket > 0)
            {
                DataManager.instance.sGambleDefines[3].Value += Define4Ticket;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DefineTicketText"), 4, Define4Ticket));
                strChangeMessage.Append("\n");
            }

            //Define5Ticket
            if (Define5Ticket > 0)
            {
                DataManager.instance.sGambleDefines[4].Value += Define5Ticket;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DefineTicketText"), 5, Define5Ticket));
                strChangeMessage.Append("\n");
            }

            //Define6Ticket
            if (Define6Ticket > 0)
            {
                DataManager.instance.sGambleDefines[5].Value += Define6Ticket;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_DefineTicketText"), 6, Define6Ticket));
                strChangeMessage.Append("\n");
            }

            //PackageReset
            if (PackageReset > 0)
            {
                for (int i = 0; i < DataManager.instance.vPackageBuyInfo.Count; i++)
                {
                    DataManager.instance.vPackageBuyInfo[i] = false;
                }
            }

            //AutoRepair
            if (AutoRepair > 0)
            {
                DataManager.instance.sAutoRepairTicket.Value += AutoRepair;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoRepairText"), AutoRepair));
                strChangeMessage.Append("\n");

                if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                {
                    DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                }
            }

            //AutoManage
            if (AutoManage > 0)
            {
                DataManager.instance.ItemManageRemainingLongTime.Value += AutoManage;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_AutoItemManageText"), AutoManage / 60));
                strChangeMessage.Append("\n");

                if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                {
                    DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                }
            }

            //Hammer3
            if (Hammer3 > 0)
            {
                DataManager.instance.sReinforceHammer3.Value += Hammer3;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_HammerText"), 3, Hammer3));
                strChangeMessage.Append("\n");
            }

            //Hammer4
            if (Hammer4 > 0)
            {
                DataManager.instance.sReinforceHammer4.Value += Hammer4;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_HammerText"), 4, Hammer4));
                strChangeMessage.Append("\n");
            }

            //Hammer5
            if (Hammer5 > 0)
            {
                DataManager.instance.sReinforceHammer5.Value += Hammer5;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_HammerText"), 5, Hammer5));
                strChangeMessage.Append("\n");
            }

            //Hammer6
            if (Hammer6 > 0)
            {
                DataManager.instance.sReinforceHammer6.Value += Hammer6;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_HammerText"), 6, Hammer6));
                strChangeMessage.Append("\n");
            }

            //TreasureTicket
            if (TreasureTicket > 0)
            {
                DataManager.instance.AddTicket(TreasureTicket, SelectDungeonType.TreasureDungeon);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_TreasureTicketText"), TreasureTicket));
                strChangeMessage.Append("\n");
            }

            //GoldTicket
            if (GoldTicket > 0)
            {
                DataManager.instance.AddTicket(GoldTicket, SelectDungeonType.GoldDungeon);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_GoldTicketText"), GoldTicket));
                strChangeMessage.Append("\n");
            }

            //NormalRune
            if (NormalRune > 0)
            {
                DataManager.instance.sNormalRuneGamble.Value += NormalRune;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_NormalRuneText"), NormalRune));
                strChangeMessage.Append("\n");
            }

            //BestRune
            if (BestRune > 0)
            {
                DataManager.instance.sBestRuneGamble.Value += BestRune;
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_BestRuneText"), BestRune));
                strChangeMessage.Append("\n");
            }

            //RuneTicket
            if (RuneTicket > 0)
            {
                DataManager.instance.AddTicket(RuneTicket, SelectDungeonType.WorldDungeon);
                strChangeMessage.Append(string.Format(TextManager.instance.GetText("Coupon_RuneTicketText"), RuneTicket));
                strChangeMessage.Append("\n");

                if (DataManager.instance.GM.WorldTicketLabel != null)
                {
                    DataManager.instance.GM.WorldTicketLabel.text = string.Format("{0} / {1}", DataManager.instance.mWorldDungeonTicket.Value, Common.WorldTicketMax);
                }
            }

            //BRebirthScore
            if (BRebirthScore > 0)
            {
                if(DataManager.instance.vVillageDataList.ContainsKey(BuildingType.RebirthLab))
                {
                    DataManager.instance.vVillageDataList[BuildingType.RebirthLab].mNowExp += BRebirthScore;
                }
            }

            //BLegendLabeScore
            if (BLegendLabeScore > 0)
            {
                if (DataManager.instance.vVillageDataList.ContainsKey(BuildingType.LegendLab))
                {
                    DataManager.instance.vVillageDataList[BuildingType.LegendLab].mNowExp += BLegendLabeScore;
                }
            }

            //BAttributeLabScore
            if (BAttributeLabScore > 0)
            {
                if (DataManager.instance.vVillageDataList.ContainsKey(BuildingType.AttributeLab))
                {
                    DataManager.instance.vVillageDataList[BuildingType.AttributeLab].mNowExp += BAttributeLabScore;
                }
            }

            //BSpiritHouseScore
            if (BSpiritHouseScore > 0)
            {
                if (DataManager.instance.vVillageDataList.ContainsKey(BuildingType.SpiritHouse))
                {
                    DataManager.instance.vVillageDataList[BuildingType.SpiritHouse].mNowExp += BSpiritHouseScore;
                }
            }

            //BForgeHouseScore
            if (BForgeHouseScore > 0)
            {
                if (DataManager.instance.vVillageDataList.ContainsKey(BuildingType.ForgeHouse))
                {
                    DataManager.instance.vVillageDataList[BuildingType.ForgeHouse].mNowExp += BForgeHouseScore;
                }
            }

            //BMarketScore
            if (BMarketScore > 0)
            {
                if (DataManager.instance.vVillageDataList.ContainsKey(BuildingType.Market))
                {
                    DataManager.instance.vVillageDataList[BuildingType.Market].mNowExp += BMarketScore;
                }
            }

            //BHeroHouseScore
            if (BHeroHouseScore > 0)
            {
                if (DataManager.instance.vVillageDataList.ContainsKey(BuildingType.HeroHouse))
                {
                    DataManager.instance.vVillageDataList[BuildingType.HeroHouse].mNowExp += BHeroHouseScore;
                }
            }

            //MinusGold
            if (MinusGold > 0)
            {
                if(DataManager.instance.sGold.Value - MinusGold <= 0)
                {
                    DataManager.instance.sGold.Value = 0;
                }
                else
                {
                    DataManager.instance.sGold.Value -= MinusGold;
                }
            }

            //MinusMS
            if (MinusMS > 0)
            {
                if(DataManager.instance.sCash.Value - MinusMS <= 0)
                {
                    DataManager.instance.sCash.Value = 0;
                }
                else
                {
                    DataManager.instance.sCash.Value -= MinusMS;
                }
            }

            //WorldStage
            if (WorldStage > 0)
            {
                WorldMapDifficultyType mSelectDiff = (WorldMapDifficultyType)((WorldStage + 1) / 200);
                int mSelectStage = (WorldStage % 200) / 20;
                int mSelectDungeon = (WorldStage % 200) % 20;

                for (int j = 0; j < 3; j++)
                {
                    if(j <= (int)mSelectDiff)
                    {
                        if(j == (int)mSelectDiff)
                        {
                            for (int k = 0; k < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j].Count; k++)
                            {
                                if (mSelectStage == k)
                                {
                                    for(int l = 0; l < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k].Count; l++)
                                    {
                                        if (mSelectDungeon > l)
                                        {
                                            DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].bClearFlag = true;
                                            DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].nStar = 3;
                                        }
                                        else
                                        {
                                            DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].bClearFlag = false;
                                            DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].nStar = 0;
                                        }
                                    }
                                }
                                else if(mSelectStage > k)
                                {
                                    for (int l = 0; l < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k].Count; l++)
                                    {
                                        DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].bClearFlag = true;
                                        DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].nStar = 3;
                                    }
                                }
                                else
                                {
                                    for (int l = 0; l < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k].Count; l++)
                                    {
                                        DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].bClearFlag = false;
                                        DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].nStar = 0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int k = 0; k < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j].Count; k++)
                            {
                                for (int l = 0; l < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k].Count; l++)
                                {
                                    DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].bClearFlag = true;
                                    DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].nStar = 3;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j].Count; k++)
                        {
                            for (int l = 0; l < DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k].Count; l++)
                            {
                                DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].bClearFlag = false;
                                DataManager.instance.vWorldDungeonInfo[(WorldMapDifficultyType)j][k][l].nStar = 0;
                            }
                        }
                    }
                }
            }

            strChangeMessage.Append("\n\n");
            strChangeMessage.Append(TextManager.instance.GetText("Common_Got"));

            //보상표시
            DataManager.instance.GM.MainTabNotiCheck();

            GameObject popupGi = PopupManager.instance.CreatePopup(PopupType.TodayRewardPopup, PopupAddType.Overlap);
            TodayRewardPopup bpTodayReward = popupGi.GetComponent<TodayRewardPopup>();
            
            bpTodayReward.Setting(strChangeMessage.ToString(), !mTodayRewardFlag);

            DataManager.instance.SaveDataFile();
        }
        else if (result == -2)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("CouponNotText"), false);
        }

        DataManager.instance.TouchBlock(false, false);
        
    }

    
}
