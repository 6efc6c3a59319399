using System.Linq;
using DormeBex;
using HDDefine;
using UnityEngine;
using Xunit;

public class CollectionTests
{
    /// <summary>
    /// Toasts whose object is inactive are left out, so only ones showing now count.
    /// </summary>
    static string[] Toasts()
    {
        return Object.FindObjectsOfType<ToastPopup>().Where(t => t.gameObject.activeSelf).Select(t => t.TextLabel.text).ToArray();
    }

    [Fact]
    public void CollectionListsWeaponsAndTheFirstLegendWeaponIsForged()
    {
        using (Game game = new Game())
        {
            game.GM.ClickCollect();
            CollectPopup collect = PopupManager.instance.GetPopup<CollectPopup>(PopupType.CollectPopup);
            // The first cell's second object shows vCollectItemList[1], so the sprite check ties
            // cell order to list order.
            CollectItemObject second = collect.vCollectItemCell[0].CollectObjects[1];
            HDStruct.WeaponInfo weapon = collect.vCollectItemList[1];
            Assert.Equal(weapon.mSpriteName, second.UniversalSprite.spriteName);
            Assert.True(second.LockObject.activeSelf);

            // Buying the weapon unlocks its entry; ClickGradeButton1 makes the popup read the lock
            // again.
            game.DM.BuyItemSelect(weapon.mIndex);
            collect.ClickGradeButton1();
            Assert.False(second.LockObject.activeSelf);
            collect.ClickGradeButton7();
            Assert.Contains(collect.vCollectItemList, w => w.mLegendFlag);

            // The first legend weapon is always open: it costs gold and stones of its element.
            HDStruct.WeaponInfo legend = game.DM.mWeaponData.GetWeaponInfo(game.DM.mLegendForgeInfoList[0].nWeaponIndex);
            // Worked numbers: 100000 gold falls to 0 and 150 stones fall to 50, so the first
            // legend costs exactly 100000 gold and 100 stones.
            game.DM.sGold.Value = 100000;
            game.DM.vAttributeStone[legend.mAttributeType].Value = 150;
            game.GM.ClickLegendForgeHouse();
            LegendForgePopup forge = PopupManager.instance.GetPopup<LegendForgePopup>(PopupType.LegendForgePopup);
            LegendForgeObject first = forge.vLegendItemCell[0].LegendObjects[0];
            Assert.False(first.LockObject.activeSelf);
            forge.SelectItem(first.gameObject);
            PopupManager.instance.GetPopup<LegendForgeItemPopup>(PopupType.LegendForgeItemPopup).ClickForge();

            Assert.Contains(game.DM.vInventoryItemList, uo => uo.ItemInfoIndex == legend.mIndex);
            Assert.Equal(0, game.DM.sGold.Value);
            Assert.Equal(50, game.DM.vAttributeStone[legend.mAttributeType].Value);
            Assert.Equal(1, game.DM.mLegendForgeInfoList[0].nGetCount);
            // A second of frames lets deferred work run, and nothing it throws may show up in
            // Thrown.
            game.Run(1f);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void LegendForgeRefusedUntilItsConditionsAndCostsHold()
    {
        using (Game game = new Game())
        {
            HDStruct.WeaponInfo legend = game.DM.mWeaponData.GetWeaponInfo(game.DM.mLegendForgeInfoList[1].nWeaponIndex);
            // Exact amounts: 200000 gold and 200 stones fall to 0 after the forge, and one less of
            // either is refused.
            game.DM.sGold.Value = 200000;
            game.DM.vAttributeStone[legend.mAttributeType].Value = 200;
            game.GM.ClickLegendForgeHouse();
            LegendForgePopup forge = PopupManager.instance.GetPopup<LegendForgePopup>(PopupType.LegendForgePopup);
            LegendForgeObject second = forge.vLegendItemCell[0].LegendObjects[1];
            Assert.True(second.LockObject.activeSelf);
            forge.SelectItem(second.gameObject);
            LegendForgeItemPopup item = PopupManager.instance.GetPopup<LegendForgeItemPopup>(PopupType.LegendForgeItemPopup);
            // Counted before the refused tries, none of which may add an item.
            int items = game.DM.vInventoryItemList.Count;
            item.ClickForge();
            Assert.Contains("Common_ConditionLack", Toasts());
            Assert.Equal(items, game.DM.vInventoryItemList.Count);

            // It needs the first legend weapon once and reinforced to +5.
            game.DM.mLegendForgeInfoList[0].nGetCount = 1;
            game.DM.mLegendForgeInfoList[0].nReinforce = 5;
            // The popup reads the changed counts again before the lock is checked.
            forge.Refresh();
            Assert.False(second.LockObject.activeSelf);

            // Each cost is one short in turn while the other is met, so each toast belongs to its
            // own lack.
            game.DM.vAttributeStone[legend.mAttributeType].Value = 199;
            item.ClickForge();
            Assert.Contains("Common_AttributeStoneLack", Toasts());
            game.DM.vAttributeStone[legend.mAttributeType].Value = 200;
            game.DM.sGold.Value = 199999;
            item.ClickForge();
            Assert.Contains("Common_GoldLack", Toasts());
            Assert.Equal(items, game.DM.vInventoryItemList.Count);

            game.DM.sGold.Value = 200000;
            item.ClickForge();
            Assert.Equal(items + 1, game.DM.vInventoryItemList.Count);
            Assert.Equal(0, game.DM.sGold.Value);
            Assert.Equal(0, game.DM.vAttributeStone[legend.mAttributeType].Value);
            Assert.Equal("", game.Thrown());
        }
    }
}
