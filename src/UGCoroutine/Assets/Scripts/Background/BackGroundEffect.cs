/*
 * Keeps at most one object of backgrounds active. Awake exposes the instance statically so other
 * code can switch backgrounds by index.
 */
using UnityEngine;

/// <summary>
/// 背景切换工具
/// </summary>
public class BackGroundEffect : MonoBehaviour
{
    public GameObject[] backgrounds;

    public static BackGroundEffect instance = null;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
       
    }

    public void ChangeBackground(int index)
    {
        Debug.Log("切换背景" + index);
        // An index outside the array deactivates every background.
        for (int i = 0; i < backgrounds.Length; i++)
        {
            if (i == index)
            {
                backgrounds[i].SetActive(true);
            }
            else
            {
                backgrounds[i].SetActive(false);
            }
        }
    }
}
