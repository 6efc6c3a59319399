/*
 * Handles the world-dungeon boss touch minigame and some dungeon HUD updates for a DungeonObject.
 * The click handlers act only on a world-dungeon boss stage. Each stores the player's chosen
 * corner in mWorldTouchUserIndex and a matching offset in WorldTouchPos, and
 * GetWorldTouchCorrespond later compares that choice with mWorldTouchIndex. BottomRankingRefresh
 * turns the five mDamageScore entries into ranks and shares of mTotalDamage on the bottom ranking
 * widgets. AttributeSpriteSetting picks the attribute icon for the current monster or for today's
 * dragon.
 */
using UnityEngine;

public partial class DungeonObject : MonoBehaviour
{
    public void ClickWorldRightTopTouch()
    {
        if (mDungeonType == HDDefine.DungeonType.WorldDungeon && mBossStageFlag)
        {
            // The offset is a quarter of the touch rect on each axis, and the signs pick the
            // corner. For a 400 by 200 rect this gives (100, 50), and LeftBottom gives (-100,
            // -50).
            WorldTouchPos = new Vector2(WorldTouchRect.width * 0.25f, WorldTouchRect.height * 0.25f);
            mWorldTouchUserIndex = HDDefine.WorldMonsterTouchType.RightTop;
        }
    }

    public void ClickWorldLeftBottomTouch()
    {
        if (mDungeonType == HDDefine.DungeonType.WorldDungeon && mBossStageFlag)
        {
            WorldTouchPos = new Vector2(WorldTouchRect.width * -0.25f, WorldTouchRect.height * -0.25f);
            mWorldTouchUserIndex = HDDefine.WorldMonsterTouchType.LeftBottom;
        }
    }

    public void ClickWorldRightBottomTouch()
    {
        if (mDungeonType == HDDefine.DungeonType.WorldDungeon && mBossStageFlag)
        {
            WorldTouchPos = new Vector2(WorldTouchRect.width * 0.25f, WorldTouchRect.height * -0.25f);
            mWorldTouchUserIndex = HDDefine.WorldMonsterTouchType.RightBottom;
        }
    }

    private bool GetWorldTouchCorrespond()
    {
        // Only a world-dungeon boss stage can count as a match; any other stage returns false even
        // when the two indices agree.
        if (mBossStageFlag && mDungeonType == HDDefine.DungeonType.WorldDungeon)
        {
            if(mWorldTouchIndex == mWorldTouchUserIndex)
            {
                return true;
            }
        }
        return false;
    }

    private void BottomRankingRefresh()
    {
        // Dungeon types ordered before GoldDungeon in the enum show no bottom ranking.
        if (mDungeonType < HDDefine.DungeonType.GoldDungeon)
        {
            return;
        }

        for(int i = 4; i >= 0; --i )
        {
            // A slot's rank counts the other slots whose score is at least its own, so 0 is the
            // top rank. Ties share the worse rank: for scores 50, 50, 10, 0, 0 the first two both
            // get 1, the third gets 2 and the two zero slots get 4.
            int rank = 0;
            for(int j = 0; j< 5; ++j)
            {
                if(i!=j && mDamageScore[i] <= mDamageScore[j])
                {
                    ++rank;
                }
            }
            if(mDamageScore[i] != 0)
            {
                // The share is truncated to a whole percent: a score of 37 out of a 120 total
                // gives 30.83 and shows 30. Zero scores take the else branch and never divide.
                DM.GM.mBottomRankingObject[i].Setting(rank, (int)((((float)mDamageScore[i] / (float)mTotalDamage) * 100f)));
            }
            else
            {
                DM.GM.mBottomRankingObject[i].Setting(rank, 0);
            }
        }
    }

    private void AttributeSpriteSetting(bool dragon = false, HDDefine.AttributeType type = HDDefine.AttributeType.Neutral)
    {
        if (dragon)
        {
            // The dragon's attribute comes from today's table entry for the current difficulty; an
            // attribute outside the seven cases leaves the sprite unchanged.
            switch (DM.mTodayDragonAttributeType[(int)DM.mDifficultyType])
            {
                case HDDefine.AttributeType.Fire:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_1";
                    break;
                case HDDefine.AttributeType.Water:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_2";
                    break;
                case HDDefine.AttributeType.Thunder:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_3";
                    break;
                case HDDefine.AttributeType.Earth:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_4";
                    break;
                case HDDefine.AttributeType.Dark:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_5";
                    break;
                case HDDefine.AttributeType.Light:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_6";
                    break;
                case HDDefine.AttributeType.Neutral:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_dungeon_29";
                    break;
            }
        }
        else
        {
            // Only the dungeon currently on screen may change the shared attribute sprite, so
            // dungeons not being viewed leave it alone.
            if(DM.mNowViewDungeon != mDungeonData.mDungeonType)
            {
                return;
            }

            switch (mMonsterData.AttributeType)
            {
                case HDDefine.AttributeType.Fire:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_1";
                    break;
                case HDDefine.AttributeType.Water:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_2";
                    break;
                case HDDefine.AttributeType.Thunder:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_3";
                    break;
                case HDDefine.AttributeType.Earth:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_4";
                    break;
                case HDDefine.AttributeType.Dark:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_5";
                    break;
                case HDDefine.AttributeType.Light:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_6";
                    break;
                case HDDefine.AttributeType.Neutral:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_dungeon_29";
                    break;
            }
        }
    }
}
