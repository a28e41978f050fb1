/*
 * Holds references for an email binding form; no behavior is defined.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIPanelMainSetEmailbd : UIPanel
{
    public InputField input_email;
    public InputField input_verify;
    public Button btn_submit;
    public Button btn_getVerify;

}
