/*
 * Adds no members of its own; all its behaviour comes from UIPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;



public class UIPanelChangeUserIamge : UIPanel
{
}
