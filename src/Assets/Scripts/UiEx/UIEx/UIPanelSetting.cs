/*
 * Settings panel with an audio toggle whose knob image sits left when audio is on and right when
 * it is off. Each display sets Time.timeScale to 0 after a 0.3 s timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSetting : UIPanelExtension
{
    public Button buttonAudio;
    public override void OnPanelCreate()
    {
        base.OnPanelCreate();
        buttonAudio.onClick.AddListener(() =>
        {
            OnBtnAudio();
        });
    }
    public override void OnPanelDisplay()
    {
        base.OnPanelDisplay();
        StartCoroutine(HTimer.Timing(0.3f, () =>
        {
            Time.timeScale = 0;
        }));

        if (AudioManager.audioStauts)
        {
            // x = -132.2 marks audio on and x = 132.2 marks it off; OnBtnAudio repeats the same
            // mapping.
            RectTransform rect = buttonAudio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(-132.2f, 0, 0);
        }
        else
        {
            RectTransform rect = buttonAudio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(132.2f, 0, 0);
        }
    }
    public override void OnPanelRefersh()
    {
        base.OnPanelRefersh();
    }
    public override void OnPanelShut()
    {
        base.OnPanelShut();
    }
    void OnBtnAudio()
    {
        // The stored status is flipped first, so the knob position below shows the new value.
        AudioManager.Instance.SetAudioStatus(!AudioManager.audioStauts);
        if (AudioManager.audioStauts)
        {
            RectTransform rect = buttonAudio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(-132.2f, 0, 0);
        }
        else
        {
            RectTransform rect = buttonAudio.transform.Find("Image").GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(132.2f, 0, 0);
        }
    }
}
