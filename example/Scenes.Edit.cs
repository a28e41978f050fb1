/*
 * Builds EditScene's objects in code, one GameObject per manager or window, and fills the fields
 * their scripts read. The managers, camera controller and background come first, then the editor
 * canvases. Last come SceneEditController and the EditMesh it shares with UIEditController.
 * Characters and the grid cell come through Resources.Load. The palette's list item is a template
 * made by PlayerLoop.BuildAsset.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>EditScene, the editor (and the play of a level): the managers (EditMesh with the grid's size, its cell prefab
    /// and root, SceneEditController, UIEditController, InputController, InitGame, CharacterManager, the AudioManager, the
    /// themed backgrounds, the camera's follower) and the windows: Canvas_EditMain with the palette Canvas_SceneItemBar and
    /// its tab bar, Canvas_SelectItemBar (item tools), Canvas_EditItem (item parameters), Canvas_EditSet (settings).</summary>
    static void EditScene()
    {
        new GameObject("AudioManager", typeof(AudioSource)).AddComponent<AudioManager>();
        new GameObject("InputController").AddComponent<InputController>();
        new GameObject("InitGame").AddComponent<InitGame>();
        var characters = new GameObject("CharacterManager").AddComponent<CharacterManager>();
        characters.SetNone("currentPlayer");
        // If a name had no prefab, Load would return null and GetComponent would throw, so
        // CharacterNames and the prefab table must agree.
        characters.palyerPres = Prefabs.CharacterNames.Select(n => Resources.Load<GameObject>("Character/" + n).GetComponent<CharacterBase>()).ToList();
        // "Main Camera" must already exist; otherwise GameObject.Find gives null and AddComponent
        // throws.
        GameObject.Find("Main Camera").AddComponent<CameraController>().SetNone("character", "target");
        var back = new GameObject("BackGround").AddComponent<BackGroundEffect>();
        back.backgrounds = new GameObject[3];
        // Children background0 to background2, stored at their index.
        for (int i = 0; i < 3; i++) back.backgrounds[i] = Child(back.transform, "background" + i);

        var main = new GameObject("Canvas_EditMain").AddComponent<UIEditMainWindow>();
        main.displayType = DisplayMode.Base;
        main.text_tips = Child(main.transform, "text_tips").AddComponent<Text>();
        main.codeText = Child(main.transform, "codeText").AddComponent<Text>();
        var bar = Child(main.transform, "Canvas_SceneItemBar").AddComponent<UIEditBar>();
        bar.displayType = PanelDisplayType.DefaultDisplay;
        bar.list = Child(bar.transform, "list").AddComponent<UIListView>();
        bar.list.scrollRect = bar.list.gameObject.AddComponent<ScrollRect>();
        bar.list.direction = UIListView.ArrayDirection.Horizontal;
        // The list and the bar share one Content rect, where the grid layout places items.
        bar.list.contentRect = bar.contentRect = Child(bar.list.transform, "Content").AddComponent<RectTransform>();
        bar.contentRect.gameObject.AddComponent<GridLayoutGroup>();
        bar.list.listItem = PlayerLoop.BuildAsset(() =>
        {
            // Each template is a UISceneItem with a Button, an item image and an item text.
            var item = new GameObject("UISceneItem", typeof(RectTransform), typeof(Image)) { layer = LayerMask.NameToLayer("UI") }.AddComponent<UISceneItem>();
            item.button = item.gameObject.AddComponent<Button>();
            item.itemImage = Child(item.transform, "itemImage").AddComponent<Image>();
            item.itemText = Child(item.transform, "itemText").AddComponent<Text>();
            return item.gameObject;
        });
        bar.selectColor = Color.yellow;
        bar.disableColor = Color.white;
        var types = Child(main.transform, "TypeBar").AddComponent<UISceneItemTypeBar>();
        types.editBar = bar;
        types.toggleRoot = Child(types.transform, "toggleRoot").AddComponent<UIToggleRoot>();
        // Three toggles, type1 to type3, under the tab bar's toggle root.
        for (int i = 1; i <= 3; i++) Child(types.toggleRoot.transform, "type" + i).AddComponent<HUIToggle>();

        var select = new GameObject("Canvas_SelectItemBar").AddComponent<UISelectItemWindow>();
        select.buttonRoot = Child(select.transform, "buttonRoot").AddComponent<RectTransform>();
        select.buttonRoot.gameObject.AddComponent<GridLayoutGroup>();
        var dynamic = new GameObject("Canvas_EditItem").AddComponent<UIDynamicWindow>();
        dynamic.root = Child(dynamic.transform, "root").AddComponent<RectTransform>();
        dynamic.root.gameObject.AddComponent<GridLayoutGroup>();
        var set = new GameObject("Canvas_EditSet").AddComponent<UIEditSetWindow>();
        set.btn_audio = Child(set.transform, "btn_audio").AddComponent<Button>();
        Child(set.btn_audio.transform, "Image").AddComponent<RectTransform>();
        set.btn_exit = Child(set.transform, "btn_exit").AddComponent<Button>();
        Child(set.btn_exit.transform, "Text").AddComponent<Text>();

        var edit = new GameObject("SceneEditController").AddComponent<SceneEditController>();
        var mesh = new GameObject("EditMesh").AddComponent<EditMesh>();
        // The grid is 16 by 9, with screenSclae 3.
        mesh.x = 16;
        mesh.y = 9;
        mesh.screenSclae = 3;
        mesh.meshBase = Resources.Load<GameObject>("meshBase");
        mesh.meshRoot = new GameObject("meshRoot");
        // UIEditController and SceneEditController get the same EditMesh instance.
        new GameObject("UIEditController").AddComponent<UIEditController>().editMesh = mesh;
        edit.editMesh = mesh;
        edit.uiEditBar = bar;
        edit.SetNone("currentSceneItem");
    }
}
