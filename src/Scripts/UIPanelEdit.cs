/*
 * Edit panel with two tabs picked by toggles. TYPE_BASE lists local maps from
 * ChartManager.ReadMapList using UIEditItem items. TYPE_UPLOAD lists the player's uploaded
 * challenge levels, fetched from the server, using UIUpLoadItem items. A toggle change stores its
 * index and rebuilds the list, and each display selects the first toggle and rebuilds. CreateLevel
 * opens EditScene in Edit status with no map selected.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelEdit : UIPanelExtension
{

    public const int TYPE_BASE = 0;
    public const int TYPE_UPLOAD = 1;


    public UIListView unLoadList;

    public UIToggleRoot toggleGroup;

    int selectIndex = 0;

    
    /// <summary>
    /// Which list is built follows the selectIndex field; callers pass the same value as type.
    /// </summary>
    public void InitLevelList(int type) {

        // Old items are destroyed and the prefab is swapped before anything is added, so switching
        // tabs never mixes the two item types.
        unLoadList.DestroyAllItems();

        unLoadList.listItem = (this.selectIndex == TYPE_BASE ? 
            AssetManager.Instance.LoadGameObject("UIEditItem", "UI/Item/UIEditItem") : 
            AssetManager.Instance.LoadGameObject("UIUpLoadItem", "UI/Item/UIUpLoadItem"));

        if(this.selectIndex == TYPE_BASE) {
            List<SceneMapList> sceneMapLists = ChartManager.Instance.ReadMapList();

            if (sceneMapLists != null) {

                for (int i = 0; i < sceneMapLists.Count; i++) {
                    GameObject item = unLoadList.AddItem();
                    if (item != null) {
                        item.GetComponent<UIUnLoadItem>().SetInfo(sceneMapLists[i]);
                    }
                    Debug.Log("长度：" + sceneMapLists.Count);
                }

                // After the local maps are added, the list scrolls to its end.
                unLoadList.MoveEnd();

            }

        } else {


            UITipsWindow.Instance.ShowDialogLoading("laoding...");
            // The request body is the user id, and the reply is unpacked into a list of
            // UserLevelVo records.
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("player_uploadchallenge_levellist"), (b) => {

                UITipsWindow.Instance.CloseDialogLoading();

                List<UserLevelVo> userLevelVos = new List<UserLevelVo>();
                MessageData.CreateMessage(b).Pakcet2Object(userLevelVos);
                for (int i = 0; i < userLevelVos.Count; i++) {

                    unLoadList.AddItem<UIUpLoadItem>().setInfo(userLevelVos[i]);
                }
                
            }, (e) => {
                UITipsWindow.Instance.ShowDialog(e, true);
            }, () => {
                return UserInfoManager.userinfo.id;
            });
        }

    }

    public override void OnPanelRefersh() {
        base.OnPanelRefersh();
        InitLevelList(selectIndex);
    }

    public override void OnPanelCreate() {
        base.OnPanelCreate();

        unLoadList.Init();

        toggleGroup.SetToggleSelect((int index) => {
            selectIndex = index;
            InitLevelList(selectIndex);
        });

    }

    public override void OnPanelDisplay() {
        base.OnPanelDisplay();

        // Each display resets to the first toggle, then builds the list for the current
        // selectIndex.
        toggleGroup.SelectToggle(0);
        InitLevelList(selectIndex);
    }

    public override void OnPanelShut() {
        base.OnPanelShut();
    }

    //---------事件方法----------------

    public void CreateLevel() {

        // Clears the selected map before entering edit mode.
        ChartManager.selectEditMap = string.Empty;

        GameCenter.Instance.GameStatus = GameStatus.Edit;

        GameCenter.Instance.LoadSceneAsync("EditScene");


    }

    public void RemoveUnLoadItem(GameObject item) {

        // Removes the given item from the list view.
        unLoadList.RemoveItem(item);
        
    }


}
