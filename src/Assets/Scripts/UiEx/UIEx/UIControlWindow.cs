/*
 * Touch-control window for play. The left, right, jump and skill buttons write press and release
 * values into the shared InputController. Toggles switch the active player, and text fields show
 * the time, the skill count and a tip that clears itself. Press handlers set a key to 0, or pulse
 * jump and skill to 1 and then 0; release handlers set the key back to -1. ShowMaskCurtain stops
 * every coroutine on this window, so it resets isjumptrue itself, and callers start their own
 * timers after calling it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControlWindow : HWindowBase
{
    public HUIButton button_left;
    public HUIButton button_right;
    public HUIButton button_jump;
    public HUIButton button_skill;

    public UnityEngine.Sprite[] skillbuttonsprites;
    public UIToggleRoot toggles_Content;
    public Text text_time;
    public Text text_skillCount;
    public Text txt_tips;
    public GameObject toggleItem;

    public GameObject Curtain;      // 场景渐变遮罩图
    public UIPanelLevelIntro panel_levelIntro;

    /// <summary>
    /// Seconds left before txt_tips is cleared; SetTextTips resets it to 3.
    /// </summary>
    float cleartime = 3;
    /// <summary>
    /// Jump cooldown gate, false for 0.5 s after a jump press is accepted.
    /// </summary>
    bool isjumptrue = true;
    /// <summary>
    /// Blocks a second RestartGame until the delayed StartGame has run.
    /// </summary>
    bool canRestart = true;
    int[] selfui;
    /// <summary>
    /// 比较上个模式的ui
    /// </summary>
    /// <param name="first"></param>
    /// <param name="second"></param>
    /// <returns></returns>
    public bool arrayEquals(int[] first,int[] second)
    {
        // Arrays of different length are unequal. Otherwise the first differing index decides:
        // {1,2} against {1,3} returns false at index 1.
        bool isTrue = true;
        if (first.Length != second.Length)
        {
            isTrue = false;
        }
        else
        {
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    isTrue = false;
                    break;
                }
            }
        }
        return isTrue;
    }
    /// <summary>
    /// 遮罩一些UI
    /// </summary>
    public void MaskUI(int[] ui)
    {
        for (int i = 0; i < ui.Length; i++)
        {
            switch (ui[i])
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
        }
    }
    private void Start()
    {
        button_left.AddOnClickListener(OnButtonLeftClick);
        button_right.AddOnClickListener(OnButtonRightClick);
        button_jump.AddOnClickListener(OnButtonJumpClick);
        button_skill.AddOnClickListener(OnButtonSkillClick);

        button_left.AddOnUpListener(OnButtonLeftUp);
        button_right.AddOnUpListener(OnButtonRightUp);
        button_jump.AddOnUpListener(OnButtonJumpUp);
        button_skill.AddOnUpListener(OnButtonSkillUp);
        toggles_Content.SetToggleSelect(OnToggleSelect);
        Refresh_text_skillCount();

    }
    void Update()
    {
       // Counts down once per frame. Once the value is below zero, the tip text is cleared every
       // frame until SetTextTips sets a new tip and restarts the count.
       if (cleartime >= 0)
        {
            cleartime -= Time.deltaTime;
        }
        else
        {
            txt_tips.text = string.Empty;
        }
    }
    public void SetTextTips(string txt)
    {
        txt_tips.text = txt;
        cleartime = 3;
    }
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        // Only gaming, test and story status run the curtain and then StartGame after 0.55 s;
        // challenge status does nothing here.
        if (GameCenter.Instance.GameStatus == GameStatus.Gaming
           || GameCenter.Instance.GameStatus == GameStatus.Test
           || GameCenter.Instance.GameStatus == GameStatus.Story)
        {
            ShowMaskCurtain();
            // Started after ShowMaskCurtain, because that method stops all coroutines on this
            // window.
            StartCoroutine(HTimer.Timing(0.55f, () =>
            {
                InitGame.Instance.StartGame();
            }));
        }
        else if (GameCenter.Instance.GameStatus == GameStatus.Challenge)
        {//挑战赛
        }
    }
    public void Refresh_text_skillCount()
    {
        // Shows nothing when there is no current player and "-" when the use count is above 100;
        // otherwise it shows the count. For example, 3 shows "3" and 101 shows "-".
        text_skillCount.text = string.Empty + (CharacterManager.Instance.currentPlayer == null ? string.Empty : (CharacterManager.Instance.currentPlayer.mSkillUseCount > 100 ? "-" : CharacterManager.Instance.currentPlayer.mSkillUseCount + string.Empty));
        if (CharacterManager.Instance.currentPlayer == null)
        {
            return;
        }
        // Sprite 0 is used when the skill is SwitchOFF and sprite 1 for any other status.
        // SetNativeSize resizes the image to the new sprite.
        if (CharacterManager.Instance.currentPlayer.skillStatus == SkillStatus.SwitchOFF)
        {
            button_skill.targetSprite.sprite = skillbuttonsprites[0];
            button_skill.targetSprite.SetNativeSize();
        }
        else
        {
            button_skill.targetSprite.sprite = skillbuttonsprites[1];
            button_skill.targetSprite.SetNativeSize();
        }
    }
    void OnToggleSelect(int index)
    {
        CharacterManager.Instance.ChangePlayer(index);
        Refresh_text_skillCount();
    }


    void OnButtonLeftClick()
    {
        // Press sets the move key to 0; OnButtonLeftUp sets it back to -1.
        InputController.Instance.keyMoveLeft = 0;
    }
    void OnButtonRightClick()
    {
        InputController.Instance.keyMoveRight = 0;
    }
    void OnButtonJumpClick()
    {

        // Further presses are ignored while the 0.5 s cooldown runs.
        if (isjumptrue)
        {
            isjumptrue = false;
            // From the released state (-1), the key becomes 1 and a zero-delay timer sets it to 0,
            // so the value 1 lasts only until that callback runs. From any other state, the key is
            // set straight to 0.
            if (InputController.Instance.keyJump == -1)
            {
                InputController.Instance.keyJump = 1;
                StartCoroutine(HTimer.Timing(0, () =>
                {
                    InputController.Instance.keyJump = 0;
                }));
            }
            else
            {
                InputController.Instance.keyJump = 0;
            }
            StartCoroutine(HTimer.Timing(0.5f, () =>
            {
                isjumptrue = true;
            }));
        }
    }
    void OnButtonSkillClick()
    {
        // Same pulse as the jump button but with no cooldown. The skill count text is refreshed
        // before the key is set.
        if (InputController.Instance.keySkill0 == -1)
        {
            Refresh_text_skillCount();
            InputController.Instance.keySkill0 = 1;
            StartCoroutine(HTimer.Timing(0, () =>
            {
                InputController.Instance.keySkill0 = 0;
            }));
        }
        else
        {
            InputController.Instance.keySkill0 = 0;
        }
    }
    public void AddToggleItem(RoleInfo info)
    {

        // Instantiated with no parent; toggles_Content receives the object's HUIToggle.
        GameObject go = GameObject.Instantiate(toggleItem);
        go.GetComponent<UISelectPlayerItem>().SetImage(info);
        toggles_Content.AddToggleItem(go.GetComponent<HUIToggle>());

        Refresh_text_skillCount();

    }
    public void ClearToggleItems()
    {
        // Destroys each toggle's object, then empties the list so no destroyed references stay in
        // it.
        toggles_Content.m_Toggles.ForEach(toggle => Destroy(toggle.gameObject));
        toggles_Content.m_Toggles.Clear();
    }

    void OnButtonLeftUp()
    {
        InputController.Instance.keyMoveLeft = -1;
    }
    void OnButtonRightUp()
    {
        InputController.Instance.keyMoveRight = -1;
    }
    void OnButtonJumpUp()
    {
        InputController.Instance.keyJump = -1;
    }
    void OnButtonSkillUp()
    {
        InputController.Instance.keySkill0 = -1;
    }

    public void SetTimeText(string time)
    {
        text_time.text = time;
    }
    public void RestartGame()
    {
        // Tears down the players, the physics and the game, then shows the curtain and starts the
        // game again after 0.2 s. canRestart stays false until that timer fires.
        if (canRestart)
        {
            canRestart = false;
            CharacterManager.Instance.DestroyPlayers();
            EditMesh.Instance.ShutDownPhysics();
            InitGame.Instance.GameOver();
            Debug.Log("---");
            ShowMaskCurtain();
            StartCoroutine(HTimer.Timing(0.2f, () =>
            {
                InitGame.Instance.StartGame();
                canRestart = true;
            }));
        }

    }
    public void ShowMaskCurtain()
    {
        Curtain.SetActive(true);
        // Stopping all coroutines also cancels a pending jump cooldown, which is why isjumptrue is
        // reset on the next line.
        StopAllCoroutines();
        isjumptrue = true;
        Transform cmask = Curtain.transform.Find("Mask");
        // The mask starts at zero scale. After 0.6 s, HTimer.InTiming drives a lerp toward (800,
        // 800) over 5 s, and its second callback hides the curtain. Each step moves the scale by
        // deltaTime * 0.5 of the remaining gap, about 0.8% at 60 fps.
        cmask.localScale = Vector3.zero;
      
        StartCoroutine(HTimer.Timing(0.6f, () =>
        {
            StartCoroutine(HTimer.InTiming(5f, () =>
            {
                cmask.localScale = Vector3.Lerp(cmask.localScale, new Vector3(800, 800), Time.deltaTime * 0.5f);
            }, () =>
            {
                Curtain.SetActive(false);
            }));
        }));
    }
}
