using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    /// <summary>A list row or item of the main menu's windows: on the UI layer, with the given parts.</summary>
    static GameObject UiItem(string name, params Type[] parts)
    {
        return new GameObject(name, new[] { typeof(RectTransform) }.Concat(parts).ToArray()) { layer = LayerMask.NameToLayer("UI") };
    }

    static Text Label(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(Text));
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<Text>();
    }

    /// <summary>UI/Rank_TextItem: a title and a value.</summary>
    static GameObject RankTextItem()
    {
        GameObject go = UiItem("Rank_TextItem", typeof(UIMainRankTextItem));
        go.GetComponent<UIMainRankTextItem>().texts = new[] { Label(go, "Text_title"), Label(go, "Text_value") };
        return go;
    }

    /// <summary>UI/rewardItem: an item's icon and count, its description shown while held.</summary>
    static GameObject RewardItem()
    {
        GameObject go = UiItem("rewardItem", typeof(Image), typeof(TextButton));
        Label(go, "Text");
        return go;
    }

    /// <summary>An achievement row, its claimed mark hidden until claimed.</summary>
    static GameObject AchevementItem()
    {
        GameObject go = UiItem("UIMainAchevementItem", typeof(Image), typeof(UIMainAchevementItem));
        GameObject gou = new GameObject("btn_gou");
        gou.transform.SetParent(go.transform, false);
        gou.SetActive(false);
        go.GetComponent<UIMainAchevementItem>().btn_gou = gou;
        return go;
    }

    /// <summary>A row of a ranked player's levels: name, likes, dislikes and a play button.</summary>
    static GameObject PlayerLevelItem()
    {
        GameObject go = UiItem("PlayerLevelItem");
        Label(go, "Text"); Label(go, "Text_up"); Label(go, "Text_down");
        new GameObject("Button_Play", typeof(Button)).transform.SetParent(go.transform, false);
        return go;
    }

    /// <summary>A row of the gold/design/plays ranking, with the cups of the first three.</summary>
    static GameObject RankingItem()
    {
        GameObject go = UiItem("UIRankingItem", typeof(UIRankingItem));
        go.GetComponent<UIRankingItem>().cups = new[] { 1, 2, 3 }.Select(i => Resources.Load<Sprite>("Trophy" + i)).ToArray();
        return go;
    }
}
