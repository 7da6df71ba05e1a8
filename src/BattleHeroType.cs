/// <summary>
/// Older name for a hero-type value; callers compare it with HeroItemData.Type, and the branches taken
/// for it are those of an ordinary hero (prototype name and icon, not the player's own character).
/// </summary>
public static class BattleHeroType
{
    public const EnumHeroType Hero = EnumHeroType.hero;
}
