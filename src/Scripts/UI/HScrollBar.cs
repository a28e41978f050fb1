/*
 * Subclasses UGUI's Scrollbar and adds nothing, so it behaves exactly as a Scrollbar.
 */
using UnityEngine.UI;

public class HScrollBar : Scrollbar
{

}
