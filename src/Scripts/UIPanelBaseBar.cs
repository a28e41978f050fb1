/// <summary>
///  金币钻石栏
/// </summary>
public class UIPanelBaseBar : UIPanelExtension {

    public override void OnPanelRefersh() {
        base.OnPanelRefersh();
        // The no-argument lookup finds active children only; each item shows gold or diamond from
        // UserInfoManager.userinfo, depending on its isGold flag.
        foreach (UIGoldDiamItem item in GetComponentsInChildren<UIGoldDiamItem>()) {
            item.text.text = (item.isGold ? UserInfoManager.userinfo.gold : UserInfoManager.userinfo.diamond) + string.Empty;
        }
    }
}
