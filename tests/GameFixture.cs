/*
 * Base class for every scenario test. Its constructor starts the host on a new temporary save
 * folder, Run sends text commands and joins their output with newlines, and Dispose resets the
 * engine and removes the folder. The assembly attribute runs tests one at a time, because the host
 * and the Instance singletons are static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, with its own save folder, as the example does.
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Start(dataDir);
    }

    protected string Run(params string[] lines)
    {
        return string.Join("\n", lines.Select(Host.Run));
    }

    protected static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault();
    }

    protected static PlayerDataModel Player => PlayerDataService.Instance.GetPlayerData();

    public void Dispose()
    {
        EngineHost.Reset();
        // An IOException while deleting is swallowed so that cleanup alone never fails a test.
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
