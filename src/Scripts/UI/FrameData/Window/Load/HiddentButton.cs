using UnityEngine;
using UnityEngine.UI;
//快捷键打开
public class HiddentButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick .AddListener(OnClick);
    }

    // Update is called once per frame
    void Update()
    {

    }
    private int clickCount = 0;
    public void OnClick()
    {
        // The first click starts a 3-second window that resets the count. Three clicks inside it
        // open Canvas_AllLevel; further clicks in the same window do not open it again.
        if (clickCount == 0)
            StartCoroutine(HTimer.Timing(3f, () => { clickCount = 0; }));
        clickCount++;
        if (clickCount == 3)
        {
            //show windows
            HWindowManager.Instance.GetWindow("Canvas_AllLevel").Display();
        }
    }
}
