/*
 * Holds the email change form's input, buttons, label and content root; no behavior is defined.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMainSetChangeEmail : UIPanel
{
    public InputField input_verify;
    public Button btn_changeEmail;
    public Button btn_submit;
    public Button btn_getVerify;
    public Text text_currentEmail;
    public GameObject contentRoot;
}
