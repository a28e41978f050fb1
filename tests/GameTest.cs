using System;
using System.IO;
using UnityEngine;

/// <summary>What each game test starts from: its own data folder, a fresh user; the clock and server address are set back after.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A folder per test, so saved levels and settings never reach another test.
    /// </summary>
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = Application.streamingAssetsPath = folder;
        Directory.CreateDirectory(folder);
        UserInfoManager.userinfo = new UserInfo();
    }

    public virtual void Dispose()
    {
        // The settings panel leaves time paused; reset for later tests.
        Time.timeScale = 1;
        HttpUrls.serverUrl = null;
        Directory.Delete(folder, true);
    }
}
