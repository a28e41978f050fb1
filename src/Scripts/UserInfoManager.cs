using System.Collections.Generic;

/// <summary>
/// 当前用户的数据与缓存
/// </summary>
public static partial class UserInfoManager
{
    public static UserInfo userinfo = new UserInfo();

    /// <summary>
    /// 头像下标 -> 图片名
    /// </summary>
    public static string[] avatars = new string[] { "ui_avatar1", "ui_avatar2", "ui_avatar3", "ui_avatar4", "ui_avatar5", "ui_avatar6" };

    /// <summary>
    /// 商店商品
    /// </summary>
    public static List<StoreGoods> mDataList = new List<StoreGoods>();

    /// <summary>
    /// 已拥有的物品
    /// </summary>
    public static List<int> userHasItem = new List<int>();

    public static RankList currentCacheRankList;
}
