/*
 * Moves a 2D character during play from InputController's key states and picks its animator clip.
 * Update reads the skill key first. When movement is allowed, it sets horizontal velocity from the
 * held keys, and vertical velocity from a jump or from the body's current fall. OnCollisionEnter2D
 * lets the character jump again. ControllOFF and HoldON stop the character by zeroing its
 * velocity, after which Update returns early.
 */
using DragonBones;
using UnityEngine;

/// <summary>
/// 角色技能状态
/// </summary>
public enum SkillStatus
{
    SwitchOFF,
    SwitchON
}

/// <summary>
/// 角色控制器：游戏中读取InputController的按键，左右移动、跳跃、释放技能，并切换动画
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class HCharacterController : MonoBehaviour
{
    /// <summary>
    /// 挂起：不是当前角色，或被弹簧、传送门接管
    /// </summary>
    public bool isHold;
    /// <summary>
    /// 可以移动跳跃（释放技能时关闭）
    /// </summary>
    public bool isCrtl = true;
    public int jumpCount;
    public float jumpOffset = 5f;
    public Vector2 direction = Vector2.right;
    public bool isGround = true;
    /// <summary>
    /// 正在播放的骨骼动画
    /// </summary>
    public string currentState;
    public UnityArmatureComponent dbAmination;
    public Animator animator;

    private Rigidbody2D body;
    private CharacterBase character;
    private bool isControl = true;
    private bool isNullState;
    private string currentClip;

    public Vector2 Velocity
    {
        get { return body.velocity; }
    }

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        character = GetComponent<CharacterBase>();
    }

    void Update()
    {
        if (isHold || !isControl || InitGame.status != GameStatus.Gaming)
        {
            return;
        }
        InputController input = InputController.Instance;
        // The skill key is checked before isCrtl, so the skill can fire while movement is locked.
        if (input.keySkill0 == 1)
        {
            character.UseSkill();
        }
        if (!isCrtl)
        {
            return;
        }
        // A key at 0 or 1 counts as held, and left is subtracted from right; right 4 and left 4
        // held together give 0, and the character stops.
        float speed = (input.keyMoveRight >= 0 ? character.moveRightSpeed : 0) - (input.keyMoveLeft >= 0 ? character.moveLeftSpeed : 0);
        if (speed != 0)
        {
            // direction keeps its last value while the character stands still.
            direction = speed > 0 ? Vector2.right : Vector2.left;
            character.OnMove(direction);
        }
        float speedY = body.velocity.y;
        // Only a fresh press with no jump in progress starts a jump. Otherwise the current
        // vertical velocity is kept, so gravity goes on acting.
        if (input.keyJump == 1 && jumpCount == 0)
        {
            jumpCount = 1;
            isGround = false;
            speedY = jumpOffset;
            character.OnJump();
        }
        body.velocity = new Vector2(speed, speedY);
        if (!isNullState)
        {
            ChangeAnimatorClip(!isGround ? "jump" : speed == 0 ? "idle" : "move");
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Any collision while airborne counts as landing, whichever side it touches.
        if (!isGround)
        {
            isGround = true;
            jumpCount = 0;
            character.OnFallDownGround();
        }
    }

    /// <summary>
    /// 技能动画期间不由移动状态切换动画
    /// </summary>
    public void SetNullState(bool isMove)
    {
        isNullState = isMove;
        // Clearing the clip makes the next ChangeAnimatorClip call replay a clip even if it has
        // the same name.
        currentClip = null;
    }

    public void PlayAnimation(string animationName, int playTimes = 0, uint frame = 0)
    {
        if (currentState == animationName)
        {
            return;
        }
        currentState = animationName;
        dbAmination.animation.Play(animationName, playTimes);
    }

    public void ChangeAnimatorClip(string clipName)
    {
        if (currentClip != clipName)
        {
            currentClip = clipName;
            animator.Play(clipName);
        }
    }

    public void ControllOFF()
    {
        isControl = false;
        body.velocity = Vector2.zero;
    }

    public void ControlON()
    {
        isControl = true;
    }

    public void HoldON()
    {
        isHold = true;
        body.velocity = Vector2.zero;
    }

    public void HoldOff()
    {
        isHold = false;
    }
}
