/// <summary>
/// Mail types as the server sends them (EmailData.MailType): EmailModule files FightReport mail in the battle
/// list and reads 3 as system mail; EmailUICell shows the same mail by Battle, so the two names are one type.
/// </summary>
public enum EmailType
{
    Friend = 1,
    FightReport = 2,
    Battle = FightReport,
    System = 3,
}
