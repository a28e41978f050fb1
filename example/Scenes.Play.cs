/*
 * Adds the play side of EditScene in code. The control and finish canvases are wired field by
 * field to their scripts, with Key for the held buttons and Ranks for each result panel's top
 * three. Main Camera and BackGround are found by name, so they must exist before this runs;
 * EditScene creates BackGround.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>EditScene's play side: Canvas_GameController (the controls, character toggles, clock, skill count, tips, curtain,
    /// the tips line of UserGuide), Canvas_LevelFinish with its finish and failed panels, the camera's touch panning and
    /// its focus, the background's mover, and the fall-out zone below the map (DeadDot).</summary>
    static void Play()
    {
        var control = Part<UIControlWindow>(null, "Canvas_GameController");
        control.gameObject.AddComponent<GraphicRaycaster>();
        control.gameObject.AddComponent<UIParry>();
        control.button_left = Key(control, "button_left");
        control.button_right = Key(control, "button_right");
        control.button_jump = Key(control, "button_jump");
        control.button_skill = Key(control, "button_skill");
        control.skillbuttonsprites = new Sprite[2];
        control.toggles_Content = Part<UIToggleRoot>(control, "toggles_Content");
        // Exactly one character toggle can be selected at a time.
        control.toggles_Content.minSelect = control.toggles_Content.maxSelect = 1;
        control.toggleItem = PlayerLoop.BuildAsset(() =>
        {
            var item = new GameObject("toggleItem", typeof(RectTransform), typeof(HUIToggle)).AddComponent<UISelectPlayerItem>();
            item.backGround = Part<Image>(item, "backGround");
            item.checkMark = Part<Image>(item, "checkMark");
            item.kinghat = Hidden(item, "kinghat");
            item.LockBg = Hidden(item, "LockBg");
            return item.gameObject;
        });
        control.text_time = Part<Text>(control, "text_time");
        control.text_skillCount = Part<Text>(control, "text_skillCount");
        control.txt_tips = Part<Text>(control, "txt_tips");
        control.Curtain = Hidden(control, "Curtain");
        Child(control.Curtain.transform, "Mask");
        // UserGuide's Text is a child of the UserGuide object made just before, found again by its
        // name.
        Part<UserGuide>(control, "UserGuide").text = Part<Text>(control.transform.Find("UserGuide"), "text");

        var finish = Part<UILevelFinishWindow>(null, "Canvas_LevelFinish");
        var won = ShutPanel<UIPanelLevelFinish>(finish, "Panel_LevelFinish");
        won.btn_replay = Part<Button>(won, "btn_replay");
        won.btn_main = Part<Button>(won, "btn_main");
        won.text_time = Part<Text>(won, "text_time");
        won.text_rewardgold = Part<Text>(won, "text_rewardgold");
        // Each result panel gets its own three rank rows.
        won.ranklist = Ranks(won);
        var lost = ShutPanel<UIPanelLevelFailed>(finish, "Panel_LevelFailed");
        lost.btn_replay = Part<Button>(lost, "btn_replay");
        lost.btn_backMain = Part<Button>(lost, "btn_backMain");
        lost.text_time = Part<Text>(lost, "text_time");
        lost.ranklist = Ranks(lost);

        var watch = new GameObject("CameraWatch").transform;
        GameObject.Find("Main Camera").AddComponent<CameraTouch>().cameraWatch = watch;
        GameObject.Find("BackGround").AddComponent<BackgroundMover>().moveSpeedX = 0.5f;
        var dead = new GameObject("DeadDot").AddComponent<DeadDot>();
        // DeadDot sits at (7.5, -3), and its trigger is 60 wide and 1 high.
        dead.transform.position = new Vector3(7.5f, -3f);
        dead.ItemCollider = Part<SceneItemCollider>(dead, "ItemCollider");
        // As a trigger, the collider reports overlaps without blocking movement.
        dead.ItemCollider.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        dead.ItemCollider.GetComponent<BoxCollider2D>().size = new Vector2(60, 1);
    }

    /// <summary>A held button of the controls: HUIButton over its image.</summary>
    static HUIButton Key(Component window, string name)
    {
        HUIButton button = Part<HUIButton>(window, name);
        // The Image goes on the button's own object and becomes its targetSprite.
        button.targetSprite = button.gameObject.AddComponent<Image>();
        return button;
    }

    /// <summary>The top three of a result panel: head, name and time.</summary>
    static System.Collections.Generic.List<RankatTime> Ranks(Component panel)
    {
        // Rows rank0 to rank2, in that order, each with image, text_name and text_time children.
        return Enumerable.Range(0, 3).Select(i =>
        {
            Component row = Part<RectTransform>(panel, "rank" + i);
            return new RankatTime { image = Part<Image>(row, "image"), text_name = Part<Text>(row, "text_name"), text_time = Part<Text>(row, "text_time") };
        }).ToList();
    }
}
