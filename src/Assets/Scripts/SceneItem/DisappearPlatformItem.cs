/*
 * Platform that, after a Player-tagged object collides with it, waits disapearTime seconds, then
 * turns off its collider objects, shows the effect and plays its sound. Unless spacetime is -1, it
 * also schedules Display after a further spacetime seconds to restore itself. Going back to edit
 * mode (HoldOn) always restores it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisappearPlatformItem : SceneItemBase
{
    public SceneItemCollider collider;
    public GameObject[] m_collider;
    public GameObject effect;
    /// <summary>
    /// Delay before vanishing, set by slider_spacetime.
    /// </summary>
    private float disapearTime = 1f;
    /// <summary>
    /// Delay before reappearing, set by toggle_spacetime; -1 leaves the platform gone until HoldOn.
    /// </summary>
    private float spacetime = 1f;
    private AudioClip audioClip;
    // Use this for initialization
    void Start()
    {
        collider.SetCollisonEnterEvent(OnPlayerIN);
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPlayerIN(GameObject player)
    {
        if (player.CompareTag("Player"))
        {
            // Each collision starts its own timer; with disapearTime 1 and spacetime 2, contact at
            // t=0 hides at t=1 and restores at t=3.
            StartCoroutine(HTimer.Timing(disapearTime, ()=> {

                if (spacetime != -1f)
                {
                    StartCoroutine(HTimer.Timing(spacetime, () => {
                        Display();
                    }));
                }
                Hide();
            }));
        }
    }

    public void Hide()
    {
        for (int i = 0; i < m_collider.Length; i++)
        {
            m_collider[i].SetActive(false);
        }

        // The activeSelf checks keep Hide and Display from toggling the effect when it is already
        // in the wanted state.
        if (!effect.activeSelf)
        {
            effect.gameObject.SetActive(true);
        }
        AudioManager.Instance.PlayAudioClip(audioClip, mScenePos);
    }

    public void Display()
    {
        for (int i = 0; i < m_collider.Length; i++)
        {
            m_collider[i].SetActive(true);
        }
        if (effect.activeSelf)
        {
            effect.gameObject.SetActive(false);
        }
    }

   
  
    protected override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
        MetaValue metaValue = values.Find(meta => meta.tag == "slider_spacetime");
        if (metaValue != null)
        {
            disapearTime = float.Parse(metaValue.value);
        }

        MetaValue metaValue2 = values.Find(meta => meta.tag == "toggle_spacetime");
        if (metaValue2 != null)
        {
            spacetime = float.Parse(metaValue2.value);
        }
    }
    public override void HoldOn()
    {
        base.HoldOn();
        Display();
    }

    public override void HoldOff()
    {
        base.HoldOff();
    }
}
