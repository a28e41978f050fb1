/*
 * Checks three paths of the game's core. An EditSceneInfo level must survive MessageData
 * serialization and ChartManager's save and read, and settings must persist across a new
 * ChartManager. BerryNetObj HTTP calls must work against a local HttpServer, with PlayerLoop
 * frames driving their callbacks. Level and Describe build one fixed level and flatten it to a
 * single string, so one Assert.Equal compares a whole round trip. The HTTP tests point the static
 * HttpUrls.serverUrl at the local server and set it back to null afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
    /// <summary>A level with settings, two mesh blocks and items with metas; the capture makes it pass 1024 bytes.</summary>
    static EditSceneInfo Level()
    {
        // Thirty items of id 1004 sit at (i, i % 3), rotated 0, 90, 180 or 270, with
        // toggle_bricktype cycling through 1, 2 and 3. A single 1029 item follows, making 31 items
        // in all.
        EditSceneInfo map = new EditSceneInfo();
        map.PutMetaValue("set_LevelName", "第一关");
        map.PutMetaValue("capture", new string('A', 1500));
        map.meshInfo.Add(new Position2(0, 0));
        map.meshInfo.Add(new Position2(20, 0));
        for (int i = 0; i < 30; i++)
        {
            SceneItemInfo item = new SceneItemInfo { id = "1004", pos = new Position2(i, i % 3), rotate = 90 * (i % 4) };
            item.metas.Add(new MetaValue("toggle_bricktype", (i % 3 + 1) + string.Empty));
            map.SceneInfo.Add(item);
        }
        map.SceneInfo.Add(new SceneItemInfo { id = "1029", pos = new Position2(1, 0) });
        return map;
    }

    static string Describe(EditSceneInfo map)
    {
        // Keeps settings, mesh blocks and items in list order, so a round trip that reorders
        // entries fails as well as one that loses them.
        return string.Join(";", map.setInfo.Select(v => v.tag + "=" + v.value)) + "|" + string.Join(";", map.meshInfo.Select(v => v.x + "," + v.y)) + "|"
            + string.Join(";", map.SceneInfo.Select(v => v.id + "@" + v.pos.x + "," + v.pos.y + "r" + v.rotate + string.Concat(v.metas.Select(m => " " + m.tag + "=" + m.value))));
    }

    [Fact]
    public void LevelRoundTripsThroughMessageDataPastTheFirstKilobyte()
    {
        EditSceneInfo map = Level();
        MessageData msg = new MessageData();
        msg.AddObject(map);
        byte[] bytes = msg.ToDataBytes();
        // Guards the premise of the test: if the level stopped exceeding 1024 bytes, the round
        // trip would no longer cover data past the first kilobyte.
        Assert.True(bytes.Length > 1024);

        EditSceneInfo back = new EditSceneInfo();
        MessageData.CreateMessage(bytes).Pakcet2Object(back);
        Assert.Equal(Describe(map), Describe(back));
        // SceneInfo[1] is item i = 1, so its brick type is 1 % 3 + 1 = 2.
        Assert.Equal("toggle_bricktype=2", back.SceneInfo[1].metas[0].tag + "=" + back.SceneInfo[1].metas[0].value);
    }

    [Fact]
    public void SavedLevelReadsBackAndIsListed()
    {
        EditSceneInfo map = Level();
        ChartManager.Instance.SaveScene("map-1", map, true);

        Assert.Equal(Describe(map), Describe(ChartManager.Instance.ReadScene("map-1")));
        // Assert.Single fails if any map besides map-1 is listed. The listed name comes from the
        // set_LevelName value, and isUpLoad comes from the true passed to SaveScene.
        SceneMapList listed = Assert.Single(ChartManager.Instance.ReadMapList());
        Assert.Equal(("map-1", "第一关", true), (listed.mapID, listed.mapName, listed.isUpLoad));
    }

    [Fact]
    public void SettingSurvivesARestartOfChartManager()
    {
        ChartManager.Instance.PutAndSaveSetingValue("usercode", "10000");
        ChartManager.Instance.PutAndSaveSetingValue("audio_set", "False");

        // A fresh ChartManager, not Instance, so the values can only come from what was saved. A
        // key never set reads as an empty string.
        ChartManager restarted = new ChartManager();
        Assert.Equal("10000", restarted.GetSetingValue("usercode"));
        Assert.Equal("False", restarted.GetSetingValue("audio_set"));
        Assert.Equal(string.Empty, restarted.GetSetingValue("absent"));
    }

    static void StartLoop()
    {
        // Clears SceneBuilder before starting scene "Test". HTTP replies reach their callbacks
        // only while PlayerLoop runs frames, so each test then waits with PlayerLoop.RunUntil.
        PlayerLoop.SceneBuilder = null;
        PlayerLoop.Start("Test");
    }

    [Fact]
    public void PostsReachTheServerStandInAndTheRegisteredUserLogsIn()
    {
        // Port 0 lets the system choose a free port, and server.Url becomes the base for HttpUrls.
        HttpServer server = new HttpServer(0);
        try
        {
            HttpUrls.serverUrl = server.Url;
            StartLoop();
            UserInfo registered = null, loggedIn = null;
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.RegistUrl, b =>
            {
                registered = new UserInfo();
                MessageData.CreateMessage(b).Pakcet2Object(registered);
            }, e => Assert.Fail(e), () =>
            {
                MessageData msg = new MessageData();
                msg.AddString("player1");
                msg.AddString("secret1");
                msg.AddString("device-1");
                return msg;
            });
            Assert.True(PlayerLoop.RunUntil(() => registered != null, 5));

            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), b =>
            {
                loggedIn = new UserInfo();
                MessageData.CreateMessage(b).Pakcet2Object(loggedIn);
            }, e => Assert.Fail(e), () => "device-1");
            Assert.True(PlayerLoop.RunUntil(() => loggedIn != null, 5));
            // Login sends just the device string, yet it must return the registered user's name
            // and id.
            Assert.Equal(("player1", registered.id), (loggedIn.username, loggedIn.id));
        }
        finally
        {
            // serverUrl is static, so it is reset here to keep later tests from posting to the
            // stopped server.
            server.Stop();
            HttpUrls.serverUrl = null;
        }
    }

    [Fact]
    public void RefusedConnectionReachesTheErrorCallback()
    {
        HttpServer server = new HttpServer(0);
        // Stopping the server at once leaves its URL pointing at a port with nothing listening, so
        // both requests must fail to connect.
        server.Stop();
        HttpUrls.serverUrl = server.Url;
        StartLoop();
        string postError = null, getError = null;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("syn_user_info"), b => postError = "reply", e => postError = e, () => 1);
        BerryNetObj.Instance.HttpGetBytes(HttpUrls.GetRankListURL, b => getError = "reply", e => getError = e);
        Assert.True(PlayerLoop.RunUntil(() => postError != null && getError != null, 5));
        // The "reply" marker shows that the success callback ran instead of the error callback.
        Assert.NotEqual("reply", postError);
        Assert.NotEqual("reply", getError);
        Assert.NotEmpty(postError);
        HttpUrls.serverUrl = null;
    }
}
