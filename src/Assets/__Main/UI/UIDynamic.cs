/*
 * Base for editor parameter controls that expose a tag and read or write their selected value as a
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIDynamicBase : MonoBehaviour
{
    public string itemTag;
    public abstract string GetSelectValue();
    public abstract string GetTag();
    public abstract void SetValue(string value);
}
