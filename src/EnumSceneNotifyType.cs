/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumSceneNotifyType
{
    SceneChangeComplete,
    TurnBegin,
    RoundBegin,
    BattleEnd,
    ActionBegin,
    BattleBegin,
    NextRound,
    RoundEnd,
    AddHpBar,
    SpriteDead,
    AddReliveEffect,
    NewbieGuide,
    InBigLevel,
    InSmallLevel,
    TouchDownObject,
    TouchUpObject,
}
