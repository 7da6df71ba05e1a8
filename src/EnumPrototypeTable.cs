/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum EnumPrototypeTable
{
    LimitDungeonPackage = 1111,
}
