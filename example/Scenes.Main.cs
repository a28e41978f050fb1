/*
 * Builds the Main scene in code. Canvas_newMain gets a fixed top bar with gold and diamond items
 * and six DefaultShut panels, with adventure, challenge and change-info filled in. Panel makes a
 * named child of the window, adds UIPanel or a subtype and sets its display type. Callers then add
 * their own script or children to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The Main scene: the main window Canvas_newMain with its bar and the panels of adventure, challenge, name and
    /// head, guest binding and settings; the AudioManager.</summary>
    static void MainScene()
    {
        var main = new GameObject("Canvas_newMain").AddComponent<UIMainSceneWindow>();
        main.displayType = DisplayMode.Base;
        // Only the bar is DefaultDisplay and Fixed; every other panel here starts shut.
        var bar = Panel(main, "UIPanelBaseBar", PanelDisplayType.DefaultDisplay);
        bar.panelType = PanelType.Fixed;
        bar.gameObject.AddComponent<UIPanelBaseBar>();
        Child(bar.transform, "gold").AddComponent<UIGoldDiamItem>();
        // Only the diamond item clears isGold; gold keeps the component's default.
        Child(bar.transform, "diamond").AddComponent<UIGoldDiamItem>().isGold = false;

        // UIPanelAdventure is added beside the plain UIPanel on the same object. Panel_BindAccount
        // instead gets its subtype as the panel itself.
        var adventure = Panel(main, "Panel_Adventure", PanelDisplayType.DefaultShut).gameObject.AddComponent<UIPanelAdventure>();
        var list = Child(adventure.transform, "AdventureList").AddComponent<UIListView>();
        list.scrollRect = list.gameObject.AddComponent<ScrollRect>();
        list.direction = UIListView.ArrayDirection.Horizontal;
        list.childOrder = UIListView.ChildOrder.UpToBottom;
        // Adding HorizontalLayoutGroup brings a RectTransform, which GetComponent then returns as
        // the content rect.
        list.contentRect = Child(list.transform, "Content").AddComponent<HorizontalLayoutGroup>().GetComponent<RectTransform>();
        list.listItem = PlayerLoop.BuildAsset(() =>
        {
            var item = new GameObject("AdventureItem", typeof(RectTransform), typeof(Button)) { layer = LayerMask.NameToLayer("UI") }.AddComponent<UIAdventureItem>();
            item.textLevelName = Child(item.transform, "textLevelName").AddComponent<Text>();
            item.imagePreview = Child(item.transform, "imagePreview").AddComponent<Image>();
            item.golock = Child(item.transform, "golock");
            return item.gameObject;
        });
        adventure.listView = list;

        var challenge = Panel(main, "Panel_Challenge", PanelDisplayType.DefaultShut).gameObject.AddComponent<UIPanelChallenge>();
        challenge.listChallengeItems = new List<UIChallengeItem>();
        // Six items, Level0 to Level5, each a Button with UIChallengeItem, kept in index order.
        for (int i = 0; i < 6; i++) challenge.listChallengeItems.Add(Child(challenge.transform, "Level" + i).AddComponent<Button>().gameObject.AddComponent<UIChallengeItem>());

        var info = Panel(main, "Panel_ChangeInfo", PanelDisplayType.DefaultShut).gameObject.AddComponent<UIPanelChangeInfo>();
        info.toggleGroup = Child(info.transform, "toggleGroup").AddComponent<UIToggleRoot>();
        // Exactly one head is selectable, with one toggle per entry of UserInfoManager.avatars.
        info.toggleGroup.minSelect = info.toggleGroup.maxSelect = 1;
        for (int i = 0; i < UserInfoManager.avatars.Length; i++) Child(info.toggleGroup.transform, "head" + i).AddComponent<HUIToggle>();

        Panel<UIPanelMainSetBindAccount>(main, "Panel_BindAccount", PanelDisplayType.DefaultShut);
        Panel(main, "Panel_wsxy", PanelDisplayType.DefaultShut);
        Panel(main, "Panel_Setting", PanelDisplayType.DefaultShut).gameObject.AddComponent<UIPanelSetting>();

        new GameObject("AudioManager", typeof(AudioSource)).AddComponent<AudioManager>();
    }

    static UIPanel Panel(HWindowBase window, string name, PanelDisplayType display)
    {
        return Panel<UIPanel>(window, name, display);
    }

    static T Panel<T>(HWindowBase window, string name, PanelDisplayType display) where T : UIPanel
    {
        var panel = Child(window.transform, name).AddComponent<T>();
        // The display type is set right after AddComponent, before callers add anything.
        panel.displayType = display;
        return panel;
    }
}
