/// <summary>
/// Special sprite ids for BattleScene.GetSpriteByID; sprite ids themselves start at 1.
/// </summary>
public enum EnumSpriteElementType
{
    EnumCurrentMaster = -1,
}
