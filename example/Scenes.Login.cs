/*
 * Builds the Login scene in code: a GameCenter, an AudioManager, and Canvas_Login, whose four
 * panels get their fields and buttons wired into CanvasLogin. Only panel_login is DefaultDisplay;
 * the register, recover and change-password panels are DefaultShut. A VersionController is then
 * tied to the login canvas. Loading holds just a canvas with UILoaingScene.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The first scene: GameCenter, AudioManager, Canvas_Login with its four panels and the version check with
    /// its tip panel (text, button), ready panel (account text) and progress slider, hidden until the flow shows them.</summary>
    static void Login()
    {
        new GameObject("GameCenter", typeof(GameCenter));
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager));
        var login = new GameObject("Canvas_Login").AddComponent<CanvasLogin>();
        // panel is reused: each assignment makes it the parent for the Part calls that follow,
        // until the next panel replaces it.
        Transform panel = (login.panel_login = Panel(login, "panel_login", PanelDisplayType.DefaultDisplay)).transform;
        login.input_loginUsername = Part<InputField>(panel, "input_loginUsername");
        login.input_loginPassword = Part<InputField>(panel, "input_loginPassword");
        login.btn_login = Part<Button>(panel, "btn_login");
        login.btn_lastPassword = Part<Button>(panel, "btn_lastPassword");
        panel = (login.panel_regist = Panel(login, "panel_regist", PanelDisplayType.DefaultShut)).transform;
        login.input_registUsername = Part<InputField>(panel, "input_registUsername");
        login.input_registPassword = Part<InputField>(panel, "input_registPassword");
        login.input_registNickName = Part<InputField>(panel, "input_registNickName");
        login.btn_Regist = Part<Button>(panel, "btn_Regist");
        panel = (login.panel_lastpassword = Panel(login, "panel_lastpassword", PanelDisplayType.DefaultShut)).transform;
        login.input_lastUsername = Part<InputField>(panel, "input_lastUsername");
        login.input_verifyCode = Part<InputField>(panel, "input_verifyCode");
        login.btn_getVerify = Part<Button>(panel, "btn_getVerify");
        // The caption is set on a Text child of the button, not on the button itself.
        Part<Text>(login.btn_getVerify.transform, "Text").text = "获取验证码";
        login.btn_lastbtn = Part<Button>(panel, "btn_lastbtn");
        panel = (login.panel_changepassword = Panel(login, "panel_changepassword", PanelDisplayType.DefaultShut)).transform;
        login.input_newPassword = Part<InputField>(panel, "input_newPassword");
        login.input_newPasswrod2 = Part<InputField>(panel, "input_newPasswrod2");
        login.btn_changePassword = Part<Button>(panel, "btn_changePassword");

        // The version objects come after the login canvas, because VersionController is given that
        // canvas's object.
        var version = new GameObject("VersionController").AddComponent<VersionController>();
        version.LoginCanvas = login.gameObject;
        version.TipPanel = Hidden(version, "TipPanel");
        version.tipPanelText = Part<Text>(version.TipPanel.transform, "tipPanelText");
        version.btn = Part<Button>(version.TipPanel.transform, "btn");
        version.readyPanel = Hidden(version, "readyPanel");
        version.currentAccount = Part<Text>(version.readyPanel.transform, "currentAccount");
        // The Slider goes on the object Hidden returns, so it shares that object's hidden state.
        version.slider = Hidden(version, "slider").AddComponent<Slider>();
    }

    /// <summary>The loading scene that GameCenter.LoadSceneAsync passes through.</summary>
    static void Loading()
    {
        new GameObject("Canvas_Loading").AddComponent<UILoaingScene>();
    }
}
