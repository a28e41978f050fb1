/*
 * A one-shot pickup: when a Player touches it, it hides itself, lowers InitGame's gameTimeOffset
 * by reduce, plays its clip and starts a UI effect toward the control window's skill button.
 */
using UnityEngine;

public class TimeItem : SceneItemBase
{
    public SceneItemCollider siCollider;
    private AudioClip audioClip;

    public float reduce = 10;
	void Start () 
    {
        siCollider.SetTriggerEnterEvent(TouchPlayer);
        audioClip = AssetManager.Instance.LoadAudioClip(SceneItemInfo.audioPath, string.Empty);
    }
	
	
	void Update () 
    {
	    
	}

    void TouchPlayer(GameObject player)
    {
        if (player.CompareTag("Player"))
        {
            gameObject.SetActive(false);
            // The cut is capped at gameTime: with reduce 10, a gameTime of 6 lowers the offset by
            // 6, while a gameTime of 30 lowers it by 10.
            InitGame.Instance.gameTimeOffset = InitGame.Instance.gameTime - reduce < 0 ? InitGame.Instance.gameTimeOffset - InitGame.Instance.gameTime : InitGame.Instance.gameTimeOffset - reduce;
            AudioManager.Instance.PlayAudioClip(audioClip);
            UIEffectManager.Instacne.MoveEffect((HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).button_skill.GetComponent<RectTransform>());
        }
    }
}
