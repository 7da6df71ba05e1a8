/// <summary>
/// 道具使用时需要的背包空间 (PropsItemPrototype bagSpaceType). Values as the callers use them;
/// nothing ties them to fixed numbers, so they are numbered in order from 1.
/// </summary>
public enum NeedBagSpace
{
    Bag_Prop = 1,
    Bag_Equip = 2,
    Bag_General = 3,
    Bag_Treasure = 4,
}
