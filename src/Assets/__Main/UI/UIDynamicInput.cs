using UnityEngine;
using UnityEngine.UI;

public class UIDynamicInput : UIDynamicBase
{
    public Text text_title;
    public InputField input;

    void Start()
    {

    }


    void Update()
    {

    }

    public override string GetSelectValue()
    {
        return input.text;
    }

    public override string GetTag()
    {
        return itemTag;
    }

    public override void SetValue(string value)
    {
        input.text = value;
    }
}
