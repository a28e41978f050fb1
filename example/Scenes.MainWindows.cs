/*
 * Builds the Main scene's windows in code. Each window is a root object holding its window script,
 * and its tabs, lists and panels are children made by the small helpers at the end. Those helpers
 * return the added component, so a result can go straight into a window field or serve as the
 * parent for more parts. Lists load their row prefab from Resources by path, and panels made
 * through ShutPanel start hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The Main scene's other windows: rankings, achievements, all levels, my levels and daily progress, my uploads
    /// (Panel_Edit of Canvas_newMain), characters, store, mail, the reward popup and the fields-only windows.</summary>
    static void MainWindows()
    {
        // A null parent makes a new scene root, which is how each window canvas is created.
        var rank = Part<Game2.UIMainRankWindow>(null, "Canvas_Rank");
        var tabs = Part<ToggleGroup>(rank, "tabs");
        rank.toggle_week = Tab(tabs, "toggle_week");
        rank.toggle_history = Tab(tabs, "toggle_history");
        // The week tab starts selected; Tab puts both tabs in the same ToggleGroup, so only one is
        // on at a time.
        rank.toggle_week.isOn = true;
        var week = Part<ToggleGroup>(rank, "weekRoot");
        var history = Part<ToggleGroup>(rank, "historyRoot");
        rank.weekRoot = week.gameObject;
        rank.historyRoot = history.gameObject;
        // Each root holds its own group, which splits the four designer/level switches into two
        // separate pairs.
        rank.toggle_week_designer = Switch(week, "toggle_week_designer");
        rank.toggle_week_level = Switch(week, "toggle_week_level");
        rank.toggle_history_designer = Switch(history, "toggle_history_designer");
        rank.toggle_history_level = Switch(history, "toggle_history_level");
        rank.listView = List(rank, "listView", "UI/Item/UIMainRankItem");
        // The player-levels panel lives inside the rank window and starts shut; its list is a
        // child of that panel.
        var playerLevels = ShutPanel<UIPanelRankLevels>(rank, "Panel_playerLevels");
        rank.playlevelListView = List(playerLevels, "playlevelListView", "UI/Item/PlayerLevelItem");

        // The Ranking canvas uses the bare HWindowBase, and all of its content sits in one shut
        // panel.
        var ranking = ShutPanel<UIPanelRanking>(Part<HWindowBase>(null, "Canvas_Ranking"), "Panel_Ranking");
        ranking.uIListView = List(ranking, "uIListView", "UI/Item/UIRankingItem");
        ranking.toggleRoot = Tabs(ranking, "toggleRoot", 3);

        var achievement = Part<UIMainAchevementWindow>(null, "Canvas_Achievement");
        achievement.listView = List(achievement, "listView", "UI/Item/UIMainAchevementItem");
        achievement.descPanel = Hidden(achievement, "descPanel");

        var all = Part<UIMainAllLevelWindow>(null, "Canvas_AllLevel");
        all.uilist = List(all, "uilist", "UI/Item/UIMineUploadItem");
        all.toggleRoot = Tabs(all, "toggleRoot", 2);
        // This button is a separate scene root, not a child of any window.
        new GameObject("HiddentButton", typeof(Button), typeof(HiddentButton));

        var mine = Part<UIMineLevelWindow>(null, "Canvas_MineUpLoad");
        mine.toogleRoot = Tabs(mine, "toogleRoot", 3);
        mine.unLoadList = List(mine, "unLoadList", "UI/Item/UIEditItem");
        // The buttons are btn_reward5, btn_reward10 and btn_reward20, kept in that order.
        mine.rewardButtons = new[] { 5, 10, 20 }.Select(n => Part<Button>(mine, "btn_reward" + n)).ToArray();
        // These three panels are created only as shut children; no field refers to them.
        foreach (string panel in new[] { "Panel_Hot", "Panel_challenge", "Panel_hasdata" }) ShutPanel<UIPanel>(mine, panel);

        // GameObject.Find needs an active object named Canvas_newMain to already be in the scene;
        // otherwise it returns null and .transform throws.
        var edit = ShutPanel<UIPanelEdit>(GameObject.Find("Canvas_newMain").transform, "Panel_Edit");
        edit.toggleGroup = Tabs(edit, "toggleGroup", 2);
        edit.unLoadList = List(edit, "unLoadList", "UI/Item/UIUpLoadItem");

        var roles = Part<Game2.UIMainCharacterWindow>(null, "Canvas_Character");
        // Each entry is split on the colon into name and description, and the sprite is loaded
        // from role_ plus the name; for example, Ball loads role_Ball.
        roles.infos = new[] { "Ball:小球，会滚会跳", "Ball2:弹力球，跳得更高", "Box:方块，稳稳当当", "Girl:女孩，身手灵活", "Triangle:三角，棱角分明", "Stick:木棍，又细又长" }
            .Select(v => new Game2.CharacterInfo { name = v.Split(':')[0], desc = v.Split(':')[1], sprite = Resources.Load<Sprite>("role_" + v.Split(':')[0]) }).ToArray();
        // The tab count follows the info count, so the six entries give tabs t0 to t5.
        roles.toggleRoot = Tabs(roles, "toggleRoot", roles.infos.Length);
        roles.listView = List(roles, "listView", "UI/Item/UIMainCollectItem");

        var store = Part<UIMainStoreWindow>(null, "Canvas_Store");
        store.listView = List(store, "listView", "UI/Item/UIMainCollectItem");
        var mail = Part<UIMainEmailWindow>(null, "Canvas_Email");
        mail.list_email = List(mail, "list_email", "UI/Item/UIMailItem");
        Part<UIStoreWindow>(null, "Canvas_Shop");
        Part<Game2.UIMainCollectWindow>(null, "Canvas_Collect");
        Part<UIMainSetWindow>(null, "Canvas_Set");
        Part<UISelectWindow>(null, "Canvas_Select");
        var gain = Part<UIGainItemWindow>(null, "Canvas_GainItem");
        gain.backpanel = Hidden(gain, "backpanel");
        gain.infopanel = Hidden(gain, "infopanel");
    }

    /// <summary>The scene that TextButton.Load and CombineMeshTest.Load open: an object that spins.</summary>
    static void CombineMeshScene()
    {
        new GameObject("CombineMeshTest", typeof(CombineMeshTest));
    }

    /// <summary>A child (or a root, for a null parent) holding T.</summary>
    static T Part<T>(Component parent, string name) where T : Component
    {
        // The GameObject comes either from a new root or from Child for the parent's transform,
        // and the component is added to it.
        return (parent == null ? new GameObject(name) : Child(parent.transform, name)).AddComponent<T>();
    }

    /// <summary>A part shown only while the code shows it.</summary>
    static GameObject Hidden(Component parent, string name)
    {
        GameObject go = Child(parent.transform, name);
        go.AddComponent<RectTransform>();
        // The part is inactive from the start and stays hidden until code activates it.
        go.SetActive(false);
        return go;
    }

    /// <summary>A panel of its window, shut until opened.</summary>
    static T ShutPanel<T>(Component window, string name) where T : Component
    {
        T panel = Part<T>(window, name);
        // The object must carry a UIPanel, either as T itself or beside it; otherwise GetComponent
        // returns null and this line throws.
        panel.GetComponent<UIPanel>().displayType = PanelDisplayType.DefaultShut;
        return panel;
    }

    static UIListView List(Component parent, string name, string item)
    {
        UIListView list = Part<UIListView>(parent, name);
        // Resources.Load returns null for a path it cannot find, so a wrong item path leaves the
        // list without a row prefab.
        list.listItem = Resources.Load<GameObject>(item);
        list.childOrder = UIListView.ChildOrder.UpToBottom;
        return list;
    }

    /// <summary>A tab bar: UIToggleRoot over toggles t0, t1...</summary>
    static UIToggleRoot Tabs(Component parent, string name, int count)
    {
        UIToggleRoot root = Part<UIToggleRoot>(parent, name);
        // The tabs become children t0 to t(count-1); a count of 0 makes an empty bar.
        for (int i = 0; i < count; i++) Part<HUIToggle>(root, "t" + i);
        return root;
    }

    static HUIToggle Tab(ToggleGroup group, string name)
    {
        HUIToggle tab = Part<HUIToggle>(group, name);
        // Tab and Switch both put the toggle in the given group, so toggles within one group
        // exclude each other.
        tab.group = group;
        return tab;
    }

    static Toggle Switch(ToggleGroup group, string name)
    {
        Toggle toggle = Part<Toggle>(group, name);
        toggle.group = group;
        return toggle;
    }
}
