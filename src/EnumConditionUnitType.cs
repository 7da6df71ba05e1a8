/// <summary>
/// Trigger condition units. TriggerUnitTypeLoader registers values 0 to 13 by name, so each name is a
/// ConditionUnit class.
/// </summary>
public enum EnumConditionUnitType
{
    BattleEndActionBeginConditionUnit,
    BattleEndConditionUnit,
    BattleEndRoundBeginConditionUnit,
    BattleEndTurnBeginConditionUnit,
    CheckPointConditionUnit,
    GuideLevelConditionUnit,
    InBigLevelConditionUnit,
    InSmallLevelConditionUnit,
    RoundBeginConditionUnit,
    SceneChangeCompleteConditionUnit,
    SpriteDeadConditionUnit,
    TouchDownObjectConditionUnit,
    TouchUpObjectConditionUnit,
    TurnBeginConditionUnit,
}
