/*
 * Profile edit panel. On display it selects the avatar toggle from the user's heard value and puts
 * the current name in the input field. Submit checks the name's length and content, then posts the
 * user id, the name and the selected avatar index. On a reply of 0 it updates local user info and
 * refreshes the active window.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 修改用户信息界面
/// </summary>
public class UIPanelChangeInfo : UIPanelExtension
{
    public UIToggleRoot toggleGroup;

    public InputField inputField;

    public Button btnSubmint;

    public override void OnPanelCreate() {
        base.OnPanelCreate();
        btnSubmint.onClick.AddListener(ModifyInfo);
    }

    public override void OnPanelDisplay() {
        base.OnPanelDisplay();
        // heard is stored as a string and parsed to a toggle index, so it must hold digits only.
        toggleGroup.SetToggleIndex(int.Parse(UserInfoManager.userinfo.heard));
        inputField.text = UserInfoManager.userinfo.username;

    }

    public override void OnPanelShut() {
        base.OnPanelShut();
    }

    private void ModifyInfo() {

        // Accepted lengths are 2 to 15 characters. A 1-character or 16-character name is rejected
        // before any request is sent.
        if (inputField.text.Length < 2 || inputField.text.Length >= 16) {
            UITipsWindow.Instance.ShowDialog("名字的长度范围为2~15个字符", true);
        } else {
            if (GameUtils.StrCheck(inputField.text)) {
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("reset_nameAndhead"), (b) => {
                    int result = MessageData.CreateMessage(b).GetInt();
                    if (result == 0) {
                        UITipsWindow.Instance.ShowDialog("修改成功！", true);
                        // Local info is updated only after server success. It reads the toggle and
                        // input field at reply time, not at the time of the request.
                        UserInfoManager.userinfo.heard = toggleGroup.GetSelectIndex() + string.Empty;
                        UserInfoManager.userinfo.username = inputField.text + string.Empty;
                        Debug.Log(HWindowManager.Instance.GetActiveSingleWindow());
                        // Refreshes the active window so it can redraw from the updated user info.
                        HWindowManager.Instance.RefirshActiveWindow();
                    } else {
                        UITipsWindow.Instance.ShowDialog("修改失败！", true);
                    }
                }, (e) => {
                    UITipsWindow.Instance.ShowDialog(e, true);
                }, () => {
                    MessageData data = new MessageData();
                    data.AddInt(UserInfoManager.userinfo.id);
                    data.AddString(inputField.text);
                    data.AddString(toggleGroup.GetSelectIndex() + string.Empty);
                    return data;
                });
            } else {
                UITipsWindow.Instance.ShowDialog("输入内容不合法", true);
                return;
            }
        }
    }

    void Update()
    {
        
    }
}
