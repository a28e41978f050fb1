using UnityEngine;
/// <summary>
/// 背景移动处理
/// </summary>
public class BackgroundMover : MonoBehaviour
{
    /// <summary>
    /// x方向移动速度系数
    /// </summary>
    public float moveSpeedX;

    /// <summary>
    /// y方向移动速度系数
    /// </summary>
    public float moveSpeedY;

    /// <summary>
    /// y方向偏移上限
    /// </summary>
    public float maxY;

    /// <summary>
    /// y方向偏移量
    /// </summary>
    public float offsetY;

    /// <summary>
    /// 摄像机transform
    /// </summary>
    private Transform cameraParent;

    /// <summary>
    /// 背景图片原始坐标
    /// </summary>
    private Vector3 originPos;
    // Use this for initialization
    void Start()
    {
        cameraParent = Camera.main.transform;
        InitGame.Instance.onGameRestart += () => { originPos = cameraParent.position; };
        InitGame.Instance.onGameOver += () => { originPos = Vector3.one; };
        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < srs.Length; i++)
        {
            // All child sprites are drawn on the "back" sorting layer.
            srs[i].sortingLayerID = SortingLayer.NameToID("back");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Parallax on x: with moveSpeedX 0.5 the background moves half as far as the camera. y
        // keeps its current value and z becomes 0.
        transform.localPosition = new Vector3(cameraParent.position.x * moveSpeedX, transform.localPosition.y);
    }
}
