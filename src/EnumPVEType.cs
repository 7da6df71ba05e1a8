/// <summary>
/// PVE dungeon kinds.
/// </summary>
public enum EnumPVEType
{
    none,
    normal,
    elite,
    activity,
}
