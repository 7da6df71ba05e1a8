/// <summary>
/// Render layers, as layer numbers.
/// </summary>
public enum EnumLayer
{
    UIEffect = 13,
}
