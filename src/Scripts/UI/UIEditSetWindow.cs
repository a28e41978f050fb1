/*
 * Pause and settings window used during play and editing. Enabling it pauses the InitGame timer
 * and sets Time.timeScale to 0 after a 0.3 timer, and disabling it restarts the timer and sets the
 * scale back to 1. The audio button flips AudioManager's status and slides a knob image to match.
 * The exit button either loads "Main" or returns to the editor, depending on GameCenter's status.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

public class UIEditSetWindow : HWindowBase
{
    public Button btn_audio;
    public Button btn_exit;

    public Sprite[] audioSprites;
    protected override void OnCreate()
    {
        base.OnCreate();
        
        btn_audio.onClick.AddListener(OnBtnAudio);
        btn_exit.onClick.AddListener(OnBtnExit);
        // The label is picked once at creation from the same three statuses that OnBtnExit checks.
        if (GameCenter.Instance.GameStatus == GameStatus.Test || GameCenter.Instance.GameStatus == GameStatus.Story || GameCenter.Instance.GameStatus == GameStatus.Gaming)
        {
            btn_exit.GetComponentInChildren<Text>().text = "放弃本关";
        }
        else
        {
            btn_exit.GetComponentInChildren<Text>().text = "返回编辑";
        }
    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        InitGame.Instance.StartTime();
        // The time scale is set back to 1 here because OnWindowEnable sets it to 0.
        Time.timeScale = 1;
    }
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        InitGame.Instance.PauseTime();
        // Time is frozen only when the 0.3 timer fires, not as soon as the window is enabled.
        StartCoroutine(HTimer.Timing(0.3f, () =>
        {
            Time.timeScale = 0;
        }));
        // The knob sits at x = -115.8 when audio is on and +115.8 when it is off.
        if (AudioManager.audioStauts)
        {
            RectTransform rect = btn_audio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(-115.8f, 0, 0);
        }
        else
        {
            RectTransform rect = btn_audio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(115.8f, 0, 0);
        }
    }
    protected override void OnWindowCloseActionEnd()
    {
        base.OnWindowCloseActionEnd();

    }
    protected override void OnWindowShowActionEnd()
    {
        base.OnWindowShowActionEnd();
    }

    void OnBtnAudio()
    {
        // The status is flipped first and then read back, so the knob shows the new state.
        AudioManager.Instance.SetAudioStatus(!AudioManager.audioStauts);
        if (AudioManager.audioStauts)
        {
            RectTransform rect = btn_audio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(-115.8f, 0, 0);
        }
        else
        {
            RectTransform rect = btn_audio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(115.8f, 0, 0);
        }
    }
    void OnBtnExit()
    {
        if (GameCenter.Instance.GameStatus == GameStatus.Gaming || GameCenter.Instance.GameStatus ==
        GameStatus.Test || GameCenter.Instance.GameStatus == GameStatus.Story)
        {
            GameCenter.Instance.LoadSceneAsync("Main");
        }
        else
        {
            Debug.Log(">>>>>>>>>>>>>>>>>>>>???????????????");
            // In any other status, exiting reopens the edit window and shuts both the game
            // controller window and this window.
            SceneEditController.Instance.ShowEditWindow();
            HWindowManager.Instance.GetWindow("Canvas_GameController").Shut();
            Shut();
        }
    }
}
