/// <summary>
/// 关卡结算界面（Canvas_LevelFinish）：Display(true) 打开通关页，Display(false) 打开失败页
/// </summary>
public class UILevelFinishWindow : HWindowBase
{
    public override void Display(object data)
    {
        base.Display(data);
        // data must be a boxed bool; anything else, null included, makes the cast throw.
        OpenPanel((bool)data ? "Panel_LevelFinish" : "Panel_LevelFailed");
    }
}
