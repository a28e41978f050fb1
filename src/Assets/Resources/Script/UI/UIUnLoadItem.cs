/*
 * Drives one row in the list of locally saved levels, filling it from a SceneMapList and wiring
 * its edit, upload and remove buttons. SetInfo must run before any click, since every handler
 * reads the sceneMaplist field it stores. Edit hands the map ID to the edit scene through a static
 * field and loads that scene. Remove asks for confirmation, then calls ChangeMapListUpLoad and
 * drops this row from the UIPanelEdit panel. Upload looks up a gold cost from the map's metadata,
 * checks the player's gold, posts the level and reacts to the returned code.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIUnLoadItem : MonoBehaviour
{
    public RawImage imageCapture;
    public Text levelNameText;
    public Text dateText;
    public Button buttonEdit;
    public Button buttonUpLoad;
    public Button buttonRemove;
    /// <summary>
    /// Set by SetInfo. Edit and upload do nothing while it is null.
    /// </summary>
    SceneMapList sceneMaplist;
    // Use this for initialization
    void Start()
    {
        buttonEdit.onClick.AddListener(OnEditClick);
        buttonUpLoad.onClick.AddListener(OnUpLoadClick);
        buttonRemove.onClick.AddListener(OnRemoveClick);
    }
	
    // Update is called once per frame
    void Update()
    {
		
    }

    public void SetInfo(SceneMapList mapList)
    {
        sceneMaplist = mapList;
        // Falls back to the map ID when the map has no name, so the row never shows an empty
        // title.
        levelNameText.text = mapList.mapName == string.Empty ? mapList.mapID : mapList.mapName;
        dateText.text = mapList.mapDate;
        // The upload button is shown only for maps whose isUpLoad flag is true.
        buttonUpLoad.gameObject.SetActive(mapList.isUpLoad);
        // The "capture" metadata value holds a base64 image. When it is empty, no texture is built
        // and the RawImage keeps whatever texture it already had.
        string data = ChartManager.Instance.ReadScene(sceneMaplist.mapID).GetMetaValue("capture");
        if (data == string.Empty)
            return;
        Debug.Log(data.Length + "  " + data);
        byte[] bytes = Convert.FromBase64String(data);
        // The 300x200 RGBA32 size is only a starting point, because Texture2D.LoadImage resizes
        // the texture to match the encoded image.
        Texture2D texture = new Texture2D(300, 200, TextureFormat.RGBA32, false);
        texture.LoadImage(bytes);
        imageCapture.texture = texture;
    }

    void OnEditClick()
    {
        if (sceneMaplist != null)
        {
            Debug.Log("+++++++++++++++++++++++++++++++" + sceneMaplist.mapID);
            // The game status and the static selectEditMap are set before the async load starts,
            // so the edit scene can read which map to open.
            GameCenter.Instance.GameStatus = GameStatus.Edit;
            ChartManager.selectEditMap = sceneMaplist.mapID;
            GameCenter.Instance.LoadSceneAsync("EditScene");
        }
    }

    void OnRemoveClick()
    {
        // The cancel callback does nothing, so closing the dialog leaves the row and the map list
        // unchanged.
        UITipsWindow.Instance.ShowDialog("是否删除 " + sceneMaplist.mapName + " 这个关卡？", () =>
        {
            ChartManager.Instance.ChangeMapListUpLoad(sceneMaplist.mapID);
            HWindowManager.Instance.GetWindow("Canvas_newMain").
			GetChildPanelExtension<UIPanelEdit>().RemoveUnLoadItem(gameObject);
        }, () =>
        {
            return;
        });
    }

    void OnUpLoadClick()
    {
        if (sceneMaplist != null)
        {
            Debug.Log("+++++++++++++++++++++++++++++++" + sceneMaplist.mapID);
            UpLoadLevle ull = new UpLoadLevle();
            ull.LName = sceneMaplist.mapName;
            ull.LUUID = sceneMaplist.mapID;
            ull.uid = UserInfoManager.userinfo.id;
            ull.UserName = UserInfoManager.userinfo.username;
            ull.mapbytes = ChartManager.Instance.ReadSceneOfBytes
			(sceneMaplist.mapID).ToList();
            // The map's "set_jiangchi" metadata is a key into ChartManager.JiangchiMap. The value
            // found there is both the jackpot sent with the upload and the gold cost shown in the
            // dialog.
            string tempArchiveJiangchi = ChartManager.Instance.
			ReadScene(sceneMaplist.mapID).GetMetaValue("set_jiangchi");
            ull.jackpot = ChartManager.JiangchiMap[tempArchiveJiangchi];
            UITipsWindow.Instance.ShowDialog("花费" + ChartManager.JiangchiMap[tempArchiveJiangchi] + "金币上传关卡?", () =>
                {
                    // Gold is checked only after the player confirms, against the locally held
                    // userinfo, and nothing is posted when it is short.
                    if (UserInfoManager.userinfo.gold < ull.jackpot)
                    {
                        UITipsWindow.Instance.ShowDialog("金币不足！", () =>
                        {
                            return;
                        });
                        return;
                    }
                    
                    UITipsWindow.Instance.ShowDialogLoading("正在上传请稍后");
                    // The last callback builds the request payload from the filled-in UpLoadLevle,
                    // so the object is read when the post is made.
                    BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("upload_level"), (bytes) =>
                    {
                        string responce = MessageData.CreateMessage(bytes).GetString();
                        // The server replies with a string code: "2102" means a general failure
                        // and "2101" means the level already exists. Any other reply is treated as
                        // success.
                        if (responce == "2102")
                        {
                            UITipsWindow.Instance.ShowDialog("关卡上传失败", true);
                        }
                        else if (responce == "2101")
                        {
                            UITipsWindow.Instance.ShowDialog("关卡上传失败，此关卡已存在！", true);
                        }
                        else
                        {
                            UITipsWindow.Instance.ShowDialog(ChartManager.Instance.GetTextInfoByID("300403").content, true);
                            // On success the map is marked through ChangeMapListUpLoad, the upload
                            // button is hidden and the row is removed from the edit panel.
                            ChartManager.Instance.ChangeMapListUpLoad(ull.LUUID);
                            buttonUpLoad.gameObject.SetActive(false);
                            HWindowManager.Instance.GetWindow("Canvas_newMain").
							GetChildPanelExtension<UIPanelEdit>().RemoveUnLoadItem(gameObject);
                        }
                    }, (error) =>
                    {
                        UITipsWindow.Instance.ShowDialog(error, () =>
                        {
                            UITipsWindow.Instance.Shut();
                        });
                    }, () =>
                    {
                        Debug.Log(ull.LName + "-" + ull.LUUID + "-" + ull.uid + "-" + ull.UserName + "-" + ull.jackpot + "-" + ull.mapbytes.Count);
                        return ull;
                    });
                }, () =>
                {
                    return;
                }, TipWindowType.Dialog, "提示");
        }
    }
}
