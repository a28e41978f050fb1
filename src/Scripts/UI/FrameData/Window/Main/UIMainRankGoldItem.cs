using UnityEngine;
//喷射黄金模式选项卡
public class UIMainRankGoldItem : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
