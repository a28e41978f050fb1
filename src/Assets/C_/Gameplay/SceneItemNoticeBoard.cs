/*
 * Shows the text stored in the input_noticeboard meta in a tips dialog when something enters its
 * collider, and closes the dialog when it leaves. If the text is empty, nothing is shown on entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class SceneItemNoticeBoard : SceneItemBase
{
    public SceneItemCollider itemCollider;

    private string content = string.Empty;

    protected override void Init()
    {
        base.Init();
        // Both callbacks are registered in Init, which runs from the base Start.
        this.itemCollider.SetTriggerEnterEvent(( g )=> {
            if (content != string.Empty)
            {
                UITipsWindow.Instance.ShowDialog(content);
            }
        });
        this.itemCollider.SetTriggerExitEvent ((g)=> {
        UITipsWindow.Instance.Shut();
        });
    }

    public override void HoldOff()
    {
        base.HoldOff();
    }

    public override void HoldOn()
    {
        base.HoldOn();
    }

    protected override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
        // The text is reread on every UpdateParameter call; if the tag is absent, the previous
        // content is kept.
        var t = values.Find(meta => { return meta.tag == "input_noticeboard"; });
        if (t != null)
        {
            content = t.value;
        }
    }
}
