using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UI列表控件
/// </summary>
public class UIListView : MonoBehaviour, IDragHandler,IEndDragHandler,IBeginDragHandler
{
    /// <summary>
    /// 滑动条顺序枚举
    /// </summary>
    public enum ChildOrder
    {
        /// <summary>
        /// 从下往上
        /// </summary>
        BottomToUp,

        /// <summary>
        /// 从上往下
        /// </summary>
        UpToBottom
    }

    /// <summary>
    /// 滑动条方向枚举
    /// </summary>
    public enum ArrayDirection
    {
        /// <summary>
        /// 垂直
        /// </summary>
        Vertical,
        /// <summary>
        /// 水平
        /// </summary>
        Horizontal
    }



    /// <summary>
    /// 列表项
    /// </summary>
    public GameObject listItem;

    /// <summary>
    /// 滑动方向
    /// </summary>
    public ArrayDirection direction;
    public ChildOrder childOrder;
    private OnItemClickListener onItemClickListener;
    private OnScrollChangeListener onScrollChangeListener;

    /// <summary>
    /// 滚动组件
    /// </summary>
    public ScrollRect scrollRect;

    /// <summary>
    /// 内容区域控件
    /// </summary>
    public RectTransform contentRect;
    private float currentPosition;

    /// <summary>
    /// 列数
    /// </summary>
    public int ArrayCount=1;


    private Vector2 defaultSize;
    private Vector2 defaultPos;

    /// <summary>
    /// 滚动事件组件
    /// </summary>
    private Dictionary<int, OnScrollChangeListener> scrollchangelistenergroup=new Dictionary<int,OnScrollChangeListener>();
    /// <summary>
    /// 项列表
    /// </summary>
    private List<GameObject> items = new List<GameObject>();

    public int Childcount;
    private bool isAutoAlign = true;

    private HObjectPool<GameObject> objectPool;

    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.K))
        {
            this.AddItem(-1, false);
        }
#endif
    }
    
    void Awake()
    {
       
        objectPool = BerryObjectPool.CreateObjectPool<GameObject>(this.gameObject.name + GetInstanceID());
        objectPool.SetOnRecycleEvent(OnObjectPoolRecycle);
        objectPool.SetOnGetEvent(OnOjectPoolGet);
    }

    void Start()
    {
        scrollRect.onValueChanged.AddListener((Vector2 v) => {
            if (onScrollChangeListener != null)
            {
                onScrollChangeListener.OnScrollChange(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
            }
            foreach (var value in scrollchangelistenergroup.Keys)
            {
                scrollchangelistenergroup[value].OnScrollChange(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
            }
        });
    }

    private void OnObjectPoolRecycle(GameObject obj)
    {
        obj.SetActive(false);
    }

    private void OnOjectPoolGet(GameObject obj)
    {
        obj.SetActive(true);
    }


    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Init()
    {
        this.defaultSize = contentRect.sizeDelta;
        this.defaultPos = contentRect.anchoredPosition3D;
    }
    /// <summary>
    /// 设置自动对齐
    /// </summary>
    /// <param name="isAuto"></param>
    public void SetAutoAlign(bool isAuto)
    {
        isAutoAlign = isAuto;
    }

    /// <summary>
    /// 移动到顶部
    /// </summary>
    public void MoveTop()
    {
        if (direction == ArrayDirection.Vertical)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = 0f;
        }       
    }

    /// <summary>
    /// 移动到末尾
    /// </summary>
    public void MoveEnd()
    {
        if (direction == ArrayDirection.Vertical)
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = 1f;
        }
    }
    /// <summary>
    /// 移动到指定位置
    /// </summary>
    /// <param name="index"></param>
    public void MoveTo(int index)
    {
        if (direction == ArrayDirection.Vertical)
        {
            scrollRect.verticalNormalizedPosition = (float)index / items.Count;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = (float)index / items.Count;
        }     
    }

    /// <summary>
    /// 移动到指定位置
    /// </summary>
    /// <param name="offset"></param>
    public void MoveTo(float offset)
    {
        if (direction == ArrayDirection.Vertical)
        {
            scrollRect.verticalNormalizedPosition = offset;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = offset;
        }   
    }

    /// <summary>
    /// 初始化内容区域
    /// </summary>
    public void InitContent()
    {
        //清空容器尺寸，位置
        contentRect.anchoredPosition3D = defaultPos;
        contentRect.sizeDelta = defaultSize;
        if (direction == ArrayDirection.Vertical)
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = 0f;
        }  
    }
    /// <summary>
    /// 创建列表组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="isAlign"></param>
    /// <returns></returns>
    public T AddItem<T>(int sort = -1, bool isAlign = false)
    {
        T t = default(T);
        GameObject goItem = null;
        if (objectPool.HasNext())
        {
            goItem = objectPool.GetObject();
            t = goItem.GetComponent<T>();
        }
        else 
        {        
            goItem = Instantiate(listItem);
            t = goItem.GetComponent<T>();
        }
        //检查节点是否是UI类型
        if (goItem.layer != LayerMask.NameToLayer("UI")) { Destroy(goItem); return default(T); }
        if (t is OnScrollChangeListener)
        {
            Debug.Log(goItem.GetHashCode());
            scrollchangelistenergroup.Add(goItem.GetHashCode(), (t as OnScrollChangeListener));
        }
        //加入元素队列
        items.Add(goItem);

        //根据排序方式调节渲染优先级
        if (childOrder == ChildOrder.UpToBottom)
        {
            goItem.transform.SetSiblingIndex(items.Count);
        }
        else
        {
            StartCoroutine(HTimer.FrameNext(() => goItem.transform.SetSiblingIndex(0)));
        }
        //使物体与节点关联
        RectTransform rtItem = goItem.GetComponent<RectTransform>();
        InitItem(rtItem);
        //检查是否自动扩大容器容量
        if (isAlign) return t;
        if (direction == ArrayDirection.Vertical)
        {
            if (isAutoAlign) VerticalArray(sort, rtItem);
        }
        else
        {
            if (isAutoAlign) HorizontalArray(sort);
        }
        return t;
    }

    /// <summary>
    /// 创建列表组件
    /// </summary>
    /// <param name="isAlign"></param>
    /// <returns></returns>
    public GameObject AddItem(int sort = -1, bool isAlign = false)
    {
        GameObject item = null;
        if (objectPool.HasNext())
        {
            item = objectPool.GetObject();
        }
        else
        {
            item = Instantiate(listItem);
        }
        //检查节点是否是UI类型
        if (item.layer != LayerMask.NameToLayer("UI")) { Destroy(item); return null; }
        //加入元素队列
        items.Add(item);

        //根据排序方式调节渲染优先级
        if (childOrder == ChildOrder.UpToBottom)
        {
            item.transform.SetSiblingIndex(items.Count);
        }
        else
        {
            StartCoroutine(HTimer.FrameNext(() => item.transform.SetSiblingIndex(0)));
        }
        //使物体与节点关联
        RectTransform rtItem = item.GetComponent<RectTransform>();
        InitItem(rtItem);
        //检查是否自动扩大容器容量
        if (isAlign) return item;
        if (direction == ArrayDirection.Vertical)
        {
            if (isAutoAlign) VerticalArray(sort, rtItem);
        }
        else
        {
            if (isAutoAlign) HorizontalArray(sort);
        }
        return item;
    }

    /// <summary>
    /// 垂直滚动条布局
    /// </summary>
    private void VerticalArray(int sort, RectTransform itemRect)
    {
        GridLayoutGroup grid_Item = contentRect.GetComponent<GridLayoutGroup>();
        if(grid_Item!=null)
        {
            Vector2 listItemSize = grid_Item.cellSize;
            //每ArrayCount个元素增加一排容量
            int v = 1 + ((items.Count - 1) / this.ArrayCount);
            if (contentRect.sizeDelta.y < v * (listItemSize.y + grid_Item.spacing.y))
            {
                //每次添加需要计算新的容器大小，用行数*项高度 = 容器大小，容器大小小于该值就增加容器
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, v * (listItemSize.y + grid_Item.spacing.y));
                //移动容器Y坐标
                contentRect.anchoredPosition += sort * new Vector2(0, listItemSize.y);
            }
        }
        else
        {
            VerticalLayoutGroup v_item = contentRect.GetComponent<VerticalLayoutGroup>();
            Vector2 listItemSize = itemRect.sizeDelta;
            //每ArrayCount个元素增加一排容量
            int v = 1 + ((items.Count - 1) / this.ArrayCount);
            if (contentRect.sizeDelta.y < v * (listItemSize.y + v_item.spacing))
            {
                //每次添加需要计算新的容器大小，用行数*项高度 = 容器大小，容器大小小于该值就增加容器
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, v * (listItemSize.y + v_item.spacing));
                //移动容器Y坐标
                contentRect.anchoredPosition += sort * new Vector2(0, listItemSize.y);
            }
        }
        
    }

    public void AlignVertical(float height, int sort = -1)
    {
        VerticalLayoutGroup v_item = contentRect.GetComponent<VerticalLayoutGroup>();
        if (v_item != null)
        {
            contentHeight += (height + v_item.spacing);
            if (contentRect.sizeDelta.y < contentHeight)
            {
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, contentHeight);
                contentRect.anchoredPosition += sort * new Vector2(0, height + v_item.spacing);
            }
        }
    }

    public void AlignVertical(int sort = -1)
    {
        contentRect.sizeDelta = defaultSize;
        contentRect.anchoredPosition3D = defaultPos;
        contentHeight = 0f;
        VerticalLayoutGroup v_item = contentRect.GetComponent<VerticalLayoutGroup>();
        if (v_item != null)
        {
            float height = 0f;
            for (int i = 0; i < items.Count; i++)
            {
                height = items[i].GetComponent<RectTransform>().sizeDelta.y + v_item.spacing;
                contentHeight += height;
                if (contentRect.sizeDelta.y < contentHeight)
                {
                    contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, contentHeight);
                    contentRect.anchoredPosition += sort * new Vector2(0, height + v_item.spacing);
                }
            }
        }
    }

    private float contentHeight;

    public void AlignContent()
    {

    }

    public void AlignHorizontal(float width, int sort = -1)
    {
        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x + width, contentRect.sizeDelta.y);
        contentRect.anchoredPosition += sort * new Vector2(width, 0);
    }

    /// <summary>
    /// 水平滚动条布局
    /// </summary>
    private void HorizontalArray(int sort)
    {
        GridLayoutGroup grid_Item = contentRect.GetComponent<GridLayoutGroup>();
        if (grid_Item != null)
        {
            Vector2 listItemSize = grid_Item.cellSize;
            //每ArrayCount个元素增加一排容量
            int v = 1 + ((items.Count - 1) / this.ArrayCount);
            if (contentRect.sizeDelta.x < v * (listItemSize.x + grid_Item.spacing.x))
            {
                //每次添加需要计算新的容器大小，用行数*项高度 = 容器大小，容器大小小于该值就增加容器
                contentRect.sizeDelta = new Vector2(v * (listItemSize.x + grid_Item.spacing.x), contentRect.sizeDelta.y);
                //移动容器X坐标
                contentRect.anchoredPosition += sort * new Vector2(listItemSize.x, 0);
            }
        }
        else
        {
            HorizontalLayoutGroup h_item = contentRect.GetComponent<HorizontalLayoutGroup>();
            Vector2 listItemSize = listItem.GetComponent<RectTransform>().sizeDelta;
            //每ArrayCount个元素增加一排容量
            int v = 1 + ((items.Count - 1) / this.ArrayCount);
            if (contentRect.sizeDelta.x < v * (listItemSize.x + h_item.spacing))
            {
                //每次添加需要计算新的容器大小，用行数*项高度 = 容器大小，容器大小小于该值就增加容器
                contentRect.sizeDelta = new Vector2(v * (listItemSize.x + h_item.spacing), contentRect.sizeDelta.y);
                //移动容器X坐标
                contentRect.anchoredPosition += sort * new Vector2(listItemSize.x, 0);
            }
        }
    }

    /// <summary>
    /// 移除指定位置的项
    /// </summary>
    public void RemoveItemAt(int index)
    {
        this.RemoveItem(items[index]);
    }

    /// <summary>
    /// 移除项
    /// </summary>
    public void RemoveItem(GameObject item)
    {
        if (scrollchangelistenergroup.ContainsKey(item.GetHashCode()))
        {
            scrollchangelistenergroup.Remove(item.GetHashCode());
        }
        items.Remove(item);
        objectPool.RecycleObject(item);
        GridLayoutGroup grid_Item = contentRect.GetComponent<GridLayoutGroup>();
        if (grid_Item != null)
        {
            Vector2 listItemSize = grid_Item.cellSize;
            //每ArrayCount个元素增加一排容量
            int v = 1 + ((items.Count - 1) / this.ArrayCount);
            if (contentRect.sizeDelta.y > defaultSize.y && contentRect.sizeDelta.y > v * (listItemSize.y + grid_Item.spacing.y))
            {
                //每次移除需要计算新的容器大小，用行数*项高度 = 容器大小，容器大小大于该值就缩小容器
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, v * (listItemSize.y + grid_Item.spacing.y));
                //移动容器Y坐标
                contentRect.anchoredPosition -= new Vector2(0, listItemSize.y);
            }
        }
        else if (direction == ArrayDirection.Vertical)
        {
            VerticalLayoutGroup v_item = contentRect.GetComponent<VerticalLayoutGroup>();
            Vector2 listItemSize = listItem.GetComponent<RectTransform>().sizeDelta;
            //每ArrayCount个元素增加一排容量
            int v = items.Count;
            Debug.Log(v + "--" + contentRect.sizeDelta.y + "???" + defaultSize.y + "----" + v * (listItemSize.y + v_item.spacing));
            if (contentRect.sizeDelta.y > defaultSize.y)
            {
                if (contentRect.sizeDelta.y > v * (listItemSize.y + v_item.spacing))
                {
                    //每次添加需要计算新的容器大小，用行数*项高度 = 容器大小，容器大小小于该值就增加容器
                    contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, v * (listItemSize.y + v_item.spacing));
                    //移动容器Y坐标
                    contentRect.anchoredPosition -= new Vector2(0, listItemSize.y + v_item.spacing);
                }
            }          
        }
        else
        {
            HorizontalLayoutGroup h_item = contentRect.GetComponent<HorizontalLayoutGroup>();
            Vector2 listItemSize = listItem.GetComponent<RectTransform>().sizeDelta;
            int v = items.Count;
            if (contentRect.sizeDelta.x > defaultSize.x && contentRect.sizeDelta.x > v * (listItemSize.x + h_item.spacing))
            {
                //容器宽度大于剩余项宽度时缩小容器
                contentRect.sizeDelta = new Vector2(v * (listItemSize.x + h_item.spacing), contentRect.sizeDelta.y);
                //移动容器X坐标
                contentRect.anchoredPosition += new Vector2(listItemSize.x + h_item.spacing, 0);
            }
        }
    }

    /// <summary>
    /// 清除项
    /// </summary>
    public void ClearItems()
    {
        contentHeight = 0f;
        for (int i = 0; i < items.Count;i++)
        {          
            if (scrollchangelistenergroup.ContainsKey(items[i].GetHashCode()))
            {
                scrollchangelistenergroup.Remove(items[i].GetHashCode());
            }
            objectPool.RecycleObject(items[i]);
        }
        InitContent();
        items.Clear();
    }

    /// <summary>
    /// 清除项
    /// </summary>
    public void DestroyAllItems()
    {
        contentHeight = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            if (scrollchangelistenergroup.ContainsKey(items[i].GetHashCode()))
            {
                scrollchangelistenergroup.Remove(items[i].GetHashCode());
            }
            if(items[i]!=null)
            Destroy(items[i]);
        }
        InitContent();
        items.Clear();
    }
    /// <summary>
    /// 获取列表
    /// </summary>
    public List<GameObject> Tolist()
    {
        return items;
    }

    /// <summary>
    /// 获取列表项的索引
    /// </summary>
    public int indexOfItem(GameObject item)
    {
        return items.IndexOf(item);
    }


    /// <summary>
    /// 根据索引获取列表项
    /// </summary>
    public GameObject GetItem(int index)
    {
        return items[index];
    }
    /// <summary>
    /// 初始化项方法 关联父节点、
    /// </summary>
    /// <param name="itemRect"></param>
    private void InitItem(RectTransform itemRect)
    {
        itemRect.transform.SetParent(contentRect.transform);
        itemRect.transform.localScale = Vector2.one;
        itemRect.transform.localPosition = new Vector3(itemRect.transform.localPosition.x,itemRect.transform.localPosition.y,0);
    }

    /// <summary>
    /// 添加滚动事件
    /// </summary>
    public void SetOnScrollChangeListener(OnScrollChangeListener listener)
    {
        this.onScrollChangeListener = listener;
    }

    /// <summary>
    /// 更新滚动条回调
    /// </summary>
    private void UpdateScrollValue()
    {
        if (currentPosition != scrollRect.verticalNormalizedPosition)
        {
            currentPosition = scrollRect.verticalNormalizedPosition;
            if (onScrollChangeListener != null)
            {
            }
        }
    }
    /// <summary>
    /// 拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (onScrollChangeListener != null)
        {
            onScrollChangeListener.OnScrollDrag(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
        }
        foreach (var value in scrollchangelistenergroup.Keys)
        {
            scrollchangelistenergroup[value].OnScrollDrag(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
        }
    }
    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (onScrollChangeListener != null)
        {
            onScrollChangeListener.OnScrollDragEnd(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
        }
        foreach (var value in scrollchangelistenergroup.Keys)
        {
            scrollchangelistenergroup[value].OnScrollDragEnd(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
        }
    }
    /// <summary>
    /// 拖拽开始
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (onScrollChangeListener != null)
        {
            onScrollChangeListener.OnScrollDragBegin(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
        }
        foreach (var value in scrollchangelistenergroup.Keys)
        {
            scrollchangelistenergroup[value].OnScrollDragBegin(scrollRect.horizontalNormalizedPosition, scrollRect.verticalNormalizedPosition);
        }
    }
}
