/// <summary>
/// Parses a reply's bytes with MessageData and writes the result into obj.
/// </summary>
public static class HttpUtils
{
    /// <summary>
    /// 服务器返回的数据填入对象
    /// </summary>
    public static void PacketBytes2Object(byte[] bytes, object obj)
    {
        MessageData.CreateMessage(bytes).Pakcet2Object(obj);
    }
}
