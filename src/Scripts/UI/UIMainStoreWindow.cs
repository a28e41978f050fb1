/*
 * Store window holding a tab toggle root, a list and scroll view, goods roots and objects, role
 * info, and private lists for goods and the current index.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMainStoreWindow : HWindowBase
{
    public UIToggleRoot mToggleRoot;
    public UIListView listView;
    public ScrollRect scrollRect;


    public GameObject gold_diam_root;
    public GameObject goods_root;
    public GameObject[] goods;
    public List<RoleInfo> infos;

    private List<StoreGoods> goodsinfo = new List<StoreGoods>();
    private int currentIndex = 0;

}
