/*
 * Drives the game's start-up from the host's first scene against an in-process HTTP server, one
 * scenario per test. Each test first sets server state (main version, published resource package,
 * accounts), then starts the host and pumps frames with Until until a UI or scene condition holds.
 * Input goes through host command strings such as click, type and invoke. The constructor points
 * HttpUrls at this test's server and clears VersionFileManager's static instance field, so state
 * from an earlier test is not reused. Dispose stops the server before the base class cleans up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start of the game from the host's first scene against the server stand-in: version check, resource
/// update, saved account, guest and account login, registration, password recovery.</summary>
public class StartTests : GameTest
{
    /// <summary>
    /// Built per test instance; its Url is read in the constructor, before the host starts.
    /// </summary>
    readonly HttpServer server = new HttpServer(0);
    readonly Host host = new Host();

    public StartTests()
    {
        // The URL field is static, so it must be set for every test instance or requests would go
        // to another test's stopped server.
        HttpUrls.serverUrl = server.Url;
        // The field is non-public and static, so reflection is the only way to clear it; left set,
        // it would keep the previous test's object.
        typeof(VersionFileManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public override void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    /// <summary>Runs frames until the condition holds; the download, decompression and extraction run on threads in real time.</summary>
    static bool Until(Func<bool> condition)
    {
        // The limit is wall-clock time, not frames, because work on other threads does not advance
        // with PlayerLoop.Step.
        Stopwatch watch = Stopwatch.StartNew();
        // The condition is checked before the first step, so a condition that already holds
        // returns true without running a frame.
        while (!condition())
        {
            // Returns false instead of throwing, so each call is wrapped in Assert.True.
            if (watch.Elapsed.TotalSeconds > 10) return false;
            PlayerLoop.Step();
            // The short sleep gives the worker threads time between frames.
            Thread.Sleep(1);
        }
        return true;
    }

    static GameObject Find(string path) { return GameObject.Find(path); }

    static string Text(string path) { return Find(path).GetComponent<Text>().text; }

    static string Content(string id) { return ChartManager.Instance.GetTextInfoByID(id).content; }

    static bool LoginShown() { return HWindowManager.Instance.GetWindow("Canvas_Login").windowStatus == WindowState.Active; }

    void Run(params string[] lines)
    {
        // An empty result means the command succeeded; any other text is the error, and the
        // assertion fails on the command that produced it.
        foreach (string line in lines) Assert.Equal("", host.Execute(line));
    }

    HttpServer.Account Account(string name)
    {
        // The device matches this machine and the id is 20001, so a saved usercode of 20001 or a
        // password login finds this account. Tests change device or read verifyCode through the
        // returned object.
        var a = new HttpServer.Account { device = SystemInfo.deviceUniqueIdentifier, password = "secret1", info = new UserInfo { id = 20001, username = name } };
        server.Accounts.Add(a);
        return a;
    }

    [Fact]
    public void StartShowsTheLoginWindow()
    {
        host.Start();
        Assert.True(Until(LoginShown));
        // With no newer version and no resource, neither the tip panel nor the ready panel is
        // created.
        Assert.Null(Find("VersionController/TipPanel"));
        Assert.Null(Find("VersionController/readyPanel"));
    }

    [Fact]
    public void NewerMainVersionShowsTheTipPanel()
    {
        server.MainVersion = "1.1";
        host.Start();
        Assert.True(Until(() => Find("VersionController/TipPanel") != null));
        // The tip must name the newer version, and the login window stays hidden.
        Assert.Contains("1.1", Text("VersionController/TipPanel/tipPanelText"));
        Assert.False(LoginShown());
    }

    [Fact]
    public void ResourceUpdateIsDownloadedDecompressedExtractedAndRecorded()
    {
        server.PublishResource("2");
        host.Start();
        Assert.True(Until(() => Find("VersionController/TipPanel") != null));
        // The tip begins with the version line, then the notice text published with the resource.
        Assert.StartsWith("version: 2\n资源更新 2", Text("VersionController/TipPanel/tipPanelText"));
        Run("click VersionController/TipPanel/btn");
        Assert.True(Until(LoginShown));

        // After the button is clicked, the update lands under the cache folder: the notice and the
        // config version file are written, and the intermediate package files are gone.
        string cache = Path.Combine(folder, "AssetCache");
        Assert.Equal("资源版本 2", File.ReadAllText(Path.Combine(cache, "notice.txt")));
        Assert.Equal("2", File.ReadAllText(Path.Combine(cache, "Config", "version.txt")));
        Assert.False(File.Exists(Path.Combine(cache, "asset.zupk")) || File.Exists(Path.Combine(cache, "asset.upk")));
        // A new VersionFileManager reads version 2 back from disk, not from memory.
        Assert.Equal("2", new VersionFileManager().GetCurrentVersionInfo().versionCode);
    }

    /// <summary>A package that does not decompress, or one with an entry outside the cache: the error shows, nothing is written there.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BadResourcePackageShowsItsError(bool escaping)
    {
        // The package holds an entry at ../escaped.txt, which would resolve to the test folder
        // beside AssetCache.
        server.PublishResource("2", new Dictionary<string, string> { { "../escaped.txt", "x" } });
        // Without escaping, the package bytes are replaced by three bytes, so decompression runs
        // past the end of the stream.
        if (!escaping) server.Packages["asset2.zupk"] = new byte[] { 1, 2, 3 };
        host.Start();
        Assert.True(Until(() => Find("VersionController/TipPanel") != null));
        Run("click VersionController/TipPanel/btn");

        string error = escaping ? "资源包中的路径不在解包目录内" : "Unable to read beyond the end of the stream.";
        Assert.True(Until(() => Text("VersionController/tipstext").StartsWith(error)));
        // This is the folder the ../ entry would reach from AssetCache.
        Assert.False(File.Exists(Path.Combine(folder, "escaped.txt")));
        Assert.False(LoginShown());
    }

    [Fact]
    public void SavedAccountShowsTheReadyPanelAndOpensMain()
    {
        Account("berry");
        // The saved usercode equals the account id, so start-up shows the ready panel instead of
        // the login window.
        ChartManager.Instance.PutAndSaveSetingValue("usercode", "20001");
        host.Start();
        Assert.True(Until(() => Find("VersionController/readyPanel") != null));
        Assert.EndsWith("20001", Text("VersionController/readyPanel/currentAccount"));
        Assert.False(LoginShown());
        Run("invoke VersionController LoadMain");
        Assert.True(Until(() => host.Execute("scene") == "Main"));
    }

    [Fact]
    public void GuestLoginOpensMainWithTheUsersId()
    {
        host.Start();
        Assert.True(Until(LoginShown));
        Run("click Canvas_Login/btn_toggle_visitor");
        Assert.True(Until(() => host.Execute("scene") == "Main"));
        // A guest login creates exactly one server account. Its id becomes the current user and is
        // saved as the usercode setting in string form.
        HttpServer.Account guest = Assert.Single(server.Accounts);
        Assert.Equal(guest.info.id, UserInfoManager.userinfo.id);
        Assert.Equal(guest.info.id + "", ChartManager.Instance.GetSetingValue("usercode"));
    }

    [Fact]
    public void AccountLoginFromAnotherDeviceChecksThePasswordAndOpensMainAsThatUser()
    {
        HttpServer.Account a = Account("mira88");
        // A different device means the account can only be reached by username and password.
        a.device = "another-device";
        host.Start();
        Assert.True(Until(LoginShown));
        Run("type Canvas_Login/panel_login/input_loginUsername mira88", "type Canvas_Login/panel_login/input_loginPassword wrong12",
            "click Canvas_Login/panel_login/btn_login");
        // A wrong password shows the error in the tip dialog, and the scene stays Login.
        Assert.True(Until(() => Text("Canvas_Tip/panelRoot/text_content") == "用户名或密码错误\n"));
        Assert.Equal("Login", host.Execute("scene"));

        Run("type Canvas_Login/panel_login/input_loginPassword secret1", "click Canvas_Login/panel_login/btn_login");
        Assert.True(Until(() => host.Execute("scene") == "Main"));
        Assert.Equal(("mira88", 20001), (UserInfoManager.userinfo.username, UserInfoManager.userinfo.id));
        // A successful login moves the account to this device without creating a second account.
        Assert.Equal((SystemInfo.deviceUniqueIdentifier, 1), (a.device, server.Accounts.Count));
    }

    [Fact]
    public void RegistrationChecksTheConfirmationThenLogsIn()
    {
        host.Start();
        Assert.True(Until(LoginShown));
        // The nickname field serves as the password confirmation here; secret2 does not match
        // secret1.
        Run("click Canvas_Login/btn_toggle_regist", "type Canvas_Login/panel_regist/input_registUsername berry",
            "type Canvas_Login/panel_regist/input_registPassword secret1", "type Canvas_Login/panel_regist/input_registNickName secret2",
            "click Canvas_Login/panel_regist/btn_Regist");
        // The mismatch message appears at once, without waiting for frames, and nothing reaches
        // the server.
        Assert.Equal(Content("100504"), Text("Canvas_Tip/text_parent/text_content_notwindow"));
        Assert.Empty(server.Accounts);

        Run("type Canvas_Login/panel_regist/input_registNickName secret1", "click Canvas_Login/panel_regist/btn_Regist");
        Assert.True(Until(() => host.Execute("scene") == "Main"));
        HttpServer.Account a = Assert.Single(server.Accounts);
        Assert.Equal(("berry", "secret1", SystemInfo.deviceUniqueIdentifier), (a.info.username, a.password, a.device));
        Assert.Equal(("berry", a.info.id), (UserInfoManager.userinfo.username, UserInfoManager.userinfo.id));
    }

    [Fact]
    public void PasswordIsChangedWithTheVerifyCodeAndAMatchingConfirmationThenLogsIn()
    {
        HttpServer.Account a = Account("berry");
        host.Start();
        Assert.True(Until(LoginShown));
        Run("click Canvas_Login/panel_login/btn_lastPassword", "type Canvas_Login/panel_lastpassword/input_lastUsername berry",
            "click Canvas_Login/panel_lastpassword/btn_getVerify");
        // Wait until the server has stored a code; the get-code button is disabled while it
        // counts.
        Assert.True(Until(() => a.verifyCode != null));
        Assert.False(Find("Canvas_Login/panel_lastpassword/btn_getVerify").GetComponent<Button>().interactable);
        Run("type Canvas_Login/panel_lastpassword/input_verifyCode " + a.verifyCode, "click Canvas_Login/panel_lastpassword/btn_lastbtn");
        Assert.True(Until(() => Find("Canvas_Login/panel_changepassword") != null));
        // newpassword13 does not match newpassword12, so the change must be refused.
        Run("type Canvas_Login/panel_changepassword/input_newPassword newpassword12", "type Canvas_Login/panel_changepassword/input_newPasswrod2 newpassword13",
            "click Canvas_Login/panel_changepassword/btn_changePassword");
        Assert.Equal(Content("100504"), Text("Canvas_Tip/text_parent/text_content_notwindow"));
        // Ten frames give any request time to arrive; the password must still be the old one.
        PlayerLoop.Step(10);
        Assert.Equal("secret1", a.password);

        Run("type Canvas_Login/panel_changepassword/input_newPasswrod2 newpassword12", "click Canvas_Login/panel_changepassword/btn_changePassword");
        // With matching entries, message 100510 appears and the server holds the new password,
        // which then logs in.
        Assert.True(Until(() => Text("Canvas_Tip/text_parent/text_content_notwindow") == Content("100510")));
        Assert.Equal("newpassword12", a.password);
        Run("click Canvas_Login/btn_toggle_login", "type Canvas_Login/panel_login/input_loginUsername berry",
            "type Canvas_Login/panel_login/input_loginPassword newpassword12", "click Canvas_Login/panel_login/btn_login");
        Assert.True(Until(() => host.Execute("scene") == "Main"));
        Assert.Equal(("berry", 20001), (UserInfoManager.userinfo.username, UserInfoManager.userinfo.id));
    }
}
