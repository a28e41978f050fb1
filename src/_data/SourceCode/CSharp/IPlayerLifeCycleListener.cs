/// <summary>
/// 角色生命周期：死亡时可由复活点接管
/// </summary>
public interface IPlayerLifeCycleListener
{
    void OnPlayerDead();

    /// <summary>
    /// 角色死亡时检查复活，返回true表示已复活
    /// </summary>
    bool OnCheckPlayerRebirth(CharacterBase character);
}
