/*
 * Sets the look of one player slot. It shows the slot's sprite, a grey material for a dead player
 * and a hat for the winner, and a lock overlay that also disables the slot's HUIToggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectPlayerItem : MonoBehaviour
{
    public Image backGround;
    public Image checkMark;
    public GameObject kinghat;
    public Material gray;
    public GameObject LockBg;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetImage(RoleInfo info)
    {

    }

    public void SetSprite(Sprite sprite)
    {
        backGround.overrideSprite = sprite;
        checkMark.sprite = sprite;
    }

    public void DeadColor()
    {
        backGround.material = gray;
        LockBg.SetActive(false);
    }

    public void WinColor()
    {
        kinghat.SetActive(true);
        checkMark.transform.localScale = Vector3.one;
        LockBg.SetActive(false);
    }

    public void LockColor()
    {
        LockBg.SetActive(true);
        // Needs an HUIToggle on the same object. LockColor and UnLockColor change its interactable
        // state as well as the overlay.
        GetComponent<HUIToggle>().interactable = false;
    }

    public void UnLockColor()
    {
        LockBg.SetActive(false);
        GetComponent<HUIToggle>().interactable = true;
    }
}
