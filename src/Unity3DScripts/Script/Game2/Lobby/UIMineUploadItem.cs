/*
 * Drives one row of the player's own level list. SetLevelInfo stores a UserLevelVo and shows its
 * name, author and jackpot, and both buttons then act on that stored level. The edit button
 * branches on the shared UIMainAllLevelWindow.selectIndex: when it is 1 it asks for a new jackpot
 * and posts it, otherwise it downloads the level data and opens EditScene for network editing. The
 * remove button asks for confirmation, posts a delete request and, on a zero status, asks the
 * all-levels window to drop this row.
 */
using Assets.Script.Common;
using Assets.Script.Configs;
using Assets.Script.Game2.Manager;
using BerryNet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMineUploadItem : MonoBehaviour
{
    /// <summary>
    /// Set only by SetLevelInfo and read by both click handlers, so SetLevelInfo has to run before
    /// either button is pressed.
    /// </summary>
    private UserLevelVo levelItem;
    public Text text_name;
    public Text textAuthor;
    public Text text_upDate;
    public Button btn_edit;
    public Button btn_remove;
    // Use this for initialization
    void Start()
    {
        // Handlers are registered once and read levelItem at click time, so calling SetLevelInfo
        // again retargets them without rebinding.
        btn_edit.onClick.AddListener(OnEditClick);
        btn_remove.onClick.AddListener(OnRemoveClick);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SetLevelInfo(UserLevelVo level)
    {
        levelItem = level;
        text_name.text = level.levelName;
        textAuthor.text = level.name;
        text_upDate.text = level.jackpot+"";
    }

    void OnEditClick()
    {

        // Mode 1 of the all-levels window edits the jackpot; any other mode opens the level in the
        // editor.
        if(UIMainAllLevelWindow.selectIndex == 1)
        {
            UITipsWindow.Instance.ShowDialog(string.Empty, delegate ()
             {
                 string inputText = UITipsWindow.Instance.input.text;
                 int value = 0;
                 // Non-numeric input, such as "abc" or an empty field, only closes the dialog;
                 // input "500" is sent as 500.
                 if (int.TryParse(inputText, out value))
                 {
                     BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("update_level_jackpot"), delegate (byte[] b)
                     {
                         // The local copy and the label change only after the server answers, so a
                         // failed post leaves the old jackpot shown.
                         levelItem.jackpot = value;
                         text_upDate.text = value + "";
                     }, delegate (string e)
                     {
                         UITipsWindow.Instance.ShowDialog(e, true);
                     }, delegate ()
                     {
                         // Request body: user id, level id, the constant 1, then the new jackpot,
                         // written as four ints in that order.
                         MessageData messageData = new MessageData();
                         messageData.AddInt(UserInfoManager.userinfo.id);
                         messageData.AddInt(levelItem.levelId);
                         messageData.AddInt(1);
                         messageData.AddInt(value);
                         return messageData;
                     });
                 }
                 else
                 {
                     UITipsWindow.Instance.Shut();
                 }
             }, delegate ()
             {
             }, TipWindowType.Input, "修改名为 <color=#FF0000>" + levelItem.levelName + "</color>关卡的奖池？");
        }
        else
        {
            UITipsWindow.Instance.ShowDialog("正在加载关卡请稍后。。。", delegate ()
             {
             }, string.Empty);
            BerryNetObj.Instance.HttpGetBytes(levelItem.levelurl, delegate (byte[] bytes)
            {
                UITipsWindow.Instance.Shut();
                MessageData mes = new MessageData(bytes);
                // Scene data and the current level are stored on GameCenter before the scene load
                // starts, so EditScene can read them in EditNet mode.
                mes.Pakcet2Object(GameCenter.Instance.mEditSceneInfo);
                GameCenter.Instance.GameStatus = GameStatus.EditNet;
                GameCenter.Instance.currentNetlevelItem = levelItem;
                GameCenter.Instance.LoadSceneAsync("EditScene");
            }, delegate (string error)
            {
                UITipsWindow.Instance.ShowDialog(error, delegate ()
                {
                    UITipsWindow.Instance.Shut();
                }, string.Empty);
            });
        }

    }

    void OnRemoveClick()
    {
        UITipsWindow.Instance.ShowDialog("您确定要删除名为<color=#FF0000>" + levelItem.levelName + "</color>的关卡吗？", delegate ()
        {
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("delete_level"), delegate (byte[] bytes)
            {
                // The reply's first int is a status: only 0 removes this row, and any other value
                // leaves the list unchanged without a message.
                MessageData messageData = MessageData.CreateMessage(bytes);
                if (messageData.GetInt() == 0)
                {
                    (HWindowManager.Instance.GetWindow("Canvas_AllLevel") as UIMainAllLevelWindow).RemoveLevelItem(gameObject);
                    Debug.LogError("删除");
                }
            }, delegate (string error)
            {
                UITipsWindow.Instance.ShowDialog(error, delegate ()
                {
                    UITipsWindow.Instance.Shut();
                }, string.Empty);
            }, delegate ()
            {
                // Body: user id, level id and the all-levels window's current selectIndex.
                MessageData messageData = new MessageData();
                messageData.AddInt(UserInfoManager.userinfo.id);
                messageData.AddInt(levelItem.levelId);
                messageData.AddInt(UIMainAllLevelWindow.selectIndex);
                return messageData;
            });
        }, delegate ()
        {
            UITipsWindow.Instance.Shut();
        }, TipWindowType.Dialog, string.Empty);
    }
}
