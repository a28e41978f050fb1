using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameStatus
{
    Gaming,
    Test,
    Story,
    Edit,
    EditNet,
    Challenge
}

/// <summary>
/// 游戏全局状态，切换场景时不销毁
/// </summary>
public class GameCenter : MonoBehaviour
{
    private static GameCenter instance;

    public static GameCenter Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GameCenter");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GameCenter>();
            }
            return instance;
        }
    }

    public GameStatus GameStatus { get; set; }

    /// <summary>
    /// 当前要进入的关卡
    /// </summary>
    public EditSceneInfo mEditSceneInfo = new EditSceneInfo();

    public UserLevelVo userLevelVo;

    /// <summary>
    /// 正在编辑的网络关卡
    /// </summary>
    public UserLevelVo currentNetlevelItem;

    public RankUserLevel testGameRank;

    public bool lastIsVectory;

    /// <summary>
    /// 加载场景要进入的场景
    /// </summary>
    public string asyLoadSceneName = string.Empty;

    public Dictionary<string, GameObject> dontDestoryObject = new Dictionary<string, GameObject>();

    /// <summary>
    /// 经过加载场景进入场景
    /// </summary>
    public void LoadSceneAsync(string sceneName)
    {
        asyLoadSceneName = sceneName;
        SceneManager.LoadScene("Loading");
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 关卡数据转为 mEditSceneInfo
    /// </summary>
    public void PutSceneInfo(byte[] bytes)
    {
        mEditSceneInfo = new EditSceneInfo();
        MessageData.CreateMessage(bytes).Pakcet2Object(mEditSceneInfo);
    }

    public void PutPalyerLevel(UserLevelVo level)
    {
        userLevelVo = level;
    }

    public bool HasDontDestoryObject(string objName)
    {
        return dontDestoryObject.ContainsKey(objName) && dontDestoryObject[objName] != null;
    }
}
