/// <summary>
/// 编辑状态
/// </summary>
public enum EditStatus
{
    //未选中物体
    Default,
    //已选中物品栏的物体，等待放置
    Edit,
    //选中了场景上的物体
    Change,
    //拖动场景上的物体
    Drag,
    //物品栏切换页签
    SelectWindow
}

/// <summary>
/// 网格状态：空闲/被占用
/// </summary>
public enum MeshItemStatus
{
    Free,
    Occupy
}

/// <summary>
/// 网格选中状态
/// </summary>
public enum SelectStatus
{
    Select,
    Cancel
}

/// <summary>
/// 地图扩展方式：限制在screenSclae行列内/自由扩展screenSclae*screenSclae块
/// </summary>
public enum EditEnlargeType
{
    Restrict,
    Free
}

/// <summary>
/// 网格的鼠标事件
/// </summary>
public interface IMeshItemListener
{
    void OnMouseEnter(MeshItem item);
    void OnMouseExit(MeshItem item);
    void OnMouseDown(MeshItem item);
    void OnMouseUp(MeshItem item);
}

/// <summary>
/// 地图上物体的生成与销毁
/// </summary>
public interface IEditMeshItemListener
{
    void OnItemCreate(SceneItemBase item);
    void OnItemDestroy(SceneItemBase item);
}

/// <summary>
/// 物品栏的点击
/// </summary>
public interface IEditButtonListener
{
    void OnUISceneItemClick(UISceneItem item);
}
