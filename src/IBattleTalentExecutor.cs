/// <summary>
/// 执行天赋的对象（战斗数据、战斗精灵）：TalentModule 把每个激活的战斗天赋交给它。
/// </summary>
public interface IBattleTalentExecutor
{
    /// <summary>
    /// 战斗前的天赋
    /// </summary>
    void DoTalent(BattleTalent battleTalent);

    /// <summary>
    /// 战斗中的天赋
    /// </summary>
    void DoTalentInBattle(BattleTalent battleTalent);
}
