/*
 * Panel with a list view reference whose overrides only call the base methods.
 */
using UnityEngine;

public class UIPanelUpLoad : UIPanel
{
    public UIListView listView;

    protected override void OnDisplay()
    {
        base.OnDisplay();
    }
    public override void Start()
    {
       
        base.Start();
        
    }
    public override void OnShut()
    {
        base.OnShut();
    }
}
