/*
 * Turns asset paths into GameObjects built in code. Build looks the path up in table and calls its
 * builder, or returns null for an unknown path. Keys are UI paths, numeric strings 1001–1034 and
 * 1201–1209, and "Character/" paths. Entries that differ only by type or key reuse the generic
 * helpers, passing the key along. Button makes a Button with a child Text holding its label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The prefabs that code loads by name, where the type it asks for is a base class or a part it fills in.</summary>
public static partial class Prefabs
{
    /// <summary>
    /// The initializer adds each key with Add, so a duplicate key would throw when the class is
    /// first used. Entries 1029–1034 pair a key with a character UID (10001–10006). All use
    /// BrishBallItem but 1030, which uses BrishBoxItem.
    /// </summary>
    static readonly Dictionary<string, Func<GameObject>> table = new Dictionary<string, Func<GameObject>>
    {
        { "UI/Button/Button_Okey", () => Button("Button_Okey", "确定") },
        { "UI/Button/Button_Cancel", () => Button("Button_Cancel", "取消") },
        { "UI/Rank_TextItem", RankTextItem },
        { "UI/rewardItem", RewardItem },
        { "UI/Item/PlayerLevelItem", PlayerLevelItem },
        { "UI/Item/UIRankingItem", RankingItem },
        { "UI/Item/UIMainRankItem", () => UiItem("UIMainRankItem", typeof(Button), typeof(UIMainRankItem)) },
        { "UI/Item/UIMainAchevementItem", AchevementItem },
        { "UI/Item/UIMineUploadItem", () => UiItem("UIMineUploadItem", typeof(UIMineUploadItem)) },
        { "UI/Item/UIUpLoadItem", () => UiItem("UIUpLoadItem", typeof(UIUpLoadItem)) },
        { "UI/Item/UIMainCollectItem", () => UiItem("UIMainCollectItem", typeof(Button), typeof(UIMainCollectItem)) },
        { "UI/Item/UIMailItem", () => UiItem("UIMailItem", typeof(UIMailItem)) },
        { "meshBase", Cell },
        { "wall", Wall },
        { "EnlargeButton", Arrow },
        { "1001", () => Gate<DodgeGate>("1001") },
        { "1002", Switch },
        { "1003", Fan },
        { "1004", Brick },
        { "1005", Platform },
        { "1006", Disappear },
        { "1007", Board },
        { "1008", () => Plain<TriangleItem>("1008") },
        { "1009", Thorn },
        { "1010", () => Plain<RotateWoodItem>("1010") },
        { "1011", Balance },
        { "1012", Swing },
        { "1013", Box },
        { "1014", Spring },
        { "1015", Portal },
        { "1016", LockDoor },
        { "1017", Key },
        { "1018", Wheel },
        { "1019", () => Gate<DodgeGateDoorOne>("1019") },
        { "1020", Lever },
        { "1021", Laser },
        { "1022", () => Plain<DodgeGateDoorFour>("1022") },
        { "1023", () => Plain<CueCardItem>("1023") },
        { "1024", Potion },
        { "1025", Hourglass },
        { "1026", Rebirth },
        { "1027", () => Plain<StartPointItem>("1027") },
        { "1028", EndPoint },
        { "1029", () => Role<BrishBallItem>("1029", "10001") },
        { "1030", () => Role<BrishBoxItem>("1030", "10003") },
        { "1031", () => Role<BrishBallItem>("1031", "10002") },
        { "1032", () => Role<BrishBallItem>("1032", "10004") },
        { "1033", () => Role<BrishBallItem>("1033", "10005") },
        { "1034", () => Role<BrishBallItem>("1034", "10006") },
        { "1201", BrokenStone },
        { "1202", Notice },
        { "1203", Socket },
        { "1204", Ball },
        { "1205", () => Keyed<SceneItemSwitchRedStone>("1205") },
        { "1206", () => Keyed<SceneItemSwitchBlueStone>("1206") },
        { "1207", () => Keyed<SceneItemIronDoor>("1207") },
        { "1208", () => Keyed<SceneItemSubIronDoor>("1208") },
        { "1209", IronSwitch },
        { "UI/Button/Button_Rotate", () => UIButton("Button_Rotate") },
        { "UI/Button/Button_Hor", () => UIButton("Button_Hor") },
        { "UI/Button/Button_Ver", () => UIButton("Button_Ver") },
        { "UI/Button/Button_Edit", () => UIButton("Button_Edit") },
        { "UI/Button/Button_Rem", () => UIButton("Button_Rem") },
        { "UI/Button/Button_OK", OkRow },
        { "UI/UIDynamicToggle", DynamicToggle },
        { "UI/DynamicToggle", ToggleItem },
        { "UI/DynamicSlider", DynamicSlider },
        { "UI/DynamicText", () => new GameObject("DynamicText", typeof(RectTransform), typeof(Text)) },
        { "UI/DynamicInput", DynamicInput },
        { "UI/Item/UIEditItem", DraftItem },
        { "Character/CharacterBall", CharacterBall },
        { "Character/CharacterBall2", CharacterBall2 },
        { "Character/CharacterBox", CharacterBox },
        { "Character/CharacterGirl", () => Character<CharacterGirl>("10004").gameObject },
        { "Character/CharacterTriangle", CharacterTriangle },
        { "Character/CharacterStick", () => Character<CharacterStick>("10006").gameObject },
    };

    /// <summary>
    /// Exact, case-sensitive match on the whole path; a miss returns null rather than throwing.
    /// </summary>
    public static GameObject Build(string path)
    {
        Func<GameObject> build;
        return table.TryGetValue(path, out build) ? build() : null;
    }

    static GameObject Button(string name, string label)
    {
        var go = new GameObject(name, typeof(Button));
        var text = new GameObject("Text", typeof(Text));
        // The label sits on a child named "Text", the same layout Login expects when it finds the
        // verify button's caption.
        text.transform.SetParent(go.transform, false);
        text.GetComponent<Text>().text = label;
        return go;
    }
}
