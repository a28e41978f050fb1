/*
 * A character whose skill turns it into a springboard. ExecuteSkill freezes it as a kinematic
 * body, hides its own collider and shows the board; ExecuteSkillEnd restores all of that. While
 * the board is out, OnBoardTrigger launches any body that has a Rigidbody2D upward.
 */
using HeavenLibrary;
using HeavenLibrary.AssetManager;
using HeavenLibrary.Audio;
using HeavenLibrary.Object;
using UnityEngine;

public class CharacterTriangle : CharacterBase
{
    public GameObject board;

    private Rigidbody2D rigid2d;

    public float elastic;

    public SceneItemCollider boardCollider;

    public Collider2D selfCollider;

    private void Start()
    {
        // Registers the board callback and hides the board collider until the skill runs;
        // selfCollider is taken from this object, replacing any value set in the inspector.
        boardCollider.SetTriggerEnterEvent(OnBoardTrigger);
        rigid2d = GetComponent<Rigidbody2D>();
        selfCollider = GetComponent<Collider2D>();
        boardCollider.gameObject.SetActive(value: false);
    }

    private void Update()
    {
    }

    protected override bool ExecuteSkill()
    {
        base.ExecuteSkill();
        // Kinematic so it stays put while bodies land on it; control stays off until
        // ExecuteSkillEnd.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        mHContoller.SetNullState(isMove: true);
        mHContoller.dbAmination.animation.Play("dao", 1);
        mHContoller.isCrtl = false;
        board.gameObject.SetActive(value: true);
        boardCollider.gameObject.SetActive(value: true);
        selfCollider.enabled = false;
        AudioManager.Instance.PlayAudioClip(ChartManager.Instance.FindAudioInfoByID(26).Audiopath);
        return true;
    }

    protected override bool ExecuteSkillEnd()
    {
        base.ExecuteSkillEnd();
        // Rotation is cleared before the body becomes dynamic again.
        base.transform.rotation = Quaternion.identity;
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        mHContoller.isCrtl = true;
        board.gameObject.SetActive(value: false);
        selfCollider.enabled = true;
        boardCollider.gameObject.SetActive(value: false);
        AudioManager.Instance.PlayAudioClip(ChartManager.Instance.FindAudioInfoByID(26).Audiopath);
        mHContoller.PlayAnimation("fan", 1, 0u);
        // The animation lock is lifted 0.75 s later, after the fan animation.
        StartCoroutine(HTimer.Timing(0.75f, delegate
       {
           mHContoller.SetNullState(isMove: false);
       }));
        return true;
    }

    private void OnBoardTrigger(GameObject obj)
    {
        Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            if (obj.CompareTag("Player"))
            {
                // A bounced player's jumpCount is set to 1.
                obj.GetComponent<CharacterBase>().mHContoller.jumpCount = 1;
            }
            // Velocity is replaced, not added, so horizontal speed is lost and every bounce gives
            // the same upward speed, elastic.
            body.velocity = Vector2.up * elastic;
            AudioManager.Instance.PlayAudioClip(ChartManager.Instance.FindAudioInfoByID(27).Audiopath);
            mHContoller.PlayAnimation("beicai", 1, 0u);
            // After 0.35 s the board animation returns to dao.
            StartCoroutine(HTimer.Timing(0.35f, delegate
            {
                mHContoller.PlayAnimation("dao", 1, 17u);
            }));
        }
    }
}
