using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// Shows one achievement: its description, its reward icons and a claim button. SetInfo must run
/// before SetStatus, because SetStatus reads ainfo and appends the progress to the description text
/// that SetInfo resets. Claiming posts to the server and, on success, tells the Canvas_Achievement
/// window to update and re-sort.
/// </summary>
public class UIMainAchevementItem : MonoBehaviour
{
    public Text description;
    public Transform content;
    public Button btn;
    public GameObject btn_gou;
    public AchievementInfo ainfo;

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Clears previous reward icons, then clones the "rewardItem" prefab once per reward. Each
    /// clone gets the item's texture, its count, and the shared description panel rect for its
    /// TextButton.
    /// </summary>
    public void SetInfo(AchievementInfo info, GameObject descPanel)
    {
        ainfo = info;
        GameObject rewardObj = AssetManager.Instance.LoadGameObject("rewardItem", "UI/rewardItem");
        Clear();
        description.text = info.description;
        for (int i = 0; i < info.reward.Count; i++)
        {
            GameObject rewardItem = GameObject.Instantiate(rewardObj);
            rewardItem.transform.SetParent(content);
            rewardItem.transform.localPosition = Vector3.zero;
            rewardItem.transform.localScale = Vector3.one;
            rewardItem.GetComponent<Image>().sprite = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(info.reward[i].itemID).texture, string.Empty);
            rewardItem.GetComponentInChildren<Text>().text = info.reward[i].num + string.Empty;
            rewardItem.GetComponent<TextButton>().rect = descPanel.GetComponent<RectTransform>();
        }
    }
    /// <summary>
    /// 设置成就的状态,  plan 已经达成的条件数量   status 0表示未领取  1表示已领取
    /// </summary>
    /// <param name="plan"></param>
    /// <param name="status"></param>
    public void SetStatus(int plan, int status)
    {
        // Progress is capped at the condition: plan 7 with condition 5 shows "(5/5)", plan 3 shows
        // "(3/5)". Calling this twice without SetInfo appends the suffix twice.
        description.text += "(" + (plan >= ainfo.condition ? ainfo.condition : plan) + "/" + ainfo.condition + ")";
        // Listeners are removed first so repeated calls don't stack claim handlers. Only a met
        // condition gets the claim listener.
        btn.onClick.RemoveAllListeners();
        if (plan >= ainfo.condition)
        {
            btn.GetComponent<Image>().sprite = AssetManager.Instance.LoadSprite("ach_lingqu", string.Empty);
            btn.onClick.AddListener(GetRewardClick);
        }
        else
        {
            btn.GetComponent<Image>().sprite = AssetManager.Instance.LoadSprite("bukelingqu", string.Empty);
        }
        // A claimed achievement hides the button, shows the tick object and greys the whole entry,
        // whatever the progress.
        if (status == 1)
        {
            btn.gameObject.SetActive(false);
            btn_gou.SetActive(true);
            GetComponent<Image>().color = Color.gray;
        }
    }
    private void GetRewardClick()
    {
        Debug.Log("正在领取奖励");
        // The request body is the user id then the achievement id, both ints. The reply's first
        // int is a flag. Only 1 counts as success; any other flag shows nothing.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetAchevementRewardUrl, (b) =>
          {
              MessageData data = MessageData.CreateMessage(b);
              int flag = data.GetInt();
              if (flag == 1)
              {
                  //成功
                  UITipsWindow.Instance.ShowDialog("领取成功，请检查邮箱信息", true);
                  (HWindowManager.Instance.GetWindow("Canvas_Achievement") as UIMainAchevementWindow).ChangeStatus(int.Parse(ainfo.achID));
                  (HWindowManager.Instance.GetWindow("Canvas_Achievement") as UIMainAchevementWindow).Sort();
              }
          }, (e) => { UITipsWindow.Instance.ShowDialog(e, true); }, () =>
          {
              MessageData data = new MessageData();
              data.AddInt(UserInfoManager.userinfo.id);
              data.AddInt(int.Parse(ainfo.achID));
              return data;
          });
    }
    /// <summary>
    /// Removes only children of content that carry a TextButton, which is the reward clones made in
    /// SetInfo.
    /// </summary>
    public void Clear()
    {
        var textsList = content.GetComponentsInChildren<TextButton>();
        foreach (var i in textsList)
        {
            Destroy(i.gameObject);
        }
    }
}
