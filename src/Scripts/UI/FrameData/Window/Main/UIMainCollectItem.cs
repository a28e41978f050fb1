/*
 * Configures one store tile. SetInfo(id) shows a single item with its price. SetInfo(goods) resets
 * the tile, then for classId 1 picks one corner border, fills icons and prices, and marks the tile
 * by ownership. SetDisable and SetEnable choose the background and price visibility. SetEnable
 * also strips click listeners. SetLight shows the select background with the price and border
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
//商店选项卡
public class UIMainCollectItem : MonoBehaviour
{

    public Image glodimg, itemimg,img_background,img_border;
    public Text text_border, text_goodprice,text_goodprice1;
    public GameObject zengsongobj;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SetInfo(string id)
    {
        var item = ChartManager.Instance.GetItemInfoByID(id);
        itemimg.sprite = AssetManager.Instance.LoadSprite(item.texture, string.Empty);
        text_goodprice.text = item.price.count + string.Empty;
        itemimg.SetNativeSize();
        // Item "1025" alone is drawn at twice its native size.
        if (id == "1025")
        {
            itemimg.transform.localScale = Vector2.one * 2;
        }
    }
    /// <summary>
    /// The resets run before the classId check, so a non-1 goods entry leaves the tile with border,
    /// second price and gift object hidden.
    /// </summary>
    public void SetInfo(StoreGoods goods)
    {
        img_border.gameObject.SetActive(false);
        text_goodprice1.gameObject.SetActive(false);
        zengsongobj.gameObject.SetActive(false);
        text_border.color = Color.white;
        if (goods.classId != 1)
        {
            return;
        }
        // Borders are tried in the order overtime, zhekou, song, rexiao. Each later one is applied
        // only if no border is active yet, so the first match sets the sprite and text. Later
        // matches still show their own price or gift parts.
        if (goods.overtime != "0")
        {
            img_border.gameObject.SetActive(true);
            img_border.sprite = AssetManager.Instance.LoadSprite("ui_store_border_rationing", string.Empty);
            text_border.color = new Color(1, 0.3372549f, 0.3372549f, 1);
            text_border.text = GameUtils.DateTimeToString(goods.overtime);
        }
        // zhekou is the percent paid. With zhekou 80 the border reads "-20%" and text_goodprice
        // shows listprice[0].value * 0.8, e.g. 100 becomes 80.
        if (goods.zhekou != 0)
        {
            if (!img_border.gameObject.activeSelf)
            {
                img_border.gameObject.SetActive(true);
                img_border.sprite= AssetManager.Instance.LoadSprite("ui_store_border_sale", string.Empty);
                text_border.text = "-" + (100 - goods.zhekou) + "%";
            }
            text_goodprice1.gameObject.SetActive(true);
            text_goodprice.text = goods.listprice[0].value * (goods.zhekou * 1f / 100) + string.Empty;
        }
        // Only the first song entry is shown: its item icon and its count.
        if (goods.song.Count > 0)
        {
            if (!img_border.gameObject.activeSelf)
            {
                img_border.gameObject.SetActive(true);
                img_border.sprite= AssetManager.Instance.LoadSprite("ui_store_border_zengsong", string.Empty);
                text_border.text = ChartManager.Instance.GetTextInfoByID("1100002").content;
            }
            zengsongobj.SetActive(true);
            zengsongobj.transform.Find("Image").GetComponent<Image>().sprite = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(goods.song[0].key + string.Empty).texture, string.Empty);
            zengsongobj.transform.Find("Text_num").GetComponent<Text>().text = goods.song[0].value + string.Empty;
        }
        if (goods.rexiao != 0)
        {
            if (!img_border.gameObject.activeSelf)
            {
                img_border.gameObject.SetActive(true);
                img_border.sprite= AssetManager.Instance.LoadSprite("ui_store_border_hot", string.Empty);
                text_border.color = Color.yellow;
                text_border.text = ChartManager.Instance.GetTextInfoByID("1100001").content;
            }
        }
        itemimg.sprite = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(goods.listgoods[0].key + string.Empty).texture, string.Empty);
        itemimg.SetNativeSize();
        glodimg.sprite = AssetManager.Instance.LoadSprite(ChartManager.Instance.GetItemInfoByID(goods.listprice[0].key + string.Empty).texture, string.Empty);
        // While a discount is active, text_goodprice keeps the reduced price and text_goodprice1
        // receives the list price. Otherwise text_goodprice gets the list price.
        if (text_goodprice1.IsActive())
        {
            text_goodprice1.text = goods.listprice[0].value + string.Empty;
        }
        else
        {
            text_goodprice.text = goods.listprice[0].value + string.Empty;
        }
        //判断是否已经兑换过
        if (UserInfoManager.userHasItem.IndexOf(goods.listgoods[0].key) != -1)
        {
            SetEnable();
        }
        else
        {
            SetDisable();
        }
    }
    public void SetDisable()
    {
        glodimg.gameObject.SetActive(true);
        text_goodprice.gameObject.SetActive(true);
        img_background.sprite = AssetManager.Instance.LoadSprite("ui_store_goods_back_select", string.Empty);
        img_background.SetNativeSize();
    }
    public void SetLight()
    {
        glodimg.gameObject.SetActive(false);
        text_goodprice.gameObject.SetActive(false);
        img_background.sprite = AssetManager.Instance.LoadSprite("ui_store_goods_back_select", string.Empty);
        img_background.SetNativeSize();
        img_border.gameObject.SetActive(false);
        
    }
    public void SetEnable()
    {
        glodimg.gameObject.SetActive(false);
        text_goodprice.gameObject.SetActive(false);
        text_goodprice1.gameObject.SetActive(false);
        img_background.sprite = AssetManager.Instance.LoadSprite("ui_store_goods_back_dark", string.Empty);
        img_background.SetNativeSize();
        img_border.gameObject.SetActive(false);
        zengsongobj.SetActive(false);
        GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
