/*
 * Shows tips in three forms: a toast that closes itself after two seconds, a loading overlay with
 * an optional message, and a panel. The panel has a title, a message or input field, and OK or OK
 * and Cancel buttons. Every entry point first calls BreakDialogCoroutine, so a new tip cancels a
 * pending toast timer. Panel buttons are instantiated from Resources, tracked in btns and
 * destroyed by ClearPanel when the next panel opens. Instance fetches Canvas_Tip from
 * HWindowManager on each access.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using XLua;

public enum TipWindowType
{
    Dialog, //不可输入
    Input   //可输入
}
[LuaCallCSharp(GenFlag.No)]

public class UITipsWindow : HWindowBase
{
    public GameObject loadingBG;
    public Text text_title;
    public Text text_content;
    public Text text_content_notwindow;
    public InputField input;
    public RectTransform text_parent;
    public GameObject panelRoot;
    public Transform content;
    static UITipsWindow instance = null;
    public static UITipsWindow Instance
    {
        get
        {
            return HWindowManager.Instance.GetWindow("Canvas_Tip") as UITipsWindow;
        }
    }

    /// <summary>
    /// Holds the pending auto-close of a toast; it is non-null only while that timer runs.
    /// </summary>
    Coroutine dialogCoroutine;

    List<GameObject> btns = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void ShowDialog(string msg,bool isHide = true)
    {
        BreakDialogCoroutine();
        if(isHide)
        {
            // With isHide set, the window shuts and clears the toast text two seconds later. With
            // isHide false, the toast stays until another call shuts it.
            dialogCoroutine = this.StartCoroutine(HTimer.Timing(2f, () =>
            {
                dialogCoroutine = null;
                text_content_notwindow.text = string.Empty;
                Shut();
            }));
        }       
        Display();
        loadingBG.SetActive(false);
        panelRoot.SetActive(false);
        text_parent.gameObject.SetActive(true);
        text_content_notwindow.text = msg;
        // The background is sized one frame later from the text's size plus 50 in width, so a
        // 200×40 text gives 250×40.
        StartCoroutine(HTimer.FrameNext(() =>
        {
            var region = text_content_notwindow.GetComponent<RectTransform>().sizeDelta;//获取该内容的大小
            this.text_parent.sizeDelta = region + Vector2.right * 50f;
        }));
    }

    /// <summary>
    /// No timer is started, so the overlay stays until CloseDialogLoading.
    /// </summary>
    public void ShowDialogLoading(string msg)
    {
        BreakDialogCoroutine();
        Display();
        loadingBG.SetActive(true);
        panelRoot.SetActive(false);
        // A message equal to string.Empty hides the text background, leaving only the loading
        // overlay.
        if (msg != string.Empty)
            text_parent.gameObject.SetActive(true);
        else
            text_parent.gameObject.SetActive(false);
        text_content_notwindow.text = msg;
        StartCoroutine(HTimer.FrameNext(() =>
        {
            var region = text_content_notwindow.GetComponent<RectTransform>().sizeDelta;//获取该内容的大小
            this.text_parent.sizeDelta = region + Vector2.right * 50f;
        }));
    }

    public void CloseDialogLoading()
    {
        loadingBG.SetActive(false);
        text_content_notwindow.text = string.Empty;
        Shut();
    }

    public void ShowDialog(string msg, UnityEngine.Events.UnityAction okEvent, string title = "")
    {
        BreakDialogCoroutine();
        Display();
        ClearPanel();
        text_title.text = title;
        input.gameObject.SetActive(false);
        text_content.gameObject.SetActive(true);
        text_content.text = msg;
        
        Button btn_ok = InitButton(GameObject.Instantiate(Resources.Load("UI/Button/Button_Okey") as GameObject));
        btn_ok.onClick.RemoveAllListeners();
        btn_ok.onClick.AddListener(() => {
            // Shut runs before the callback, so a callback that opens another tip is not closed
            // afterwards.
            Shut();
            okEvent();
        });
    }

    public void ShowDialog(string msg, UnityAction okEvent, UnityAction cancelEvent, TipWindowType type = TipWindowType.Dialog, string title = "")
    {
        Debug.Log("???????");
        BreakDialogCoroutine();
        Display();
        ClearPanel();
        text_title.text = title;

        // In Input mode the message is not shown; the input field takes its place.
        if (type == TipWindowType.Dialog)
        {
            input.gameObject.SetActive(false);
            text_content.gameObject.SetActive(true);
            text_content.text = msg;
        }
        else if (type == TipWindowType.Input)
        {
            input.gameObject.SetActive(true);
            text_content.gameObject.SetActive(false);
        }

        // Cancel is created before OK, so it sits first among content's children.
        Button btn_cancel = InitButton(GameObject.Instantiate(Resources.Load("UI/Button/Button_Cancel") as GameObject));

        btn_cancel.onClick.RemoveAllListeners();
        btn_cancel.onClick.AddListener(() => {
            Shut();
            cancelEvent();
        });

        Button btn_ok = InitButton(GameObject.Instantiate(Resources.Load("UI/Button/Button_Okey") as GameObject));

        btn_ok.onClick.RemoveAllListeners();
        btn_ok.onClick.AddListener(() => {
            Shut();
            okEvent();
        });
    }

    Button InitButton(GameObject btn)
    {
        btn.transform.SetParent(content);
        btn.transform.localPosition = Vector3.zero;
        btn.transform.localScale = Vector3.one;
        btns.Add(btn);
        return btn.GetComponent<Button>();
    }

    void ClearPanel()
    {
        panelRoot.SetActive(true);
        text_parent.gameObject.SetActive(false);
        text_title.text = string.Empty;
        text_content.text = string.Empty;
        input.text = string.Empty;

        for (int i = 0; i < btns.Count; i++)
        {
            GameObject.Destroy(btns[i]);
        }
        btns.Clear();
    }

    /// <summary>
    /// Acts only when a toast timer is pending. It then stops every coroutine on this window,
    /// including a pending next-frame resize, and shuts the window before the caller displays it
    /// again.
    /// </summary>
    void BreakDialogCoroutine()
    {
        if (dialogCoroutine != null)
        {
            dialogCoroutine = null;
            StopAllCoroutines();
            Shut();
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines(); // hot update need this
    }
}
