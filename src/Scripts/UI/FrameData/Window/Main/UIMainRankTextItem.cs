using UnityEngine;
using UnityEngine.UI;
//排行榜记录的文字选项
public class UIMainRankTextItem : MonoBehaviour
{
    /// <summary>
    /// Text slots of one ranking record; this class sets none of them itself.
    /// </summary>
    public Text[] texts;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
