/*
 * Plays levels in EditScene through the same paths a player uses. Play turns short "id x y
 * meta=value" strings into an EditSceneInfo, hands it to GameCenter with a UserLevelVo, and opens
 * the editor scene through EditorTests.OpenEditor. Tests then press UIControlWindow buttons, send
 * host commands such as touch, key and invoke, or call Physics2D.Touch. They check characters,
 * items, the clock and the finish and failed panels. Tests that reach a server seed an
 * EditorTests.Server with accounts, levels and plays, and stop it in finally so a failed assertion
 * still frees it.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>Loads a level into EditScene as the menus do (level on GameCenter, then the scene) and waits out the curtain;
    /// items are "id x y" with optional "meta=value" after them.</summary>
    static void Play(GameStatus status, params string[] items) { Play(status, true, items); }

    /// <summary>
    /// firstPass true sets isfirstpass to 0 and false sets it to 1. The story test relies on this
    /// to get the first reward, then the normal one.
    /// </summary>
    static void Play(GameStatus status, bool firstPass, params string[] items)
    {
        EditorTests.OpenEditor(status, "", () =>
        {
            EditSceneInfo level = new EditSceneInfo();
            level.PutMetaValue("set_LevelName", "测试关");
            // A single mesh cell at the origin.
            level.meshInfo.Add(new Position2(0, 0));
            // "1016 6 0 Rkey=5-0" becomes id 1016 at (6,0) with one meta, Rkey set to 5-0. Every
            // meta must contain '=', because index 1 of its split is read.
            foreach (string[] w in items.Select(i => i.Split(' ')))
                level.SceneInfo.Add(new SceneItemInfo { id = w[0], pos = new Position2(int.Parse(w[1]), int.Parse(w[2])),
                    metas = w.Skip(3).Select(m => new MetaValue(m.Split('=')[0], m.Split('=')[1])).ToList() });
            // The level and its vo are set inside the callback that OpenEditor takes.
            GameCenter.Instance.mEditSceneInfo = level;
            GameCenter.Instance.userLevelVo = new UserLevelVo { levelId = 1, isfirstpass = firstPass ? 0 : 1 };
        });
        // The test does not act until 0.6 of run time has passed.
        PlayerLoop.RunFor(0.6f);
    }

    /// <summary>
    /// Whichever character has control right now. Switching or dying changes it.
    /// </summary>
    static CharacterBase Player { get { return CharacterManager.Instance.currentPlayer; } }

    static UIControlWindow Controls { get { return (UIControlWindow)HWindowManager.Instance.GetWindow("Canvas_GameController"); } }

    /// <summary>Holds (or releases) one of the controls' buttons, then runs a frame.</summary>
    static void Press(HUIButton button, bool down = true)
    {
        // A fresh pointer event on the current EventSystem is enough for the button handlers. The
        // frame that follows lets the controller react.
        var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        if (down) button.OnPointerDown(data); else button.OnPointerUp(data);
        PlayerLoop.Step();
    }

    static void Run(string command) { Assert.Equal("", EditorTests.Run(command)); }

    /// <summary>
    /// Makes the first object touch the collider at the given path.
    /// </summary>
    static void Touch(string a, string b) { Run("touch " + a + " " + b); }

    [Fact]
    public void StartingPlaySpawnsTheCharactersAtTheirItemsAndRunsTheClock()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1030 3 0", "1028 8 0");
        Assert.Equal(WindowState.Close, HWindowManager.Instance.GetWindow("Canvas_EditMain").windowStatus);
        Assert.Equal(2, CharacterManager.Instance.GetPlayerCount());
        // Of the two characters, control goes to 10003, standing at x 3. There is one toggle per
        // character.
        Assert.Equal(("10003", new Vector3(3, 0, 0)), (Player.UID, Player.transform.position));
        Assert.Equal(2, Controls.toggles_Content.m_Toggles.Count);
        PlayerLoop.RunFor(2f);
        // After 2 units of run time the clock is between 2 and 2.1 and its label reads 00:02.
        Assert.InRange(InitGame.Instance.gameTime, 2f, 2.1f);
        Assert.Equal("00:02", Controls.text_time.text);
    }

    [Fact]
    public void TheRightButtonSetsAPositiveVelocityUntilReleased()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
        Press(Controls.button_right);
        // Holding right gives velocity (3,0), and releasing sets it back to zero.
        Assert.Equal(new Vector2(3, 0), Player.mHContoller.Velocity);
        Press(Controls.button_right, false);
        Assert.Equal(Vector2.zero, Player.mHContoller.Velocity);
    }

    [Fact]
    public void TheJumpButtonStillJumpsAfterARestartWithinItsHalfSecond()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
        Press(Controls.button_jump);
        Press(Controls.button_jump, false);
        // The restart comes right after a jump. After 1 unit of run time, jump must still give an
        // upward velocity.
        Run("invoke Canvas_GameController RestartGame");
        PlayerLoop.RunFor(1f);
        Press(Controls.button_jump);
        Assert.True(Player.mHContoller.Velocity.y > 0);
    }

    [Fact]
    public void TheLevelIntroShowsTheLevelNameAndItsAuthor()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
        GameCenter.Instance.mEditSceneInfo.PutMetaValue("set_Condition1", "0");
        GameCenter.Instance.mEditSceneInfo.PutMetaValue("set_Condition2", "0");
        UIPanelLevelIntro intro = Controls.panel_levelIntro;
        intro.SetIntro("测试关", "builder");
        Assert.Equal(("测试关", "builder"), (intro.txt_levelName.text, intro.txt_levelauthor.text));
    }

    [Fact]
    public void ASpringLaunchesWhatTouchesIt()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1014 2 0", "1004 5 0", "1028 8 0");
        // Item 1004 touches the spring first. After 0.7 the ball touches it, is held, and is
        // released within 0.35 with vertical speed sqrt(2*2*10.5) = sqrt(42), about 6.481, checked
        // to 3 decimals.
        Touch("1004(Clone)", "1014(Clone)/mCollider");
        PlayerLoop.RunFor(0.7f);
        Touch("CharacterBall(Clone)", "1014(Clone)/mCollider");
        Assert.True(Player.mHContoller.isHold);
        PlayerLoop.RunFor(0.35f);
        Assert.False(Player.mHContoller.isHold);
        Assert.Equal(Mathf.Sqrt(2 * 2 * 10.5f), Player.mHContoller.Velocity.y, 3);
    }

    [Fact]
    public void AKeyOpensItsDoor()
    {
        // The door at (6,0) has an Rkey meta naming the cell (5,0), where the key 1017 stands.
        Play(GameStatus.Gaming, "1029 1 0", "1017 5 0", "1016 6 0 Rkey=5-0", "1028 8 0");
        KeyItem key = (KeyItem)EditorTests.At(5, 0);
        Touch("CharacterBall(Clone)", "1017(Clone)/itemCollider");
        Assert.Same(key, Player.GetComponent<PlayerHaveItem>().haveItem);
        // Carrying the key, the player moved to (2,0) takes the key to (2,1).
        Player.transform.position = new Vector3(2, 0);
        PlayerLoop.Step();
        Assert.Equal(new Vector3(2, 1), key.transform.position);
        Touch("CharacterBall(Clone)", "1016(Clone)/itemCollider");
        // Touching the door uses up the key: it is deactivated and the player holds nothing.
        Assert.False(key.gameObject.activeSelf);
        Assert.Null(Player.GetComponent<PlayerHaveItem>().haveItem);
    }

    [Fact]
    public void APortalMovesThePlayerToItsTwinAfterHalfASecond()
    {
        // Two 1015 portals, with the one at (6,0) linked to the one at (5,0) through its Rkey
        // meta.
        Play(GameStatus.Gaming, "1029 1 0", "1015 5 0", "1015 6 0 Rkey=5-0", "1028 8 0");
        PortalItem portal = (PortalItem)EditorTests.At(6, 0);
        Physics2D.Touch(Player.gameObject, portal.itemCollider.gameObject);
        // On touch the player is held at (6,0.3). It is still there after 0.4 and has reached
        // (5,0.3) by 0.55.
        Assert.Equal((true, new Vector3(6, 0.3f)), (Player.mHContoller.isHold, Player.transform.position));
        PlayerLoop.RunFor(0.4f);
        Assert.Equal(new Vector3(6, 0.3f), Player.transform.position);
        PlayerLoop.RunFor(0.15f);
        Assert.Equal(new Vector3(5, 0.3f), Player.transform.position);
        // Touching the twin right after arriving does not send the player back. After 0.55 it is
        // still at (5,0.3) and no longer held.
        Physics2D.Touch(Player.gameObject, ((PortalItem)portal.otherTwinItem).itemCollider.gameObject);
        PlayerLoop.RunFor(0.55f);
        Assert.Equal((false, new Vector3(5, 0.3f)), (Player.mHContoller.isHold, Player.transform.position));
    }

    [Fact]
    public void TwoCharactersEnteringAPortalInTurnLeaveNoEffectBehind()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1030 3 0", "1015 5 0", "1015 6 0 Rkey=5-0", "1028 8 0");
        GameObject portal = ((PortalItem)EditorTests.At(6, 0)).itemCollider.gameObject;
        Physics2D.Touch(GameObject.Find("CharacterBall(Clone)"), portal);
        PlayerLoop.RunFor(0.3f);
        // The second character enters 0.3 after the first. After 1.1 no effect clone may remain.
        Physics2D.Touch(GameObject.Find("CharacterBox(Clone)"), portal);
        PlayerLoop.RunFor(1.1f);
        Assert.Null(GameObject.Find("CFXM2_PickupDiamond2(Clone)"));
    }

    [Fact]
    public void TheLaserKillsAPlayerInItsBeamAndTheNextCharacterTakesOver()
    {
        // Item 1021 at (3,2) sits above the box at x 3.
        Play(GameStatus.Gaming, "1029 1 0", "1030 3 0", "1021 3 2", "1028 8 0");
        CharacterBase box = Player;
        PlayerLoop.RunFor(1.8f);
        Assert.False(box.gameObject.activeSelf);
        // After 1.8 one character is dead, and control passes to 10001, which is not held. The
        // dead character's toggle stops being interactable.
        Assert.Equal((1, "10001"), (CharacterManager.Instance.GetDeadPlayerCount(), Player.UID));
        Assert.False(Player.mHContoller.isHold);
        Assert.False(Controls.toggles_Content.m_Toggles[1].interactable);
        Run("key E up");
        // Pressing E with no living character to switch to keeps control on 10001.
        Run("key E down");
        Assert.Equal("10001", Player.UID);
        // Releases E so the key is not left down.
        Run("key E up");
    }

    [Fact]
    public void ARestartTurnsABlinkingLaserOffUntilItsDelayIsOver()
    {
        // The delayed, interval and trigger metas are each 0.5.
        Play(GameStatus.Gaming, "1029 1 0", "1021 12 2 slider_delayed=0.5 slider_interval=0.5 slider_trigger=0.5", "1028 8 0");
        GameObject beam = ((LaserItem)EditorTests.At(12, 2)).lineCollier;
        PlayerLoop.RunFor(0.6f);
        // Restarting 0.6 in, the beam is off at 0.5 after the restart, on at 0.8 and off again at
        // 1.4.
        Run("invoke Canvas_GameController RestartGame");
        PlayerLoop.RunFor(0.5f);
        Assert.False(beam.activeSelf);
        PlayerLoop.RunFor(0.3f);
        Assert.True(beam.activeSelf);
        PlayerLoop.RunFor(0.6f);
        Assert.False(beam.activeSelf);
    }

    [Fact]
    public void ARestartPutsAMovingBalanceBeamBack()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1011 10 2", "1028 8 0");
        BalanceBeamItem beam = (BalanceBeamItem)EditorTests.At(10, 2);
        Vector3 board = beam.balanceBoardHorizen.transform.localPosition;
        Touch("CharacterBall(Clone)", "1011(Clone)/balanceBoardLeft/collider");
        PlayerLoop.RunFor(0.3f);
        // The restart comes after the left board has been pushed for 0.3.
        Run("invoke Canvas_GameController RestartGame");
        PlayerLoop.RunFor(1f);
        // The left board is back at (-1.5,-0.9) and the horizontal board within 1e-4 of its first
        // place.
        Assert.Equal(new Vector3(-1.5f, -0.9f), beam.balanceBoardLeft.transform.localPosition);
        Assert.True(Vector3.Distance(board, beam.balanceBoardHorizen.transform.localPosition) < 1e-4f);
        Touch("CharacterBall(Clone)", "1011(Clone)/balanceBoardLeft/collider");
        PlayerLoop.RunFor(0.3f);
        // A second touch still moves the left board below -1.1, so the beam keeps working after
        // the restart.
        Assert.True(beam.balanceBoardLeft.transform.localPosition.y < -1.1f);
    }

    [Fact]
    public void AFansWindStopsAtTheNearestObstacleAcrossItsRays()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1003 3 4 slider_distance=3", "1201 5 5", "1028 8 0");
        FanItem fan = (FanItem)EditorTests.At(3, 4);
        // The fan's ray starts are replaced with two points, (3.6,5) and (3.6,3), and one frame
        // runs so the wind zone is recomputed.
        fan.raystartPoints = new[] { new Vector3(3.6f, 5), new Vector3(3.6f, 3) }.Select(p =>
        {
            Transform start = new GameObject("rayStart").transform;
            start.position = p;
            return start;
        }).ToArray();
        PlayerLoop.Step();
        // The obstacle 1201 sits at (5,5). sqrt(5), about 2.236, is the distance from the fan's
        // cell (3,4) to it, and the expected width is that minus 0.5, about 1.736, to 4 decimals.
        Assert.Equal(Mathf.Sqrt(5) - 0.5f, fan.windZoneCollider.size.x, 4);
    }

    [Fact]
    public void ACheckpointRevivesThePlayerThatTouchedIt()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1026 3 0", "1028 8 0");
        // The checkpoint is touched first. The player is then moved off and killed by DeadDot.
        Touch("CharacterBall(Clone)", "1026(Clone)/itemcollider");
        Player.transform.position = new Vector3(5, -3);
        Touch("CharacterBall(Clone)", "DeadDot/ItemCollider");
        PlayerLoop.RunFor(1.8f);
        Assert.True(Player.gameObject.activeSelf);
        // After 1.8 the player is revived at the checkpoint's (3,0), the dead count is 0, and
        // right still gives x speed 3.
        Assert.Equal(new Vector3(3, 0), Player.transform.position);
        Assert.Equal(0, CharacterManager.Instance.GetDeadPlayerCount());
        Press(Controls.button_right);
        Assert.Equal(3, Player.mHContoller.Velocity.x);
    }

    static UIPanel Panel(string name) { return HWindowManager.Instance.GetWindow("Canvas_LevelFinish").GetChildPanel(name); }

    /// <summary>The server stand-in with the player (EditorTests') and an uploaded level 1 of 1000 gold that another player won in 30 s.</summary>
    static HttpServer ServerWithLevel()
    {
        HttpServer server = EditorTests.Server();
        // Account 8, named rival. Its heard value is kept as given.
        server.Accounts.Add(new HttpServer.Account { info = new UserInfo { id = 8, username = "rival", heard = "1" } });
        // Level 1 is owned by account 8 and has a jackpot of 1000.
        server.Levels[1] = new HttpServer.Level { id = 1, owner = 8, uuid = "net-1", name = "网上关卡", jackpot = 1000 };
        // One won play of level 1 by account 8, with time 30.
        server.Plays.Add(new HttpServer.Play { uid = 8, levelId = 1, mode = 1, time = 30, won = true });
        return server;
    }

    [Fact]
    public void ReachingTheEndShowsTheFinishWindowWithTheServersReward()
    {
        HttpServer server = ServerWithLevel();
        try
        {
            Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
            // 0.6 in Play plus 4.5 here is about 5.1, which the finish window shows as 00:05.
            PlayerLoop.RunFor(4.5f);
            Touch("CharacterBall(Clone)", "1028(Clone)/itemCollider");
            Assert.True(PlayerLoop.RunUntil(() => Panel("Panel_LevelFinish").panelStatus == PanelStatus.Show, 2));
            UIPanelLevelFinish finish = Panel("Panel_LevelFinish").GetComponent<UIPanelLevelFinish>();
            Assert.True(PlayerLoop.RunUntil(() => finish.text_rewardgold.text != "", 5));
            // 30% of the 1000 jackpot is 300. The jackpot drops to 700 and the player's gold reads
            // 1300.
            Assert.Equal(("300(30%)", "00:05"), (finish.text_rewardgold.text, finish.text_time.text));
            // Three rank rows: the player's 5 s, rival's 30 s, and a blank third row.
            Assert.Equal(new[] { "builder 00:05", "rival 00:30", " " }, finish.ranklist.Select(r => r.text_name.text + " " + r.text_time.text));
            Assert.Equal((700, 1300), (server.Levels[1].jackpot, server.Accounts[0].info.gold));
            Assert.Equal(PanelStatus.Close, Panel("Panel_LevelFailed").panelStatus);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void DyingWithNoCharacterLeftShowsTheFailedWindowAndRestartResetsTheLevel()
    {
        HttpServer server = ServerWithLevel();
        try
        {
            Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
            // DeadDot kills the only character, so after 1.8 the failed panel is showing.
            Touch("CharacterBall(Clone)", "DeadDot/ItemCollider");
            PlayerLoop.RunFor(1.8f);
            Assert.Equal(PanelStatus.Show, Panel("Panel_LevelFailed").panelStatus);
            UIPanelLevelFailed failed = Panel("Panel_LevelFailed").GetComponent<UIPanelLevelFailed>();
            Assert.True(PlayerLoop.RunUntil(() => failed.ranklist[0].text_name.text != "", 5));
            Assert.Equal("rival", failed.ranklist[0].text_name.text);
            HttpServer.Play lost = server.Plays.Last();
            // The server records a lost play by uid 7, mode 1, time 1.
            Assert.Equal((7, 1, false, 1), (lost.uid, lost.mode, lost.won, lost.time));

            Run("invoke Canvas_GameController RestartGame");
            PlayerLoop.RunFor(0.3f);
            // The restart brings back one living player at (1,0) with one interactable toggle, and
            // the clock near 0.
            Assert.Equal((1, 0, 1), (CharacterManager.Instance.GetPlayerCount(), CharacterManager.Instance.GetDeadPlayerCount(), Controls.toggles_Content.m_Toggles.Count));
            Assert.Equal(new Vector3(1, 0), Player.transform.position);
            Assert.True(Player.gameObject.activeSelf && Controls.toggles_Content.m_Toggles[0].interactable);
            Assert.InRange(InitGame.Instance.gameTime, 0f, 0.2f);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void EachCharactersSkillSwitchesOnAndOffWithItsCount()
    {
        // spawn item of each character, what stands in front of it, and whether its skill ends when used again
        var roles = new[] { ("1029", "", true), ("1031", "", false), ("1030", "1013 4 0", true), ("1032", "", true), ("1033", "", true), ("1034", "", false) };
        // Each role spawns at (3,0). The 1030 role also gets 1013 at (4,0) in front of it. ends
        // says whether a second use, 1 unit later, switches the skill off. The use count reads 998
        // after each use.
        foreach (var (spawn, before, ends) in roles)
        {
            Play(GameStatus.Gaming, new[] { spawn + " 3 0", before, "1028 8 0" }.Where(i => i != "").ToArray());
            Press(Controls.button_skill);
            Press(Controls.button_skill, false);
            Assert.Equal((SkillStatus.SwitchON, 998), (Player.skillStatus, Player.mSkillUseCount));
            PlayerLoop.RunFor(1f);
            Press(Controls.button_skill);
            Press(Controls.button_skill, false);
            Assert.Equal((ends ? SkillStatus.SwitchOFF : SkillStatus.SwitchON, 998), (Player.skillStatus, Player.mSkillUseCount));
        }
    }

    /// <summary>The editor's play button: hide the grid, show the controls, start.</summary>
    static void TestPlay()
    {
        Run("invoke SceneEditController HideEditWindow");
        Run("invoke InitGame InitUI");
        Run("invoke InitGame StartGame");
    }

    [Fact]
    public void BackToTheEditorResetsEveryItem()
    {
        EditorTests.OpenEditor();
        // The four items are put at y 0. The test later finds a KeyItem at (5,0), which none of
        // these puts places directly.
        foreach (var (id, x) in new[] { ("1029", 1), ("1026", 3), ("1016", 6), ("1021", 9) })
        {
            EditorTests.Pick(id);
            EditorTests.Put(x, 0);
        }
        TestPlay();
        Touch("CharacterBall(Clone)", "1017(Clone)/itemCollider");
        Touch("CharacterBall(Clone)", "1026/itemcollider");
        Touch("CharacterBall(Clone)", "1016/itemCollider");
        Player.transform.position = new Vector3(7, 0);
        PlayerLoop.RunFor(1f);
        // During play the key has been taken, so it is inactive, and the laser beam is on.
        Assert.False(EditorTests.At(5, 0).gameObject.activeSelf);
        Assert.True(((LaserItem)EditorTests.At(9, 0)).lineCollier.activeSelf);

        Run("invoke Canvas_EditSet Display");
        PlayerLoop.RunFor(0.5f);
        // Leaving through the set window's exit and showing EditMain stops play. The clock stays
        // fixed over the next 0.5.
        Run("click Canvas_EditSet/btn_exit");
        Run("invoke Canvas_EditMain Display");
        float time = InitGame.Instance.gameTime;
        PlayerLoop.RunFor(0.5f);
        Assert.Equal(time, InitGame.Instance.gameTime);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CharacterBase>());
        Assert.Empty(Controls.toggles_Content.m_Toggles);
        KeyItem key = (KeyItem)EditorTests.At(5, 0);
        // Every item is reset: the key is active, untargeted and back at (5,0), the checkpoint
        // flags are back to the first, the beam is off and the grid shows again.
        Assert.True(key.gameObject.activeSelf && key.Taget == null && key.transform.position == new Vector3(5, 0));
        ReBirthItem checkpoint = (ReBirthItem)EditorTests.At(3, 0);
        Assert.True(!checkpoint.IsAcitve && checkpoint.flags[0].activeSelf && !checkpoint.flags[1].activeSelf);
        Assert.False(((LaserItem)EditorTests.At(9, 0)).lineCollier.activeSelf);
        Assert.True(EditMesh.Instance.meshRoot.activeSelf);
        Assert.Equal((WindowState.Close, WindowState.Active), (Controls.windowStatus, HWindowManager.Instance.GetWindow("Canvas_EditMain").windowStatus));

        TestPlay();
        // Playing again spawns one player back at (1,0).
        Assert.Equal((1, new Vector3(1, 0)), (CharacterManager.Instance.GetPlayerCount(), Player.transform.position));
    }

    [Fact]
    public void TheSetWindowStopsTheClockAndClosingItResumesIt()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
        PlayerLoop.RunFor(1f);
        Run("invoke Canvas_EditSet Display");
        float time = InitGame.Instance.gameTime;
        PlayerLoop.RunFor(1f);
        // While the set window is open timeScale is 0, so the clock does not move.
        Assert.Equal((time, 0f), (InitGame.Instance.gameTime, Time.timeScale));
        Run("invoke Canvas_EditSet Shut");
        PlayerLoop.RunFor(1f);
        // After the window is shut, 1 unit of run time moves the clock by 0.9 to 1.1.
        Assert.InRange(InitGame.Instance.gameTime, time + 0.9f, time + 1.1f);
    }

    [Fact]
    public void AStoryLevelGivesTheLevelTablesFirstRewardThenItsNormalOne()
    {
        HttpServer server = EditorTests.Server();
        try
        {
            // Gold carries over between the two passes: 50 brings it to 1050, then 10 brings it to
            // 1060.
            foreach (var (first, reward, gold) in new[] { (true, "50", 1050), (false, "10", 1060) })
            {
                Play(GameStatus.Story, first, "1029 1 0", "1028 8 0");
                Touch("CharacterBall(Clone)", "1028(Clone)/itemCollider");
                UIPanelLevelFinish finish = null;
                // finish is assigned inside the predicate, so the next line reads the same
                // instance that was checked.
                Assert.True(PlayerLoop.RunUntil(() => (finish = Panel("Panel_LevelFinish").GetComponent<UIPanelLevelFinish>()).text_rewardgold.text != "", 5));
                Assert.Equal((reward, gold), (finish.text_rewardgold.text, server.Accounts[0].info.gold));
                Assert.True(GameCenter.Instance.lastIsVectory);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void SwitchingCharacterByKeyEOrToggleMovesControlAndCamera()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1030 3 0", "1028 8 0");
        CharacterBase box = Player;
        Run("key E down");
        // E moves control from the box to 10001, holds the box and releases the ball. The camera
        // follows the new player.
        Assert.Equal(("10001", false, true), (Player.UID, Player.mHContoller.isHold, box.mHContoller.isHold));
        Assert.Same(Player.gameObject, CameraController.Instacne.character);
        // Toggle #1 gives control back to the box.
        Run("click Canvas_GameController/toggles_Content/toggleItem(Clone)#1");
        Assert.Same(box, Player);
        Assert.False(box.mHContoller.isHold);
    }

    [Fact]
    public void TheCameraFollowsThePlayerWithinTheMapAndTheBackgroundFollowsTheCamera()
    {
        Play(GameStatus.Gaming, "1029 1 0", "1028 8 0");
        Player.transform.position = new Vector3(9, 4);
        PlayerLoop.Step();
        // At (9,4) the camera sits on the player, and the background x of 4.5 is half the camera's
        // x.
        Assert.Equal(new Vector3(9, 4), Camera.main.transform.position);
        Assert.Equal(4.5f, GameObject.Find("BackGround").transform.position.x);
        Player.transform.position = new Vector3(40, -20);
        PlayerLoop.Step();
        // With integer division, 16 - 16/3 = 11 and -3 + 9/4.5f = -1, so the far-off player leaves
        // the camera clamped at (11,-1).
        Assert.Equal(new Vector3(16 - 16 / 3, -3 + 9 / 4.5f), Camera.main.transform.position);
    }

    [Fact]
    public void TheGirlsSkillBlockedInFrontShowsATip()
    {
        // A 1201 at (2,1) stands beside the girl spawned at (1,0).
        Play(GameStatus.Gaming, "1032 1 0", "1201 2 1", "1028 8 0");
        Press(Controls.button_skill);
        Assert.Equal((SkillStatus.SwitchOFF, "当前位置无法释放技能"), (Player.skillStatus, UserGuide.instance.text.text));
        PlayerLoop.RunFor(2.1f);
        // The tip is cleared again after 2.1.
        Assert.Equal("", UserGuide.instance.text.text);
    }
}
