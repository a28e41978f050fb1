/// <summary>
/// 对象池中对象被取出、回收时的回调
/// </summary>
public interface IObjectOperateListener
{
    void OnObjectGet();
    void OnObjectRecycle();
}
