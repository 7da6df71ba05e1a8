/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum Ranking_Type
{
    Ranking_Pve,
    Ranking_TrialTower,
    Ranking_WorldBoss,
    Ranking_FightValue,
    Ranking_Contest,
}
