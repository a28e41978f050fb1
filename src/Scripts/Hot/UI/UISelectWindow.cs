/*
 * A window whose enable and disable steps only forward to HWindowBase; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class UISelectWindow : HWindowBase
{
    void Start()
    {        
    }

    void Update()
    {
    }

    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
    }
}
