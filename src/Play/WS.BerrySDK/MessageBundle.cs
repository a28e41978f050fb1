/*
 * Reads server replies in two ways. Pakcet2Object fills an object straight from the parsed
 * MessageData. PacketMessageStruct walks name-plus-struct entries until it reaches the wanted
 * name. ReadStruct decodes each struct recursively into MessageStruct dictionaries, with arrays
 * stored as MessageArray lists of nested structs. The reader keeps its position, so named structs
 * have to be requested in stream order.
 */
using System.Collections.Generic;

/// <summary>
/// 服务器返回的数据包：可直接填入对象，或读取带名字的结构
/// 结构：short 字段数，每个字段 string 名字 + short 类型(0 int, 1 数组) + 值；数组：short 个数 + 结构
/// </summary>
public class MessageBundle
{
    private MessageData data;

    public static MessageBundle CreateMessageBundle(byte[] bytes)
    {
        MessageBundle bundle = new MessageBundle();
        bundle.data = MessageData.CreateMessage(bytes);
        return bundle;
    }

    public void Pakcet2Object(object obj)
    {
        data.Pakcet2Object(obj);
    }

    /// <summary>
    /// 读取名为 name 的结构（string 名字 + 结构，依次排列）
    /// </summary>
    public MessageStruct PacketMessageStruct(string name)
    {
        while (true)
        {
            string structName = data.GetString();
            // Each struct is parsed even when its name does not match, which moves the reader past
            // it.
            MessageStruct ms = ReadStruct();
            if (structName == name)
            {
                return ms;
            }
        }
    }

    MessageStruct ReadStruct()
    {
        MessageStruct ms = new MessageStruct();
        int count = data.GetShort();
        for (int i = 0; i < count; i++)
        {
            string key = data.GetString();
            // Type 0 means an int; any other type value is read as an array.
            if (data.GetShort() == 0)
            {
                // A repeated key overwrites the earlier value.
                ms.values[key] = data.GetInt();
            }
            else
            {
                MessageArray array = new MessageArray();
                int length = data.GetShort();
                for (int j = 0; j < length; j++)
                {
                    array.structs.Add(ReadStruct());
                }
                ms.values[key] = array;
            }
        }
        return ms;
    }
}

public class MessageStruct
{
    internal Dictionary<string, object> values = new Dictionary<string, object>();

    public int GetInt(string key)
    {
        // A missing key, or a value of the other kind, makes this throw.
        return (int)values[key];
    }

    public MessageArray GetMessageArray(string key)
    {
        return (MessageArray)values[key];
    }
}

public class MessageArray
{
    internal List<MessageStruct> structs = new List<MessageStruct>();

    public int Count
    {
        get { return structs.Count; }
    }

    public MessageStruct GetMessageStruct(int index)
    {
        return structs[index];
    }
}
