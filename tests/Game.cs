using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started the way the host starts it, with its own PlayerPrefs folder and the game
/// server's stand-in on a free port.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly GameServerStandIn Server;
    public readonly string PrefsDir;

    public DataManager DM { get { return DataManager.instance; } }
    public GameMain GM { get { return DataManager.instance.GM; } }
    public DungeonObject Dungeon { get { return DM.mDungeonObjectList[HDDefine.DungeonType.NormalDungeon1]; } }

    /// <param name="start">false leaves the boot to the test (GameHost.Boot and frames of its own).</param>
    public Game(bool start = true)
    {
        PrefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_PREFS_DIR", PrefsDir);
        Server = GameServerStandIn.StartNew(0);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
        Debug.LogToConsole = false;
        if (start)
            Start();
    }

    /// <summary>
    /// Boots from the logo until the game scene has initialised and the first weapon fights.
    /// </summary>
    public void Start()
    {
        EngineLoop.Reset();
        GameHost.Boot();
        Assert.True(RunUntil(() => GM != null && GM.mInitFlag && Dungeon.mDungeonData.mUseEquipIndex[0] != -1, 60f), "the game did not start");
    }

    /// <summary>
    /// Saves, closes the game and starts it again on the same PlayerPrefs.
    /// </summary>
    public void Restart()
    {
        DM.SaveDataFile();
        EngineLoop.Pause(true);
        Start();
    }

    public void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
            GameHost.Step();
    }

    /// <summary>
    /// Scrolls an item list far down for a frame; true when its first row cell was recycled.
    /// </summary>
    public bool ScrollRecyclesFirstRow(Transform list, UniversalInvenCell[] cells)
    {
        Vector3 top = cells[0].CellTrans.localPosition;
        list.localPosition = new Vector3(0f, 10000f, 0f);
        Run(0.1f);
        return cells[0].CellTrans.localPosition != top;
    }

    public bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += 1f / 30f)
        {
            GameHost.Step();
            if (condition())
                return true;
        }
        return false;
    }

    /// <summary>
    /// The exceptions the game threw while running; a test that expects none asserts it is empty.
    /// </summary>
    public string Thrown()
    {
        return string.Join("\n", EngineLoop.Exceptions.Select(e => e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Server.Dispose();
        try { Directory.Delete(PrefsDir, true); } catch (IOException) { }
    }
}
