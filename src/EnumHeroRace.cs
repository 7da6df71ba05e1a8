/// <summary>
/// Hero races (1 to 4 are the playable races the race damage properties count).
/// </summary>
public enum EnumHeroRace
{
    Human = 1,
    Boss = 5,
}
