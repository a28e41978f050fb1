/*
 * Holds references for a gold or diamond button and label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGoldDiamItem : MonoBehaviour
{
    public Button btn;
    public Text text;
    public bool isGold = true;
}
