/// <summary>
/// Fixed instance ids. The protagonist's hero ids are 10431 (male) and 10432 (female), as
/// HeroItemData and EnemyItemData tell the main character apart.
/// </summary>
public static class InstanceID
{
    public enum Protagonist
    {
        man = 10431,
        woman = 10432,
    }
}
