/*
 * A character whose skill picks up a neighbouring body, carries it hidden, and later sets it down
 * in front. ExecuteSkill stores the picked body in child, makes its colliders triggers and its
 * rigidbody kinematic, and hides it; ExecuteSkillEnd reverses all of that once the space ahead is
 * clear. Both steps and the arrow hint need the box to stand still and sit square to the axes,
 * tested with the same tilt formula. Carrying a character also locks its toggle colour in the
 * Canvas_GameController window, and if the box dies or wins, the carried character is passed to
 * CharacterManager.PlayerDead.
 */
using HeavenLibrary;
using HeavenLibrary.AssetManager;
using HeavenLibrary.Audio;
using HeavenLibrary.EventSystems;
using UnityEngine;

public class CharacterBox : CharacterBase
{
    /// <summary>
    /// Body currently carried, or null when nothing is held; whether it is set is what separates
    /// carrying from not carrying in every check below.
    /// </summary>
    private Rigidbody2D child;

    public GameObject m_ArrawSprite;

    /// <summary>
    /// Arrow instance created from m_ArrawSprite in Start.
    /// </summary>
    private GameObject m_arraw;

    public float m_ArrawOffset;

    /// <summary>
    /// Last facing applied to the arrow. It starts at Vector2.one so the first UpdateArraw sees a
    /// different facing and sets the rotation.
    /// </summary>
    private Vector2 direc = Vector2.one;

    private void Start()
    {
        if (m_arraw == null)
        {
            m_arraw = Instantiate(m_ArrawSprite);
        }
    }

    private void Update()
    {
        UpdateArraw();
    }

    public void UpdateArraw()
    {
        // The arrow shows only when the current skill state could act: SwitchOFF needs something
        // to pick up and SwitchON needs room to set down; any other state shows it.
        if (skillStatus == SkillStatus.SwitchOFF && !HasFrontTarget() || skillStatus == SkillStatus.SwitchON && !HasFrontBackTarget())
        {
            m_arraw.SetActive(false);
            return;
        }
        m_arraw.SetActive(true);
        // Rotation is rewritten only when the facing changes; left means a 180 degree turn,
        // anything else means none.
        if (direc != mHContoller.direction)
        {
            direc = mHContoller.direction;
            if (direc == Vector2.left)
            {
                m_arraw.transform.rotation = Quaternion.AngleAxis(180f, Vector3.forward);
            }
            else
            {
                m_arraw.transform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
            }
        }
        // Each frame the arrow is placed m_ArrawOffset units out along the facing.
        m_arraw.transform.position = base.transform.position + new Vector3(mHContoller.direction.x, mHContoller.direction.y) * m_ArrawOffset;
    }

    private bool HasFrontTarget()
    {
        bool result = false;
        // Looks for a target only when empty-handed and stationary.
        if (child == null && mHContoller.Velocity == Vector2.zero)
        {
            // Quaternion.Angle gives 0 to 180; adding 0.35 and taking mod 90 leaves at most 0.65
            // only within about a third of a degree of 0, 90 or 180. Example: 89.8 gives 90.15 %
            // 90 = 0.15 and passes, while 45 gives 45.35 and fails.
            float tilt = (Quaternion.Angle(base.transform.rotation, Quaternion.identity) + 0.35f) % 90f;
            if (tilt <= 0.65f)
            {
                // A thin 0.2 by 0.6 box centred 1.1 units ahead along the facing.
                Collider2D[] colliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y) + mHContoller.direction * 1.1f, new Vector2(0.2f, 0.6f), 0f);
                foreach (Collider2D collider2D in colliders)
                {
                    SceneItemBase sceneItem = collider2D.transform.GetComponent<SceneItemBase>();
                    CharacterBase character = collider2D.transform.GetComponent<CharacterBase>();
                    // Scene items with ID 1013 and other stationary characters count as pickable;
                    // the UID test keeps the box from finding itself.
                    if (sceneItem && sceneItem.ID == "1013")
                    {
                        result = true;
                    }
                    else if (character && character.UID != UID && character.mHContoller.Velocity == Vector2.zero)
                    {
                        result = true;
                    }
                }
            }
        }
        return result;
    }

    private bool HasFrontBackTarget()
    {
        bool result = false;
        // Checks for room to set down only while carrying and stationary.
        if (child != null && mHContoller.Velocity == Vector2.zero)
        {
            float tilt = (Quaternion.Angle(base.transform.rotation, Quaternion.identity) + 0.35f) % 90f;
            if (tilt <= 0.65f)
            {
                Collider2D[] frontColliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y) + mHContoller.direction * 1.1f, new Vector2(0.2f, 0.6f), 0f);
                Collider2D[] backColliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y) - mHContoller.direction * 1.1f, new Vector2(0.2f, 0.6f), 0f);
                // The result is true when either the front or the back box is empty;
                // ExecuteSkillEnd in turn needs only the front box to be empty.
                if (backColliders.Length < 1 || frontColliders.Length < 1)
                {
                    result = true;
                }
            }
        }
        return result;
    }

    protected override bool ExecuteSkill()
    {
        // The base call runs first, but its result is ignored; this method decides the return
        // value.
        base.ExecuteSkill();
        float tilt = (Quaternion.Angle(base.transform.rotation, Quaternion.identity) + 0.35f) % 90f;
        // Refuses only when the box is already carrying, moving and tilted at once; otherwise the
        // search below runs.
        if (child != null && mHContoller.Velocity != Vector2.zero && tilt > 0.65f)
        {
            return false;
        }
        Collider2D[] colliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y) + mHContoller.direction * 1.1f, new Vector2(0.2f, 0.6f), 0f);
        // Each match overwrites child, so the last matching collider in the array is the one
        // taken.
        foreach (Collider2D collider2D in colliders)
        {
            SceneItemBase sceneItem = collider2D.transform.GetComponent<SceneItemBase>();
            CharacterBase character = collider2D.transform.GetComponent<CharacterBase>();
            if (sceneItem && sceneItem.ID == "1013")
            {
                child = collider2D.transform.GetComponent<Rigidbody2D>();
            }
            else if (character && character.UID != UID && character.mHContoller.Velocity == Vector2.zero)
            {
                child = collider2D.transform.GetComponent<Rigidbody2D>();
            }
        }
        if (child)
        {
            mHContoller.isCrtl = false;
            TriggerChildCollider(child.GetComponents<Collider2D>());
            // Trigger colliders and a kinematic body keep the carried object from colliding or
            // falling while hidden.
            child.bodyType = RigidbodyType2D.Kinematic;
            mHContoller.SetNullState(isMove: true);
            mHContoller.PlayAnimation("jineng", 1, 0u);
            // The body disappears 0.33 s into the animation and control returns at 0.96 s, the
            // same timings the drop in ExecuteSkillEnd uses.
            StartCoroutine(HTimer.Timing(0.33f, delegate
            {
                child.transform.gameObject.SetActive(value: false);
            }));
            StartCoroutine(HTimer.Timing(0.96f, delegate
            {
                mHContoller.isCrtl = true;
                mHContoller.SetNullState(isMove: false);
            }));
            CharacterBase character = child.GetComponent<CharacterBase>();
            if (character)
            {
                // The roster index doubles as the toggle index.
                int playerIndex = CharacterManager.Instance.GetPlayerIndex(character);
                HUIToggle toggle = (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).toggles_Content.m_Toggles[playerIndex];
                toggle.GetComponent<UISelectPlayerItem>().LockColor();
            }
            AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(25).Audiopath, string.Empty));
            return true;
        }
        (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).SetTextTips("技能释放失败！当前位置没有目标。。");
        return false;
    }

    private void TriggerChildCollider(Collider2D[] cols)
    {
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].isTrigger = true;
        }
    }

    private void RecoverChildCollider(Collider2D[] cols)
    {
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].isTrigger = false;
        }
    }

    protected override bool ExecuteSkillEnd()
    {
        Debug.Log("接触技能" + skillStatus);
        base.ExecuteSkillEnd();
        float tilt = (Quaternion.Angle(base.transform.rotation, Quaternion.identity) + 0.35f) % 90f;
        // Setting down needs a carried body, no velocity and an upright box.
        if (child == null || mHContoller.Velocity != Vector2.zero || tilt > 0.65f)
        {
            return false;
        }
        Collider2D[] frontColliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y) + mHContoller.direction * 1.1f, new Vector2(0.2f, 0.6f), 0f);
        Collider2D[] backColliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y) - mHContoller.direction * 1.1f, new Vector2(0.2f, 0.6f), 0f);
        // Only the front box must be empty, because the body reappears there.
        if (frontColliders.Length < 1)
        {
            mHContoller.isCrtl = false;
            mHContoller.SetNullState(isMove: true);
            mHContoller.PlayAnimation("jineng", 1, 0u);
            StartCoroutine(HTimer.Timing(0.33f, delegate
            {
                child.gameObject.SetActive(value: true);
                // The body reappears one unit ahead along the facing.
                child.transform.position = base.transform.position + new Vector3(mHContoller.direction.x, mHContoller.direction.y, 0f) * 1f;
            }));
            StartCoroutine(HTimer.Timing(0.96f, delegate
            {
                mHContoller.isCrtl = true;
                // The body becomes solid and dynamic only at 0.96 s, after the animation. child is
                // cleared last, so other checks treat the box as carrying until then.
                child.bodyType = RigidbodyType2D.Dynamic;
                RecoverChildCollider(child.GetComponents<Collider2D>());
                CharacterBase character = child.GetComponent<CharacterBase>();
                if (character)
                {
                    int playerIndex = CharacterManager.Instance.GetPlayerIndex(character);
                    HUIToggle toggle = (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).toggles_Content.m_Toggles[playerIndex];
                    toggle.GetComponent<UISelectPlayerItem>().UnLockColor();
                }
                child = null;
                mHContoller.SetNullState(isMove: false);
            }));
            AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(25).Audiopath, string.Empty));
            return true;
        }
        (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).SetTextTips("当前位置无法释放技能");
        return false;
    }

    protected override void OnCharacterDead()
    {
        // On death the box drops whatever it carries and passes it to PlayerDead as a real death,
        // so a carried character dies with the box.
        base.OnCharacterDead();
        m_arraw.gameObject.SetActive(value: false);
        if (child != null)
        {
            mHContoller.isCrtl = true;
            child.bodyType = RigidbodyType2D.Dynamic;
            RecoverChildCollider(child.GetComponents<Collider2D>());
            // Detached from any parent before it is handed on.
            child.transform.parent = null;
            CharacterManager.Instance.PlayerDead(child.GetComponent<CharacterBase>(), true);
            child = null;
        }
    }

    protected override void OnCharacterReset()
    {
        base.OnCharacterReset();
        // m_arraw exists only after Start has run, so it is checked here.
        if (m_arraw != null)
        {
            m_arraw.gameObject.SetActive(value: false);
        }
    }

    public override void OnPlayerWin(EndPointItem item)
    {
        // Only a carried character counts here: it leaves play without a death record or a
        // level-end check, and then the end point's Check runs.
        if (child == null)
        {
            return;
        }
        CharacterBase character = child.GetComponent<CharacterBase>();
        if (character)
        {
            CharacterManager.Instance.PlayerDead(character, isGray: false);
            item.Check();
        }
    }
}
