using LitJson;
using UnityEngine;

///<summary>
///UI界面控制类
///<summary>
public class UIController : MonoBehaviour {

    ///<summary>
    ///在UGUI中处理界面展开之后的打开子窗口
    ///<summary>
    public void OpenPanel(string panelName)
    {
        // Targets the top of the active stack. Throws when no window is active.
        HWindowManager.Instance.GetActiveSingleWindow().OpenChildPanel(panelName);
    }
}
