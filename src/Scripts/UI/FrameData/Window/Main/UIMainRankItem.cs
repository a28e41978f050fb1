/*
 * Hosts a ranking row. Info items passed in are reparented under rankInfoRoot and tracked. Clear
 * destroys only those tracked items and empties the list, so the row can be refilled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//排行榜的单项
public class UIMainRankItem : MonoBehaviour
{

    public Transform rankInfoRoot;
    List<Transform> items = new List<Transform>();
    public Image playerHead;
    public Image rankImage;
    public Text rankText;
    public Text playerName;

    public void AddRankInfoItem(Transform item)
    {
        item.SetParent(rankInfoRoot);
        item.localPosition = Vector3.zero;
        item.localScale = Vector3.one;
        items.Add(item);
    }
    public void Clear()
    {
        for (int i = 0; i < items.Count; i++)
        {
            GameObject.Destroy(items[i].gameObject);
        }
        items.Clear();
    }
}
