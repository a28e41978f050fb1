using System;

/// <summary>
/// 页面状态
/// </summary>
public enum PanelStatus
{
    Close,
    Show
}

/// <summary>
/// 页面默认状态
/// </summary>
public enum PanelDisplayType
{
    DefaultDisplay,
    DefaultShut
}

/// <summary>
/// 页面类型：普通页面显示时关闭其他显示中的普通页面，固定页面只由自己开关
/// </summary>
public enum PanelType
{
    Normal,
    Fixed
}

/// <summary>
/// 页签类型：单选，多选，勾选
/// </summary>
public enum ToggleType
{
    Radio,
    Multiterm,
    CheckBox
}

/// <summary>
/// 列表滚动事件
/// </summary>
public interface OnScrollChangeListener
{
    void OnScrollChange(Single x, Single y);
    void OnScrollDrag(Single x, Single y);
    void OnScrollDragBegin(Single x, Single y);
    void OnScrollDragEnd(Single x, Single y);
}

/// <summary>
/// 列表项点击事件
/// </summary>
public interface OnItemClickListener
{
}
