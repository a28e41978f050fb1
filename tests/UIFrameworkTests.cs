/*
 * Exercises the UI framework without the game's start-up: HWindowManager window stacks for each
 * display mode, panel lifecycle and animations, toggle groups, the list view, the view pager and
 * the tip window. Each test calls Load, which installs scene and prefab builders on PlayerLoop,
 * starts a scene and steps two frames; objects made in the roots callback become part of that
 * scene. Time moves forward only through PlayerLoop.Step and RunFor, so durations in assertions
 * are simulated seconds. Clicks and keys go through a new Host each time. Test-made windows are
 * looked up by name through HWindowManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UIFrameworkTests
{
    // Loads a scene of its own name (so HWindowManager keeps its stacks apart) through the host's tables plus the given roots.
    static void Load(string scene, Action roots)
    {
        // roots runs after the host's own scene table has built the scene, and a null roots is
        // skipped.
        PlayerLoop.SceneBuilder = s => { Scenes.Build(s); roots?.Invoke(); };
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start(scene);
        // Two frames run before the test touches anything in the scene.
        PlayerLoop.Step(2);
    }

    static HWindowBase Window(string name, DisplayMode mode)
    {
        var w = new GameObject(name).AddComponent<HWindowBase>();
        w.displayType = mode;
        return w;
    }

    static HWindowBase Get(string name) { return HWindowManager.Instance.GetWindow(name); }

    /// <summary>
    /// A window counts as shown only when its status is Active and its Canvas is enabled.
    /// </summary>
    static bool Shown(string name) { return Get(name).windowStatus == WindowState.Active && Get(name).GetComponent<Canvas>().enabled; }

    static string Click(string path) { return new Host().Execute("click " + path); }

    /// <summary>
    /// Names are listed in creation order, and Where(Shown) keeps this order, so expected arrays
    /// follow it no matter which window opened first.
    /// </summary>
    static readonly string[] modes = { "Base", "A", "B", "Top", "Single", "SingleTop", "Back" };

    static void Windows()
    {
        Window("Base", DisplayMode.Base); Window("A", DisplayMode.Default); Window("B", DisplayMode.Default);
        Window("Top", DisplayMode.DefaultTop); Window("Single", DisplayMode.Single);
        Window("SingleTop", DisplayMode.SingleTop); Window("Back", DisplayMode.SingleBack);
    }

    [Fact]
    public void WindowStacksFollowEachDisplayMode()
    {
        Load("Stacks", Windows);
        // After loading, only the Base-mode window is shown.
        Assert.Equal(new[] { "Base" }, modes.Where(Shown));
        Get("A").Display(); Get("B").Display();
        // The Base window is not counted, so two Default windows give an active count of 2, and B,
        // opened second, gets sorting order 2.
        Assert.Equal(2, HWindowManager.Instance.GetActiveWindowCount());
        Assert.Equal(2, Get("B").GetComponent<Canvas>().sortingOrder);
        Get("A").Shut();
        Assert.Equal(new[] { "Base", "B" }, modes.Where(Shown));
        // Popping A from the stack leaves B on top.
        HWindowManager.Instance.PopWindow(Get("A"));
        Assert.Same(Get("B"), HWindowManager.Instance.PeekWindow());

        Get("Top").Display(); Get("A").Display();
        // Shutting the DefaultTop window also shuts A, which opened above it, and leaves B.
        Get("Top").Shut();
        Assert.Equal(new[] { "Base", "B" }, modes.Where(Shown));

        Get("A").Display(); Get("Single").Display();
        // A Single window hides every other non-Base window and is the only one counted active.
        Assert.Equal(new[] { "Base", "Single" }, modes.Where(Shown));
        Assert.Equal(1, HWindowManager.Instance.GetActiveWindowCount());
        Get("Single").Shut();
        // Shutting it leaves nothing active; the windows it hid are not brought back.
        Assert.Equal(0, HWindowManager.Instance.GetActiveWindowCount());

        Get("SingleTop").Display(); Get("A").Display(); Get("B").Display();
        // Shutting SingleTop shuts A and B opened after it, leaving only Base.
        Get("SingleTop").Shut();
        Assert.Equal(new[] { "Base" }, modes.Where(Shown));
        Get("Base").Shut();
        Assert.DoesNotContain(modes, Shown);

        // A scene started with no builder has none of these windows, so the manager no longer
        // knows Base and GetWindow returns null.
        PlayerLoop.SceneBuilder = null;
        PlayerLoop.Start("NoWindows");
        Assert.False(HWindowManager.Instance.HasWindow("Base"));
        Assert.Null(Get("Base"));
        HWindowManager.Instance.ClearAllWindow();
    }

    [Fact]
    public void SingleBackHidesTheOpenWindowsAndRestoresThemWhenShut()
    {
        Load("SingleBack", Windows);
        Get("A").Display(); Get("B").Display();
        Get("Back").Display();
        // SingleBack hides A and B but keeps them, so three windows still exist.
        Assert.Equal(new[] { "Base", "Back" }, modes.Where(Shown));
        Assert.Equal(3, HWindowManager.Instance.GetExistWindowCount());
        Get("Back").Shut();
        // Shutting it restores A and B, with B on top and two counted active.
        Assert.Equal(new[] { "Base", "A", "B" }, modes.Where(Shown));
        Assert.Same(Get("B"), HWindowManager.Instance.PeekWindow());
        Assert.Equal(2, HWindowManager.Instance.GetActiveWindowCount());
    }

    /// <summary>
    /// Records the panel lifecycle calls in order, so tests can compare call sequences and read the
    /// last one.
    /// </summary>
    class Recorder : UIPanelExtension
    {
        public List<string> events = new List<string>();
        public override void OnPanelCreate() { events.Add("create"); }
        public override void OnPanelDisplay() { events.Add("display"); }
        public override void OnPanelRefersh() { events.Add("refresh"); }
        public override void OnPanelShut() { events.Add("shut"); }
    }

    static Recorder Panel(Transform window, string name, PanelDisplayType display, PanelType type)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(window, false);
        var r = go.AddComponent<Recorder>();
        r.GetComponent<UIPanel>().displayType = display;
        r.GetComponent<UIPanel>().panelType = type;
        return r;
    }

    [Fact]
    public void PanelsOpenAndShutUnderTheirWindowWithListenerEventsAndAnimations()
    {
        Recorder home = null, detail = null, bar = null;
        Load("Panels", () =>
        {
            Transform w = Window("Canvas_Panels", DisplayMode.Default).transform;
            home = Panel(w, "Panel_home", PanelDisplayType.DefaultDisplay, PanelType.Normal);
            detail = Panel(w, "Panel_detail", PanelDisplayType.DefaultShut, PanelType.Normal);
            bar = Panel(w, "Panel_bar", PanelDisplayType.DefaultDisplay, PanelType.Fixed);
            var anim = home.gameObject.AddComponent<UIAnimation>();
            // The home panel scales between zero and one, ping-pong, over 0.3 seconds.
            anim.animationMode = UIAnimation.AnimatonMode.Scale;
            anim.playMode = UIAnimation.PlayMode.PingPong;
            anim.targetRect = home.GetComponent<RectTransform>();
            anim.time = 0.3f;
            anim.originSize = Vector2.zero;
            anim.finalSize = Vector2.one;
        });
        HWindowBase window = Get("Canvas_Panels");
        int shown = 0;
        // Counts onPanelDisplay calls for the detail panel.
        detail.BasePanel.onPanelDisplay.AddListener(() => shown++);
        // A DefaultDisplay panel gets create, display and refresh at load; a DefaultShut panel
        // gets only create and starts inactive.
        Assert.Equal(new[] { "create", "display", "refresh" }, home.events);
        Assert.Equal(new[] { "create" }, detail.events);
        Assert.False(detail.gameObject.activeSelf);

        window.OpenPanel("Panel_detail");
        Assert.Equal(new[] { "create", "display", "refresh" }, detail.events);
        Assert.Equal(1, shown);
        // Opening detail shuts home, but home stays active while its 0.3-second shut animation
        // plays. It is inactive, at scale zero, after 0.4 seconds.
        Assert.Equal("shut", home.events.Last());
        Assert.True(home.gameObject.activeSelf);
        PlayerLoop.RunFor(0.4f);
        Assert.False(home.gameObject.activeSelf);
        Assert.Equal(Vector2.zero, (Vector2)home.transform.localScale);

        UIPanel opened = window.OpenPanel("Panel_home");
        // Detail has no animation, so it shuts and deactivates at once.
        Assert.Equal("shut", detail.events.Last());
        Assert.False(detail.gameObject.activeSelf);
        Assert.Equal("refresh", home.events.Last());
        // Home stays Close with raycasts blocked until its open animation ends. After 0.4 seconds
        // it is Show, takes raycasts and is at full scale.
        Assert.Equal(PanelStatus.Close, opened.panelStatus);
        Assert.False(opened.GetComponent<CanvasGroup>().blocksRaycasts);
        PlayerLoop.RunFor(0.4f);
        Assert.Equal(PanelStatus.Show, opened.panelStatus);
        Assert.True(opened.GetComponent<CanvasGroup>().blocksRaycasts);
        Assert.Equal(Vector2.one, (Vector2)opened.transform.localScale);
        // The Fixed bar stays shown while the Normal panels switch.
        Assert.Equal(PanelStatus.Show, bar.BasePanel.panelStatus);

        int refreshes = bar.events.Count(e => e == "refresh");
        window.DoRefresh();
        // DoRefresh refreshes the shown bar once more, and the shut detail panel gets no refresh.
        Assert.Equal(refreshes + 1, bar.events.Count(e => e == "refresh"));
        Assert.Equal("shut", detail.events.Last());
    }

    [Fact]
    public void AnEndPlayFadeShowsItsPanelAtOnce()
    {
        Recorder faded = null;
        Load("Fade", () =>
        {
            faded = Panel(Window("Canvas_Fade", DisplayMode.Default).transform, "Panel_faded", PanelDisplayType.DefaultDisplay, PanelType.Normal);
            var anim = faded.gameObject.AddComponent<UIAnimation>();
            anim.animationMode = UIAnimation.AnimatonMode.Alpha;
            // An EndPlay alpha animation with no time set.
            anim.playMode = UIAnimation.PlayMode.EndPlay;
            anim.targetRect = faded.GetComponent<RectTransform>();
        });
        // Shut first, so OpenPanel below starts from Close.
        faded.BasePanel.Shut();
        PlayerLoop.Step(2);
        Assert.Equal(PanelStatus.Close, faded.BasePanel.panelStatus);
        UIPanel opened = Get("Canvas_Fade").OpenPanel("Panel_faded");
        // The panel is Show and takes raycasts right after OpenPanel, with no frames run.
        Assert.Equal(PanelStatus.Show, opened.panelStatus);
        Assert.True(opened.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    static UIToggleRoot Toggles(string name, ToggleType type, int max)
    {
        var root = new GameObject(name).AddComponent<UIToggleRoot>();
        root.toggleType = type;
        root.maxSelect = max;
        // Three children t0 to t2, so click paths read Root/t0 and so on.
        for (int i = 0; i < 3; i++) new GameObject("t" + i).AddComponent<HUIToggle>().transform.SetParent(root.transform, false);
        return root;
    }

    [Fact]
    public void ToggleRootKeepsOneOnInRadioAndLimitsTheChecksInCheckBox()
    {
        UIToggleRoot radio = null, check = null;
        Load("Toggles", () => { radio = Toggles("Radio", ToggleType.Radio, 1); check = Toggles("Check", ToggleType.CheckBox, 2); });
        var picked = new List<int>();
        radio.SetToggleSelect(picked.Add);
        // A radio root with a limit of one starts with index 0 on.
        Assert.Equal(new[] { 0 }, radio.GetSelectIndexs());
        Click("Radio/t2");
        // Clicking the on toggle again keeps it on. The callback fired once, with index 2.
        Click("Radio/t2");
        Assert.Equal(new[] { 2 }, radio.GetSelectIndexs());
        Assert.Equal(new[] { 2 }, picked);

        // A checkbox root starts with nothing checked.
        Assert.Equal(0, check.GetSelectCount());
        Click("Check/t0"); Click("Check/t1"); Click("Check/t2");
        // With a limit of 2, the third click is ignored.
        Assert.Equal(new[] { 0, 1 }, check.GetSelectIndexs());
        Click("Check/t0");
        // Unchecking t0 frees a slot; t2 then takes it, and t0 is refused again.
        Assert.Equal(new[] { 1 }, check.GetSelectIndexs());
        Click("Check/t2"); Click("Check/t0");
        Assert.Equal(new[] { 1, 2 }, check.GetSelectIndexs());
    }

    static UIListView List(string name, UIListView.ArrayDirection direction, Type layout)
    {
        var list = new GameObject(name, typeof(ScrollRect)).AddComponent<UIListView>();
        list.scrollRect = list.GetComponent<ScrollRect>();
        list.direction = direction;
        var content = new GameObject("Content", layout);
        content.transform.SetParent(list.transform, false);
        list.contentRect = content.GetComponent<RectTransform>();
        // The item template is built as an asset on the UI layer.
        list.listItem = PlayerLoop.BuildAsset(() => new GameObject("Item", typeof(RectTransform)) { layer = LayerMask.NameToLayer("UI") });
        return list;
    }

    [Fact]
    public void ListViewAddsRemovesAndClearsItemsReusingThem()
    {
        UIListView list = null, row = null;
        Load("List", () =>
        {
            list = List("LevelList", UIListView.ArrayDirection.Vertical, typeof(VerticalLayoutGroup));
            row = List("Row", UIListView.ArrayDirection.Horizontal, typeof(HorizontalLayoutGroup));
        });
        list.Init();
        GameObject first = list.AddItem();
        list.AddItem(); list.AddItem();
        Assert.Equal(3, list.contentRect.childCount);
        // In this setup three items give a content height of 300, 100 per item.
        Assert.Equal(300f, list.contentRect.sizeDelta.y);

        list.RemoveItemAt(0);
        Assert.Equal(2, list.Tolist().Count);
        // A removed item is deactivated, not destroyed.
        Assert.False(first.activeSelf);
        Assert.Equal(200f, list.contentRect.sizeDelta.y);

        list.ClearItems();
        Assert.Empty(list.Tolist());
        // After clearing, the height is 100, not 0. All three children stay under the content,
        // inactive.
        Assert.Equal(100f, list.contentRect.sizeDelta.y);
        Assert.Equal(0, list.contentRect.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        GameObject again = list.AddItem();
        // The next AddItem reuses the first deactivated child, so the child count stays 3.
        Assert.Same(first, again);
        Assert.True(again.activeSelf);
        Assert.Equal(3, list.contentRect.childCount);
        // A press and release of K leave the single item in place.
        new Host().Execute("key K down"); new Host().Execute("key K up");
        Assert.Single(list.Tolist());

        list.MoveEnd();
        // In Unity's normalized scroll position, 0 is the bottom and 1 is the top.
        Assert.Equal(0f, list.scrollRect.verticalNormalizedPosition);
        list.MoveTop();
        Assert.Equal(1f, list.scrollRect.verticalNormalizedPosition);
        // Two more items are added, then realigned; three items give a height of 300.
        list.AddItem(-1, true); list.AddItem(-1, true);
        list.AlignVertical();
        Assert.Equal(300f, list.contentRect.sizeDelta.y);

        row.Init();
        row.AddItem(); row.AddItem(); row.AddItem();
        row.RemoveItemAt(0);
        // A horizontal row sizes by width: removing one of three leaves 200.
        Assert.Equal(200f, row.contentRect.sizeDelta.x);
    }

    [Fact]
    public void VerticalPagerReportsThePageItMovedTo()
    {
        Load("Pager", null);
        var pager = new GameObject("Pager", typeof(RectTransform), typeof(ScrollRect)).AddComponent<UIViewPager>();
        pager.direction = UIViewPager.MoveDirection.Vertical;
        pager.scrollView = pager.GetComponent<ScrollRect>();
        pager.contentRect = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        for (int i = 0; i < 3; i++) new GameObject("page" + i, typeof(RectTransform)).transform.SetParent(pager.contentRect, false);
        var ends = new List<int>();
        pager.onPageMoveEnd = ends.Add;
        // One frame runs before the first Move.
        PlayerLoop.Step();
        pager.Move(2);
        // Each move gets two simulated seconds to finish, and onPageMoveEnd reports the target
        // pages in order.
        PlayerLoop.RunFor(2f);
        pager.Move(0);
        PlayerLoop.RunFor(2f);
        Assert.Equal(new[] { 2, 0 }, ends);
    }

    [Fact]
    public void TipToastClosesItselfAfterTwoSecondsButNotALaterLastingMessage()
    {
        Load("Toast", null);
        // A plain message shows the non-window text and leaves the dialog panel hidden.
        UITipsWindow.Instance.ShowDialog("已保存");
        Assert.True(Shown("Canvas_Tip"));
        Assert.Equal("已保存", UITipsWindow.Instance.text_content_notwindow.text);
        Assert.False(UITipsWindow.Instance.panelRoot.activeSelf);
        PlayerLoop.RunFor(1.9f);
        Assert.True(Shown("Canvas_Tip"));
        // Still shown at 1.9 seconds and closed by 2.05, with its text cleared.
        PlayerLoop.RunFor(0.15f);
        Assert.False(Shown("Canvas_Tip"));
        Assert.Equal("", UITipsWindow.Instance.text_content_notwindow.text);

        UITipsWindow.Instance.ShowDialog("已保存");
        PlayerLoop.RunFor(1f);
        // A lasting message shown one second into the toast is still up at 2.5 seconds, after the
        // toast's two-second close.
        UITipsWindow.Instance.ShowDialog("请稍候", false);
        PlayerLoop.RunFor(1.5f);
        Assert.True(Shown("Canvas_Tip"));
        Assert.Equal("请稍候", UITipsWindow.Instance.text_content_notwindow.text);
    }

    [Fact]
    public void TipDialogCallsTheActionOfTheButtonClicked()
    {
        Load("Dialog", null);
        var calls = new List<string>();
        UITipsWindow.Instance.ShowDialog("删除这个关卡？", () => calls.Add("ok"), () => calls.Add("cancel"));
        Assert.Equal("删除这个关卡？", UITipsWindow.Instance.text_content.text);
        // Buttons are cloned under the content, hence the (Clone) suffix in the path.
        Click("Canvas_Tip/panelRoot/content/Button_Okey(Clone)");
        Assert.Equal(new[] { "ok" }, calls);
        Assert.False(Shown("Canvas_Tip"));

        UITipsWindow.Instance.ShowDialog("再试一次？", () => calls.Add("ok"), () => calls.Add("cancel"));
        PlayerLoop.Step();
        // After a second dialog and one frame, the content holds exactly two buttons.
        Assert.Equal(2, UITipsWindow.Instance.content.childCount);
        Click("Canvas_Tip/panelRoot/content/Button_Cancel(Clone)");
        Assert.Equal(new[] { "ok", "cancel" }, calls);
        Assert.False(Shown("Canvas_Tip"));
    }

    [Fact]
    public void TipLoadingDialogShowsUntilClosed()
    {
        Load("Loading", null);
        UITipsWindow.Instance.ShowDialogLoading("正在计算结果中");
        // The loading dialog outlasts the toast's two seconds and closes only through
        // CloseDialogLoading.
        PlayerLoop.RunFor(3f);
        Assert.True(Shown("Canvas_Tip"));
        Assert.True(UITipsWindow.Instance.loadingBG.activeSelf);
        Assert.Equal("正在计算结果中", UITipsWindow.Instance.text_content_notwindow.text);
        UITipsWindow.Instance.CloseDialogLoading();
        Assert.False(Shown("Canvas_Tip"));
        Assert.False(UITipsWindow.Instance.loadingBG.activeSelf);
    }
}
