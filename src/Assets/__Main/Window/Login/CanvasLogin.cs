/*
 * Drives the login window's panels for login, registration, forgotten password and password
 * change, plus a visitor entry. Every request goes through BerryNetObj.Instance.HttpPostBytes with
 * a URL, a success callback that receives the response bytes, an error callback and a builder that
 * returns the payload; texts come from ChartManager by ID. A successful login, visitor entry or
 * registration fills UserInfoManager.userinfo from the response, saves its id as the "usercode"
 * setting and loads the "Main" scene. The password reset runs in order: request a code, verify it,
 * then change the password, which reuses the forgot-password username field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasLogin : HWindowBase
{
    public Button btn_toggle_login;
    public Button btn_toggle_regist;
    public Button btn_toggle_visitor;

    [Header("登录面板")]
    public UIPanel panel_login;
    public InputField input_loginUsername;
    public InputField input_loginPassword;
    public Button btn_login;
    public Button btn_lastPassword;

    [Header("注册面板")]
    public UIPanel panel_regist;
    public InputField input_registUsername;
    public InputField input_registPassword;
    public InputField input_registNickName;
    public Button btn_Regist;

    [Header("忘记密码面板")]
    public UIPanel panel_lastpassword; 
    public InputField input_lastUsername; 
    public InputField input_verifyCode;
    public Button btn_getVerify;
    public Button btn_lastbtn;
    [Header("修改密码面板")]
    public UIPanel panel_changepassword;
    public InputField input_newPassword;
    public InputField input_newPasswrod2;
    public Button btn_changePassword;

    [Header("选择服务器")]
    public UIToggleRoot toggleRoot;

    protected override void OnCreate()
    {
        base.OnCreate();
        // An empty setting leaves the audio state unchanged; a stored value must read "true" or
        // "false" in any letter case, because bool.Parse throws otherwise.
        string audio_set = ChartManager.Instance.GetSetingValue("audio_set");
        if (audio_set != string.Empty)
        {
            AudioManager.Instance.SetAudioStatus(bool.Parse(audio_set));
        }
    }
    void Start()
    {
        btn_login.onClick.AddListener(OnLoginClick);
        btn_Regist.onClick.AddListener(OnRegistClick);
        btn_getVerify.onClick.AddListener(OnGetVerfiyClick);
        btn_lastPassword.onClick.AddListener(OnLastPassClick);
        btn_changePassword.onClick.AddListener(OnChangePasswordClick);
        // Verifies the code: username and code are read at click time, and on success the
        // change-password panel opens without the response body being inspected.
        btn_lastbtn.onClick.AddListener(()=> {
            string username = input_lastUsername.text;
            string verifyCode = input_verifyCode.text;
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.VerifyChangePassword, (b) => {
                panel_changepassword.Display();
               
            }, (e) => { UITipsWindow.Instance.ShowDialog(e, true); }, () => {
                MessageData messageData = new MessageData();
                messageData.AddString(username);
                messageData.AddString(verifyCode);
                return messageData; 
            });
        });

        // The tab buttons tint the chosen tab white and the other gray, then clear every input
        // field.
        btn_toggle_login.onClick.AddListener(() => {
            panel_login.Display();
            btn_toggle_login.GetComponent<Image>().color = Color.white;
            btn_toggle_regist.GetComponent<Image>().color = Color.gray;
            ClearInputText();
        });
        btn_toggle_regist.onClick.AddListener(() => {
            panel_regist.Display();
            btn_toggle_login.GetComponent<Image>().color = Color.gray;
            btn_toggle_regist.GetComponent<Image>().color = Color.white;
            ClearInputText();
        });
        btn_toggle_visitor.onClick.AddListener(() => {
            // Visitor entry sends only the device's unique identifier as payload. On error only
            // the loading dialog closes; on success the response is unpacked with CreateMessage
            // and Pakcet2Object rather than the constructor that login uses.
            UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"),(b) => {
                MessageData msg = MessageData.CreateMessage(b);
                msg.Pakcet2Object(UserInfoManager.userinfo);
                ChartManager.Instance.PutAndSaveSetingValue("usercode", UserInfoManager.userinfo.id + string.Empty);
                GameCenter.Instance.LoadSceneAsync("Main");
                
            } ,(e) => { UITipsWindow.Instance.CloseDialogLoading(); },()=> {
               
               return SystemInfo.deviceUniqueIdentifier;
            });
        });
    }

    public void OnLastPassClick()
    {
        panel_lastpassword.Display();
    }

    public void OnGetVerfiyClick()
    {
        // The button stays disabled for the whole countdown, whether or not the request succeeds.
        btn_getVerify.interactable = false;
        string username= input_lastUsername.text;
        Text countdown= btn_getVerify.GetComponentInChildren<Text>();

        // A successful response is ignored, and errors show text 100511.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetVerifyCode, (b) => { },
            (e) => { UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100511").content, true); },()=> {
            MessageData messageData = new MessageData();
            messageData.AddString(username);
            return messageData;
        });

        // HTimer.IntervalTiming with 60 and 1 writes each value it reports into the button label,
        // then its end callback re-enables the button and restores the caption.
        StartCoroutine(HTimer.IntervalTiming(60, 1, (t) => { countdown.text = t + string.Empty; }, () => {
            btn_getVerify.interactable = true;
            countdown.text = ChartManager.Instance.GetTextInfoByID("100202").content; 
        }));

    }


    public void OnChangePasswordClick()
    {
        // Both new-password entries must match before anything is sent.
        if (input_newPassword.text != input_newPasswrod2.text)
        {
            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100504").content, true);
            return;
        }
        UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.ChangePassword, (b) => 
        {
            UITipsWindow.Instance.CloseDialogLoading();
            // Only a body that decodes as UTF-8 "1" counts as success; any other body just closes
            // the loading dialog.
            string result = System.Text.Encoding.UTF8.GetString(b);
            if (result == "1")
            {
                UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100510").content,true);
                panel_login.Display();
                btn_toggle_login.GetComponent<Image>().color = Color.white;
                btn_toggle_regist.GetComponent<Image>().color = Color.gray;
                ClearInputText();
            }
        }, (e) => { UITipsWindow.Instance.CloseDialogLoading(); UITipsWindow.Instance.ShowDialog(e+"\n", () => { } , string.Empty); }, () => 
        {
            // The fields are read when the builder runs, not at click time; the username comes
            // from the forgot-password panel, so that field must still hold the name verified
            // earlier.
            string username=input_lastUsername.text;
            string password=input_newPassword.text;
            MessageData messageData = new MessageData();
            messageData.AddString(username);
            messageData.AddString(password);
            return messageData;
        });
    }


    public void OnLoginClick()
    {

        string username = input_loginUsername.text;
        string password = input_loginPassword.text;

        // The bounds are inclusive: the username needs 4 to 10 characters and the password 4 to
        // 16, so "abc" is rejected.
        if (username.Length >= 4 && username.Length <= 10 && password.Length >= 4 && password.Length <= 16)
        {
           
            // Holds the entered credentials for the payload builder below.
            UserLogin userlogin = new UserLogin(username, password);
            UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("login"), (b) => {
                
                UITipsWindow.Instance.CloseDialogLoading();
                UITipsWindow.Instance.Shut();
                // The constructor and Packet2Bean fill the shared user info before its id is
                // saved.
                MessageData msg = new MessageData(b);
                msg.Packet2Bean(UserInfoManager.userinfo);
                ChartManager.Instance.PutAndSaveSetingValue("usercode", UserInfoManager.userinfo.id+string.Empty);
                GameCenter.Instance.LoadSceneAsync("Main");
                
            }, (e) => { UITipsWindow.Instance.CloseDialogLoading();   UITipsWindow.Instance.ShowDialog(e+"\n", () => { UITipsWindow.Instance.Shut(); } , string.Empty); }, ()=> 
                {
                    // The payload order is device identifier, username, password.
                    MessageData msg = new MessageData();
                    msg.AddString(SystemInfo.deviceUniqueIdentifier);
                    msg.AddString(userlogin.username);
                    msg.AddString(userlogin.password);
                    return msg; 
                });
        }
        else
        {
            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100404").content, () => { UITipsWindow.Instance.Shut(); }, string.Empty);
            return;
        }

    }

    public void OnRegistClick()
    {
        string username = input_registUsername.text;
        string password = input_registPassword.text;
        string nickname = input_registNickName.text;
        // Registration needs a password of at least 6 characters, more than the 4 that login
        // accepts.
        if (username.Length < 4 || username.Length > 10)
        {
            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100404").content, true);
            return;
        }
        if (password.Length < 6 || password.Length > 16)
        {
            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100405").content, true);
            return;
        }
        // The third input must repeat the password exactly; a mismatch shows the same text ID as
        // mismatched new passwords.
        if (password != nickname)
        {
            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100504").content, true);
            return;
        }
        UITipsWindow.Instance.ShowDialogLoading(ChartManager.Instance.GetTextInfoByID("100508").content);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.RegistUrl,(b) => {
            // On success a fixed registration message is shown, followed by the same user-info,
            // usercode and scene steps as login.
            UITipsWindow.Instance.ShowDialog("注册成功！", true);
            MessageData msg = new MessageData(b);
            msg.Packet2Bean(UserInfoManager.userinfo);
                ChartManager.Instance.PutAndSaveSetingValue("usercode", UserInfoManager.userinfo.id+string.Empty);
                GameCenter.Instance.LoadSceneAsync("Main");
        } ,(e)=> { UITipsWindow.Instance.ShowDialog(e,true); },()=> {
            // Here the payload order is username, password, device identifier, unlike login.
            MessageData msg = new MessageData();
            msg.AddString(username);
            msg.AddString(password);
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg; 
        } );

    }


    public void ClearInputText()
    {
        // Empties all nine inputs across every panel, including the username that the
        // change-password request reads.
        input_lastUsername.text = string.Empty;
        input_loginPassword.text = string.Empty;
        input_loginUsername.text = string.Empty;
        input_newPassword.text = string.Empty;
        input_newPasswrod2.text = string.Empty;
        input_registNickName.text = string.Empty;
        input_registPassword.text = string.Empty;
        input_registUsername.text = string.Empty;
        input_verifyCode.text = string.Empty;
    }


    void Update()
    {

    }
}
