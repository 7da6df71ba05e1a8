/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum EnumSystemConfigurePrototypeId
{
    SpringCharge = 1107, // as OfficialFestivalChongZhi reads SpringChargePrototype
}
