/// <summary>
/// Battle sides. Hero and monster camps index two-element arrays (hero list 0, enemy list 1);
/// EnumEnemyCamp is the opposing side, so it shares the monster camp's slot.
/// </summary>
public enum EnumCampType
{
    EnumHeroCamp = 0,
    EnumMonsterCamp = 1,
    EnumEnemyCamp = EnumMonsterCamp,
    Blue = 2,
    EnumNull = -1, // no target, paired with position -1
}
