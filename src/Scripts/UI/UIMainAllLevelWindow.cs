/*
 * Paged list of levels fetched from the server. On enable it loads tab 0 and hides the paging
 * buttons, which the tab toggle shows only for tab 1. Each load posts the user ID, tab index and
 * page, then fills the list with one UIMineUploadItem per level.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainAllLevelWindow : HWindowBase
{
    public Button front, next;
    public UIListView uilist;
    public UIToggleRoot toggleRoot;
    /// <summary>
    /// Static, so every instance shares the last selected tab. The paging buttons read it.
    /// </summary>
    public static int selectIndex = 0;
    int currentPage = 1;
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        uilist.Init();
        LoadLevelInfo(0);
        front.gameObject.SetActive(false);
        next.gameObject.SetActive(false);
        toggleRoot.SetToggleSelect((i) => {
            selectIndex = i;
            LoadLevelInfo(selectIndex);
            if (i == 1)
            {
                 front.gameObject.SetActive(true);
                 next.gameObject.SetActive(true);
            }else
            {
                front.gameObject.SetActive(false);
                next.gameObject.SetActive(false);
            }
        });
        // Old listeners are removed first so that repeated enables do not stack handlers on the
        // buttons.
        front.onClick.RemoveAllListeners();
        next.onClick.RemoveAllListeners();
        front.onClick.AddListener(() => {
            // Going back from page 1 drops currentPage to 0, and the clamp sends page 1 instead.
            // LoadLevelInfo then sets currentPage back to 1.
            LoadLevelInfo(selectIndex, Mathf.Clamp(currentPage -= 1, 1, 10000));
        });
        next.onClick.AddListener(() => {
            LoadLevelInfo(selectIndex, (currentPage +=1));
        });
    }

    public void LoadLevelInfo(int index, int page = 1)
    {
        uilist.ClearItems();
        // currentPage always follows the page last requested, so the paging buttons count from it.
        currentPage = page;
        (HWindowManager.Instance.GetWindow("Canvas_Tip") as UITipsWindow).ShowDialog("正在获取关卡列表。。。", ()=> { }, "");
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("get_allevel"), (bytes)=> {
            HWindowManager.Instance.GetWindow("Canvas_Tip").Shut();
            HWindowManager.Instance.GetWindow("Canvas_AllLevel").Display();
            MessageData info = new MessageData(bytes);
            List<UserLevelVo> uLevelList = new List<UserLevelVo>();
            info.Pakcet2Object(uLevelList);
            if (uLevelList.Count == 0)
            {
                // An empty page steps currentPage back by one, so the next press asks for the same
                // page again. For example, an empty page 3 leaves currentPage at 2. The list was
                // already cleared at the start of the load.
                UITipsWindow.Instance.ShowDialog("没有下一页数据", true);
                currentPage -= 1;
                return;
            }
            foreach (UserLevelVo levelVo in uLevelList)
            {
                UIMineUploadItem uiItem = uilist.AddItem<UIMineUploadItem>();
                uiItem.SetLevelInfo(levelVo);
            }
        }, (error)=> {
            UITipsWindow.Instance.ShowDialog(error, true);
        }, ()=> {
            // Payload order is user ID, tab index, then page.
            MessageData md = new MessageData();
            md.AddInt(UserInfoManager.userinfo.id);
            md.AddInt(index);
            md.AddInt(page);
            return md;
        });
    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        uilist.ClearItems();
    }

    public void RemoveLevelItem(GameObject item)
    {
        uilist.RemoveItem(item);
    }

    public override void Display(object data)
    {
        base.Display(data);
    }

}
