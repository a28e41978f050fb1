using UnityEngine;
using UnityEngine.UI;
//金银最强王选项卡
public class UIMainRankGlodItem : MonoBehaviour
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
