/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumHeroType
{
    heroFemale,
    heroMale,
    otherPlayer,
    monster,
    hero,
    NPC,
    // The screens of the hero list, the hero change list and the hero sell list name an ordinary hero so.
    machiner = hero,
    Hero = hero,
    generalHero = hero,
}
