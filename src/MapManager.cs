/*
 * Loads ten background sprite sheets from Resources once and picks a background sprite for each
 * dungeon type by fixed sheet and sprite indices. GetMapSprite relies on the order of the Adds in
 * Awake: indices 0 to 2 are NormalMap1 to 3, 3 is RebirthMap, 4 to 6 are AttributeMap1 to 3 and 7
 * to 9 are MixMap1 to 3. World and dragon raid dungeons also read DataManager state to choose a
 * sheet.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : MonoBehaviour {
    private List<Sprite[]> vDungeonMapSprites = null;

    // 싱글턴
    private static MapManager _instance = null;
    /// <summary>
    /// A newly created MapManager runs Awake inside AddComponent, so the sprites are loaded before
    /// this getter returns.
    /// </summary>
    public static MapManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(MapManager)) as MapManager;
                if (_instance == null)
                {
                    GameObject go = new GameObject("MapManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MapManager>();

                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        vDungeonMapSprites = new List<Sprite[]>();

        // Each path must exist and hold enough sprites for the indices GetMapSprite uses, at least
        // two for any sheet read at index 1. A missing path gives an empty array, and the later
        // lookup throws.
        Sprite[] temp = Resources.LoadAll<Sprite>("Sprite/Background/NormalMap1");
        vDungeonMapSprites.Add(temp);
        temp = Resources.LoadAll<Sprite>("Sprite/Background/NormalMap2");
        vDungeonMapSprites.Add(temp);
        temp = Resources.LoadAll<Sprite>("Sprite/Background/NormalMap3");
        vDungeonMapSprites.Add(temp);

        temp = Resources.LoadAll<Sprite>("Sprite/Background/RebirthMap");
        vDungeonMapSprites.Add(temp);

        temp = Resources.LoadAll<Sprite>("Sprite/Background/AttributeMap1");
        vDungeonMapSprites.Add(temp);
        temp = Resources.LoadAll<Sprite>("Sprite/Background/AttributeMap2");
        vDungeonMapSprites.Add(temp);
        temp = Resources.LoadAll<Sprite>("Sprite/Background/AttributeMap3");
        vDungeonMapSprites.Add(temp);

        temp = Resources.LoadAll<Sprite>("Sprite/Background/MixMap1");
        vDungeonMapSprites.Add(temp);
        temp = Resources.LoadAll<Sprite>("Sprite/Background/MixMap2");
        vDungeonMapSprites.Add(temp);
        temp = Resources.LoadAll<Sprite>("Sprite/Background/MixMap3");
        vDungeonMapSprites.Add(temp);
    }

    /// <summary>
    /// Returns vDungeonMapSprites[sheet][sprite]. For example, FireDungeon reads [4][0], the first
    /// sprite of AttributeMap1, and WaterDungeon reads [4][1], its second. Dungeon types without a
    /// case leave the switch and get NormalMap1's first sprite.
    /// </summary>
    public Sprite GetMapSprite(HDDefine.DungeonType type)
    {
        switch (type)
        {
            case HDDefine.DungeonType.NormalDungeon1: return vDungeonMapSprites[0][0];
            case HDDefine.DungeonType.NormalDungeon2: return vDungeonMapSprites[1][1];
            case HDDefine.DungeonType.NormalDungeon3: return vDungeonMapSprites[2][0];
            case HDDefine.DungeonType.GoldDungeon: return vDungeonMapSprites[7][0];
            case HDDefine.DungeonType.RebirthDungeon: return vDungeonMapSprites[1][0];
            case HDDefine.DungeonType.MagicDungeon: return vDungeonMapSprites[2][1];
            case HDDefine.DungeonType.FireDungeon: return vDungeonMapSprites[4][0];
            case HDDefine.DungeonType.WaterDungeon: return vDungeonMapSprites[4][1];
            case HDDefine.DungeonType.ThunderDungeon: return vDungeonMapSprites[5][0];
            case HDDefine.DungeonType.EarthDungeon: return vDungeonMapSprites[5][1];
            case HDDefine.DungeonType.DarkDungeon: return vDungeonMapSprites[6][0];
            case HDDefine.DungeonType.LightDungeon: return vDungeonMapSprites[6][1];
            case HDDefine.DungeonType.TreasureDungeon: return vDungeonMapSprites[9][0];
            case HDDefine.DungeonType.WorldDungeon:
                // Chooses by the current world index; 9, and any value outside 0 to 8, gives
                // MixMap3's first sprite.
                switch (DataManager.instance.mWorldMapNowWorldIndex)
                {
                    case 0: return vDungeonMapSprites[0][0];
                    case 1: return vDungeonMapSprites[4][0];
                    case 2: return vDungeonMapSprites[5][0];
                    case 3: return vDungeonMapSprites[6][0];
                    case 4: return vDungeonMapSprites[6][1];
                    case 5: return vDungeonMapSprites[4][1];
                    case 6: return vDungeonMapSprites[5][1];
                    case 7: return vDungeonMapSprites[8][0];
                    case 8: return vDungeonMapSprites[8][1];
                    case 9: return vDungeonMapSprites[9][0];
                    default: return vDungeonMapSprites[9][0];
                }
            case HDDefine.DungeonType.DragonRaid:
                // Uses the int value of mDifficultyType as an index into today's dragon
                // attributes, so it must be a valid array index, 0 to 2 after the reset. Neutral
                // picks RebirthMap's first sprite, and any attribute without a case picks its
                // second.
                switch (DataManager.instance.mTodayDragonAttributeType[(int)DataManager.instance.mDifficultyType])
                {
                    case HDDefine.AttributeType.Fire: return vDungeonMapSprites[4][0];
                    case HDDefine.AttributeType.Water: return vDungeonMapSprites[4][1];
                    case HDDefine.AttributeType.Thunder: return vDungeonMapSprites[5][0];
                    case HDDefine.AttributeType.Earth: return vDungeonMapSprites[5][1];
                    case HDDefine.AttributeType.Dark: return vDungeonMapSprites[6][0];
                    case HDDefine.AttributeType.Light: return vDungeonMapSprites[6][1];
                    case HDDefine.AttributeType.Neutral: return vDungeonMapSprites[3][0];
                    default: return vDungeonMapSprites[3][1];
                }
            default: break;
            
        }

        return vDungeonMapSprites[0][0];
    }
}
