using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every override here only defers to SceneItemBase, so this item behaves like the base.
/// </summary>
public class CueCardItem : SceneItemBase
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void HoldOff()
    {
        base.HoldOff();

    }

    public override void HoldOn()
    {
        base.HoldOn();

    }
    /// <summary>
    /// 按钮参数的 更新，例如offset
    /// </summary>
    /// <param name="values"></param>
    protected override void UpdateParameter(List<MetaValue> values)
    {
        // Offset and other meta values are handled entirely by the base class.
        base.UpdateParameter(values);
        
    }

  
}
