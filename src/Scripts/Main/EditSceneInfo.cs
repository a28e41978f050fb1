/*
 * Holds a level as meta tag/value settings, grid cells and placed items. ChartManager and
 * GameCenter write and read it whole through MessageData. Meta values are stored as strings and
 * looked up by tag, the first match winning.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 关卡数据：基础设置、网格、场景物体（用 MessageData 存取，字段顺序即存储顺序）
/// </summary>
public class EditSceneInfo
{
    public List<MetaValue> setInfo = new List<MetaValue>();
    public List<Position2> meshInfo = new List<Position2>();
    public List<SceneItemInfo> SceneInfo = new List<SceneItemInfo>();

    public void PutMetaValue(string tag, string value)
    {
        // This is an upsert: the first entry with the tag is overwritten, and otherwise a new
        // entry is appended. If loaded data holds duplicate tags, only the first one changes.
        MetaValue meta = setInfo.Find(entry => entry.tag == tag);
        if (meta != null)
        {
            meta.value = value;
        }
        else
        {
            setInfo.Add(new MetaValue(tag, value));
        }
    }

    public string GetMetaValue(string tag)
    {
        MetaValue meta = setInfo.Find(entry => entry.tag == tag);
        // A missing tag gives an empty string rather than null.
        return meta == null ? string.Empty : meta.value;
    }
}

[Serializable]
public class MetaValue
{
    public string tag = string.Empty;
    public string value = string.Empty;

    public MetaValue() { }

    public MetaValue(string tag, string value)
    {
        this.tag = tag;
        this.value = value;
    }
}

/// <summary>
/// 网格坐标
/// </summary>
[Serializable]
public class Position2
{
    public int x;
    public int y;

    public Position2() { }

    public Position2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// This compares coordinates and returns false for null. Equals is not overridden, so List
    /// lookups still compare references.
    /// </summary>
    public bool Equles(Position2 other)
    {
        return other != null && x == other.x && y == other.y;
    }

    /// <summary>
    /// Both operators work componentwise. For example, (1,2)+(3,4) is (4,6), and (2,3)*(4,5) is
    /// (8,15).
    /// </summary>
    public static Position2 operator +(Position2 a, Position2 b)
    {
        return new Position2(a.x + b.x, a.y + b.y);
    }

    public static Position2 operator *(Position2 a, Position2 b)
    {
        return new Position2(a.x * b.x, a.y * b.y);
    }
}

/// <summary>
/// 场景物体：物体ID、位置、旋转、参数
/// </summary>
[Serializable]
public class SceneItemInfo
{
    public string id = string.Empty;
    public Position2 pos = new Position2();
    public float rotate;
    public List<MetaValue> metas = new List<MetaValue>();
}

/// <summary>
/// 本地关卡列表项
/// </summary>
public class SceneMapList
{
    public string mapID = string.Empty;
    public string mapName = string.Empty;
    public string mapDate = string.Empty;
    public bool isUpLoad;
}
