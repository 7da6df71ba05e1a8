/// <summary>
/// Battle trigger condition units, registered by name for every value below Max.
/// </summary>
public enum EnumBTDConditionUnitType
{
    BTDSceneChangeCompleteConditionUnit,
    BTDTurnBeginConditionUnit,
    Max,
}
