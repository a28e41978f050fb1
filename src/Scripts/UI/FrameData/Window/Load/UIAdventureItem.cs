/*
 * Displays one adventure level entry: its name, its preview sprite and a lock state. The lock
 * state is shown through an overlay object and the entry's Button. The scroll listener callbacks
 * are implemented with empty bodies, so scroll events pass through without effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
//冒险模式单项
public class UIAdventureItem : MonoBehaviour,OnScrollChangeListener {

    public Text textLevelName;
    public Image imagePreview;
    public GameObject golock;
    public void OnScrollChange(Single x,Single y)
    {
    }
    public void OnScrollDrag(Single x,Single y)
    {
    }
    public void OnScrollDragBegin(Single x,Single y)
    {
    }
    public void OnScrollDragEnd(Single x,Single y)
    {
    }
    public void SetLevelName(String levelName)
    {
        textLevelName.text = levelName;
    }
    public void SetLevelTexture(Sprite texture)
    {
        imagePreview.sprite = texture;
    }
    /// <summary>
    ///true lock false unlock
    /// </summary>
    /// <param name="status"></param>
    public void SetStatus(Boolean status)
    {
        if (status==true)
        {
            golock.SetActive(true);
            GetComponent<Button>().interactable = false;
        }
        else
        {
            golock.SetActive(false);
            GetComponent<Button>().interactable = true;
        }
    }
}
