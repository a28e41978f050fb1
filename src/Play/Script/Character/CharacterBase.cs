/*
 * Base behaviour for playable characters: it holds movement and skill settings and runs a toggle
 * skill with a use counter and two cooldown flags. UseSkill turns the skill on through the
 * ExecuteSkill hook, and otherwise falls through to SkillEnd, which turns it off through
 * ExecuteSkillEnd. Subclasses override these hooks and the death, reset, win and movement
 * callbacks.
 */
using DragonBones;
using UnityEngine;

[System.Serializable]
public class CharacterAnimationInfo
{
    public string animationName;
    public UnityDragonBonesData dragonBoneData;
    public string bonesData;
    public string atlasData;
    public string roleArmature;
    public Vector3 posOffset;
    public Vector3 scaleOffset;
}

[RequireComponent(typeof(HCharacterController))]
public class CharacterBase : MonoBehaviour
{
    public string UID;
    public float moveSpeed;
    public float moveLeftSpeed;
    public float moveRightSpeed;
    public float jumpHeight;
    public int mSkillUseCount;
    public HCharacterController mHContoller;
    public CharacterAnimationInfo animationInfo;
    public float skillcasttime =0;
    public SkillStatus skillStatus = SkillStatus.SwitchOFF;

    public bool isCastOn=true;
    public bool isCastOff=true;
    void Awake()
    {
        mHContoller = GetComponent<HCharacterController>();
        moveLeftSpeed = moveSpeed;
        moveRightSpeed = moveSpeed;
        InitDragonBones();
    }

    public void InitDragonBones()
    {
    }

    public bool UseSkill()
    {
        // A call while uses remain and the skill is off returns true even when the cooldown flags
        // or ExecuteSkill block it. With one use left, the first call spends it and turns the
        // skill on; the next call finds no uses, falls to SkillEnd and turns the skill off once
        // skillcasttime has passed.
        if (mSkillUseCount > 0 && skillStatus == SkillStatus.SwitchOFF)
        {
            if (isCastOn&&isCastOff&& ExecuteSkill())
            {
                isCastOn = false;
                mSkillUseCount--;
                skillStatus = SkillStatus.SwitchON;
                // isCastOn stays false for skillcasttime, and SkillEnd also requires it, so the
                // skill cannot be switched off during that time.
                StartCoroutine(HTimer.Timing(skillcasttime, () =>
                 {
                     isCastOn = true;
                 }));
            }
            return true;
        }

        SkillEnd();
        return false;
    }

    public void SkillEnd()
    {
        
        // The base ExecuteSkillEnd returns false, so without an override the skill never switches
        // off.
        if(skillStatus == SkillStatus.SwitchON && isCastOn && isCastOff && ExecuteSkillEnd())
        {
            isCastOff = false;
            skillStatus = SkillStatus.SwitchOFF;
            StartCoroutine(HTimer.Timing(skillcasttime, () =>
            {
                isCastOff = true;
            }));
        }
    }

    protected virtual bool ExecuteSkill()
    {
        return true;
    }

    protected virtual bool ExecuteSkillEnd()
    {
        return false;
    }
    protected virtual void OnCharacterDead()
    {

    }
    protected virtual void OnCharacterReset()
    {

    }

    public virtual void OnPlayerWin(EndPointItem item)
    {

    }

    public void PlayerDead()
    {
        mHContoller.ControllOFF();
        // The manager is told of the death after 1.7 seconds, while OnCharacterDead runs at once.
        StartCoroutine(HTimer.Timing(1.7f, () =>
         {
             CharacterManager.Instance.PlayerDead(this,true);
         }));

        var keyState = GetComponent<PlayerHaveItem>().haveItem;

        OnCharacterDead();
    }

    public void PlayerReset()
    {
        this.gameObject.SetActive(true);
        OnCharacterReset();
    }

    public virtual void PlayerInit()
    {

    }

    public virtual void OnJump()
    {
        

    }

    public virtual void OnFallDownGround()
    {
        Debug.Log("落地");
    }

    public virtual void OnMove(Vector2 direction)
    {

    }

    private void OnDestroy()
    {
        
    }
}
