/*
 * Shows one floor of an elemental or treasure dungeon as a list row and opens the deck selection
 * popup for it. Setting stores the floor index and dungeon type, then writes a title made of the
 * localized dungeon name followed by the floor number, tinted per type. ClickJoinDungeon reads
 * those two stored values, so it relies on Setting having run; it records the chosen floor in
 * DataManager and passes the matching deck type to a new SelectDeckPopup.
 */
using UnityEngine;
using System.Text;
using HDDefine;
using HDTextLanguage;

namespace DormeBex
{
    public class CommonDungeonCell : MonoBehaviour
    {
        public UISprite CellBackground;

        public HDLabel TitleLabel;

        public GameObject[] TicketSprites;

        public HDLabel TicketCostLabel;

        public Transform CellTrans;
        
        private StringBuilder sb;

        /// <summary>
        /// Floor number shown in the title and written to DataManager as the selected floor on
        /// join.
        /// </summary>
        private int mCellIndex;

        /// <summary>
        /// Type stored by Setting; it picks the title text and color, and the deck type on join.
        /// </summary>
        private HDDefine.DungeonType mDungeonType;
        

        /// <summary>
        /// 던전 셀 설정 해주는 함수
        /// </summary>
        /// <param name="index"> 던전 층 Index </param>
        /// <param name="dType"> FireDungeon, WaterDungeon, ThunderDungeon, EarthDungeon, DarkDungeon, LightDungeon, NoneDungeon, TreasureDungeon</param>
        public void Setting(int index, HDDefine.DungeonType dType)
        {
            if (sb == null)
            {
                sb = new StringBuilder();
            }

            mCellIndex = index;

            mDungeonType = dType;

            // The buffer is reused across calls, so it is cleared before the new title is built.
            sb.Remove(0, sb.Length);
            
            // A type not listed below adds no name and keeps the label's current color, leaving
            // only the space and the number.
            switch (mDungeonType)
            {
                case DungeonType.FireDungeon:
                    sb.Append(TextManager.instance.GetText("FireDungeonTitleText"));
                    TitleLabel.SetForceColor("FF3E1F");
                    break;

                case DungeonType.WaterDungeon:
                    sb.Append(TextManager.instance.GetText("WaterDungeonTitleText"));
                    TitleLabel.SetForceColor("068DFF");
                    break;

                case DungeonType.ThunderDungeon:
                    sb.Append(TextManager.instance.GetText("ThunderDungeonTitleText"));
                    TitleLabel.SetForceColor("FFCC3A");
                    break;

                case DungeonType.EarthDungeon:
                    sb.Append(TextManager.instance.GetText("EarthDungeonTitleText"));
                    TitleLabel.SetForceColor("29F321");
                    break;

                case DungeonType.DarkDungeon:
                    sb.Append(TextManager.instance.GetText("DarkDungeonTitleText"));
                    TitleLabel.SetForceColor("7D54F6");
                    break;

                case DungeonType.LightDungeon:
                    sb.Append(TextManager.instance.GetText("LightDungeonTitleText"));
                    TitleLabel.SetForceColor("C2D1D5");
                    break;

                case DungeonType.NoneDungeon:
                    sb.Append(TextManager.instance.GetText("NoneDungeonTitleText"));
                    TitleLabel.SetForceColor("696C6D");
                    break;

                case DungeonType.TreasureDungeon:
                    sb.Append(TextManager.instance.GetText("TreasureDungeonTitleText"));
                    // TreasureDungeon uses the same color as NoneDungeon.
                    TitleLabel.SetForceColor("696C6D");
                    break;
            }

            // The title is name, space, floor number; e.g. FireDungeon with index 3 gives the
            // FireDungeonTitleText text followed by " 3".
            sb.Append(" ");
            sb.Append(mCellIndex);

            TitleLabel.ForceText(sb.ToString());
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// 던전 입장 버튼 누르면 던전 덱 셋팅 팝업 나옴
        /// </summary>
        public void ClickJoinDungeon()
        {
            // mWeeklySelectFloor is set for every type, treasure included, before the popup is
            // created.
            DataManager.instance.mWeeklySelectFloor = mCellIndex;
            SelectDeckPopup setDeckPopup = PopupManager.instance.CreatePopup<SelectDeckPopup>(PopupType.SelectDeckPopup);

            // Each element type maps to its Week_ deck type and NoneDungeon to Week_Neutral, and
            // the dungeon type itself is passed along as well.
            switch (mDungeonType)
            {
                case DungeonType.FireDungeon:
                    setDeckPopup.Setting(DeckType.Week_Fire, mDungeonType);
                    break;

                case DungeonType.WaterDungeon:
                    setDeckPopup.Setting(DeckType.Week_Water, mDungeonType);
                    break;

                case DungeonType.ThunderDungeon:
                    setDeckPopup.Setting(DeckType.Week_Thunder, mDungeonType);
                    break;

                case DungeonType.EarthDungeon:
                    setDeckPopup.Setting(DeckType.Week_Earth, mDungeonType);
                    break;

                case DungeonType.DarkDungeon:
                    setDeckPopup.Setting(DeckType.Week_Dark, mDungeonType);
                    break;

                case DungeonType.LightDungeon:
                    setDeckPopup.Setting(DeckType.Week_Light, mDungeonType);
                    break;

                case DungeonType.NoneDungeon:
                    setDeckPopup.Setting(DeckType.Week_Neutral, mDungeonType);
                    break;

                case DungeonType.TreasureDungeon:
                    // Treasure floors also set mTreasureSelectFloor, so both selected-floor fields
                    // hold this index.
                    DataManager.instance.mTreasureSelectFloor = mCellIndex;
                    setDeckPopup.Setting(DeckType.Treasure, mDungeonType);
                    break;
            }
        }
    }

}
