/// <summary>
/// 翻页事件
/// </summary>
public interface OnPageChangeListener
{
}
