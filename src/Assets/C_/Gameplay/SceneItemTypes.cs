/// <summary>
/// 场景物体的分类
/// </summary>
public enum SceneItemType
{
}

/// <summary>
/// 场景物体的触发类型：Base为基础物体，点击时不弹出编辑栏
/// </summary>
public enum SceneItemTriggerType
{
    Base,
    Trigger
}

/// <summary>
/// 扩展地图按钮的类型
/// </summary>
public enum SButtonType
{
    CanBuild
}

/// <summary>
/// 砖块类型：普通、隐藏、误导
/// </summary>
public enum BrickItemType
{
    Basis,
    Hide,
    Hide2
}
