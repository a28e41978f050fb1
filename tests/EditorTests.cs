/*
 * Drives the level editor through its real scenes and UI inside the simulated player loop.
 * OpenEditor boots the host, sets the status and chosen map on GameCenter, then loads EditScene.
 * Helpers pick palette items, click grid cells and press item tools the way mouse input does,
 * stepping the loop after each action so the UI can react. The tests then read EditMesh to check
 * placing, twin door/key pairs, rotation, parameter editing, enlarging, saving and reloading. The
 * upload and online-save tests run against an in-process HttpServer and stop it in finally.
 * GameTest gives every test its own data folder and a fresh user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
    /// <summary>Opens EditScene through the host's tables as the game does: status and chosen map on GameCenter, then the scene.</summary>
    internal static void OpenEditor(GameStatus status = GameStatus.Edit, string map = "", Action setup = null)
    {
        // The builders are assigned before Start so Boot and every later scene are built from the
        // test host's scene and prefab tables.
        PlayerLoop.SceneBuilder = Scenes.Build;
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start("Boot");
        // Setup runs after boot but before EditScene loads, so it can save a draft or fill
        // GameCenter's edit info for the editor to read. The reopening test uses this to save its
        // "turned" level.
        setup?.Invoke();
        GameCenter.Instance.GameStatus = status;
        ChartManager.selectEditMap = map;
        GameCenter.Instance.LoadScene("EditScene");
        // Three frames let the loaded scene run its startup before callers read EditMesh.Instance.
        PlayerLoop.Step(3);
    }

    internal static EditMesh Mesh { get { return EditMesh.Instance; } }

    /// <summary>
    /// Returns null for positions outside the grid, as the first test checks at (16, 0) and (0, 9).
    /// </summary>
    static MeshItem Cell(int x, int y) { return Mesh.FindMeshItem(new Vector2(x, y)); }

    /// <summary>
    /// Placed items are keyed by "x-y", so (3, 3) gives "3-3". Every cell an item covers carries
    /// that same key as its sceneItemKey.
    /// </summary>
    internal static SceneItemBase At(int x, int y) { return Mesh.GetSceneItemOne(x + "-" + y); }

    internal static string Run(string command) { return new Host().Execute(command); }

    /// <summary>
    /// Each action is followed by its own step, so the handlers see enter, down, up and exit on
    /// separate frames.
    /// </summary>
    static void Mouse(Component target, params string[] actions)
    {
        foreach (string a in actions)
        {
            Input.Mouse(target.gameObject, a);
            PlayerLoop.Step();
        }
    }

    /// <summary>Picks a palette item as a player does: its tab, then its button.</summary>
    internal static void Pick(string id)
    {
        // The chart type of the item picks the tab, so an item of type 2 clicks "type2".
        int tab = ChartManager.Instance.FindSceneItemChart(id).type;
        Run("click Canvas_EditMain/TypeBar/toggleRoot/type" + tab);
        // Only active entries are searched. First throws if no shown entry has the id, which fails
        // the test.
        GameObject.Find("Canvas_EditMain/Canvas_SceneItemBar/list").GetComponent<UIListView>().Tolist()
            .Select(g => g.GetComponent<UISceneItem>()).First(i => i.gameObject.activeSelf && i.sceneItemInfo.id == id).button.onClick.Invoke();
        PlayerLoop.Step();
    }

    /// <summary>Clicks a cell: places the picked item there, or selects the item that is there.</summary>
    internal static void Put(int x, int y)
    {
        Mouse(Cell(x, y), "enter", "down", "up", "exit");
    }

    /// <summary>Clicks a placed item's cell, which opens the item tools, then one of the tools.</summary>
    static void Tool(int x, int y, string button)
    {
        // Clicking a cell that is already occupied selects its item and opens the tools bar. The
        // tool buttons are instantiated, hence the "(Clone)" suffix.
        Put(x, y);
        Run("click Canvas_SelectItemBar/buttonRoot/" + button + "(Clone)");
    }

    static void Click(Button button)
    {
        button.onClick.Invoke();
        PlayerLoop.Step();
    }

    internal static string Ok() { return Run("click Canvas_Tip/panelRoot/content/Button_Okey(Clone)"); }

    /// <summary>The tips window's shown text: the dialog's, or the toast's.</summary>
    internal static string Tip()
    {
        UITipsWindow tip = UITipsWindow.Instance;
        // A dialog shows its text inside panelRoot; otherwise the toast text is the one in view.
        return tip.panelRoot.activeSelf ? tip.text_content.text : tip.text_content_notwindow.text;
    }

    [Fact]
    public void NewLevelHasItsGridWallsAndDefaultSettings()
    {
        OpenEditor();
        Assert.NotEmpty(ChartManager.selectEditMap);
        // There is one MeshItem per cell, x times y in all.
        Assert.Equal(Mesh.x * Mesh.y, Mesh.meshRoot.GetComponentsInChildren<MeshItem>().Length);
        // The default grid is 16 by 9: (15, 8) is the last cell and both (16, 0) and (0, 9) fall
        // outside it.
        Assert.True(Cell(0, 0).status == MeshItemStatus.Free && Cell(15, 8) != null && Cell(16, 0) == null && Cell(0, 9) == null);
        var walls = Mesh.borderWallMap.Select(w => w.mScenePos).ToList();
        // The asserted positions put walls at the top corner, beside the grid and down to three
        // rows below it. None of them lies on a cell.
        Assert.Equal(18 + 11 + 11 + 18 * 3, walls.Count);
        Assert.Contains(new Vector2(-1, 9), walls);
        Assert.Contains(new Vector2(16, 0), walls);
        Assert.Contains(new Vector2(5, -3), walls);
        Assert.DoesNotContain(walls, p => Cell((int)p.x, (int)p.y) != null);
        // The four default settings are compared as one string, so their order matters too.
        Assert.Equal("set_Roles=[0,1,2] set_jiangchi=0 set_zhuti=0 set_LevelName=未命名", string.Join(" ", Mesh.m_setInfo.Select(m => m.tag + "=" + m.value)));
        Assert.Empty(Mesh.GetAllSceneItem());
    }

    [Fact]
    public void PlacingTakesEmptyCellsAndRefusesOccupiedOnesAndPastTheMaximum()
    {
        OpenEditor();
        Pick("1013");
        Put(3, 3);
        Assert.Equal("1013", At(3, 3).ID);
        Assert.Equal(MeshItemStatus.Occupy, Cell(3, 3).status);

        Pick("1007");
        // 1007 covers its own cell and one cell on either side, as (6, 3) to (8, 3) show once it
        // is placed at 7. Placed at 4, its left block would land on (3, 3), which the 1013 already
        // holds, so nothing is placed.
        Put(4, 3);
        Assert.Null(At(4, 3));
        Put(7, 3);
        Assert.Equal(new[] { MeshItemStatus.Occupy, MeshItemStatus.Occupy, MeshItemStatus.Occupy }, new[] { Cell(6, 3), Cell(7, 3), Cell(8, 3) }.Select(c => c.status));

        Pick("1027");
        Put(1, 1);
        Assert.Equal("1027", At(1, 1).ID);
        // A second 1027 is refused with a tip stating the limit of one. The count of 3 shows
        // nothing was added.
        Put(2, 1);
        Assert.Null(At(2, 1));
        Assert.Equal("起点最多只能放置1个", Tip());
        Assert.Equal(3, Mesh.GetAllSceneItem().Count);
    }

    [Fact]
    public void BatchItemsPaintWhileTheMouseIsHeld()
    {
        OpenEditor();
        Pick("1004");
        // Pressing on one cell, entering others while held and releasing on the last places the
        // picked item on every cell the mouse passed.
        Mouse(Cell(2, 0), "enter", "down");
        Mouse(Cell(3, 0), "enter");
        Mouse(Cell(4, 0), "enter", "up");
        Assert.Equal(new[] { "1004", "1004", "1004" }, new[] { At(2, 0), At(3, 0), At(4, 0) }.Select(i => i.ID));
    }

    [Fact]
    public void PlacingADoorSpawnsAndNumbersItsKey()
    {
        OpenEditor();
        Pick("1016");
        // Placing 1016 at (5, 2) also puts a 1017 key one cell to its left, at (4, 2), as pair 1.
        // The second door at (8, 2) gets its key at (7, 2) as pair 2. Rkey stores the key's "x-y"
        // key.
        Put(5, 2);
        Put(8, 2);
        TwinItem door = (TwinItem)At(8, 2), key = (TwinItem)At(7, 2);
        Assert.Equal(("1017", 2, 2), (key.ID, key.number, door.number));
        Assert.Same(door, key.otherTwinItem);
        Assert.Equal("7-2", door.sceneItemInfos.metas.Single(m => m.tag == "Rkey").value);
        Assert.Equal(1, ((TwinItem)At(4, 2)).number);
        // Each item of a pair shows its number, so two pairs give the labels 1, 1, 2, 2.
        Assert.Equal(new[] { "1", "1", "2", "2" }, GameObject.Find("Canvas_EditMain").GetComponentsInChildren<Text>().Where(t => t.name == "codeText(Clone)").Select(t => t.text));

        // The key's cell would be (-1, 5), which is off the grid, so the door is refused too.
        Put(0, 5);
        Assert.Null(At(0, 5));
    }

    [Fact]
    public void RotatingMovesTheChildBlocksAndIsRefusedIntoAnOccupiedCell()
    {
        OpenEditor();
        Pick("1007");
        Put(5, 4);
        // One rotation turns the offsets of 1007 from left/right to (0, 1) and (0, -1). (4, 4) is
        // freed, (5, 5) is taken and (5, 3) now points back to "5-4". The angle reads 270, within
        // two decimals.
        Tool(5, 4, "Button_Rotate");
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, -1) }, At(5, 4).mChildBlockPos);
        Assert.Equal((MeshItemStatus.Free, MeshItemStatus.Occupy, "5-4"), (Cell(4, 4).status, Cell(5, 5).status, Cell(5, 3).sceneItemKey));
        Assert.Equal(270, At(5, 4).transform.rotation.eulerAngles.z, 2);

        Pick("1013");
        // With 1013 at (6, 4), turning back to horizontal would cover that cell, so the rotation
        // is refused. The offsets stay as they were and (6, 4) keeps its own item.
        Put(6, 4);
        Tool(5, 4, "Button_Rotate");
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, -1) }, At(5, 4).mChildBlockPos);
        Assert.Equal("6-4", Cell(6, 4).sceneItemKey);
    }

    [Fact]
    public void ReopeningADraftTurnsTheChildBlocksAsTheirItemsAreTurned()
    {
        EditSceneInfo level = new EditSceneInfo();
        // The draft has a single chunk at the origin and two 1001 items turned 270 and 180
        // degrees.
        level.meshInfo.Add(new Position2(0, 0));
        level.SceneInfo.Add(new SceneItemInfo { id = "1001", pos = new Position2(3, 3), rotate = 270 });
        level.SceneInfo.Add(new SceneItemInfo { id = "1001", pos = new Position2(8, 3), rotate = 180 });
        OpenEditor(GameStatus.Edit, "turned", () => ChartManager.Instance.SaveScene("turned", level, false));
        // Reopening turns the one child offset of 1001 along with its item: at 270 it becomes (1,
        // 0), covering (4, 3), and at 180 it becomes (0, -1), covering (8, 2). (3, 4) stays free,
        // which fits an unturned offset of (0, 1).
        Assert.Equal((new Vector2(1, 0), new Vector2(0, -1)), (Assert.Single(At(3, 3).mChildBlockPos), Assert.Single(At(8, 3).mChildBlockPos)));
        Assert.Equal(("3-3", "8-3", MeshItemStatus.Free), (Cell(4, 3).sceneItemKey, Cell(8, 2).sceneItemKey, Cell(3, 4).status));
    }

    [Fact]
    public void RemovingATwinRemovesBoth()
    {
        OpenEditor();
        Pick("1016");
        Put(5, 2);
        // The remove tool is used on the key's cell, yet both the key and its door disappear.
        Tool(4, 2, "Button_Rem");
        Assert.Empty(Mesh.GetAllSceneItem());
        Assert.Equal((MeshItemStatus.Free, MeshItemStatus.Free), (Cell(4, 2).status, Cell(5, 2).status));
        // One more step lets removed objects finish being destroyed before the scene is searched.
        PlayerLoop.Step();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LockDoorItem>());
    }

    [Fact]
    public void SliderAndToggleParametersReachTheItem()
    {
        OpenEditor();
        Pick("1003");
        Put(3, 2);
        Tool(3, 2, "Button_Edit");
        // The slider is set to 4, the toggle is clicked and OK applies both. The fan's metas,
        // collider width and effector force must all reflect them, and the edit window closes.
        Run("invoke Canvas_EditItem/root/DynamicSlider(Clone) SetValue 4");
        Run("click Canvas_EditItem/root/UIDynamicToggle(Clone)/root/DynamicToggle(Clone)");
        Run("click Canvas_EditItem/root/Button_OK(Clone)/Button");
        FanItem fan = (FanItem)At(3, 2);
        Assert.Equal("toggle_windsize=10 slider_distance=4", string.Join(" ", fan.sceneItemInfos.metas.Select(m => m.tag + "=" + m.value)));
        Assert.Equal((4f, 10f), (fan.windZoneCollider.size.x, fan.windZoneEffector.forceMagnitude));
        Assert.Equal(WindowState.Close, HWindowManager.Instance.GetWindow("Canvas_EditItem").windowStatus);
    }

    /// <summary>Presses the enlarge arrow that leads to the chunk at (x, y) and confirms.</summary>
    static void Enlarge(int x, int y)
    {
        // Arrow keys are x and y joined with no separator, so (16, 0) gives "160", (-16, 0) gives
        // "-160" and (0, 9) gives "09". The leading string.Empty forces string joining rather than
        // integer addition.
        Mouse(Mesh.allSpriteButtons[string.Empty + x + y], "down");
        Ok();
    }

    [Fact]
    public void EnlargingAddsAChunkAndStopsAtTheLimit()
    {
        OpenEditor();
        // A 16-wide chunk is added to the right, so cells now run to x 31. The border wall at (16,
        // 0) is removed and the left arrow "-160" shows.
        Enlarge(16, 0);
        Assert.True(Cell(16, 0) != null && Cell(31, 8) != null && Cell(32, 0) == null);
        Assert.DoesNotContain(Mesh.borderWallMap, w => w.mScenePos == new Vector2(16, 0));
        Assert.True(Mesh.allSpriteButtons["-160"].gameObject.activeSelf);

        // At three chunks across, no arrow "480" exists and the left arrow is hidden, while the
        // upward arrow "09" stays active.
        Enlarge(32, 0);
        Assert.NotNull(Cell(47, 8));
        Assert.False(Mesh.allSpriteButtons.ContainsKey("480"));
        Assert.False(Mesh.allSpriteButtons["-160"].gameObject.activeSelf);
        Assert.True(Mesh.allSpriteButtons["09"].gameObject.activeSelf);
    }

    static string Describe(EditMesh mesh)
    {
        // The sort key is x * 100 + y, which orders by x and then y while y stays below 100. For
        // example (4, 2) gives 402 and comes before (5, 2) at 502.
        return string.Join("; ", mesh.GetAllSceneItem().Select(i => i.GetSceneItemInfo()).OrderBy(v => v.pos.x * 100 + v.pos.y)
            .Select(v => v.id + "@" + v.pos.x + "," + v.pos.y + " r" + v.rotate + string.Concat(v.metas.Select(m => " " + m.tag + "=" + m.value))));
    }

    [Fact]
    public void SavedLevelReloadsWithTheSameItemsPositionsRotationsAndMetas()
    {
        OpenEditor();
        Pick("1016");
        Put(5, 2);
        Pick("1007");
        Put(10, 4);
        Tool(10, 4, "Button_Rotate");
        Pick("1003");
        Put(3, 6);
        Tool(3, 6, "Button_Edit");
        Run("invoke Canvas_EditItem/root/DynamicSlider(Clone) SetValue 3");
        Run("click Canvas_EditItem/root/Button_OK(Clone)/Button");
        Enlarge(16, 0);
        Mesh.ChangeLevelName("第一关");
        Mesh.m_setInfo.Find(v => v.tag == "set_zhuti").value = "2";
        string uuid = Mesh.MapUUID, before = Describe(Mesh);
        // Placing, enlarging and changing settings all mark the map as needing a save.
        Assert.True(Mesh.IsNeedTOSave);

        // SaveMap writes one draft to the map list under the map's uuid and new name, with a
        // non-empty capture meta.
        Run("invoke EditMesh SaveMap");
        PlayerLoop.Step(3);
        Assert.False(Mesh.IsNeedTOSave);
        SceneMapList draft = Assert.Single(ChartManager.Instance.ReadMapList());
        Assert.Equal((uuid, "第一关"), (draft.mapID, draft.mapName));
        Assert.NotEmpty(ChartManager.Instance.ReadScene(uuid).GetMetaValue("capture"));

        OpenEditor(GameStatus.Edit, uuid);
        Assert.Equal(before, Describe(Mesh));
        // The key 1017 at (4, 2) is saved with no metas, while the door keeps Rkey=4-2. The
        // rotated 1007 keeps r270.
        Assert.Equal("1003@3,6 r0 toggle_windsize=10 slider_distance=3; 1017@4,2 r0; 1016@5,2 r0 Rkey=4-2; 1007@10,4 r270", before);
        Assert.Same(At(4, 2), ((TwinItem)At(5, 2)).otherTwinItem);
        Assert.Equal(new[] { -1f, 1f }, At(10, 4).mChildBlockPos.Select(p => p.y).OrderBy(v => v));
        Assert.Equal("10-4", Cell(10, 5).sceneItemKey);
        // The enlarged chunk survives the reload, and set_zhuti "2" shows background2 alone.
        Assert.NotNull(Cell(20, 0));
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => GameObject.Find("BackGround").transform.Find("background" + i).gameObject.activeSelf));
    }

    /// <summary>A server stand-in with one player (1000 gold), who is the client's user.</summary>
    internal static HttpServer Server()
    {
        HttpServer server = new HttpServer(0);
        // The client's requests go to this server's address; GameTest.Dispose clears the address
        // afterwards.
        HttpUrls.serverUrl = server.Url;
        server.Accounts.Add(new HttpServer.Account { info = new UserInfo { id = 7, username = "builder", heard = "2", gold = 1000 } });
        // The client user is given the same id as the server account, so requests made as the user
        // match it.
        UserInfoManager.userinfo = new UserInfo { id = 7, username = "builder", heard = "2", gold = 1000 };
        return server;
    }

    static EditSceneInfo Level(string name, string jackpot)
    {
        // This is a minimal level: jackpot and name metas, one chunk at the origin and one 1013 at
        // (1, 1).
        EditSceneInfo map = new EditSceneInfo();
        map.PutMetaValue("set_jiangchi", jackpot);
        map.PutMetaValue("set_LevelName", name);
        map.meshInfo.Add(new Position2(0, 0));
        map.SceneInfo.Add(new SceneItemInfo { id = "1013", pos = new Position2(1, 1) });
        return map;
    }

    /// <summary>Test-plays the level from the editor until it is won or lost, then goes back to editing; the result windows
    /// leave no loading dialog up.</summary>
    static void TestPlay(bool win)
    {
        // Hides the editor, builds the game UI, starts play and lets it run for a second before
        // touching the goal's collider to win or a DeadDot to lose.
        Run("invoke SceneEditController HideEditWindow");
        Run("invoke InitGame InitUI");
        Run("invoke InitGame StartGame");
        PlayerLoop.RunFor(1f);
        Run(win ? "touch CharacterBall(Clone) 1028/itemCollider" : "touch CharacterBall(Clone) DeadDot/ItemCollider");
        PlayerLoop.RunFor(2f);
        // After two seconds the finish or failed panel must be showing and the tips window closed.
        UIPanel shown = HWindowManager.Instance.GetWindow("Canvas_LevelFinish").GetChildPanel(win ? "Panel_LevelFinish" : "Panel_LevelFailed");
        Assert.Equal((PanelStatus.Show, WindowState.Close), (shown.panelStatus, UITipsWindow.Instance.windowStatus));
        // The settings window's exit button leads back to editing, and the editor main window is
        // shown again.
        Run("invoke Canvas_EditSet Display");
        PlayerLoop.RunFor(0.5f);
        Run("click Canvas_EditSet/btn_exit");
        Run("invoke Canvas_EditMain Display");
    }

    [Fact]
    public void ADraftWonInTestPlayUploadsForItsJackpotInGoldAndLeavesTheDrafts()
    {
        HttpServer server = Server();
        try
        {
            OpenEditor();
            foreach (var (id, x) in new[] { ("1027", 0), ("1029", 1), ("1028", 8) })
            {
                Pick(id);
                Put(x, 1);
            }
            Mesh.ChangeLevelName("草稿");
            // The jackpot setting "1" is the value that later shows up as a 200 gold price.
            Mesh.m_setInfo.Find(v => v.tag == "set_jiangchi").value = "1";
            // A lost test play leaves the saved draft not uploadable; only after a won play does
            // SaveMap mark it isUpLoad.
            TestPlay(false);
            Run("invoke EditMesh SaveMap");
            PlayerLoop.Step(3);
            Assert.False(Assert.Single(ChartManager.Instance.ReadMapList()).isUpLoad);
            TestPlay(true);
            Run("invoke EditMesh SaveMap");
            PlayerLoop.Step(3);
            Assert.True(Assert.Single(ChartManager.Instance.ReadMapList()).isUpLoad);

            GameCenter.Instance.LoadScene("Main");
            PlayerLoop.Step(2);
            GameObject.Find("Canvas_newMain").GetComponent<HWindowBase>().OpenChildPanel("Panel_Edit");
            PlayerLoop.Step();
            UIUnLoadItem draft = GameObject.Find("Canvas_newMain").GetComponentInChildren<UIUnLoadItem>();
            Assert.Equal("草稿", draft.levelNameText.text);

            // With 150 gold the confirm step shows a shortage tip and nothing reaches the server.
            UserInfoManager.userinfo.gold = 150;
            Click(draft.buttonUpLoad);
            Assert.Equal("花费200金币上传关卡?", Tip());
            Ok();
            Assert.Equal("金币不足！", Tip());
            Assert.Empty(server.Levels);

            UserInfoManager.userinfo.gold = 1000;
            Click(draft.buttonUpLoad);
            Ok();
            // After the upload succeeds, the local draft list is empty and its row is gone one
            // step later. The server holds the level at jackpot 200 and has charged the account
            // 200, leaving 800.
            Assert.True(PlayerLoop.RunUntil(() => Tip() == "关卡上传成功", 5));
            Assert.Empty(ChartManager.Instance.ReadMapList());
            PlayerLoop.Step();
            Assert.Null(GameObject.Find("Canvas_newMain").GetComponentInChildren<UIUnLoadItem>());
            HttpServer.Level level = Assert.Single(server.Levels.Values);
            Assert.Equal(("草稿", 200, 800), (level.name, level.jackpot, server.Accounts[0].info.gold));
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>Posts as the client does and waits for the reply.</summary>
    static byte[] Post(string url, Func<object> body)
    {
        byte[] reply = null;
        // The reply is captured by the callback, and any error fails the test at once.
        BerryNetObj.Instance.HttpPostBytes(url, b => reply = b, e => Assert.Fail(e), body);
        // RunUntil pumps the loop until the reply arrives or its limit of 5 is reached.
        Assert.True(PlayerLoop.RunUntil(() => reply != null, 5));
        return reply;
    }

    [Fact]
    public void SavingAnOnlineLevelSendsItToTheServer()
    {
        HttpServer server = Server();
        try
        {
            MessageData level = new MessageData();
            level.AddObject(Level("网上关卡", "0"));
            // Level 1 is owned by player 7 and its bytes hold the packed Level.
            server.Levels[1] = new HttpServer.Level { id = 1, owner = 7, uuid = "net-1", name = "网上关卡", bytes = level.ToDataBytes() };
            // With an empty map name in EditNet, the editor reads GameCenter's edit info instead
            // of a draft. Setup fills it the way the client does: it fetches player 7's upload
            // list, downloads the first level's bytes from its url and unpacks them.
            OpenEditor(GameStatus.EditNet, "", () =>
            {
                List<UserLevelVo> mine = new List<UserLevelVo>();
                MessageData.CreateMessage(Post(HttpUrls.GetURL("player_uploadchallenge_levellist"), () => 7)).Pakcet2Object(mine);
                byte[] bytes = null;
                BerryNetObj.Instance.HttpGetBytes(mine[0].levelurl, b => bytes = b, e => Assert.Fail(e));
                Assert.True(PlayerLoop.RunUntil(() => bytes != null, 5));
                new MessageData(bytes).Pakcet2Object(GameCenter.Instance.mEditSceneInfo);
                GameCenter.Instance.currentNetlevelItem = mine[0];
            });
            Assert.Equal("1013", At(1, 1).ID);
            Pick("1005");
            Put(4, 4);
            Run("invoke EditMesh SaveMap");
            // Saving an online level first asks to confirm replacing the network copy; Ok sends
            // it.
            PlayerLoop.Step(2);
            Assert.Equal("保存会替换您之前的网络存档，您确定要保存吗？", Tip());
            Ok();
            Assert.True(PlayerLoop.RunUntil(() => Tip() == "保存成功！", 5));

            EditSceneInfo saved = new EditSceneInfo();
            // The server's copy now holds the original item plus the newly placed one, along with
            // a capture.
            MessageData.CreateMessage(server.Levels[1].bytes).Pakcet2Object(saved);
            Assert.Equal("1013@1,1 1005@4,4", string.Join(" ", saved.SceneInfo.Select(v => v.id + "@" + v.pos.x + "," + v.pos.y)));
            Assert.NotEmpty(saved.GetMetaValue("capture"));
        }
        finally
        {
            server.Stop();
        }
    }
}
