/*
 * Form that binds a username and password to the current visitor account. Both fields are cleared
 * each time it is displayed. The bind button checks the lengths, posts the user id, username and
 * password, and on success copies the reply into the shared user info and opens another panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMainSetBindAccount : UIPanel
{
    public InputField input_username;
    public InputField input_password;
    public Button btn_bind;
    protected override void OnDisplay()
    {
        base.OnDisplay();
        input_username.text = string.Empty;
        input_password.text = string.Empty;
    }
    protected override void OnCreate()
    {
        base.OnCreate();
        btn_bind.onClick.AddListener(() =>
        {
            // The username must be 4 to 10 characters and the password 6 to 16, inclusive. A
            // 3-character name or a 17-character password shows chart text 100502 and sends
            // nothing.
            if (input_username.text.Length < 4 || input_username.text.Length > 10 || input_password.text.Length < 6 || input_password.text.Length > 16)
            {
                UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("100502").content, true);
                return;
            }
            UITipsWindow.Instance.ShowDialog("loading..", true);
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.BindVisitorAccount,
                (byte[] b) =>
                {
                    UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("1200102").content, true);
                    MessageData data = MessageData.CreateMessage(b);
                    // The reply is written into the shared UserInfoManager.userinfo object before
                    // the next panel opens.
                    data.Pakcet2Object(UserInfoManager.userinfo);

                    windowParent.OpenPanel("Panel_wsxy");
                }, (e) =>
                {
                    UITipsWindow.Instance.ShowDialog(e, true);
                }, () =>
                  {
                      MessageData message = new MessageData();
                      message.AddInt(UserInfoManager.userinfo.id);
                      message.AddString(input_username.text);
                      message.AddString(input_password.text);
                      return message;
                  });

        });

    }
}
