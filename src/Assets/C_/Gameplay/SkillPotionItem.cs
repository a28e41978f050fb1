/*
 * A pickup. When an object tagged Player enters its collider, the pickup hides itself, adds one to
 * that character's mSkillUseCount, refreshes the skill count text in the game controller window
 * and plays its sound.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// 技能罐
/// </summary>
public class SkillPotionItem : SceneItemBase
{
    public SceneItemCollider siCollider;
    private AudioClip audioClip = null;

    // Use this for initialization
    void Start () {
        // The callback and sound are set up in Start rather than Init, and the audio path is read
        // from the SceneItemInfo chart.
        siCollider.SetTriggerEnterEvent(TouchPlayer);
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath);
    }

    public override void HoldOff()
    {
        base.HoldOff();
    }

    public override void HoldOn()
    {
        base.HoldOn();
    }
    /// <summary>
    /// 碰到其他物体.
    /// </summary>
    /// <param name="player"></param>
    private void TouchPlayer(GameObject player)
    {
        if (player.CompareTag("Player"))
        {
            // The pickup is hidden rather than destroyed, so the base HoldOn's SetActive(true)
            // brings it back.
            this.gameObject.SetActive(false);
            var c = player.GetComponent<CharacterBase>();
            c.mSkillUseCount++;
            (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).Refresh_text_skillCount();
            AudioManager.Instance.PlayAudioClip(audioClip);
        }
    }
}
