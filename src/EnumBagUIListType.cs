/// <summary>
/// The bag screen's tabs. BagUI and BagUIManager start with no tab shown (the default, 0) and switch only to a tab
/// that is not the current one, so no tab is 0.
/// </summary>
public enum EnumBagUIListType
{
    Bag_TreasureList = 1,
    Bag_PropsList,
}
