/*
 * Makes a character grow after it is initialized until it collides with something. PlayerInit
 * starts a per-step lerp of the scale toward ten times the size captured in Start and scales
 * jumpOffset by the same ratio. The collision handler or a reset clears isScale and restores the
 * original scale.
 */
using UnityEngine;

public class CharacterBall2 : CharacterBase
{
    private Vector3 defaultSize;
    private float defaultjumpoffset;

    public SceneItemCollider sicollider;

    private bool isScale;
    private float scalespeed=0.1f;
    // Start is called before the first frame update
    void Start()
    {
        defaultSize = transform.localScale;
        defaultjumpoffset = mHContoller.jumpOffset;

        sicollider.SetCollisonEnterEvent((go) =>
         {
             isScale = false;
            //重置角色大小
            transform.localScale = defaultSize;
             // Hitting anything not tagged Player shows a tips dialog; confirming it hides the
             // level finish window and sets isHold.
             if (!go.CompareTag("Player"))
             {
                 UITipsWindow.Instance.ShowDialog("你被挤死了！", () =>
                 {
                     HWindowManager.Instance.GetWindow("Canvas_LevelFinish").Display(false);
                     UITipsWindow.Instance.Shut();
                     mHContoller.isHold = true;
                 });
                 return;
             }
        });
    }

    protected override void OnCharacterReset()
    {
        base.OnCharacterReset();
        isScale = false;
        transform.localScale = defaultSize;
        mHContoller.jumpOffset = defaultjumpoffset;
    }

    public override void PlayerInit()
    {
        base.PlayerInit();
        isScale = true;
        mHContoller.isHold = false;
        StartCoroutine(HTimer.InTiming(() =>
         {
             transform.localScale = Vector3.Lerp(transform.localScale, defaultSize*10, scalespeed* Time.deltaTime);
             // jumpOffset follows the scale ratio: at twice the starting width the jump offset is
             // doubled.
             mHContoller.jumpOffset = defaultjumpoffset * (transform.localScale.x / defaultSize.x);
         },()=> {

             return isScale;
         }));
    }

    public void SetScaleSpeed(float speed)
    {
        scalespeed = speed;
    }
}
