/// <summary>
/// Update order of modules; modules are updated in ascending order.
/// </summary>
public enum EnumUpdateOrder
{
    First,
}
