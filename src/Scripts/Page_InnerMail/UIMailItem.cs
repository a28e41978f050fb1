/*
 * Displays one mail entry's title, date and read state. The read state swaps the envelope sprite,
 * loaded by name with an empty path, and toggles the mailStaus marker object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
//邮件单项
public class UIMailItem : MonoBehaviour
{

    public Text text_title;
    public Text text_date;
    public Image img_mail;
    public GameObject mailStaus;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Gives the same result as SetMailStatus(true).
    /// </summary>
    public void SetRead()
    {
        img_mail.sprite = AssetManager.Instance.LoadSprite("mail_read", string.Empty);
        mailStaus.SetActive(true);
    }
    public void SetMailTile(String title)
    {
        text_title.text = title;
    }
    public void SetMailDate(String date)
    {
        text_date.text = date;
    }
    //true-已读,false-未读
    public void SetMailStatus(Boolean status)
    {
        if (status)
        {
            img_mail.sprite = AssetManager.Instance.LoadSprite("mail_read", string.Empty);
            mailStaus.SetActive(true);
        }
        else
        {
            img_mail.sprite = AssetManager.Instance.LoadSprite("mail_unread", string.Empty);
            mailStaus.SetActive(false);
        }
    }
}
