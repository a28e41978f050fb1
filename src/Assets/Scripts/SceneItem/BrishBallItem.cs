/*
 * Scene item standing for a playable character. In play mode (HoldOff) it creates the character
 * for characterId on first use, registers it with CharacterManager and adds its toggle to the
 * game-control window, then activates it at this item's position and calls PlayerInit. In edit
 * mode (HoldOn) it hides and resets that same character, so one character object is reused across
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//球类
public class BrishBallItem : SceneItemBase
{
    public string characterId;
    private CharacterBase m_character;
    /// <summary>
    /// Overridden by the toggle_scalespeed parameter, read with float.Parse, which throws on
    /// non-numeric text.
    /// </summary>
    private float scalespeed = 0.025f;
    private AudioClip audioClip;
    protected override void Init()
    {
        base.Init();
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }
    protected override void UpdateParameter(List<MetaValue> values)
    {
        base.UpdateParameter(values);
        MetaValue metaValue = values.Find(meta => meta.tag == "toggle_scalespeed");
        if (metaValue != null)
        {
            scalespeed = float.Parse(metaValue.value);
        }
    }
    //启动模式 清除模式
    public override void HoldOff()
    {
        base.HoldOff();
        // Creation and UI registration happen only once; later runs only reactivate and
        // reposition.
        if (m_character == null)
        {
            m_character = CharacterManager.Instance.CreatePlayer(characterId);
            CharacterManager.Instance.AddPlayer(m_character);
            (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).AddToggleItem(ChartManager.Instance.GetRoleInfoList().Find(role => role.roleID == characterId));
        }
        m_character.gameObject.SetActive(true);
        m_character.transform.position = transform.position;
        m_character.PlayerInit();
    }

    public virtual void PlayerAudio()
    {
       
    }
    //编辑模式
    public override void HoldOn()
    {
        base.HoldOn();
        if (m_character != null)
        {
            m_character.gameObject.SetActive(false);
            m_character.PlayerReset();
        }
    }
}
