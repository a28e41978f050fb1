/*
 * Builds the editor's prefab objects in code. Each scene item starts in Item, which makes a root
 * with a SpriteRenderer and a BoxCollider2D, adds the item script, and stores its chart id and the
 * extra cells it covers. The per-item builders then add children through Part, Parts and Relay and
 * store those children in the item's own fields. The UI builders follow the same pattern with
 * RectTransform objects, Text labels and Buttons. Every builder returns a new root GameObject, and
 * children are parented with worldPositionStays false, so each child sits at its parent's local
 * origin.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The editor's prefabs: the scene items by chart id (each with its sprite, collider, the parts and collider relays
/// its script reaches, and the cells beyond its own that it covers), the twins they spawn, the grid cell, the border wall,
/// the enlarge arrow, the item tool buttons, the parameter controls and the draft list item.</summary>
public static partial class Prefabs
{
    /// <summary>
    /// Every item built here gets the Trigger type. The blocks are cell offsets beyond the item's
    /// own cell. Called with no offsets, params passes an empty array, so the item covers only its
    /// own cell.
    /// </summary>
    static T Item<T>(string id, params Vector2[] blocks) where T : SceneItemBase
    {
        // The script is added on the same object as the renderer and collider, so GetComponent on
        // the item finds both; Brick and Key rely on this.
        var item = new GameObject(id, typeof(SpriteRenderer), typeof(BoxCollider2D)).AddComponent<T>();
        item.ID = id;
        item.type = SceneItemTriggerType.Trigger;
        item.mChildBlockPos = blocks;
        // Only TwinItem subclasses get this extra setup, and the pattern variable gives typed
        // access to their fields.
        if (item is TwinItem twin)
        {
            twin.SetNone("otherTwinItem");
            twin.tipColor = Color.yellow;
        }
        return item;
    }

    /// <summary>
    /// Used for items that need nothing beyond the shared setup; such an item covers one cell and
    /// has no child parts.
    /// </summary>
    static GameObject Plain<T>(string id) where T : SceneItemBase { return Item<T>(id).gameObject; }

    static T Part<T>(Component owner, string name) where T : Component
    {
        // The child is created with T already on it, so GetComponent returns that component; for
        // RectTransform the new object gets a RectTransform in place of its Transform.
        var go = new GameObject(name, typeof(T));
        // Passing false keeps the child's local position at zero, so it lands on the owner's
        // origin rather than at the world origin.
        go.transform.SetParent(owner.transform, false);
        return go.GetComponent<T>();
    }

    static T[] Parts<T>(Component owner, string name, int count) where T : Component
    {
        var parts = new T[count];
        // Children are named by appending the index; for example, Parts<Rigidbody2D>(item,
        // "point", 2) makes point0 and point1. A count of 0 gives an empty array.
        for (int i = 0; i < count; i++) parts[i] = Part<T>(owner, name + i);
        return parts;
    }

    /// <summary>A collider relay: a child with a trigger (or solid) collider and the relay script.</summary>
    static T Relay<T>(Component owner, string name, bool trigger = true) where T : Component
    {
        Part<BoxCollider2D>(owner, name).isTrigger = trigger;
        // Part returns only the collider, so the child is looked up again by name to add the relay
        // script to that same object.
        return owner.transform.Find(name).gameObject.AddComponent<T>();
    }

    static GameObject Cell()
    {
        // The grid cell does not go through Item, so it has no ID, trigger type or block offsets,
        // only its three colours.
        var cell = new GameObject("meshBase", typeof(SpriteRenderer), typeof(BoxCollider2D)).AddComponent<MeshItem>();
        cell.defaultColor = Color.white; cell.inColor = Color.yellow; cell.outColor = Color.gray;
        return cell.gameObject;
    }

    static GameObject Wall() { return Item<SceneItemBase>("wall").gameObject; }

    /// <summary>
    /// The enlarge arrow is a plain sprite button with a collider and no item script.
    /// </summary>
    static GameObject Arrow() { return new GameObject("EnlargeButton", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpriteButton)); }

    /// <summary>
    /// Every gate covers one extra cell, at offset (0, 1) from its own cell.
    /// </summary>
    static GameObject Gate<T>(string id) where T : DodgeGate { return Item<T>(id, new Vector2(0, 1)).gameObject; }

    static GameObject Switch()
    {
        var item = Item<SwitchItem>("1002");
        item.sceneItemCollider = Relay<SceneItemCollider>(item, "sceneItemCollider");
        return item.gameObject;
    }

    static GameObject Fan()
    {
        var item = Item<FanItem>("1003");
        // The three wind rays are bare Transform children, windRay0 to windRay2, stored as
        // GameObjects.
        item.windRays = new GameObject[3];
        for (int i = 0; i < 3; i++) item.windRays[i] = Part<Transform>(item, "windRay" + i).gameObject;
        return item.gameObject;
    }

    static GameObject Brick()
    {
        var item = Item<BrickItem>("1004");
        // Brick makes no child relay: ColliderEvent goes on the root, and boxCollider and
        // m_spriteRender point at the root components that Item created.
        item.gameObject.AddComponent<ColliderEvent>();
        item.boxCollider = item.GetComponent<BoxCollider2D>();
        item.m_spriteRender = item.GetComponent<SpriteRenderer>();
        return item.gameObject;
    }

    static GameObject Platform()
    {
        var item = Item<PlatformItem>("1005");
        // Platform has two relays: Scenecollider is solid (isTrigger false), while coreCollider is
        // a trigger.
        item.Scenecollider = Relay<SceneItemCollider>(item, "Scenecollider", false);
        item.coreCollider = Relay<SceneItemCollider>(item, "coreCollider");
        return item.gameObject;
    }

    static GameObject Disappear()
    {
        var item = Item<DisappearPlatformItem>("1006");
        item.collider = Relay<SceneItemCollider>(item, "collider", false);
        // The same solid relay object is stored twice, as collider and as the only entry of
        // m_collider.
        item.m_collider = new[] { item.collider.gameObject };
        return item.gameObject;
    }

    static GameObject Board()
    {
        // Offsets (-1, 0) and (1, 0) add the cells on either side along x, so the board spans
        // three cells in a row.
        var item = Item<BoardItem>("1007", new Vector2(-1, 0), new Vector2(1, 0));
        item.allRigidbody = Parts<Rigidbody2D>(item, "point", 2);
        return item.gameObject;
    }

    static GameObject Thorn()
    {
        var item = Item<ThornbushItem>("1009");
        item.Collider = Relay<SceneItemCollider>(item, "Collider", false);
        return item.gameObject;
    }

    static GameObject Balance()
    {
        var item = Item<BalanceBeamItem>("1011", new Vector2(-1, 0), new Vector2(1, 0));
        // The gears are gear0 to gear2, and the two trays are mirrored at local x -1.5 and 1.5,
        // both 0.9 below the item.
        item.gearGroup = Parts<Transform>(item, "gear", 3);
        item.balanceBoardLeft = Part<BalanceTray>(item, "balanceBoardLeft").gameObject;
        item.balanceBoardRight = Part<BalanceTray>(item, "balanceBoardRight").gameObject;
        item.balanceBoardLeft.transform.localPosition = new Vector3(-1.5f, -0.9f);
        item.balanceBoardRight.transform.localPosition = new Vector3(1.5f, -0.9f);
        // Each tray gets its own solid child named collider. Find searches only under the
        // transform passed in, so the two equal names do not clash.
        Relay<SceneItemCollider>(item.balanceBoardLeft.transform, "collider", false);
        Relay<SceneItemCollider>(item.balanceBoardRight.transform, "collider", false);
        // The weight child is not stored in any field of the item.
        Part<BalanceWeight>(item, "weight");
        return item.gameObject;
    }

    static GameObject Swing()
    {
        var item = Item<SwingItem>("1012");
        item.physicss = Parts<Rigidbody2D>(item, "chain", 2);
        return item.gameObject;
    }

    static GameObject Box()
    {
        var item = Item<BoxItem>("1013");
        // Box puts its Rigidbody2D on the root itself, not on a child.
        item.rigidbidy = item.gameObject.AddComponent<Rigidbody2D>();
        return item.gameObject;
    }

    static GameObject Spring()
    {
        var item = Item<SpringItem>("1014");
        item.mCollider = Relay<SceneItemCollider>(item, "mCollider", false);
        return item.gameObject;
    }

    static GameObject Portal()
    {
        var item = Item<PortalItem>("1015");
        // Portal is the only builder here whose relay is an ItemCollider rather than a
        // SceneItemCollider.
        item.itemCollider = Relay<ItemCollider>(item, "itemCollider");
        return item.gameObject;
    }

    static GameObject LockDoor()
    {
        var item = Item<LockDoorItem>("1016");
        item.itemCollider = Relay<SceneItemCollider>(item, "itemCollider", false);
        return item.gameObject;
    }

    static GameObject Key()
    {
        var item = Item<KeyItem>("1017");
        // Key's own root collider is also made a trigger, in addition to its trigger relay child.
        item.GetComponent<BoxCollider2D>().isTrigger = true;
        item.itemCollider = Relay<SceneItemCollider>(item, "itemCollider");
        item.SetNone("Taget");
        return item.gameObject;
    }

    static GameObject Wheel()
    {
        var item = Item<WhellItem>("1018");
        item.rotateItems = Parts<HRotateItem>(item, "gear", 2);
        return item.gameObject;
    }

    static GameObject Lever()
    {
        var item = Item<SwitchOneItem>("1020");
        item.mCollider = Relay<SceneItemCollider>(item, "mCollider");
        return item.gameObject;
    }

    static GameObject Laser()
    {
        var item = Item<LaserItem>("1021");
        // The three particle systems are children particle0 to particle2.
        item.partucles = Parts<ParticleSystem>(item, "particle", 3);
        return item.gameObject;
    }

    static GameObject Potion()
    {
        var item = Item<SkillPotionItem>("1024");
        item.siCollider = Relay<SceneItemCollider>(item, "siCollider");
        return item.gameObject;
    }

    static GameObject Hourglass()
    {
        var item = Item<TimeItem>("1025");
        item.siCollider = Relay<SceneItemCollider>(item, "siCollider");
        return item.gameObject;
    }

    static GameObject EndPoint()
    {
        var item = Item<EndPointItem>("1028");
        item.itemCollider = Relay<SceneItemCollider>(item, "itemCollider");
        return item.gameObject;
    }

    static GameObject Notice()
    {
        var item = Item<SceneItemNoticeBoard>("1202");
        item.itemCollider = Relay<SceneItemCollider>(item, "itemCollider");
        return item.gameObject;
    }

    static GameObject Rebirth()
    {
        var item = Item<ReBirthItem>("1026");
        item.itemcollider = Relay<SceneItemCollider>(item, "itemcollider");
        // The two flags are SpriteRenderer children, stored as GameObjects in order flag0, flag1.
        item.flags = new[] { Part<SpriteRenderer>(item, "flag0").gameObject, Part<SpriteRenderer>(item, "flag1").gameObject };
        return item.gameObject;
    }

    static GameObject Role<T>(string id, string characterId) where T : BrishBallItem
    {
        var item = Item<T>(id);
        // A role item differs from a plain item only by the characterId it stores.
        item.characterId = characterId;
        return item.gameObject;
    }

    static GameObject Socket()
    {
        var item = Item<SceneItemSwitchSocket>("1203");
        // The socket lists Rkey1204 to Rkey1206. The ball below uses the first key, and Keyed
        // items with ids 1205 and 1206 produce the other two.
        item.groupMetaKeys = new[] { "Rkey1204", "Rkey1205", "Rkey1206" };
        item.itemCollider = Relay<SceneItemCollider>(item, "itemCollider");
        // The array holds two empty slots, since no sprites are loaded here; Ball does the same
        // with ballSprires.
        item.socketSprites = new Sprite[2];
        return item.gameObject;
    }

    static GameObject Ball()
    {
        var item = Item<SceneItemSwitchBall>("1204");
        // Unity rejects a tag that is not defined in the project's tag list, so ball and
        // brokenblock must exist there.
        item.tag = "ball";
        item.metaKey = "Rkey1204";
        item.rigidbodyball = item.gameObject.AddComponent<Rigidbody2D>();
        item.ballSprires = new Sprite[2];
        return item.gameObject;
    }

    static GameObject IronSwitch()
    {
        var item = Item<SceneItemIronDoorSwitch>("1209");
        // These keys match what Keyed builds for ids 1207 and 1208.
        item.groupMetaKeys = new[] { "Rkey1207", "Rkey1208" };
        item.sceneItemCollider = Relay<SceneItemCollider>(item, "sceneItemCollider");
        return item.gameObject;
    }

    /// <summary>A twin of a group (socket, iron switch): its own key in the group's metas.</summary>
    static GameObject Keyed<T>(string id) where T : TwinItem
    {
        var item = Item<T>(id);
        // For example, id 1205 gives the key Rkey1205, the second entry in the socket's
        // groupMetaKeys.
        item.metaKey = "Rkey" + id;
        return item.gameObject;
    }

    /// <summary>1201, broken stone: what a bomb breaks.</summary>
    static GameObject BrokenStone()
    {
        var item = Item<SceneItemBrokenStone>("1201");
        item.tag = "brokenblock";
        return item.gameObject;
    }

    // ---- the item tools and parameter controls (UI) ----

    static GameObject UIButton(string name)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
        new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(go.transform, false);
        // GetComponentInChildren finds the child label, because the root holds an Image and a
        // Button but no Text; the label shows the object's name.
        go.GetComponentInChildren<Text>().text = name;
        return go;
    }

    /// <summary>Button_OK: a row holding the button, the row is what the window removes.</summary>
    static GameObject OkRow()
    {
        var row = new GameObject("Button_OK", typeof(RectTransform));
        // The button is nested inside the row, so removing the row also removes the button.
        UIButton("Button").transform.SetParent(row.transform, false);
        return row;
    }

    static GameObject DynamicToggle()
    {
        var go = new GameObject("UIDynamicToggle", typeof(RectTransform));
        new GameObject("title", typeof(RectTransform), typeof(Text)).transform.SetParent(go.transform, false);
        var toggle = go.AddComponent<UIDynamicToggle>();
        // The ToggleGroup sits on a separate child root, under which the toggles are kept apart
        // from the title label.
        toggle.root = new GameObject("root", typeof(RectTransform), typeof(ToggleGroup)).transform;
        toggle.root.SetParent(go.transform, false);
        return go;
    }

    static GameObject ToggleItem()
    {
        // This toggle gets no group here, and its Label text is left empty.
        var go = new GameObject("DynamicToggle", typeof(RectTransform), typeof(Toggle));
        new GameObject("Label", typeof(RectTransform), typeof(Text)).transform.SetParent(go.transform, false);
        return go;
    }

    static GameObject DynamicSlider()
    {
        var slider = new GameObject("DynamicSlider", typeof(RectTransform)).AddComponent<UIDynamicSlider>();
        slider.scrollbar = Part<Scrollbar>(slider, "scrollbar");
        slider.text = Part<Text>(slider, "text");
        slider.textRoot = Part<RectTransform>(slider, "textRoot");
        return slider.gameObject;
    }

    static GameObject DynamicInput()
    {
        var input = new GameObject("DynamicInput", typeof(RectTransform)).AddComponent<UIDynamicInput>();
        input.text_title = Part<Text>(input, "text_title");
        input.input = Part<InputField>(input, "input");
        return input.gameObject;
    }

    /// <summary>UIEditItem: a draft in the list, with its preview, name, date and the edit, upload and remove buttons.</summary>
    static GameObject DraftItem()
    {
        // Only the root is put on the UI layer by name; the children made by Part keep the default
        // layer 0.
        var item = new GameObject("UIEditItem", typeof(RectTransform)) { layer = LayerMask.NameToLayer("UI") }.AddComponent<UIUnLoadItem>();
        item.imageCapture = Part<RawImage>(item, "imageCapture");
        item.levelNameText = Part<Text>(item, "levelNameText");
        item.dateText = Part<Text>(item, "dateText");
        item.buttonEdit = UIButton("buttonEdit").GetComponent<Button>();
        item.buttonUpLoad = UIButton("buttonUpLoad").GetComponent<Button>();
        item.buttonRemove = UIButton("buttonRemove").GetComponent<Button>();
        // The buttons are built as roots by UIButton and only then moved under the item, keeping
        // their local values.
        foreach (Button b in new[] { item.buttonEdit, item.buttonUpLoad, item.buttonRemove }) b.transform.SetParent(item.transform, false);
        return item.gameObject;
    }
}
