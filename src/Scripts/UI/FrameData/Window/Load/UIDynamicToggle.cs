/*
 * Builds a radio-style group of toggles at runtime, one per (label, value) pair, and keeps a
 * parallel values list. The selected toggle can then be read or written as a string value. The
 * index of each toggle in m_Toggles is expected to match its index in values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//动态Toggle
public class UIDynamicToggle : UIDynamicBase
{
    /// <summary>
    /// Re-read from root after every AddToggle, in hierarchy order, so position i lines up with
    /// values[i].
    /// </summary>
    public Toggle[] m_Toggles;
    public Transform root;
    public List<Single> values = new List<float>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Clones the "UI/DynamicToggle" prefab into root's ToggleGroup and records its value. The
    /// first toggle added (root.childCount == 1) is switched on so the group always starts with a
    /// selection.
    /// </summary>
    public void AddToggle(String tag,Single value)
    {
        Toggle toggle = GameObject.Instantiate(Resources.Load("UI/DynamicToggle") as GameObject).GetComponent<Toggle>();
        toggle.group = root.GetComponent<ToggleGroup>();
        toggle.GetComponentInChildren<Text>().text = tag;
        RectTransform rect = toggle.GetComponent<RectTransform>();
        rect.SetParent(root);
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        values.Add(value);
        if(root.childCount==1)
        {
            toggle.isOn = true;
        }
        m_Toggles = root.GetComponentsInChildren<Toggle>();
    }
    public void SetTag(String tag)
    {
        this.GetComponentInChildren<Text>().text = tag;
    }
    /// <summary>
    /// Returns the last toggle found on, or 0 when none is on.
    /// </summary>
    public Int32 GetSelectIndex()
    {
        Int32 currentIndex = 0;
        for (int i = 0; i < m_Toggles.Length; i++)
        {
            if (m_Toggles[i].isOn == true)
            {
                currentIndex = i;
            }
        }
        return currentIndex;
    }
    /// <summary>
    /// Converts the selected float to text, e.g. a selected value of 0.5 returns "0.5".
    /// </summary>
    public override string GetSelectValue()
    {
        return string.Empty+values[GetSelectIndex()];
    }
    /// <summary>
    /// Parses the string back to a float and turns on the toggle whose recorded value equals it
    /// exactly.
    /// </summary>
    public override void SetValue(string value)
    {
        Int32 index = values.IndexOf(Single.Parse(value));
        m_Toggles[index].isOn = true;
    }

    public override string GetTag()
    {
        return itemTag;
    }
}
