/*
 * Shows gained items one at a time from a queue, each with an icon and a count. Display dequeues
 * one reward, shows it, blocks the next-button for 0.5, and after 1 shows the next reward by
 * itself. When the queue is empty, both panels are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Common;

public class UIGainItemWindow : MonoBehaviour
{
    public Image img_item;
    public Text txt_itemnum;
    public Button nextBtn;
    public GameObject backpanel;
    public GameObject infopanel;

    private Queue<EmailReward> rewards = new Queue<EmailReward>();
    /// <summary>
    /// False from the start of a Display until its 0.5 timer fires. Both the next button and the
    /// auto-advance check it.
    /// </summary>
    private bool hasdisplay = true;

    public static UIGainItemWindow Instance = null;
    private void Awake()
    {
        Instance = this;
    }

    public void AddShowItem(List<EmailReward> rewards) {
        // The list overload replaces the whole queue, dropping any rewards still waiting, while
        // the int overload adds to it.
        this.rewards = GameUtils.ListToQueue(rewards);
        Display();
    }

    public void AddShowItem(int id, int num)
    {
        rewards.Enqueue(new EmailReward(id,num));
        Display();
    }

    /// <summary>
    /// Enqueues without displaying, so the reward shows up on the next Display.
    /// </summary>
    public void AddItem(int id , int num) {
        rewards.Enqueue(new EmailReward(id, num));
    }

    public void Display()
    {
        if (rewards.Count > 0)
        {
            hasdisplay = false;
            EmailReward reward = rewards.Dequeue();
            infopanel.SetActive(false);
            // The info panel is turned off and then back on 0.1 later, so it reappears for each
            // new item.
            StartCoroutine(HTimer.Timing(0.1f, () =>
            {
                infopanel.SetActive(true);
            }));
            backpanel.SetActive(true);
            img_item.sprite = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(reward.iconId + "").texture, "");
            // The count is shown only when it is above 1, so a single item has no number.
            txt_itemnum.text = reward.num > 1 ? ("" + reward.num) :  "";
            StartCoroutine(HTimer.Timing(0.5f, () =>
            {
                hasdisplay = true;
            }));
            StartCoroutine(HTimer.Timing(1, () =>
            {
                if (hasdisplay) Display();
            }));

        }
        else
        {
            backpanel.SetActive(false);
            infopanel.SetActive(false);
        }
    }

	// Use this for initialization
	void Start () {
        nextBtn.onClick.AddListener(() =>
        {
            if (hasdisplay) Display();
        });
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
