/*
 * Turns chart text files into object lists by reflection. LoadToBean reads Resources/Chart/<type
 * name> and treats the first line as field names. It builds one object per non-empty row and hands
 * each cell to the analyst. TextTableAnalystd parses strings, ints and floats directly, and builds
 * lists and nested objects by recursing into itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 表格读取：Resources/Chart/类名 的文本，制表符分隔，首行是字段名，按字段名填入对象
/// </summary>
public class TableFileReader
{
    private static TableFileReader instance;

    private ITableAnalystd analystd = new TextTableAnalystd();

    public static TableFileReader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TableFileReader();
            }
            return instance;
        }
    }

    public ITableAnalystd GetCurrentAnalystd()
    {
        return analystd;
    }

    public List<T> LoadToBean<T>(Type type)
    {
        List<T> beans = new List<T>();
        // Removing '\r' stops Windows line endings from leaving a stray '\r' at the end of each
        // row's last cell.
        string[] lines = Resources.Load<TextAsset>("Chart/" + type.Name).text.Replace("\r", string.Empty).Split('\n');
        // Columns are matched to public fields by exact header text. A header with no matching
        // field is skipped for every row.
        string[] heads = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == string.Empty)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            object bean = Activator.CreateInstance(type);
            // A short row leaves its remaining fields at their defaults. Cells beyond the header
            // count are ignored.
            for (int j = 0; j < heads.Length && j < cells.Length; j++)
            {
                FieldInfo field = type.GetField(heads[j]);
                if (field != null)
                {
                    field.SetValue(bean, analystd.Convert2Object(field.FieldType, cells[j]));
                }
            }
            // The new object is of `type`, so T must be assignable from it or this cast throws.
            beans.Add((T)bean);
        }
        return beans;
    }
}

/// <summary>
/// 表格单元格的解析
/// </summary>
public interface ITableAnalystd
{
    object Convert2Object(Type type, string value);

    object Convert2List(Type type, string value);
}

/// <summary>
/// 文本格式：列表项之间用 | 分隔，对象的字段按声明顺序用 : 分隔
/// </summary>
public class TextTableAnalystd : ITableAnalystd
{
    public object Convert2Object(Type type, string value)
    {
        if (type == typeof(string))
        {
            return value;
        }
        if (type == typeof(int))
        {
            // An empty or non-numeric cell makes int.Parse throw, so int columns need a value in
            // every row.
            return int.Parse(value);
        }
        if (type == typeof(float))
        {
            // The invariant culture makes "1.5" parse the same way on every device locale.
            return float.Parse(value, CultureInfo.InvariantCulture);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Convert2List(type, value);
        }
        // Any other type is built from ':'-separated parts, assigned to fields in the order
        // GetFields returns them. For example, AchievementReward from "1001:5" gives itemID =
        // "1001" and num = 5. Missing parts leave fields at their defaults.
        object bean = Activator.CreateInstance(type);
        FieldInfo[] fields = type.GetFields();
        string[] parts = value.Split(':');
        for (int i = 0; i < fields.Length && i < parts.Length; i++)
        {
            fields[i].SetValue(bean, Convert2Object(fields[i].FieldType, parts[i]));
        }
        return bean;
    }

    public object Convert2List(Type type, string value)
    {
        IList list = (IList)Activator.CreateInstance(type);
        Type itemType = type.GetGenericArguments()[0];
        // Empty entries are dropped. So "" gives an empty list, and "a||b" gives two items.
        foreach (string item in value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(Convert2Object(itemType, item));
        }
        return list;
    }
}
