/*
 * Gives a character a ball form through the base skill hooks. ExecuteSkill turns the character
 * into a heavy, unsteerable ball and ExecuteSkillEnd turns it back. Each shows a pooled effect at
 * the character, holds the body static for 0.5 seconds, then restores physics and recycles that
 * effect. Both return true, so the base class accepts the switch whenever its own checks pass.
 */
using UnityEngine;

public class CharacterBall : CharacterBase
{
    public Color color;
    public Collider2D bodyCollider;
    public Collider2D footCollider;
    private SpriteRenderer spRender;
    private Rigidbody2D ballRigidbody;
    public PhysicsMaterial2D[] ballmater;

    private GameObject skillEffect;
    private HObjectPool<GameObject> skilleffectPool;
    public GameObject child;
    // Start is called before the first frame update
    void Start()
    {
        spRender = GetComponent<SpriteRenderer>();
        ballRigidbody = GetComponent<Rigidbody2D>();
        // Effects are reused through a named pool whose get and recycle events activate and
        // deactivate the object.
        skilleffectPool = BerryObjectPool.CreateObjectPool<GameObject>("ballskill");
        skilleffectPool.SetOnGetEvent(OnGetEffect);
        skilleffectPool.SetOnRecycleEvent(OnRecyleEffect);
    }

    private void OnGetEffect(GameObject obj)
    {
        obj.SetActive(true);
    }

    private void OnRecyleEffect(GameObject obj)
    {
        obj.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    protected override bool ExecuteSkill()
    {
        if (skilleffectPool.HasNext())
        {
            skillEffect = skilleffectPool.GetObject();
        }
        else
        {
            // An empty pool falls back to a fresh instance loaded from Resources.
            skillEffect = Instantiate(Resources.Load<GameObject>("Effect/CFXM2_CartoonFight"));
        }
        skillEffect.transform.position = transform.position;

        ballRigidbody.bodyType = RigidbodyType2D.Static;
        footCollider.enabled = false;
        // ballmater needs at least two entries: index 1 is the ball material and index 0 the
        // normal one restored at skill end.
        bodyCollider.sharedMaterial = ballmater[1];
        child.SetActive(false);

        // The effect is captured in a local so the timer recycles the one placed here even if
        // another call reassigns skillEffect within the 0.5 seconds.
        GameObject played = skillEffect;
        StartCoroutine(HTimer.Timing(0.5f, () =>
         {
             ballRigidbody.bodyType = RigidbodyType2D.Dynamic;
             skilleffectPool.RecycleObject(played);
             spRender.enabled = true;
             // The complement of FreezeAll has none of the position or rotation freeze bits set,
             // so the ball can roll freely.
             ballRigidbody.constraints = ~RigidbodyConstraints2D.FreezeAll;
         }));
        mHContoller.isCrtl = false;
        // Mass is multiplied by 100 here and divided by 100 at skill end, so the two must stay
        // paired for the mass to come back.
        ballRigidbody.mass *= 100;
        this.gameObject.tag = "Untagged";

        AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(24).Audiopath));
        return true;
    }

    protected override bool ExecuteSkillEnd()
    {
        if (skilleffectPool.HasNext())
        {
            skillEffect = skilleffectPool.GetObject();
        }
        else
        {
            skillEffect = Instantiate(Resources.Load<GameObject>("Effect/CFXM2_CartoonFight"));
        }
        skillEffect.transform.position = transform.position;
        ballRigidbody.bodyType = RigidbodyType2D.Static;
        footCollider.enabled = true;
        bodyCollider.sharedMaterial = ballmater[0];
        spRender.enabled = false;
        GameObject played = skillEffect;
        StartCoroutine(HTimer.Timing(0.5f, () =>
        {
            ballRigidbody.bodyType = RigidbodyType2D.Dynamic;
            skilleffectPool.RecycleObject(played);
            mHContoller.isCrtl = true;
            child.SetActive(true);
            // Back in normal form only rotation is frozen, and the body is set upright.
            ballRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            transform.rotation = Quaternion.identity;
        }));
        spRender.color = Color.white;
        ballRigidbody.mass /=100;
        this.gameObject.tag = "Player";

        AudioManager.Instance.PlayAudioClip(AssetManager.Instance.LoadAudioClip(ChartManager.Instance.FindAudioInfoByID(24).Audiopath));
        return true;
    }
}
