/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum FontSpriteEffectEnum
{
    FontSprite_RefineSucced,
    FontSprite_StrengThenSucced,
    FontSprite_StrengThenCritical,
    FontSprite_AdvancedSucced,
}
