/*
 * Settings window holding a scroll bar and the open and close labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainSetWindow : HWindowBase
{
    public HScrollBar mhscrollbar;

    public Text text_open;
    public Text text_close;
}
