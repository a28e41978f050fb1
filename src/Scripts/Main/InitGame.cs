/*
 * Runs a level's clock and lifecycle. status is static and shared: Awake copies it from
 * GameCenter, and StartGame sets it to Gaming, which the character controller checks before it
 * moves. StartGame zeroes the clock, starts scene physics, starts timing and raises onGameRestart.
 * GameOver stops timing and raises onGameOver, but leaves status unchanged.
 */
using System;
using UnityEngine;

/// <summary>
/// 关卡运行：开始、结束、计时
/// </summary>
public class InitGame : MonoBehaviour
{
    public static InitGame Instance;

    /// <summary>
    /// 场景当前状态：编辑或游戏中
    /// </summary>
    public static GameStatus status;

    /// <summary>
    /// 本局用时，含道具的时间偏移
    /// </summary>
    public float gameTime;
    public float gameTimeOffset;

    public event Action onGameRestart;
    public event Action onGameOver;

    private float playTime;
    private bool isPlaying;
    private bool isTiming;

    void Awake()
    {
        Instance = this;
        status = GameCenter.Instance.GameStatus;
    }

    void Update()
    {
        if (isTiming)
        {
            playTime += Time.deltaTime;
            // The cast to int truncates, so 12.9 seconds is passed on as 12.
            gameTime = playTime + gameTimeOffset;
            (HWindowManager.Instance.GetWindow("Canvas_GameController") as UIControlWindow).SetTimeText(GameUtils.IntToTiemrStr((int)gameTime));
        }
    }

    /// <summary>
    /// 游戏界面：关闭编辑界面，显示操作界面
    /// </summary>
    public void InitUI()
    {
        HWindowManager.Instance.GetWindow("Canvas_EditMain").Shut();
        HWindowManager.Instance.GetWindow("Canvas_GameController").Display();
    }

    /// <summary>
    /// 启动场景物理，放出角色，开始计时
    /// </summary>
    public void StartGame()
    {
        status = GameStatus.Gaming;
        playTime = 0;
        gameTime = 0;
        gameTimeOffset = 0;
        isPlaying = true;
        EditMesh.Instance.StartUpPhysics();
        StartTime();
        if (onGameRestart != null)
        {
            onGameRestart();
        }
    }

    public void GameOver()
    {
        isPlaying = false;
        PauseTime();
        if (onGameOver != null)
        {
            onGameOver();
        }
    }

    /// <summary>
    /// 继续计时（仅在游戏进行中）
    /// </summary>
    public void StartTime()
    {
        // Timing follows isPlaying, so calling StartTime after GameOver leaves the clock stopped.
        isTiming = isPlaying;
    }

    public void PauseTime()
    {
        isTiming = false;
    }
}
