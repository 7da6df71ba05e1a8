/// <summary>
/// Battle scene without a fast end: the replay always plays to its last action, and
/// FastEndRound keeps BattleScene's answer of false.
/// </summary>
public class NormalBattleScene : BattleScene
{
}
