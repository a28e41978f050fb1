/*
 * Shows one uploaded level with its preview and reward state, and lets the player claim the
 * jackpot or play-test the level. setInfo stores the level, starts an asynchronous preview
 * download and sets up the gold button according to isfirstpass. The start button, wired in Start,
 * loads the stored level into EditScene in Test mode. The preview is rebuilt from the level file
 * itself by decoding its base64 "capture" meta value.
 */
using Assets.Script.Game2.Manager;
using BerryNet;
using UnityEngine;
using UnityEngine.UI;

public class UIUpLoadItem : MonoBehaviour
{

    public RawImage previewimage;
    public Text text_levelName;
    public Text text_gold;
    public Text text_Tips;
    public GameObject gain;

    public Button btn_gold;
    public Button btn_start;
    /// <summary>
    /// Set by setInfo and read by LoadLevel, so setInfo has to run before the start button is
    /// pressed.
    /// </summary>
    private UserLevelVo userLevel;

    // Use this for initialization
    void Start()
    {

        btn_start.onClick.AddListener(() =>
        {
            LoadLevel();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setInfo(UserLevelVo levelinfo)
    {
        text_Tips.text = string.Empty;
        userLevel = levelinfo;
        text_levelName.text = levelinfo.levelName;
        LoadPreviewImage(levelinfo.levelurl);
        // isfirstpass 0 means waiting with no claim button, 1 claimable, 2 already claimed; any
        // other value leaves gain as it was and the tips text empty.
        if (levelinfo.isfirstpass == 0)
        {
            text_Tips.text = "等待结算";
            gain.SetActive(false);
        }
        else if (levelinfo.isfirstpass == 1)
        {
            gain.SetActive(true);
            text_gold.text = levelinfo.jackpot + string.Empty;
            // Listeners are cleared first so calling setInfo again on this row does not stack
            // claim handlers.
            btn_gold.onClick.RemoveAllListeners();
            btn_gold.onClick.AddListener(delegate ()
            {
                //领取奖金
                BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("player_getgold"), delegate (byte[] b)
                {
                    // After a successful claim the active window is refreshed and this row
                    // switches to the claimed state locally.
                    HWindowManager.Instance.RefirshActiveWindow();
                    UITipsWindow.Instance.ShowDialog("领取成功！", true);
                    text_Tips.text = "已领取";
                    gain.SetActive(false);
                }, delegate (string e)
                {
                    UITipsWindow.Instance.ShowDialog(e, true);
                }, delegate ()
                {
                    // Claim body: user id then level id.
                    MessageData mes = new MessageData();
                    mes.AddInt(UserInfoManager.userinfo.id);
                    mes.AddInt(levelinfo.levelId);
                    return mes;
                });
            });
        }
        else if (levelinfo.isfirstpass == 2)
        {
            gain.SetActive(false);
            text_Tips.text = "已领取";
        }

    }

    public void LoadPreviewImage(string url)
    {
        Debug.Log(url);
        BerryNetObj.Instance.HttpGetBytes(url, delegate (byte[] b)
        {
            EditSceneInfo sceneInfo = new EditSceneInfo();
            MessageData msg = MessageData.CreateMessage(b);
            msg.Pakcet2Object(sceneInfo);

            string pic = sceneInfo.GetMetaValue("capture");
            // LoadImage replaces the 300x200 size with the decoded image's own size, so these
            // numbers only seed the texture.
            byte[] bytes = System.Convert.FromBase64String(pic);
            Texture2D texture = new Texture2D(300, 200, TextureFormat.RGB24, false);
            texture.LoadImage(bytes);//装载图片

            previewimage.texture = texture;
        }, delegate (string e)
        {
        });
    }


    private void LoadLevel()//加载关卡
    {
        UITipsWindow.Instance.ShowDialogLoading("loading...");
        BerryNetObj.Instance.HttpGetBytes(userLevel.levelurl, delegate (byte[] b)
        {
            UITipsWindow.Instance.CloseDialogLoading();
            // Scene bytes, the level and Test status are all handed to GameCenter before
            // LoadSceneAsync, so the editor scene starts with them.
            GameCenter.Instance.PutSceneInfo(b);
            GameCenter.Instance.PutPalyerLevel(userLevel);
            GameCenter.Instance.GameStatus = GameStatus.Test;
            GameCenter.Instance.LoadSceneAsync("EditScene");
        }, delegate (string e)
        {
            UITipsWindow.Instance.ShowDialog(e, true);
        });
    }
}
