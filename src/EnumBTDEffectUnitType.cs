/// <summary>
/// Battle trigger effect units, registered by name for every value below Max.
/// </summary>
public enum EnumBTDEffectUnitType
{
    Max,
}
