/*
 * Runs scripted tutorial steps for levels 1 to 4 on the in-game control window, which it resolves
 * in Start. Every GuideLevel method shares one step counter. Each call checks the current level ID
 * and the step, then moves on when the player passes an x-position threshold, changes skill status
 * or switches to a given role. Along the way it hides or shows control buttons, turns player
 * control on and off through isCrtl, and calls MaskUI to highlight chosen controls. Each call
 * makes only one round of checks, so a guide advances across repeated calls. ShowTips separately
 * shows a message that clears itself on a timer.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
/// <summary>
/// 用户引导，屏蔽一切其他操作
/// </summary>
public class UserGuide : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake. Whichever UserGuide awoke last overwrites it.
    /// </summary>
    public static UserGuide instance;
    public Text text;

    /// <summary>
    /// The "as" cast leaves this null when the "Canvas_GameController" window is not a
    /// UIControlWindow.
    /// </summary>
    private UIControlWindow uicontrol;
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        uicontrol = HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow;
        text.text = "";
    }

    // Update is called once per frame
    void Update ()
    {
    }
    
    public void ShowTips(string txt)
    {
        // Stopping every coroutine cancels the pending clear from an earlier ShowTips, so the new
        // text gets its full delay. It also cancels any FrameNext coroutine still waiting from a
        // guide step.
        StopAllCoroutines();
        text.text = txt;
        StartCoroutine(HTimer.Timing(2, ()=> {
            text.text = "";
        }));
        
    }

    /// <summary>
    /// Step counter shared by all four guide methods. They act only from step 0 upward, and none of
    /// them moves it away from its starting value of -1.
    /// </summary>
    private int GuideLevel1Step = -1;
    void GuideLevel1()
    {
        if (GameCenter.Instance.userLevelVo.levelId == 1)
        {
            // While at step 0, the skill, jump and role-toggle controls are hidden again on every
            // call until the player passes x = 8.
            if(GuideLevel1Step == 0) {
                uicontrol.button_skill.gameObject.SetActive(false);
                uicontrol.button_jump.gameObject.SetActive(false);
                uicontrol.toggles_Content.gameObject.SetActive(false);

                text.text = "向右移动";
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if(CharacterManager.Instance.currentPlayer.transform.position.x > 8)
                    {
                        GuideLevel1Step = 1;
                        uicontrol.button_jump.gameObject.SetActive(true);
                        text.text = "点击跳跃和移动按键";
                        // Only controls 0 and 1 are unmasked for the move-and-jump step.
                        uicontrol.MaskUI(new int[]{0,1});
                    }
                }
            }

            // This is a separate if, not an else-if, so a call that just set the step to 1 also
            // runs this check at once. For example, a player at x = 9.5 goes from step 0 to step 2
            // in a single call.
            if (GuideLevel1Step == 1)
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if (CharacterManager.Instance.currentPlayer.transform.position.x > 9)
                    {
                        GuideLevel1Step = 2;
                        text.text = "";
                    }
                }
        }
    }

    void GuideLevel2()
    {
        if (GameCenter.Instance.userLevelVo.levelId == 2)
        {

            if (GuideLevel1Step == 0)
            {
                uicontrol.button_skill.gameObject.SetActive(false);
                uicontrol.toggles_Content.gameObject.SetActive(false);
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if (CharacterManager.Instance.currentPlayer.transform.position.x > 4)
                    {
                        // Player control is turned off at x > 4 so that the only way forward is to
                        // press the skill button, which MaskUI highlights as control 2.
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = false;
                        uicontrol.button_skill.gameObject.SetActive(true);
                        uicontrol.MaskUI(new int[] { 2 });
                        GuideLevel1Step = 1;
                    }
                }
            }
            if (GuideLevel1Step == 1)
            {
                text.text = "使用技能装起木块";
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if (CharacterManager.Instance.currentPlayer.skillStatus == SkillStatus.SwitchON)
                    {
                        // The skill button is hidden one frame later rather than at once, using
                        // HTimer.FrameNext.
                        StartCoroutine(HTimer.FrameNext(()=> {
                            uicontrol.button_skill.gameObject.SetActive(false);
                        }));
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = true;
                        GuideLevel1Step = 2;
                        text.text = "";
                    }
                    
                }
            }

            // The second prompt repeats the same lock-and-highlight pattern, at x > 11.
            if (GuideLevel1Step == 2)
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if (CharacterManager.Instance.currentPlayer.transform.position.x > 11)
                    {
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = false;
                        uicontrol.button_skill.gameObject.SetActive(true);
                        uicontrol.MaskUI(new int[] { 2 });
                        GuideLevel1Step = 3;
                    }
                }

            if(GuideLevel1Step == 3)
            {
                text.text = "再次点击技能按键释放出木块";
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    // Step 3 waits for the skill to be switched off, gives control back and ends
                    // at step 4, which no check in this method handles.
                    if (CharacterManager.Instance.currentPlayer.skillStatus == SkillStatus.SwitchOFF)
                    {
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = true;
                        GuideLevel1Step = 4;
                        text.text = "";
                    }
                }
            }
        }
    }
    
    void GuideLevel3()
    {
        if (GameCenter.Instance.userLevelVo.levelId == 3)
        {
            if (GuideLevel1Step == 0)
            {
                uicontrol.button_skill.gameObject.SetActive(false);
                uicontrol.toggles_Content.gameObject.SetActive(false);
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    // Level 3 starts its skill prompt at x > 10.
                    if (CharacterManager.Instance.currentPlayer.transform.position.x > 10)
                    {
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = false;
                        uicontrol.button_skill.gameObject.SetActive(true);
                        uicontrol.MaskUI(new int[] { 2 });
                        GuideLevel1Step = 1;
                    }
                }
            }
            if (GuideLevel1Step == 1)
            {
                text.text = "点击技能按钮释放小三角技能";
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if (CharacterManager.Instance.currentPlayer.skillStatus == SkillStatus.SwitchON)
                    {
                        StartCoroutine(HTimer.FrameNext(() => {
                            uicontrol.button_skill.gameObject.SetActive(false);
                        }));
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = true;
                        GuideLevel1Step = 2;
                        // After the skill is used, the role toggles come back and control 3 is
                        // highlighted for the role switch.
                        uicontrol.toggles_Content.gameObject.SetActive(true);
                        uicontrol.MaskUI(new int[] { 3 });
                        text.text = "";
                    }
                }
            }

            if (GuideLevel1Step == 2)
            {
                text.text = "点击切换角色";
                // The step ends only when the current player's UID is "10002". Until then, every
                // call applies the mask on control 3 again.
                if (CharacterManager.Instance.currentPlayer != null && CharacterManager.Instance.currentPlayer.UID == "10002")
                {
                    GuideLevel1Step = 3;
                    text.text = "";
                }
                else
                {
                    uicontrol.MaskUI(new int[] { 3 });
                }
            }
            
        }
    }

    void GuideLevel4()
    {
        if (GameCenter.Instance.userLevelVo.levelId == 4)
        {
            if (GuideLevel1Step == 0)
            {
                uicontrol.button_skill.gameObject.SetActive(false);
                uicontrol.toggles_Content.gameObject.SetActive(false);
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    // Level 4 starts its skill prompt at x > 11.
                    if (CharacterManager.Instance.currentPlayer.transform.position.x > 11)
                    {
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = false;
                        uicontrol.button_skill.gameObject.SetActive(true);
                        uicontrol.MaskUI(new int[] { 2 });
                        GuideLevel1Step = 1;
                    }
                }
            }
            if (GuideLevel1Step == 1)
            {
                text.text = "点击技能按钮释放小圆的技能";
                if (CharacterManager.Instance.currentPlayer != null)
                {
                    if (CharacterManager.Instance.currentPlayer.skillStatus == SkillStatus.SwitchON)
                    {
                        StartCoroutine(HTimer.FrameNext(() => {
                        }));
                        // Unlike level 3, player control stays off after the skill is switched on
                        // and is not turned back on anywhere in this method.
                        CharacterManager.Instance.currentPlayer.mHContoller.isCrtl = false;
                        GuideLevel1Step = 2;
                        uicontrol.toggles_Content.gameObject.SetActive(true);
                        uicontrol.MaskUI(new int[] { 3 });
                        text.text = "";
                    }
                }
            }

            if (GuideLevel1Step == 2)
            {
                text.text = "点击切换角色";
                // The step moves on when the player switches to UID "10001". It then stays at step
                // 3 with the pushing hint on screen, since no check handles step 3.
                if (CharacterManager.Instance.currentPlayer != null && CharacterManager.Instance.currentPlayer.UID == "10001")
                {
                    GuideLevel1Step = 3;
                    text.text = "推动小圆到陷阱中，当做垫脚石";
                }
                else
                {
                    uicontrol.MaskUI(new int[] { 3 });
                }
            }

        }
    }
}
