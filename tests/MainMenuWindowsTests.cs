/*
 * Drives the Main scene's menu windows end to end against a local HttpServer that each test builds
 * fresh. The constructor points HttpUrls at that server, resets the static rank cache and starts
 * the scene. Helpers then register users, upload levels and record challenge wins through the same
 * BerryNetObj POST path the game uses. All server data is created by real requests before a window
 * is shown, so the window's first fetch already sees it. Each test then clicks UI paths and runs
 * frames until the expected rows or tip appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game2;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's rankings, achievements, all levels, my uploads, daily progress, characters, store and rewards,
/// in the Main scene against the server stand-in, whose data comes through its own URLs.</summary>
public class MainMenuWindowsTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for every fact, so each test gets its own server and its own
    /// accounts and levels.
    /// </summary>
    readonly HttpServer server = new HttpServer(0);
    public MainMenuWindowsTests()
    {
        // Set before the scene starts, so windows built in the first frames already send their
        // requests to this test's server.
        HttpUrls.serverUrl = server.Url;
        // This is a static field, so it is reset here rather than carrying a value left by an
        // earlier test.
        UserInfoManager.currentCacheRankList = null;
        // Both builders are installed ahead of PlayerLoop.Start, so they are in place when the
        // scene loads.
        PlayerLoop.SceneBuilder = Scenes.Build;
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start("Main");
        // Two frames let the scene's start-up run before a test touches any window.
        PlayerLoop.Step(2);
    }

    public override void Dispose()
    {
        // The server is stopped first, then the base class does the rest of the teardown.
        server.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Values are added to the message in argument order, so callers must pass them in the order
    /// the endpoint reads them. The call returns only once frames have run until a reply is parsed
    /// or the limit of 5 given to RunUntil passes.
    /// </summary>
    static MessageData Post(string url, params object[] values)
    {
        MessageData reply = null;
        // The error callback is empty, so a failed request shows up only as the assertion below
        // failing, with the url as its message.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL(url), b => reply = MessageData.CreateMessage(b), e => { }, () =>
        {
            MessageData msg = new MessageData();
            foreach (object v in values) msg.AddObject(v);
            return msg;
        });
        Assert.True(PlayerLoop.RunUntil(() => reply != null, 5), url);
        return reply;
    }

    static UserInfo Regist(string name)
    {
        UserInfo user = new UserInfo();
        // The filled UserInfo carries the server-assigned id that the other helpers pass on. The
        // device string differs per name and the password is fixed.
        Post("regist", name, "secret1", "device-" + name).Pakcet2Object(user);
        return user;
    }

    /// <summary>Uploads a level whose capture is a 3×2 picture; gives its id.</summary>
    static int Upload(UserInfo user, string name)
    {
        EditSceneInfo map = new EditSceneInfo();
        // A blank 3 by 2 RGB24 texture is encoded as PNG, then Base64, and stored as the capture
        // meta. The my-uploads test later expects a preview 3 pixels wide.
        map.PutMetaValue("capture", Convert.ToBase64String(new Texture2D(3, 2, TextureFormat.RGB24, false).EncodeToPNG()));
        MessageData bytes = new MessageData();
        bytes.AddObject(map);
        // The level bytes are the serialized message holding the map. A new Guid gives every
        // upload its own LUUID even when two levels share a name.
        UpLoadLevle up = new UpLoadLevle { mapbytes = bytes.ToDataBytes().ToList(), LName = name, LUUID = Guid.NewGuid().ToString(), uid = user.id, UserName = user.username, jackpot = 100 };
        // The reply holds the new level's id as text.
        return int.Parse(Post("upload_level", up).GetString());
    }

    static void WinChallenge(UserInfo user, int levelId)
    {
        // Sends the user id, the level id and then 1, 30 and 0. The ranking and daily-progress
        // tests count each call as one won challenge of that level.
        Post("pass_advance_challenge_level", user.id, levelId, 1, 30, 0);
    }

    static T Show<T>(string name) where T : HWindowBase
    {
        // Displays the window, runs one frame so its display logic takes effect, then casts. A
        // wrong T throws InvalidCastException.
        HWindowBase window = HWindowManager.Instance.GetWindow(name);
        window.Display();
        PlayerLoop.Step();
        return (T)window;
    }

    /// <summary>
    /// Execute returns empty text on success, so any message it returns fails the test and is
    /// shown.
    /// </summary>
    static void Click(string path) { Assert.Equal("", new Host().Execute("click " + path)); }

    /// <summary>
    /// Menus put their short messages in this non-window tip text, which the tests compare against.
    /// </summary>
    static string Tip() { return UITipsWindow.Instance.text_content_notwindow.text; }

    /// <summary>Runs frames until the condition holds, then one more, as a player sees the result before touching it.</summary>
    static bool Until(Func<bool> condition)
    {
        bool held = PlayerLoop.RunUntil(condition, 5);
        PlayerLoop.Step();
        return held;
    }

    /// <summary>
    /// Returns the T component of every item the list currently holds, in list order.
    /// </summary>
    static List<T> Rows<T>(UIListView list) { return list.Tolist().Select(r => r.GetComponent<T>()).ToList(); }

    [Fact]
    public void RankingTabsShowTheServersListsAndASearchShowsItsMatch()
    {
        // User a uploads two levels and b uploads one, which a wins twice. The tabs therefore have
        // different counts to order the two designers by.
        UserInfo a = Regist("设计师甲"), b = Regist("设计师乙");
        Upload(a, "甲一"); Upload(a, "甲二");
        int b1 = Upload(b, "乙一");
        WinChallenge(a, b1); WinChallenge(a, b1);
        UserInfoManager.userinfo = a;
        UIMainRankWindow rank = Show<UIMainRankWindow>("Canvas_Rank");
        Func<string[]> names = () => Rows<UIMainRankItem>(rank.listView).Select(r => r.playerName.text).ToArray();

        Assert.True(Until(() => names().Length == 2));
        // The tab shown on open puts b first. The weekly level tab then puts a first, so each tab
        // fetches and orders its own list.
        Assert.Equal(new[] { "设计师乙", "设计师甲" }, names());
        Click("Canvas_Rank/weekRoot/toggle_week_level");
        Assert.Equal(new[] { "设计师甲", "设计师乙" }, names());
        Click("Canvas_Rank/tabs/toggle_history");
        Click("Canvas_Rank/historyRoot/toggle_history_level");
        // The history level tab lists three rows, one per uploaded level: b's single level first,
        // then a's two. Row 0's second text is b's level name.
        Assert.Equal(new[] { "设计师乙", "设计师甲", "设计师甲" }, names());
        Assert.Equal("乙一", rank.listView.GetItem(0).GetComponentsInChildren<UIMainRankTextItem>()[0].texts[1].text);

        // Only b's name contains the typed text, so the search leaves exactly one row.
        new Host().Execute("type Canvas_Rank/inputfieldSearch 乙");
        Click("Canvas_Rank/btn_search");
        Assert.True(Until(() => names().Length == 1));
        Assert.Equal("设计师乙", names()[0]);
    }

    [Fact]
    public void RankingsFailedOnTheFirstOpeningAreFetchedOnTheNext()
    {
        UserInfo a = Regist("设计师甲");
        Upload(a, "甲一");
        UserInfoManager.userinfo = a;
        // This server is started and then stopped at once, so its URL gives a request that fails.
        HttpServer down = new HttpServer(0);
        down.Stop();
        HttpUrls.serverUrl = down.Url;
        UIMainRankWindow rank = Show<UIMainRankWindow>("Canvas_Rank");
        // The failure counts as shown once the tip window is active and its loading background has
        // gone.
        Assert.True(Until(() => UITipsWindow.Instance.windowStatus == WindowState.Active && !UITipsWindow.Instance.loadingBG.activeSelf));
        rank.Shut();
        // Pointing back to the live server and opening again must fetch the list, rather than keep
        // the empty state from the failed attempt.
        HttpUrls.serverUrl = server.Url;
        Show<UIMainRankWindow>("Canvas_Rank");
        Assert.True(Until(() => rank.listView.Tolist().Count == 1));
        Assert.Equal("设计师甲", Rows<UIMainRankItem>(rank.listView)[0].playerName.text);
    }

    [Fact]
    public void ClaimingAnAchievementMovesItToClaimed()
    {
        UserInfo a = Regist("玩家甲");
        Upload(a, "甲一");
        UserInfoManager.userinfo = a;
        UIMainAchevementWindow window = Show<UIMainAchevementWindow>("Canvas_Achievement");
        // With one upload, four achievements are listed and the first reads 1/1, which makes it
        // claimable.
        Assert.True(Until(() => window.listView.Tolist().Count == 4));
        UIMainAchevementItem first = Rows<UIMainAchevementItem>(window.listView)[0];
        Assert.Equal("上传1个关卡(1/1)", first.description.text);

        // The path resolves to the first cloned row under the content rect, which is the claimable
        // one.
        Click("Canvas_Achievement/listView/contentRect/UIMainAchevementItem(Clone)/btn");
        Assert.True(Until(() => Tip() == "领取成功，请检查邮箱信息"));
        // After the claim the same achievement has moved to the end of the list, with its button
        // hidden and its tick shown. The other three show no tick.
        UIMainAchevementItem last = Rows<UIMainAchevementItem>(window.listView).Last();
        Assert.Equal("上传1个关卡(1/1)", last.description.text);
        Assert.False(last.btn.gameObject.activeSelf);
        Assert.True(last.btn_gou.activeSelf);
        Assert.All(Rows<UIMainAchevementItem>(window.listView).Take(3), r => Assert.False(r.btn_gou.activeSelf));
    }

    [Fact]
    public void AllLevelsOpenedAgainTurnOnePageAClickAndStopAtAnEmptyPageWithTheDialog()
    {
        UserInfo a = Regist("玩家甲");
        Upload(a, "甲一");
        UserInfoManager.userinfo = a;
        // Three clicks on HiddentButton open the all-levels window, which is why the next line can
        // assert it is active without displaying it.
        Click("HiddentButton"); Click("HiddentButton"); Click("HiddentButton");
        UIMainAllLevelWindow window = (UIMainAllLevelWindow)HWindowManager.Instance.GetWindow("Canvas_AllLevel");
        Assert.Equal(WindowState.Active, window.windowStatus);
        Assert.True(Until(() => window.uilist.Tolist().Count == 1));
        // Shutting and displaying again must refill the list instead of leaving it empty.
        window.Shut();
        window.Display();
        Assert.True(Until(() => window.uilist.Tolist().Count == 1));

        Click("Canvas_AllLevel/toggleRoot/t1");
        Assert.True(Until(() => window.uilist.Tolist().Count == 1));
        // Next on a single-level list reaches an empty page. The tip appears and the list is
        // cleared.
        Click("Canvas_AllLevel/next");
        Assert.True(Until(() => Tip() == "没有下一页数据"));
        Assert.Empty(window.uilist.Tolist());
        Click("Canvas_AllLevel/front");
        Assert.True(Until(() => window.uilist.Tolist().Count > 0));
        // The extra half unit of run time makes sure no late reply adds a second row after the
        // front page returns.
        PlayerLoop.RunFor(0.5f);
        Assert.Single(window.uilist.Tolist());
        Assert.Equal("甲一", Rows<UIMineUploadItem>(window.uilist)[0].text_name.text);
    }

    [Fact]
    public void DeleteRemovesTheRow()
    {
        UserInfo a = Regist("玩家甲");
        Upload(a, "甲一"); Upload(a, "甲二");
        UserInfoManager.userinfo = a;
        UIMainAllLevelWindow window = Show<UIMainAllLevelWindow>("Canvas_AllLevel");
        Assert.True(Until(() => window.uilist.Tolist().Count == 2));

        Click("Canvas_AllLevel/uilist/contentRect/UIMineUploadItem(Clone)/btn_remove");
        // Removing first asks for confirmation in the tip window, and this button confirms it.
        Click("Canvas_Tip/panelRoot/content/Button_Okey(Clone)");
        Assert.True(Until(() => window.uilist.Tolist().Count == 1));
        Assert.Equal("甲二", Rows<UIMineUploadItem>(window.uilist)[0].text_name.text);
        List<UserLevelVo> left = new List<UserLevelVo>();
        // Reads the server's list directly to prove the delete reached the server, and did not
        // only remove the row from the UI.
        Post("get_allevel", a.id, 0, 1).Pakcet2Object(left);
        Assert.Equal(new[] { "甲二" }, left.Select(v => v.levelName));
    }

    [Fact]
    public void MyUploadsListWhatTheUserUploadedAndClaimingGoldMarksTheRowClaimed()
    {
        UserInfo a = Regist("玩家甲"), b = Regist("玩家乙");
        int a1 = Upload(a, "甲一");
        // b's win on a's level gives a something to claim, which shows as the row's gain object.
        WinChallenge(b, a1);
        UserInfoManager.userinfo = a;
        // The edit panel is opened on the new main window directly, then a frame runs before its
        // toggle is clicked.
        UIPanelEdit edit = HWindowManager.Instance.GetWindow("Canvas_newMain").OpenPanel("Panel_Edit").GetComponent<UIPanelEdit>();
        PlayerLoop.Step();
        Click("Canvas_newMain/Panel_Edit/toggleGroup/t1");
        // The test also waits for the preview texture, which is set after the row appears. Its
        // width of 3 comes from the capture built in Upload.
        Assert.True(Until(() => edit.unLoadList.Tolist().Count == 1 && Rows<UIUpLoadItem>(edit.unLoadList)[0].previewimage.texture != null));
        UIUpLoadItem row = Rows<UIUpLoadItem>(edit.unLoadList)[0];
        Assert.Equal("甲一", row.text_levelName.text);
        Assert.Equal(3, ((Texture2D)row.previewimage.texture).width);
        Assert.True(row.gain.activeSelf);

        Click("Canvas_newMain/Panel_Edit/unLoadList/contentRect/UIUpLoadItem(Clone)/btn_gold");
        Assert.True(Until(() => Tip() == "领取成功！"));
        // The list is refilled after the claim, so the row is looked up again instead of reusing
        // the earlier reference.
        Assert.True(Until(() => edit.unLoadList.Tolist().Count == 1 && Rows<UIUpLoadItem>(edit.unLoadList)[0].text_Tips.text == "已领取"));
        Assert.False(Rows<UIUpLoadItem>(edit.unLoadList)[0].gain.activeSelf);
    }

    [Fact]
    public void DailyProgressEnablesTheRewardButtonsOfTheCountsReached()
    {
        UserInfo a = Regist("玩家甲"), b = Regist("玩家乙");
        int b1 = Upload(b, "乙一");
        // Five wins of one level are what the window shows as progress 0.25, with only the first
        // of three reward buttons interactable.
        for (int i = 0; i < 5; i++) WinChallenge(a, b1);
        UserInfoManager.userinfo = a;
        UIMineLevelWindow window = Show<UIMineLevelWindow>("Canvas_MineUpLoad");
        Assert.True(Until(() => window.rewardProgress.value > 0));
        Assert.Equal(0.25f, window.rewardProgress.value);
        Assert.Equal(new[] { true, false, false }, window.rewardButtons.Select(v => v.interactable));
        Assert.All(window.rewardButtons, v => Assert.True(v.gameObject.activeSelf));
    }

    [Fact]
    public void MyLevelsWindowListsTheLocalDrafts()
    {
        EditSceneInfo map = new EditSceneInfo();
        map.PutMetaValue("set_LevelName", "草稿");
        // The draft is saved locally, and the window lists it by its set_LevelName meta.
        ChartManager.Instance.SaveScene("draft-1", map, false);
        UIMineLevelWindow window = Show<UIMineLevelWindow>("Canvas_MineUpLoad");
        Assert.Equal(new[] { "草稿" }, Rows<UIUnLoadItem>(window.unLoadList).Select(r => r.levelNameText.text));
    }

    [Fact]
    public void SelectingACharacterShowsItsName()
    {
        UIMainCharacterWindow window = Show<UIMainCharacterWindow>("Canvas_Character");
        Func<string> name = () => window.description.Find("Text_Name").GetComponent<Text>().text;
        Assert.Equal("Mr.Ball", name());
        // Toggle t3 changes both the name in the description and the first collect item's sprite.
        Click("Canvas_Character/toggleRoot/t3");
        Assert.Equal("Mr.Girl", name());
        Assert.Equal("role_Girl", Rows<UIMainCollectItem>(window.listView)[0].itemimg.sprite.name);
    }

    [Fact]
    public void DiscountedStoreGoodShowsItsDiscount()
    {
        List<StoreGoods> goods = new List<StoreGoods>();
        // The goods are fetched straight from the money-list URL, so the row below gets the same
        // data the store would.
        BerryNetObj.Instance.HttpGetBytes(HttpUrls.GetMoneyList, b => MessageData.CreateMessage(b).Pakcet2Object(goods), e => { });
        Assert.True(Until(() => goods.Count > 0));
        UIMainStoreWindow store = Show<UIMainStoreWindow>("Canvas_Store");
        store.listView.Init();
        UIMainCollectItem item = store.listView.AddItem<UIMainCollectItem>();
        // The row is filled by hand with the first good whose zhekou is non-zero. The test then
        // checks its discount label, both price texts and the extra object.
        item.SetInfo(goods.Find(v => v.zhekou != 0));
        Assert.Equal("-20%", item.text_border.text);
        Assert.Equal(("40", "50"), (item.text_goodprice.text, item.text_goodprice1.text));
        Assert.True(item.zengsongobj.activeSelf);
    }

    [Fact]
    public void RewardPopupStepsThroughTwoItems()
    {
        // Achievement "2" reward entries are turned into EmailReward values, and the popup steps
        // through them.
        List<EmailReward> rewards = ChartManager.Instance.GetAchievementById("2").reward.Select(v => new EmailReward(int.Parse(v.itemID), v.num)).ToList();
        UIGainItemWindow popup = UIGainItemWindow.Instance;
        popup.AddShowItem(rewards);
        Assert.Equal(("50", "ui_icon_gold"), (popup.txt_itemnum.text, popup.img_item.sprite.name));
        Click("Canvas_GainItem/nextBtn");
        // A click right after the popup opens leaves the first item showing.
        Assert.Equal("50", popup.txt_itemnum.text);
        PlayerLoop.RunFor(0.6f);
        // After 0.6 of run time, the click moves on to the second item.
        Click("Canvas_GainItem/nextBtn");
        Assert.Equal(("5", "ui_main_diamend"), (popup.txt_itemnum.text, popup.img_item.sprite.name));
        Assert.True(popup.backpanel.activeSelf);
        // 1.1 more of run time closes the back panel.
        PlayerLoop.RunFor(1.1f);
        Assert.False(popup.backpanel.activeSelf);
    }
}
