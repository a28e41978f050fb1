/*
 * Drives the Main scene against an in-process HttpServer. Every test instance registers the
 * account player1 under device-1. LoadMain logs in by that device, waits until the reply fills
 * userinfo and then loads Main. Tests work the menus through Host commands (click, type, invoke)
 * and check UI text, tips and changes to the server-side account. Dispose stops the server before
 * GameTest cleans up.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    readonly HttpServer server = new HttpServer(0);
    /// <summary>
    /// Tests change this account, such as officialNum or gold, before LoadMain so the login reply
    /// carries the change.
    /// </summary>
    readonly HttpServer.Account account = new HttpServer.Account { device = "device-1", info = new UserInfo { id = 10000, username = "player1", heard = "1", gold = 1000, diamond = 10 } };
    readonly Host host = new Host();

    public MainMenuTests()
    {
        HttpUrls.serverUrl = server.Url;
        server.Accounts.Add(account);
    }

    public override void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    /// <summary>Logs in as CanvasLogin does (the login reply fills UserInfoManager.userinfo), then loads the Main scene of the host's table.</summary>
    void LoadMain()
    {
        PlayerLoop.SceneBuilder = Scenes.Build;
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start("Boot");
        // Clearing the user and goods list means the waits below can only be met by this login.
        UserInfoManager.userinfo = new UserInfo();
        UserInfoManager.mDataList.Clear();
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), b => MessageData.CreateMessage(b).Pakcet2Object(UserInfoManager.userinfo), e => Assert.Fail(e), () => "device-1");
        Assert.True(PlayerLoop.RunUntil(() => UserInfoManager.userinfo.id == account.info.id, 5));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        PlayerLoop.Step(2);
    }

    /// <summary>
    /// Host returns an empty string on success, so any output fails the test.
    /// </summary>
    void Do(string command) { Assert.Equal("", host.Execute(command)); }

    static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

    static string Tip() { return UITipsWindow.Instance.text_content_notwindow.text; }

    static bool Until(Func<bool> condition) { return PlayerLoop.RunUntil(condition, 5); }

    UIAdventureItem[] ShowChapterOne()
    {
        Do("invoke Canvas_newMain OpenChildPanel Panel_Adventure");
        Do("invoke Canvas_newMain/Panel_Adventure ShowAdventureList 1001");
        return Find<UIPanelAdventure>("Canvas_newMain/Panel_Adventure").listView.Tolist().Select(v => v.GetComponent<UIAdventureItem>()).ToArray();
    }

    [Fact]
    public void MainWindowShowsTheUserLoadsTheGoodsAndItsHiddenButtonOpensMyUploads()
    {
        LoadMain();
        Assert.Equal("player1", Find<Text>("Canvas_newMain/text_nickname").text);
        // Goods arrive after the scene loads, so the test waits until the count matches the
        // server's.
        Assert.True(Until(() => UserInfoManager.mDataList.Count == server.Goods.Count));
        Do("click Canvas_newMain/hideBtn");
        Assert.Equal(WindowState.Active, HWindowManager.Instance.GetWindow("Canvas_MineUpLoad").windowStatus);
    }

    [Fact]
    public void AdventureListLocksTheLevelsAboveOfficialNum()
    {
        // With officialNum 1, the first two levels are open and the other four are locked and not
        // clickable.
        account.info.officialNum = 1;
        LoadMain();
        UIAdventureItem[] items = ShowChapterOne();
        Assert.Equal(new[] { "初出茅庐", "跳跃", "机关", "合作", "传送", "终点" }, items.Select(v => v.textLevelName.text));
        Assert.Equal(new[] { false, false, true, true, true, true }, items.Select(v => v.golock.activeSelf));
        Assert.Equal(new[] { true, true, false, false, false, false }, items.Select(v => v.GetComponent<Button>().interactable));
    }

    [Fact]
    public void StartingAPaidLevelWithTooLittleGoldShowsTheDialogAndLoadsNoScene()
    {
        // officialNum 2 opens the third level, which costs 10, against 5 gold. Start shows a tip,
        // no scene load is queued and the gold is untouched.
        account.info.officialNum = 2;
        account.info.gold = 5;
        LoadMain();
        ShowChapterOne()[2].GetComponent<Button>().onClick.Invoke();
        Assert.True(Until(() => Find<Text>("Canvas_newMain/Panel_Adventure/textDemand").text == "10"));
        Do("click Canvas_newMain/Panel_Adventure/btnStart");
        Assert.True(Until(() => Tip() == "没有足够的金币或钻石"));
        PlayerLoop.Step(5);
        Assert.Equal("Main", host.Execute("scene"));
        Assert.Equal(string.Empty, GameCenter.Instance.asyLoadSceneName);
        Assert.Equal(5, account.info.gold);
    }

    [Fact]
    public void AFreeLevelDownloadsAndLoadsEditSceneInStory()
    {
        LoadMain();
        ShowChapterOne();
        Do("click Canvas_newMain/Panel_Adventure/AdventureList/Content/AdventureItem(Clone)");
        // The first level is free and rewards 50. Start moves to Loading with Story status,
        // EditScene queued and level 1, whose downloaded items are checked.
        Assert.True(Until(() => Find<Text>("Canvas_newMain/Panel_Adventure/textDemand").text == "免费"));
        Assert.Equal("50", Find<Text>("Canvas_newMain/Panel_Adventure/textReward").text);
        Do("click Canvas_newMain/Panel_Adventure/btnStart");
        Assert.True(Until(() => host.Execute("scene") == "Loading"));
        Assert.Equal((GameStatus.Story, "EditScene", 1), (GameCenter.Instance.GameStatus, GameCenter.Instance.asyLoadSceneName, GameCenter.Instance.userLevelVo.levelId));
        Assert.Equal(new[] { "1029", "1028" }, GameCenter.Instance.mEditSceneInfo.SceneInfo.Select(v => v.id));
    }

    [Fact]
    public void AChallengeRefreshFillsTheSlots()
    {
        LoadMain();
        Do("invoke Canvas_newMain OpenChildPanel Panel_Challenge");
        PlayerLoop.Step(20);
        HttpServer.Account author = new HttpServer.Account { info = new UserInfo { id = 10001, username = "author", heard = "2" } };
        server.Accounts.Add(author);
        for (int i = 0; i < 2; i++)
        {
            EditSceneInfo map = new EditSceneInfo();
            // Every level carries a tiny PNG capture so the slots have a preview to load.
            map.PutMetaValue("capture", Convert.ToBase64String(new Texture2D(3, 2, TextureFormat.RGBA32, false).EncodeToPNG()));
            MessageData bytes = new MessageData();
            bytes.AddObject(map);
            server.Levels[101 + i] = new HttpServer.Level { id = 101 + i, owner = author.info.id, jackpot = 100, name = "关卡" + i, bytes = bytes.ToDataBytes() };
        }
        // Refreshing asks for confirmation and costs the account 100, leaving 900. The newer
        // level, 102, fills the first slot and comes first in the stored challenge data.
        Do("click Canvas_newMain/Panel_Challenge/btnRefresh");
        Do("click Canvas_Tip/panelRoot/content/Button_Okey(Clone)");
        UIChallengeItem slot = Find<UIChallengeItem>("Canvas_newMain/Panel_Challenge/Level0");
        Assert.True(Until(() => slot.preview.texture != null && Find<UIChallengeItem>("Canvas_newMain/Panel_Challenge/Level1").preview.texture != null));
        Assert.Equal(("关卡1", "author"), (slot.textLevelName.text, slot.textAuthorNane.text));
        Assert.Equal(new[] { 102, 101 }, UserInfoManager.LoadChallengeData().challengeLevels.Select(v => v.levelId));
        Assert.Equal(900, account.info.gold);
    }

    [Fact]
    public void ChangeInfoRefusesAOneCharacterOrBannedNameAndSavesAGoodOneThatMainShows()
    {
        LoadMain();
        Do("invoke Canvas_newMain OpenChildPanel Panel_ChangeInfo");
        Assert.Equal("player1", Find<InputField>("Canvas_newMain/Panel_ChangeInfo/inputField").text);
        // A one-character name gets the length-range tip and a banned word gets the invalid-input
        // tip. A good name with head 3 is saved on the client and the server, and Main shows it
        // while gold and diamond stay the same.
        Do("type Canvas_newMain/Panel_ChangeInfo/inputField a");
        Do("click Canvas_newMain/Panel_ChangeInfo/btnSubmint");
        Assert.Equal("名字的长度范围为2~15个字符", Tip());
        Do("type Canvas_newMain/Panel_ChangeInfo/inputField 大傻瓜");
        Do("click Canvas_newMain/Panel_ChangeInfo/btnSubmint");
        Assert.Equal("输入内容不合法", Tip());
        Do("type Canvas_newMain/Panel_ChangeInfo/inputField 新名字");
        Do("click Canvas_newMain/Panel_ChangeInfo/toggleGroup/head3");
        Do("click Canvas_newMain/Panel_ChangeInfo/btnSubmint");
        Assert.True(Until(() => Tip() == "修改成功！"));
        Assert.Equal(("新名字", "3"), (UserInfoManager.userinfo.username, UserInfoManager.userinfo.heard));
        Assert.Equal(("新名字", "3"), (account.info.username, account.info.heard));
        Assert.Equal("新名字", Find<Text>("Canvas_newMain/text_nickname").text);
        Assert.Equal(("1000", "10"), (Find<Text>("Canvas_newMain/UIPanelBaseBar/gold/text").text, Find<Text>("Canvas_newMain/UIPanelBaseBar/diamond/text").text));
    }

    [Fact]
    public void BindRefusesAShortPasswordAndBindsAGoodOne()
    {
        LoadMain();
        Do("invoke Canvas_newMain OpenChildPanel Panel_BindAccount");
        Do("type Canvas_newMain/Panel_BindAccount/input_username newuser");
        // A five-character password is refused with tip 100502, and after ten steps the server
        // account is unchanged. Six characters bind, and the server stores the password.
        Do("type Canvas_newMain/Panel_BindAccount/input_password 12345");
        Do("click Canvas_newMain/Panel_BindAccount/btn_bind");
        Assert.Equal(ChartManager.Instance.GetTextInfoByID("100502").content, Tip());
        PlayerLoop.Step(10);
        Assert.Equal("player1", account.info.username);
        Do("type Canvas_newMain/Panel_BindAccount/input_password 123456");
        Do("click Canvas_newMain/Panel_BindAccount/btn_bind");
        Assert.True(Until(() => Tip() == ChartManager.Instance.GetTextInfoByID("1200102").content));
        Assert.Equal(("newuser", "123456"), (UserInfoManager.userinfo.username, account.password));
    }

    [Fact]
    public void TheAudioSwitchSavesAudioSetAndTheSettingsPauseTime()
    {
        LoadMain();
        Do("invoke Canvas_newMain OpenChildPanel Panel_Setting");
        // After 0.4 seconds the open settings panel has paused time; GameTest.Dispose sets
        // timeScale back to 1.
        PlayerLoop.RunFor(0.4f);
        Assert.Equal(0, Time.timeScale);
        // Each press flips audio_set and the AudioManager volume together, between "False"/0 and
        // "True"/1.
        Do("click Canvas_newMain/Panel_Setting/buttonAudio");
        Assert.Equal(("False", 0f), (ChartManager.Instance.GetSetingValue("audio_set"), Find<AudioSource>("AudioManager").volume));
        Do("click Canvas_newMain/Panel_Setting/buttonAudio");
        Assert.Equal(("True", 1f), (ChartManager.Instance.GetSetingValue("audio_set"), Find<AudioSource>("AudioManager").volume));
    }
}
