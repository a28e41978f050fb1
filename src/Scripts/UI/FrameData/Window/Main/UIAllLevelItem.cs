/*
 * Shows one user-made level in a list. Pressing its start button downloads the level bytes from
 * levelURL and unpacks them into GameCenter's mEditSceneInfo. It then switches to the "EditScene"
 * scene in gaming status. SetLevel must run before the button is pressed, because the click reads
 * level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
//所有关卡的单项
public class UIAllLevelItem : MonoBehaviour
{
    private UserLevel level;
    public Button btn_start;
    public Text txt_levelName;
    public Text txt_levelUser;
    // Use this for initialization
    void Start()
    {
        btn_start.onClick.AddListener(OnStartClick);
    }

    public void SetLevel(UserLevel level)
    {
        this.level = level;
        txt_levelName.text = level.levelName;
        txt_levelUser.text = level.levelUser;
    }
    /// <summary>
    /// Shows a loading tip first. On success, the game status is set before the bytes are unpacked
    /// and the scene load starts. On failure, the error text is shown, and its dialog button shuts
    /// the tips window.
    /// </summary>
    private void OnStartClick()
    {
        UITipsWindow.Instance.ShowDialog("正在加载关卡。。。", () => {  });
        //加载场景
        BerryNetObj.Instance.HttpGetBytes(level.levelURL, (byte[] bytes) => {
            GameCenter.Instance.GameStatus = GameStatus.Gaming;
            MessageData data = new MessageData(bytes);
            data.Pakcet2Object(GameCenter.Instance.mEditSceneInfo);
            GameCenter.Instance.LoadSceneAsync("EditScene");
        }, (String error) => {
            UITipsWindow.Instance.ShowDialog(error, () => {
                UITipsWindow.Instance.Shut();
            });
        });
    }
}
