/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum BagType
{
    BagType_None,
    BagType_Props,
    BagType_Treasure,
    BagType_Equip,
    BagType_Generals,
    BagType_EquipDebris,
}
