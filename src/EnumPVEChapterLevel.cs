/// <summary>
/// Which level of the PVE map a saved drag position belongs to.
/// </summary>
public enum EnumPVEChapterLevel
{
    bigChapterLevel,
    smallChapterLevel,
}
