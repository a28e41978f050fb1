/*
 * Shows one email in a panel. The setters copy the title, date and body into fixed Text fields,
 * and ShowContentPanel and HideContentPanel toggle the ContentPanel object. AddReward rebuilds the
 * reward row under rewardRoot. Each AddReward call destroys the items made by the previous call
 * before creating new ones, so the rewards list only ever holds the current email's items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEmailContentPanel : MonoBehaviour
{
    public Text text_emailtitle;
    public Text text_indate;
    public Text text_emailcontent;
    public Transform rewardRoot;

    public Button btn_draw;
    public Button btn_delete;
    public GameObject reward_panel;

    /// <summary>
    /// Holds the reward items created by the last AddReward call, so the next call can destroy them
    /// before building new ones.
    /// </summary>
    List<GameObject> rewards = new List<GameObject>();
    public GameObject ContentPanel;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowContentPanel() {
        ContentPanel.SetActive(true);
    }

    public void HideContentPanel() { 
        ContentPanel.SetActive(false);
    }

    public void SetEmailTitle(string title) { 
        text_emailtitle.text = title;
    }


    public void SetInDate(string indate) {
        text_indate.text = indate;
    }


    public void SetEmailContent(string content) { 
        text_emailcontent.text = content;
    }


    public void AddReward(List<EmailReward> emailRewards) {

        for (int i = 0; i < rewards.Count; i++) {
            Destroy(rewards[i].gameObject);
        }

        // The list is emptied after its objects are destroyed, so it never keeps references to
        // destroyed items.
        rewards.Clear();

        GameObject rewardObj = AssetManager.Instance.LoadGameObject("rewardItem", "UI/rewardItem");

        // An empty reward list hides reward_panel and creates no items. The prefab is still loaded
        // first.
        if (emailRewards.Count > 0) {
            reward_panel.SetActive(true);
        } else {
            reward_panel.SetActive(false);
        }

        for (int i = 0; i < emailRewards.Count; i++) {
            GameObject reward = GameObject.Instantiate(rewardObj);
            reward.transform.SetParent(rewardRoot);
            reward.transform.localPosition = Vector3.zero;
            reward.transform.localScale = Vector3.one;
            // The item's iconId is turned into a string key for the item-info lookup, and that
            // item's texture name is loaded as the sprite.
            reward.GetComponent<Image>().sprite = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(emailRewards[i].iconId + "").texture, string.Empty);
            // The reward count is shown as a plain number in the item's child Text.
            reward.GetComponentInChildren<Text>().text = emailRewards[i].num + "";
            rewards.Add(reward);
        }
    
    }


}
