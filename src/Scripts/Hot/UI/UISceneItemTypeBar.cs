/*
 * Maps the item-type tabs onto the edit bar and shows the first type as soon as it starts.
 */
using UnityEngine;
using UnityEngine.UI;
using HotfixLua;

public class UISceneItemTypeBar : MonoBehaviour
{
    public UIToggleRoot toggleRoot;

    public Button btn_Start;
    public Button btn_Edit;
    public Button btn_Save;

    public UIEditBar editBar;



    // Use this for initialization
    void Start()
    {
        toggleRoot.SetToggleSelect(OnSelectItem);
        toggleRoot.SelectToggle(0);
    }

    void OnSelectItem(int index)
    {
        // Tabs count from 0 and the edit bar from 1, so tab 0 shows type 1.
        index++;
        editBar.AddAndShow(index);
        editBar.list.MoveTop();
    }

    // Update is called once per frame
    void Update()
    {

    }


}
