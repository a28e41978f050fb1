/*
 * Shows a level's name, author and two pass conditions before play, and starts the game when its
 * button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPanelLevelIntro : MonoBehaviour
{
    public Button btn_start;
    public Image img_head;
    public Text txt_levelName;
    public Text txt_levelauthor;
    public Text txt_PassCondition;
    public Text txt_PassCondition_GameView;

    void Start()
    {
        btn_start.onClick.AddListener(delegate{
                InitGame.Instance.StartGame();
                gameObject.SetActive(false);
            });
    }

    void Update()
    {
    
    }

    public void SetIntro(string levelName,string author)
    {
        gameObject.SetActive(true);
        // Both condition tags are looked up in the edit scene's settings. Their values are used as
        // keys into ChartManager.Condition1 and Condition2 to build two numbered lines.
        string conditon1 = GameCenter.Instance.mEditSceneInfo.setInfo.Find(meta => meta.tag == "set_Condition1").value;
        string conditon2 = GameCenter.Instance.mEditSceneInfo.setInfo.Find(meta => meta.tag == "set_Condition2").value;
        txt_levelName.text = levelName;
        txt_levelauthor.text = author;
        txt_PassCondition.text = "  1."+ ChartManager.Condition1[conditon1] + "\n  2." + ChartManager.Condition2[conditon2];
    }
}
