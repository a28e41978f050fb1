using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EditorTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));

    public EditorTests()
    {
        Application.persistentDataPath = Application.streamingAssetsPath = folder;
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>Opens EditScene through the host's tables as the game does: status and chosen map on GameCenter, then the scene.</summary>
    static void OpenEditor(GameStatus status = GameStatus.Edit, string map = "")
    {
        PlayerLoop.SceneBuilder = Scenes.Build;
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start("Boot");
        GameCenter.Instance.GameStatus = status;
        ChartManager.selectEditMap = map;
        GameCenter.Instance.LoadScene("EditScene");
        PlayerLoop.Step(3);
    }

    static EditMesh Mesh { get { return EditMesh.Instance; } }

    static GameObject Cell(int x, int y) { return Mesh.FindMeshItem(new Vector2(x, y)).gameObject; }

    static void Mouse(GameObject go, params string[] actions)
    {
        foreach (string a in actions) { Input.Mouse(go, a); PlayerLoop.Step(); }
    }

    /// <summary>Picks a palette item as a player does: its tab, then its button.</summary>
    static void Pick(string id)
    {
        SceneItemChart chart = ChartManager.Instance.FindSceneItemChart(id);
        GameObject.Find("Canvas_EditMain/TypeBar/toggleRoot").GetComponent<UIToggleRoot>().SelectToggle(chart.type - 1);
        UISceneItem item = GameObject.Find("Canvas_EditMain/Canvas_SceneItemBar/list").GetComponent<UIListView>().Tolist()
            .Select(g => g.GetComponent<UISceneItem>()).First(i => i.gameObject.activeSelf && i.sceneItemInfo.id == id);
        new Host().Execute("noop");
        item.button.onClick.Invoke();
        PlayerLoop.Step();
    }

    static void Place(string id, int x, int y)
    {
        Pick(id);
        Mouse(Cell(x, y), "enter", "down", "up", "exit");
    }

    [Fact]
    public void Scratch()
    {
        OpenEditor();
        Assert.Equal(1, 1);
        Place("1013", 3, 3);
        Assert.NotNull(Mesh.GetSceneItemOne("3-3"));
    }
}
