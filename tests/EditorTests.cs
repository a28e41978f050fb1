using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));

    public EditorTests()
    {
        Application.persistentDataPath = Application.streamingAssetsPath = folder;
        Directory.CreateDirectory(folder);
        UserInfoManager.userinfo = new UserInfo();
    }

    public void Dispose()
    {
        HttpUrls.serverUrl = null;
        Directory.Delete(folder, true);
    }

    /// <summary>Opens EditScene through the host's tables as the game does: status and chosen map on GameCenter, then the scene.</summary>
    static void OpenEditor(GameStatus status = GameStatus.Edit, string map = "", Action roots = null)
    {
        PlayerLoop.SceneBuilder = s => { Scenes.Build(s); roots?.Invoke(); };
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start("Boot");
        GameCenter.Instance.GameStatus = status;
        ChartManager.selectEditMap = map;
        GameCenter.Instance.LoadScene("EditScene");
        PlayerLoop.Step(3);
    }

    static EditMesh Mesh { get { return EditMesh.Instance; } }

    static MeshItem Cell(int x, int y) { return Mesh.FindMeshItem(new Vector2(x, y)); }

    static SceneItemBase At(int x, int y) { return Mesh.GetSceneItemOne(x + "-" + y); }

    static string Run(string command) { return new Host().Execute(command); }

    static void Mouse(Component target, params string[] actions)
    {
        foreach (string a in actions)
        {
            Input.Mouse(target.gameObject, a);
            PlayerLoop.Step();
        }
    }

    /// <summary>Picks a palette item as a player does: its tab, then its button.</summary>
    static void Pick(string id)
    {
        int tab = ChartManager.Instance.FindSceneItemChart(id).type;
        Run("click Canvas_EditMain/TypeBar/toggleRoot/type" + tab);
        GameObject.Find("Canvas_EditMain/Canvas_SceneItemBar/list").GetComponent<UIListView>().Tolist()
            .Select(g => g.GetComponent<UISceneItem>()).First(i => i.gameObject.activeSelf && i.sceneItemInfo.id == id).button.onClick.Invoke();
        PlayerLoop.Step();
    }

    /// <summary>Clicks a cell: places the picked item there, or selects the item that is there.</summary>
    static void Put(int x, int y)
    {
        Mouse(Cell(x, y), "enter", "down", "up", "exit");
    }

    /// <summary>Clicks a placed item's cell, which opens the item tools, then one of the tools.</summary>
    static void Tool(int x, int y, string button)
    {
        Put(x, y);
        Run("click Canvas_SelectItemBar/buttonRoot/" + button + "(Clone)");
    }

    static string Ok() { return Run("click Canvas_Tip/panelRoot/content/Button_Okey(Clone)"); }

    static string Tip() { return UITipsWindow.Instance.text_content_notwindow.text + UITipsWindow.Instance.text_content.text; }

    [Fact]
    public void NewLevelHasItsGridWallsAndDefaultSettings()
    {
        OpenEditor();
        Assert.NotEmpty(ChartManager.selectEditMap);
        Assert.Equal(Mesh.x * Mesh.y, Mesh.meshRoot.GetComponentsInChildren<MeshItem>().Length);
        Assert.True(Cell(0, 0).status == MeshItemStatus.Free && Cell(15, 8) != null && Cell(16, 0) == null && Cell(0, 9) == null);
        var walls = Mesh.borderWallMap.Select(w => w.mScenePos).ToList();
        Assert.Equal(18 + 11 + 11 + 18 * 3, walls.Count);
        Assert.Contains(new Vector2(-1, 9), walls);
        Assert.Contains(new Vector2(16, 0), walls);
        Assert.Contains(new Vector2(5, -3), walls);
        Assert.DoesNotContain(walls, p => Cell((int)p.x, (int)p.y) != null);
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
        Put(4, 3);
        Assert.Null(At(4, 3));
        Put(7, 3);
        Assert.Equal(new[] { MeshItemStatus.Occupy, MeshItemStatus.Occupy, MeshItemStatus.Occupy }, new[] { Cell(6, 3), Cell(7, 3), Cell(8, 3) }.Select(c => c.status));

        Pick("1027");
        Put(1, 1);
        Assert.Equal("1027", At(1, 1).ID);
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
        Put(5, 2);
        Put(8, 2);
        TwinItem door = (TwinItem)At(8, 2), key = (TwinItem)At(7, 2);
        Assert.Equal(("1017", 2, 2), (key.ID, key.number, door.number));
        Assert.Same(door, key.otherTwinItem);
        Assert.Equal("7-2", door.sceneItemInfos.metas.Single(m => m.tag == "Rkey").value);
        Assert.Equal(1, ((TwinItem)At(4, 2)).number);
        Assert.Equal(new[] { "1", "1", "2", "2" }, GameObject.Find("Canvas_EditMain").GetComponentsInChildren<Text>().Where(t => t.name == "codeText(Clone)").Select(t => t.text));

        Put(0, 5);
        Assert.Null(At(0, 5));
    }

    [Fact]
    public void RotatingMovesTheChildBlocksAndIsRefusedIntoAnOccupiedCell()
    {
        OpenEditor();
        Pick("1007");
        Put(5, 4);
        Tool(5, 4, "Button_Rotate");
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, -1) }, At(5, 4).mChildBlockPos);
        Assert.Equal((MeshItemStatus.Free, MeshItemStatus.Occupy, "5-4"), (Cell(4, 4).status, Cell(5, 5).status, Cell(5, 3).sceneItemKey));
        Assert.Equal(270, At(5, 4).transform.rotation.eulerAngles.z, 2);

        Pick("1013");
        Put(6, 4);
        Tool(5, 4, "Button_Rotate");
        Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0, -1) }, At(5, 4).mChildBlockPos);
        Assert.Equal("6-4", Cell(6, 4).sceneItemKey);
    }

    [Fact]
    public void RemovingATwinRemovesBoth()
    {
        OpenEditor();
        Pick("1016");
        Put(5, 2);
        Tool(4, 2, "Button_Rem");
        Assert.Empty(Mesh.GetAllSceneItem());
        Assert.Equal((MeshItemStatus.Free, MeshItemStatus.Free), (Cell(4, 2).status, Cell(5, 2).status));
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
        Run("invoke Canvas_EditItem/root/DynamicSlider(Clone) SetValue 4");
        Run("click Canvas_EditItem/root/UIDynamicToggle(Clone)/root/DynamicToggle(Clone)");
        Run("click Canvas_EditItem/root/Button_OK(Clone)/Button");
        FanItem fan = (FanItem)At(3, 2);
        Assert.Equal("toggle_windsize=10 slider_distance=4", string.Join(" ", fan.sceneItemInfos.metas.Select(m => m.tag + "=" + m.value)));
        Assert.Equal((4f, 10f), (fan.windZoneCollider.size.x, fan.windZoneEffector.forceMagnitude));
        Assert.Equal(WindowState.Close, HWindowManager.Instance.GetWindow("Canvas_EditItem").windowStatus);
    }
}
