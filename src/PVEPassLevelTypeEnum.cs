/// <summary>
/// Older name for a chapter pass state; callers compare it with PVEBigItemData.CheckPassLevelType(),
/// for a chapter that counts as fully cleared.
/// </summary>
public static class PVEPassLevelTypeEnum
{
    public const EnumPVEBigLevelPassType PassBigLevel = EnumPVEBigLevelPassType.AllPassLevel;
}
