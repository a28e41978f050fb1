using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "play-tests-" + Guid.NewGuid().ToString("N"));

    public PlayTests()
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

    /// <summary>Loads a level into EditScene as the menus do (level on GameCenter, then the scene) and waits out the curtain;
    /// items are "id x y" with optional "meta=value" after them.</summary>
    static void Play(GameStatus status, params string[] items)
    {
        EditorTests.OpenEditor(status, "", () =>
        {
            EditSceneInfo level = new EditSceneInfo();
            level.PutMetaValue("set_LevelName", "测试关");
            level.meshInfo.Add(new Position2(0, 0));
            foreach (string[] w in items.Select(i => i.Split(' ')))
                level.SceneInfo.Add(new SceneItemInfo { id = w[0], pos = new Position2(int.Parse(w[1]), int.Parse(w[2])),
                    metas = w.Skip(3).Select(m => new MetaValue(m.Split('=')[0], m.Split('=')[1])).ToList() });
            GameCenter.Instance.mEditSceneInfo = level;
            GameCenter.Instance.userLevelVo = new UserLevelVo { levelId = 1 };
        });
        PlayerLoop.RunFor(0.6f);
    }

    static CharacterBase Player { get { return CharacterManager.Instance.currentPlayer; } }

    static UIControlWindow Controls { get { return (UIControlWindow)HWindowManager.Instance.GetWindow("Canvas_GameController"); } }

    [Fact]
    public void StartingPlaySpawnsTheCharactersAtTheirItemsAndRunsTheClock()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1030 3 0", "1028 8 0");
        Assert.Equal(WindowState.Close, HWindowManager.Instance.GetWindow("Canvas_EditMain").windowStatus);
        Assert.Equal(2, CharacterManager.Instance.GetPlayerCount());
        Assert.Equal(("10003", new Vector3(3, 0, 0)), (Player.UID, Player.transform.position));
        Assert.Equal(2, Controls.toggles_Content.m_Toggles.Count);
        PlayerLoop.RunFor(2f);
        Assert.InRange(InitGame.Instance.gameTime, 2f, 2.1f);
        Assert.Equal("00:02", Controls.text_time.text);
    }

    static void Press(HUIButton button, bool down = true)
    {
        var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        if (down) button.OnPointerDown(data); else button.OnPointerUp(data);
        PlayerLoop.Step();
    }

    static string Run(string command) { return EditorTests.Run(command); }

    [Fact]
    public void TheRightButtonSetsAPositiveVelocityUntilReleased()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
        Press(Controls.button_right);
        Assert.Equal(new Vector2(3, 0), Player.mHContoller.Velocity);
        Press(Controls.button_right, false);
        Assert.Equal(Vector2.zero, Player.mHContoller.Velocity);
    }

    [Fact]
    public void ASpringLaunchesWhatTouchesIt()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1014 2 0", "1028 8 0");
        Run("touch CharacterBall(Clone) 1014(Clone)/mCollider");
        Assert.True(Player.mHContoller.isHold);
        PlayerLoop.RunFor(0.35f);
        Assert.False(Player.mHContoller.isHold);
        Assert.Equal(Mathf.Sqrt(2 * 2 * 10.5f), Player.mHContoller.Velocity.y, 3);
    }

    [Fact]
    public void AKeyOpensItsDoor()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1017 5 0", "1016 6 0 Rkey=5-0", "1028 8 0");
        KeyItem key = (KeyItem)EditorTests.At(5, 0);
        Run("touch CharacterBall(Clone) 1017(Clone)/itemCollider");
        Assert.Same(key, Player.GetComponent<PlayerHaveItem>().haveItem);
        Player.transform.position = new Vector3(2, 0);
        PlayerLoop.Step();
        Assert.Equal(new Vector3(2, 1), key.transform.position);
        Run("touch CharacterBall(Clone) 1016(Clone)/itemCollider");
        Assert.False(key.gameObject.activeSelf);
        Assert.Null(Player.GetComponent<PlayerHaveItem>().haveItem);
    }

    [Fact]
    public void APortalMovesThePlayerToItsTwinAfterHalfASecond()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1015 5 0", "1015 6 0 Rkey=5-0", "1028 8 0");
        PortalItem portal = (PortalItem)EditorTests.At(6, 0);
        Physics2D.Touch(Player.gameObject, portal.itemCollider.gameObject);
        Assert.Equal((true, new Vector3(6, 0.3f)), (Player.mHContoller.isHold, Player.transform.position));
        PlayerLoop.RunFor(0.4f);
        Assert.Equal(new Vector3(6, 0.3f), Player.transform.position);
        PlayerLoop.RunFor(0.15f);
        Assert.Equal(new Vector3(5, 0.3f), Player.transform.position);
        Physics2D.Touch(Player.gameObject, ((PortalItem)portal.otherTwinItem).itemCollider.gameObject);
        PlayerLoop.RunFor(0.55f);
        Assert.Equal((false, new Vector3(5, 0.3f)), (Player.mHContoller.isHold, Player.transform.position));
    }

    [Fact]
    public void TheLaserKillsAPlayerInItsBeamAndTheNextCharacterTakesOver()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1030 3 0", "1021 3 2", "1028 8 0");
        CharacterBase box = Player;
        PlayerLoop.RunFor(1.8f);
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal((1, "10001"), (CharacterManager.Instance.GetDeadPlayerCount(), Player.UID));
        Assert.False(Player.mHContoller.isHold);
        Assert.False(Controls.toggles_Content.m_Toggles[1].interactable);
    }

    [Fact]
    public void ACheckpointRevivesThePlayerThatTouchedIt()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1026 3 0", "1028 8 0");
        Run("touch CharacterBall(Clone) 1026(Clone)/itemcollider");
        Player.transform.position = new Vector3(5, -3);
        Run("touch CharacterBall(Clone) DeadDot/ItemCollider");
        PlayerLoop.RunFor(1.8f);
        Assert.True(Player.gameObject.activeSelf);
        Assert.Equal(new Vector3(3, 0), Player.transform.position);
        Assert.Equal(0, CharacterManager.Instance.GetDeadPlayerCount());
        Press(Controls.button_right);
        Assert.Equal(3, Player.mHContoller.Velocity.x);
    }
}
