/*
 * Pops up action buttons for a scene item picked in the editor and applies those actions to the
 * current selection. DisplayWindow first clears the old buttons and selection and selects the
 * item. It then builds buttons from prefabs according to the item's chart: rotate when rule is
 * above 0, row and column when batch is 1, edit when parameter is 1, and always remove. Row and
 * column extend currentItems with matching grid neighbours, and every action works on
 * currentItems, whose first entry is the item that opened the window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISelectItemWindow : HWindowBase
{
    public Transform buttonRoot;
    /// <summary>
    /// Items are unhighlighted before the list is emptied. The buttons stay until the next
    /// CancelSelect.
    /// </summary>
    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        Normal();
        currentItems.Clear();
    }

    List<SceneItemBase> currentItems = new List<SceneItemBase>();
    public void DisplayWindow(SceneItemBase item)
    {
        if (item == null)
        {
            return;
        }

        Display();
        // This runs after Display and before the item is added, so the previous buttons and
        // selection are gone first.
        CancelSelect();

        currentItems.Add(item);
        Highlight();
        SceneItemChart info = item.SceneItemInfo;

        if (info.rule > 0)
        {
            GameObject rotateObj = GameObject.Instantiate(Resources.Load("UI/Button/Button_Rotate") as GameObject);
            rotateObj.GetComponent<Button>().onClick.AddListener(RotateItems);
            AddButton(rotateObj);
        }

        if (info.batch == 1)
        {
            GameObject horObj = GameObject.Instantiate(Resources.Load("UI/Button/Button_Hor") as GameObject);
            horObj.GetComponent<Button>().onClick.AddListener(SetHorItems);
            AddButton(horObj);

            GameObject verObj = GameObject.Instantiate(Resources.Load("UI/Button/Button_Ver") as GameObject);
            verObj.GetComponent<Button>().onClick.AddListener(SelectVerItems);
            AddButton(verObj);
        }

        if(info.parameter == 1)
        {
            GameObject editObj = GameObject.Instantiate(Resources.Load("UI/Button/Button_Edit") as GameObject);
            editObj.GetComponent<Button>().onClick.AddListener(EditItems);
            AddButton(editObj);
        }
       
        GameObject delObj = GameObject.Instantiate(Resources.Load("UI/Button/Button_Rem") as GameObject);
        delObj.GetComponent<Button>().onClick.AddListener(RemoveEvent);
        AddButton(delObj);

        // Width equals button count × (cell width + spacing), so 3 buttons of 100 with spacing 10
        // give 330. Buttons from an earlier selection were deactivated in CancelSelect, so
        // GetComponentsInChildren skips them even before Destroy has removed them.
        buttonRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(buttonRoot.GetComponentsInChildren<Button>().Length * (buttonRoot.GetComponent<GridLayoutGroup>().cellSize.x + buttonRoot.GetComponent<GridLayoutGroup>().spacing.x), buttonRoot.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void CloseWindow(SceneItemBase item)
    {
        Shut();
        CancelSelect();
    }

    public Button AddButton(GameObject obj)
    {
        obj.transform.SetParent(buttonRoot);

        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.localPosition = Vector3.zero;
        return obj.GetComponent<Button>();
    }

    void RemoveEvent()
    {
        // Destroys every selected item, including neighbours added by the row or column actions.
        foreach (SceneItemBase item in currentItems)
        {
            item.DestroyItem();
        }
        SceneEditController.status = EditStatus.Default;
        CloseWindow(null);
    }

    /// <summary>
    /// Scans right from the first item along its row, adding each item whose ID matches. At the
    /// first gap or different ID it scans left the same way, then highlights the result. Cells are
    /// keyed "x-y". For example, a first item at 3-2 with matches at 4-2, 5-2 and 2-2 adds those
    /// three and stops at 6-2 and 1-2.
    /// </summary>
    void SetHorItems()
    {
        SceneItemBase mainItem = currentItems.Count > 0 ? currentItems[0] : null;

        if (mainItem != null)
        {
            int i = 1;
            for (; ;)
            {
                SceneItemBase item = UIEditController.Instance.editMesh.GetSceneItemOne(string.Empty + (mainItem.mScenePos.x + i) + "-" + mainItem.mScenePos.y);
                if (item != null && currentItems[0].ID == item.ID)
                {
                    currentItems.Add(item);
                }
                else
                {
                    int j = 1;
                    for (; ;)
                    {
                        SceneItemBase leftItem = UIEditController.Instance.editMesh.GetSceneItemOne(string.Empty + (mainItem.mScenePos.x - j) + "-" + mainItem.mScenePos.y);

                        if (leftItem != null && currentItems[0].ID == leftItem.ID)
                        {
                            currentItems.Add(leftItem);
                        }
                        else
                        {                           
                            Highlight();
                            return;
                        }
                        ++j;
                    }
                }
                ++i;
            }
        }
    }


    /// <summary>
    /// Same scan as SetHorItems but along the column, upward in y first and then downward.
    /// </summary>
    void SelectVerItems()
    {
        SceneItemBase mainItem = currentItems.Count > 0 ? currentItems[0] : null;

        if (mainItem != null)
        {
            int i = 1;
            for (; ;)
            {
                SceneItemBase item = UIEditController.Instance.editMesh.GetSceneItemOne(string.Empty + mainItem.mScenePos.x + "-" + (mainItem.mScenePos.y + i));
                if (item != null && currentItems[0].ID == item.ID)
                {
                    currentItems.Add(item);
                }
                else
                {
                    int j = 1;
                    for (; ;)
                    {
                        SceneItemBase lowerItem = UIEditController.Instance.editMesh.GetSceneItemOne(string.Empty + mainItem.mScenePos.x + "-" + (mainItem.mScenePos.y - j));

                        if (lowerItem != null && currentItems[0].ID == lowerItem.ID)
                        {
                            currentItems.Add(lowerItem);
                        }
                        else
                        {
                            Highlight();
                            return;
                        }
                        ++j;
                    }
                }
                ++i;
            }
        }
    }


    /// <summary>
    /// Needs at least one selected item. The step is 360 divided by rule in integer arithmetic, so
    /// rule 4 gives 90 and rule 7 gives 51. With a zero center, rule 4 goes through
    /// SceneEditController, while other rules rotate the whole object and call OnRotate. With a
    /// non-zero center, only the child sprite turns, in its own space.
    /// </summary>
    void RotateItems()
    {
        SceneItemBase item = currentItems[0];
        int rule = item.SceneItemInfo.rule;
        if (rule > 0)
        {
            float angle = 360/rule;

            if (item.center == Vector2.zero)
            {
                if (rule == 4) {
                    SceneEditController.Instance.RotateSceneItem(item,true);
                }
                else
                {
                    item.gameObject.transform.Rotate(Vector3.back, angle);
                    item.OnRotate();
                }
            }
            else
            {
                item.gameObject.GetComponentInChildren<SpriteRenderer>().transform.Rotate(Vector3.back, angle, Space.Self);
            }
        }
    }

    /// <summary>
    /// Hands the first selected item to the Canvas_EditItem window and shuts Canvas_SelectItemBar.
    /// </summary>
    void EditItems()
    {
        (HWindowManager.Instance.GetWindow("Canvas_EditItem") as UIDynamicWindow).ShowDynamicWindow(currentItems[0]);
        HWindowManager.Instance.GetWindow("Canvas_SelectItemBar").Shut();
    }

    void Highlight()
    {
        for (int i = 0; i < currentItems.Count; i++)
        {
            EditMesh.Instance.SetMeshItemSelectStatus(currentItems[i], SelectStatus.Select);
        }
    }

    void Normal()
    {
        for (int i = 0; i < currentItems.Count; i++)
        {
            EditMesh.Instance.SetMeshItemSelectStatus(currentItems[i], SelectStatus.Cancel);
        }
    }

    /// <summary>
    /// Buttons are deactivated before Destroy because Destroy takes effect later, and the width
    /// calculation skips inactive ones. Normal must run before the list is cleared, or the old
    /// items stay highlighted.
    /// </summary>
    void CancelSelect(int type = 0)
    {
        Button[] buttons = buttonRoot.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject.Destroy(buttons[i].gameObject);
        }

        Normal();
        buttonRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(0, buttonRoot.GetComponent<RectTransform>().sizeDelta.y);
        currentItems.Clear();
    }
}
