/*
 * Gives typed lookups over the chart tables, which TableFileReader parses once when the singleton
 * is first created. It also keeps two kinds of local data under persistentDataPath: a
 * tab-separated settings file, and edited levels plus their index list. Each save reads the
 * current file, changes it in memory and rewrites the whole file. Lookups use List.Find, so they
 * return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 配置表管理：Resources/Chart 下的表格；本地设置与本地关卡存放在 Application.persistentDataPath
/// </summary>
public class ChartManager
{
    /// <summary>
    /// 当前编辑的本地关卡
    /// </summary>
    public static string selectEditMap = string.Empty;

    /// <summary>
    /// 通关条件1
    /// </summary>
    public static Dictionary<string, string> Condition1 = new Dictionary<string, string>
    {
        { "0", "任意角色到达终点" }, { "1", "所有角色到达终点" }
    };

    /// <summary>
    /// 通关条件2
    /// </summary>
    public static Dictionary<string, string> Condition2 = new Dictionary<string, string>
    {
        { "0", "不限时间" }, { "1", "60秒内通关" }, { "2", "120秒内通关" }
    };

    /// <summary>
    /// 奖池档位 -> 上传花费的金币
    /// </summary>
    public static Dictionary<string, int> JiangchiMap = new Dictionary<string, int>
    {
        { "0", 100 }, { "1", 200 }, { "2", 500 }
    };

    private static ChartManager instance;

    /// <summary>
    /// These initializers run when Instance is first read, so all seven charts are parsed at that
    /// moment. A chart that is missing or fails to parse makes that first access throw.
    /// </summary>
    private List<TextInfo> texts = TableFileReader.Instance.LoadToBean<TextInfo>(typeof(TextInfo));
    private List<AudioInfo> audios = TableFileReader.Instance.LoadToBean<AudioInfo>(typeof(AudioInfo));
    private List<ItemInfo> items = TableFileReader.Instance.LoadToBean<ItemInfo>(typeof(ItemInfo));
    private List<SceneItemChart> sceneItems = TableFileReader.Instance.LoadToBean<SceneItemChart>(typeof(SceneItemChart));
    private List<LevelData> levels = TableFileReader.Instance.LoadToBean<LevelData>(typeof(LevelData));
    private List<AchievementInfo> achievements = TableFileReader.Instance.LoadToBean<AchievementInfo>(typeof(AchievementInfo));
    private List<RoleInfo> roles = TableFileReader.Instance.LoadToBean<RoleInfo>(typeof(RoleInfo));

    public static ChartManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChartManager();
            }
            return instance;
        }
    }

    public TextInfo GetTextInfoByID(string id)
    {
        return texts.Find(text => text.id == id);
    }

    public ItemInfo GetItemInfoByID(string id)
    {
        return items.Find(item => item.id == id);
    }

    public AudioInfo FindAudioInfoByID(int id)
    {
        return audios.Find(audio => audio.id == id);
    }

    /// <summary>
    /// This returns the shared list itself, not a copy. Changes a caller makes are seen by every
    /// later lookup, including FindSceneItemChart.
    /// </summary>
    public List<SceneItemChart> GetSceneItemChart()
    {
        return sceneItems;
    }

    public SceneItemChart FindSceneItemChart(string id)
    {
        return sceneItems.Find(chart => chart.id == id);
    }

    public List<LevelData> GetLevelData()
    {
        return levels;
    }

    public List<AchievementInfo> GetAchievementInfo()
    {
        return achievements;
    }

    public AchievementInfo GetAchievementById(string id)
    {
        return achievements.Find(achievement => achievement.achID == id);
    }

    public List<RoleInfo> GetRoleInfoList()
    {
        return roles;
    }

    #region 设置
    string SetingPath
    {
        get { return Path.Combine(Application.persistentDataPath, "seting.txt"); }
    }

    /// <summary>
    /// Each line holds a key, a tab, then the value. The split is at the first tab, so values may
    /// contain tabs. Lines with no tab, or that start with a tab (index 0), are skipped. A repeated
    /// key keeps its last value. For example, "music\t1" gives music = "1".
    /// </summary>
    Dictionary<string, string> ReadSetings()
    {
        Dictionary<string, string> setings = new Dictionary<string, string>();
        if (File.Exists(SetingPath))
        {
            foreach (string line in File.ReadAllLines(SetingPath))
            {
                int index = line.IndexOf('\t');
                if (index > 0)
                {
                    setings[line.Substring(0, index)] = line.Substring(index + 1);
                }
            }
        }
        return setings;
    }

    /// <summary>
    /// The file is re-read on every call. A missing file or key gives an empty string.
    /// </summary>
    public string GetSetingValue(string key)
    {
        string value;
        return ReadSetings().TryGetValue(key, out value) ? value : string.Empty;
    }

    /// <summary>
    /// The new value is merged into the existing settings, then the whole file is rewritten in
    /// dictionary enumeration order.
    /// </summary>
    public void PutAndSaveSetingValue(string key, string value)
    {
        Dictionary<string, string> setings = ReadSetings();
        setings[key] = value;
        List<string> lines = new List<string>();
        foreach (var pair in setings)
        {
            lines.Add(pair.Key + "\t" + pair.Value);
        }
        File.WriteAllLines(SetingPath, lines);
    }
    #endregion

    #region 本地关卡
    string MapPath
    {
        get { return Path.Combine(Application.persistentDataPath, "Map"); }
    }

    string MapListPath
    {
        get { return Path.Combine(MapPath, "maplist.bytes"); }
    }

    /// <summary>
    /// The level is written to Map/&lt;uuid&gt;.map first. Then its list entry is updated, or added
    /// if the uuid is new. The entry takes its name from the set_LevelName meta, the local time at
    /// minute precision, and isPass as its upload flag.
    /// </summary>
    public void SaveScene(string uuid, EditSceneInfo info, bool isPass)
    {
        // Creating a directory that already exists does nothing, so this is safe to repeat before
        // each write.
        Directory.CreateDirectory(MapPath);
        MessageData msg = new MessageData();
        msg.AddObject(info);
        File.WriteAllBytes(Path.Combine(MapPath, uuid + ".map"), msg.ToDataBytes());

        List<SceneMapList> mapList = ReadMapList();
        SceneMapList map = mapList.Find(entry => entry.mapID == uuid);
        if (map == null)
        {
            map = new SceneMapList();
            map.mapID = uuid;
            mapList.Add(map);
        }
        map.mapName = info.GetMetaValue("set_LevelName");
        map.mapDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        map.isUpLoad = isPass;
        SaveMapList(mapList);
    }

    /// <summary>
    /// File.ReadAllBytes throws if no level with this uuid was saved.
    /// </summary>
    public byte[] ReadSceneOfBytes(string uuid)
    {
        return File.ReadAllBytes(Path.Combine(MapPath, uuid + ".map"));
    }

    public EditSceneInfo ReadScene(string uuid)
    {
        EditSceneInfo info = new EditSceneInfo();
        // The level is decoded into a fresh object, so no data is carried over from an earlier
        // read.
        MessageData.CreateMessage(ReadSceneOfBytes(uuid)).Pakcet2Object(info);
        return info;
    }

    /// <summary>
    /// With no list file yet, this returns an empty list.
    /// </summary>
    public List<SceneMapList> ReadMapList()
    {
        List<SceneMapList> mapList = new List<SceneMapList>();
        if (File.Exists(MapListPath))
        {
            MessageData.CreateMessage(File.ReadAllBytes(MapListPath)).Pakcet2Object(mapList);
        }
        return mapList;
    }

    /// <summary>
    /// 关卡上传或删除后移出本地列表
    /// </summary>
    public void ChangeMapListUpLoad(string uuid)
    {
        // Every entry with this uuid is removed from the list. The .map file itself stays on disk.
        List<SceneMapList> mapList = ReadMapList();
        mapList.RemoveAll(entry => entry.mapID == uuid);
        SaveMapList(mapList);
    }

    void SaveMapList(List<SceneMapList> mapList)
    {
        // The directory is ensured here too, because ChangeMapListUpLoad can save the list before
        // any SaveScene has run.
        Directory.CreateDirectory(MapPath);
        MessageData msg = new MessageData();
        msg.AddObject(mapList);
        File.WriteAllBytes(MapListPath, msg.ToDataBytes());
    }
    #endregion
}

public class TextInfo
{
    public string id;
    public string content;
}

public class AudioInfo
{
    public int id;
    public string Audiopath;
}

public class ItemInfo
{
    public string id;
    public string texture;
    /// <summary>
    /// TextTableAnalystd fills this from the cell by splitting on ':'. ItemPrice has a single
    /// field, so the cell is just the count, e.g. "300".
    /// </summary>
    public ItemPrice price;
}

public class ItemPrice
{
    public int count;
}

/// <summary>
/// 场景物体配置：id 即预制体名，type 编辑栏页签(0 不在编辑栏)，maxCreateNum 0 不限，batch 1 可连续绘制，rule 旋转步数，parameter 1 可编辑参数
/// </summary>
[Serializable]
public class SceneItemChart
{
    public string id;
    public int type;
    public string sceneItemName;
    public int maxCreateNum;
    public int batch;
    public int rule;
    public int parameter;
    public string audioPath;
}

/// <summary>
/// 场景物体可编辑参数：meta_key 以 toggle_/slider_/input_ 开头
/// </summary>
public class SceneItemMeta
{
    public string item_id;
    public string meta_key;
    public string meta_value;
    public string meta_value2;
}

public class LevelData
{
    public int LevelID;
    public int LevelSections;
    public string LevelName;
    public int NeedCoinNum;
    public int NeedCoinType;
    public int FirstRewardCoinType;
    public int FirstRewardCoinNum;
    public int NormalRewardCoinType;
    public int NormalRewardCoinNum;
}

public class AchievementInfo
{
    public string achID;
    public string description;
    public int condition;
    /// <summary>
    /// The cell holds a '|'-separated list of "itemID:num" items. For example, "1001:5|1002:3"
    /// gives two rewards: ("1001", 5) and ("1002", 3).
    /// </summary>
    public List<AchievementReward> reward;
}

public class AchievementReward
{
    public string itemID;
    public int num;
}

public class RoleInfo
{
    public string roleID;
}
