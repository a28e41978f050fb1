/*
 * Keeps the list of installed resource versions, whose last entry is the current version. It loads
 * from the file at filepath + assetloaclMD5, or through FileIO under the same base path when that
 * file is absent. Each call to UpdateVersionInfo appends a version and rewrites the whole list to
 * that file. The same file also holds the VersionInfo record and four Animator state behaviours;
 * on entering their state, each asks the HCharacterController on the animator's object to play a
 * named animation.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Berry.Unity.SQLiteDBStore;

public class VersionFileManager
{
    private List<VersionInfo> versionInfo;
    FileIO fi;
    /// <summary>
    /// Created lazily by Instance, which loads the stored list at the same time.
    /// </summary>
    private static VersionFileManager instance;
    public VersionFileManager()
    {
        fi = new FileIO(AssetPath.filepath);
    }

    public static VersionFileManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VersionFileManager();
                instance.LoadVersionInfo();
            }
            return instance;
        }
    }
    public List<VersionInfo> GetVersionInfo()
    {
        return versionInfo;
    }
    /// <summary>
    /// 当前版本信息
    /// </summary>
    /// <returns></returns>
    public VersionInfo GetCurrentVersionInfo()
    {
        VersionInfo vinfo = null;
        if (versionInfo == null)
        {
            LoadVersionInfo();
        }
        // When neither source had data, this stays null, and VersionController then treats every
        // remote version as new.
        if (versionInfo != null && versionInfo.Count > 0)
        {
            vinfo = versionInfo[versionInfo.Count - 1];
        }
        return vinfo;
    }
    /// <summary>
    /// 加载本地数据
    /// </summary>
    private void LoadVersionInfo()
    {
        if (File.Exists(AssetPath.filepath + AssetPath.assetloaclMD5))
        {
            FileStream txt = new FileStream(AssetPath.filepath + AssetPath.assetloaclMD5, FileMode.Open);
            StreamReader str = new StreamReader(txt);
            byte[] bytes = new byte[txt.Length];
            // The whole file is read at once into a buffer sized to its length.
            txt.Read(bytes, 0, bytes.Length);
            Debug.Log("正在加载" + bytes.Length);
            str.Dispose();
            str.Close();
            txt.Dispose();
            txt.Close();
            if (versionInfo == null)
            {
                versionInfo = new List<VersionInfo>();
            }
            MessageData pck = new MessageData(bytes);
            // Entries are added into the existing list, so this runs only while versionInfo is
            // still null.
            pck.Pakcet2Object(versionInfo);
        }
        //不存在的话就从windows资源拿
        else if (fi.FileExists(AssetPath.assetloaclMD5))
        {
            // Fallback source, used only when the file at AssetPath.filepath is missing.
            byte[] bytes = fi.ReadFileBytes(AssetPath.assetloaclMD5);
            if (versionInfo == null)
            {
                versionInfo = new List<VersionInfo>();
            }
            MessageData pck = new MessageData(bytes);
            pck.Pakcet2Object(versionInfo);
        }
    }
    /// <summary>
    /// 仅更新本地数据
    /// </summary>
    public void UpdateVersionInfo(VersionInfo vinfo)
    {
        if (versionInfo == null)
        {
            versionInfo = new List<VersionInfo>();
        }
        if (versionInfo != null)
        {
            // The in-memory list grows first, so GetCurrentVersionInfo returns this version from
            // now on.
            versionInfo.Add(vinfo);
            FileStream txt = new FileStream(AssetPath.filepath + AssetPath.assetloaclMD5, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            MessageData msg = new MessageData();
            msg.AddObject(versionInfo);
            byte[] bys = msg.ToDataBytes();
            // The full list is written from the start of the file, not just the new entry.
            txt.Write(bys, 0, bys.Length);
            txt.Dispose();
            txt.Close();
        }
    }
    /// <summary>
    /// 将数据转换为版本数据
    /// </summary> 
    public List<VersionInfo> ConvertVersionInfo(byte[] data)
    {
        List<VersionInfo> newVersionInfo = new List<VersionInfo>();
        // Same parsing as CheckVersion applies to the remote list.
        MessageData.CreateMessage(data).Pakcet2Object(newVersionInfo);
        return newVersionInfo;
    }
    /// <summary>
    /// 将数据保存值指定目录
    /// </summary>
    public void SaveVersionInfo2Path(string url)
    {
        // Does nothing when no version list has been loaded or added.
        if (versionInfo != null)
        {
            // FileMode.Create truncates any existing file at url.
            FileStream txt = new FileStream(url, FileMode.Create, FileAccess.ReadWrite);
            MessageData msg = new MessageData();
            msg.AddObject(versionInfo);
            byte[] bys = msg.ToDataBytes();
            txt.Write(bys, 0, bys.Length);
            txt.Dispose();
            txt.Close();
        }
    }
}
/// <summary>
/// 版本数据
/// </summary>
public class VersionInfo
{
    /// <summary>
    /// Compared to decide whether a remote version is already installed.
    /// </summary>
    public string versionUUID;
    public string versionCode;
    /// <summary>
    /// Together with versionCode, forms the package file name to download.
    /// </summary>
    public string versionName;
    /// <summary>
    /// Shown in the update panel.
    /// </summary>
    public string versionDesc;
}

/// <summary>
/// 即播放下蹲动画
/// </summary>
public class DownState : StateMachineBehaviour
{
    /// <summary>
    /// 下蹲起始帧
    /// </summary>
    public uint frame = 23;

    /// <summary>
    /// 下蹲动作名
    /// </summary>
    public string downName = "tiaoyue";

    /// <summary>
    /// 启用时
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // currentState is cleared before the crouch animation plays.
        animator.GetComponent<HCharacterController>().currentState = null;
        animator.GetComponent<HCharacterController>().PlayAnimation(downName, 0, frame);
    }

    /// <summary>
    /// 更新时
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
/// <summary>
/// 待机状态处理
/// </summary>
public class IdleState : StateMachineBehaviour
{
    public string actionName = "daiji";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<HCharacterController>().PlayAnimation(actionName);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
/// <summary>
/// 跳跃状态
/// </summary>
public class JumpState : StateMachineBehaviour
{
    /// <summary>
    /// 跳跃动作名
    /// </summary>
    public string actionName = "tiaoyue";

    /// <summary>
    /// 起始范围
    /// </summary>
    public uint startFrame = 10;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Unlike the idle and move states, this passes 1 and startFrame along with the name.
        animator.GetComponent<HCharacterController>().PlayAnimation(actionName, 1, startFrame);
    }
}
/// <summary>
/// 角色移动状态
/// </summary>
public class MoveState : StateMachineBehaviour
{
    public string actioName = "zoulu";
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<HCharacterController>().PlayAnimation(actioName);
    }
}
