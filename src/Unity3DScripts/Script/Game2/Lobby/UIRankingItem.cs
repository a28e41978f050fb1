/*
 * Fills one leaderboard row from a GameUserVo: a mask marks the signed-in user, the top three
 * places show a cup sprite instead of a number, and type 0, 1 or 2 picks the label put before
 * gameUser.num.
 */
using Assets.Script.Common;
using Assets.Script.Configs;
using UnityEngine;
using UnityEngine.UI;


public class UIRankingItem : MonoBehaviour {
    public Sprite[] cups;
    public Text textRank;
    public Image imgAvatar;
    public Image imgCup;
    public Image imgMask;
    public Text textName;
    public Text textDescript;

    public void SetInfo(int index, int type , GameUserVo gameUser)
    {
        if(gameUser.id == UserInfoManager.userinfo.id)
        {
            imgMask.gameObject.SetActive(true);
        }
        else
        {
            imgMask.gameObject.SetActive(false);
        }
        // Index is zero-based: 0 to 2 use cups[0] to cups[2], so cups needs at least three
        // sprites; index 3 shows "4".
        if(index < 3)
        {
            imgCup.gameObject.SetActive(true);
            imgCup.sprite = cups[index];
            textRank.gameObject.SetActive(false);
        }
        else
        {
            imgCup.gameObject.SetActive(false);
            textRank.gameObject.SetActive(true);
            textRank.text = string.Empty+(index+1);
        }
        textName.text = gameUser.name;
        // heard is parsed as an int index into UserInfoManager.avatars; a non-numeric value makes
        // int.Parse throw.
        imgAvatar.sprite = AssetManager.Instance.LoadSprite(UserInfoManager.avatars[int.Parse(gameUser.heard)], "Texture/2019/UI/" + UserInfoManager.avatars[int.Parse(gameUser.heard)]);
        switch (type)
        {
            case 0:
                textDescript.text = "拥有的金币数：" + gameUser.num;
                break;
            case 1:
                textDescript.text = "设计关卡个数：" + gameUser.num;
                break;
            case 2:
                textDescript.text = "关卡游玩次数：" + gameUser.num;
                break;
            // Any other type leaves textDescript as it was.
            default:
                break;
        }
    }
}
