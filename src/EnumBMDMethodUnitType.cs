/// <summary>
/// Battle-data method units; SkillModule registers value 0 by name.
/// </summary>
public enum EnumBMDMethodUnitType
{
    BMDAddBuffUnit,
}
