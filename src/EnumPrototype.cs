/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum EnumPrototype
{
    PetLevelupPrototype = 1026,
    PetLockSkillPrototype = 1028,
}
