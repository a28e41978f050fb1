using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The prefabs that code loads by name, where the type it asks for is a base class or a part it fills in.</summary>
public static partial class Prefabs
{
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
    };

    public static GameObject Build(string path)
    {
        Func<GameObject> build;
        return table.TryGetValue(path, out build) ? build() : null;
    }

    static GameObject Button(string name, string label)
    {
        var go = new GameObject(name, typeof(Button));
        var text = new GameObject("Text", typeof(Text));
        text.transform.SetParent(go.transform, false);
        text.GetComponent<Text>().text = label;
        return go;
    }
}
