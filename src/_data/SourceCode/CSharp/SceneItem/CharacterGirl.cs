/*
 * A character whose skill throws a bomb and whose skill end detonates it. ExecuteSkill spawns the
 * bomb and keeps it in goBomb; ExecuteSkillEnd reads that same field to place the blast, so it
 * must follow a successful throw. The blast breaks blocks tagged brokenblock and pushes nearby
 * non-player bodies away. The class also adds death, jump and run dust effects and removes a
 * leftover bomb on reset.
 */
using HeavenLibrary;
using HeavenLibrary.AssetManager;
using HeavenLibrary.Audio;
using HeavenLibrary.Object;
using UnityEngine;

public class CharacterGirl : CharacterBase
{
    private GameObject goBomb;

    private GameObject effect;

    /// <summary>
    /// Explosion clip loaded once in PlayerInit.
    /// </summary>
    private AudioClip audioClip;

    /// <summary>
    /// Time spent moving sideways since the last run dust.
    /// </summary>
    private float runTime;

    public override void PlayerInit()
    {
        base.PlayerInit();
        audioClip = AssetManager.Instance.LoadAudioClip("Audio_explosion", string.Empty);
    }

    protected override void OnCharacterDead()
    {
        base.OnCharacterDead();
        mHContoller.ChangeAnimatorClip("dead");
        mHContoller.PlayAnimation("Die", 1, 0u);
        // Only one soul effect exists at a time. The 2 s Destroy makes the reference compare as
        // null again, so a later death spawns a new one.
        if (!effect)
        {
            GameObject soulPrefab = AssetManager.Instance.LoadGameObject("Effect_Soul", "Effect/Effect_Soul");
            effect = Object.Instantiate(soulPrefab);
            effect.transform.position = base.transform.position;
            Object.Destroy(effect, 2f);
        }
    }

    protected override bool ExecuteSkill()
    {
        // The skill needs clear space ahead and above and an upright pose; otherwise a tip is
        // shown.
        if (!HasFrontBackTarget())
        {
            UserGuide.instance.ShowTips("当前位置无法释放技能");
            return false;
        }
        // A throw while airborne fails without a tip.
        if (mHContoller.isGround)
        {
            mHContoller.ChangeAnimatorClip("dead");
            mHContoller.ControllOFF();
            mHContoller.PlayAnimation("Throw", 1, 6u);
            // Control is off for 0.5 s while the throw plays, then the idle animation resumes.
            StartCoroutine(HTimer.Timing(0.5f, delegate
            {
                mHContoller.ControlON();
                mHContoller.ChangeAnimatorClip("idle");
                mHContoller.PlayAnimation("Idel", 0, 0u);
            }));
            GameObject bombPrefab = AssetManager.Instance.LoadGameObject("Bomb", string.Empty);
            goBomb = Object.Instantiate(bombPrefab);
            // The bomb spawns one unit ahead and half a unit up. The force (direction + up) * 100
            // gives (100, 100) when facing right, an arc forward and upward.
            goBomb.transform.position = base.transform.position + new Vector3(mHContoller.direction.x, mHContoller.direction.y) + Vector3.up * 0.5f;
            goBomb.GetComponent<Rigidbody2D>().AddForce((mHContoller.direction + Vector2.up) * 100f);
            return true;
        }
        return false;
    }

    protected override bool ExecuteSkillEnd()
    {
        GameObject explosionPrefab = AssetManager.Instance.LoadGameObject("BombExplosion", "Effect/BombExplosion");
        GameObject goEffect = Object.Instantiate(explosionPrefab);
        // Requires goBomb from a successful ExecuteSkill.
        goEffect.transform.position = goBomb.transform.position + Vector3.down * 0.5f;
        AudioManager.Instance.PlayAudioClip(audioClip);
        StartCoroutine(HTimer.Timing(3f, delegate
        {
            Object.Destroy(goEffect);
        }));
        // A cast with zero direction returns the colliders that overlap the 1.5 radius circle
        // around the bomb.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(goBomb.transform.position, 1.5f, Vector2.zero);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.CompareTag("brokenblock"))
            {
                hits[i].collider.GetComponent<SceneItemBase>().Switch(true);
            }
            // Player-tagged bodies are not pushed; every other body gets 1000 along the normalized
            // offset from the bomb.
            if (hits[i].collider.GetComponent<Rigidbody2D>() != null && !hits[i].collider.CompareTag("Player"))
            {
                Vector2 direction = hits[i].transform.position - goBomb.transform.position;
                hits[i].collider.GetComponent<Rigidbody2D>().AddForce(direction.normalized * 1000f);
                // Triggered items with ID 1204 get an extra 2000 in the same frame, 3000 in all.
                if (hits[i].collider.GetComponent<SceneItemBase>() != null && hits[i].collider.GetComponent<SceneItemBase>().ID == "1204" && hits[i].collider.GetComponent<SceneItemBase>().isTrigger)
                {
                    hits[i].collider.GetComponent<Rigidbody2D>().AddForce(direction.normalized * 2000f);
                }
            }
        }
        Object.Destroy(goBomb);
        return true;
    }

    private bool HasFrontBackTarget()
    {
        bool result = false;
        float tilt = (Quaternion.Angle(base.transform.rotation, Quaternion.identity) + 0.35f) % 90f;
        if (tilt <= 0.65f)
        {
            // A 0.2 by 0.2 box one unit above the character and 1.1 units ahead must be empty,
            // since that is where the bomb leaves.
            Collider2D[] colliders = Physics2D.OverlapBoxAll(new Vector2(base.transform.position.x, base.transform.position.y + 1f) + mHContoller.direction * 1.1f, new Vector2(0.2f, 0.2f), 0f);
            if (colliders.Length < 1)
            {
                result = true;
            }
        }
        return result;
    }

    protected override void OnCharacterReset()
    {
        base.OnCharacterReset();
        // Destroys any bomb still waiting to explode.
        if (goBomb != null)
        {
            Object.Destroy(goBomb);
        }
    }

    public override void OnJump()
    {
        base.OnJump();
        GameObject dust = Resources.Load<GameObject>("Effect/effect_dust");
        dust = Object.Instantiate(dust);
        // The dust sits 0.24 below the character and lasts 0.35 s.
        dust.transform.position = base.transform.position + Vector3.down * 0.24f;
        Object.Destroy(dust, 0.35f);
    }

    public override void OnMove(Vector2 direction)
    {
        base.OnMove(direction);
        // Only clear sideways movement counts. runTime keeps its value while the character stands
        // still, so dust appears after more than 0.5 s of total running.
        if (Mathf.Abs(direction.x) > 0.5f)
        {
            runTime += Time.deltaTime;
            if (runTime > 0.5f)
            {
                runTime = 0f;
                PlayRunDust(direction);
            }
        }
    }

    public void PlayRunDust(Vector2 direction)
    {
        GameObject dust = Resources.Load<GameObject>("Effect/effect_rundust");
        dust = Object.Instantiate(dust);
        // The dust is placed 0.4 below and 0.2 behind the direction of motion, and flipped when
        // moving right.
        dust.transform.position = base.transform.position + Vector3.down * 0.4f + -new Vector3(direction.x, direction.y) * 0.2f;
        dust.GetComponent<SpriteRenderer>().flipX = direction.x > 0f;
        Object.Destroy(dust, 0.4f);
    }
}
