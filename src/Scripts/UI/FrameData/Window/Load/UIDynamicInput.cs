using UnityEngine;
using UnityEngine.UI;
//动态的输入控件
public class UIDynamicInput : UIDynamicBase
{
    public Text text_title;
    public InputField input;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the raw field text; UIDynamicWindow checks it with GameUtils.StrCheck before saving.
    /// </summary>
    public override string GetSelectValue()
    {
        return input.text;
    }

    public override void SetValue(string value)
    {
        input.text = value;
    }

    public override string GetTag()
    {
        return itemTag;
    }
}
