/// <summary>
/// Prototype table ids (a table id is the first four digits of its prototype ids).
/// </summary>
public enum InstanceType
{
    HeroPosition = 1041,
}
