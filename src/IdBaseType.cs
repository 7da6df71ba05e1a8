/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum IdBaseType
{
    ActiveTreeRewardPrototypeId = 1052,
    MajorExpPrototypePrototypeId = 1047,
}
