/*
 * A scrollbar that picks one of the float values added through AddItem and snaps to evenly spaced
 * stops; count has to match the length of Values for the index math to land on the right entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//动态滑动条
public class UIDynamicSlider : UIDynamicBase
{

    public delegate void OnSliderValueChange();
    private int count;
    public Scrollbar scrollbar;
    public Text text;
    public Transform textRoot;
    public List<float> Values;

    public void SetCount(int count)
    {

        this.count = count;

    }
    void Start()
    {
        scrollbar.onValueChanged.AddListener(OnValueChangeEvent);
    }

    void OnDisable()
    {
        count = 0;
    }

    //滚动条值改变
    void OnValueChangeEvent(float value)
    {
        // Snaps the scrollbar to the position that HUIUtils.LimitDistence picks from the stops
        // SplitNumToRange builds for count.
        float[] points = HUIUtils.SplitNumToRange(count);
        float newValue = HUIUtils.LimitDistence(value, points);
        scrollbar.value = newValue;
    }

    public void SetTag(string str)
    {
        text.text = str;
    }
    public void AddItem(float value)
    {
        // Each item adds a label under textRoot and extends both count and Values.
        count++;
        Text valueText = Instantiate(Resources.Load("UI/DynamicText") as GameObject).GetComponent<Text>();
        valueText.transform.SetParent(textRoot);
        RectTransform rectTransform = valueText.GetComponent<RectTransform>();
        rectTransform.localPosition = Vector3.zero;
        rectTransform.localScale = Vector3.one;
        valueText.text = value + string.Empty;
        Values.Add(value);
    }

    void Update()
    {

    }

    public override string GetSelectValue()
    {


        // Maps the position to an index: with count 3, a value of 0.5 gives ceil(1.5)=2 and index
        // 1, while 0 and 1 give indexes 0 and 2.
        int value = Mathf.CeilToInt(count * scrollbar.value);
        int textIndex = value > 0 ? value - 1 : value;

        return string.Empty + Values[textIndex];
    }

    public override void SetValue(string value)
    {
        float index = Values.IndexOf(float.Parse(value));

        // The inverse of GetSelectValue: the value at index 2 of 3 sets the scrollbar to 1, and
        // with one item or none it goes to 0.
        scrollbar.value = count > 1 ? index / (count-1) : 0;

    }

    public override string GetTag()
    {
        return itemTag;
    }
}
