/*
 * Holds the user info panel's avatar image, name text and rename button; no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelUserInfo : UIPanel
{
    public Image img_user;
    public Text txt_user;
    public Button btn_changenickname;
}
