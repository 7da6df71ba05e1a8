/// <summary>
/// Replay scenes by the scene a battle was recorded in (battle data ends with the scene id):
/// snatch, arena and 2v2 fights and their replay scenes.
/// </summary>
public static class EnumMap
{
    public const int FABAO = 14; // SceneID.SnatchBattle
    public const int FABAO_WAR = 11; // SceneID.SnatchBattlePlayBack
    public const int BINGQI = 7; // SceneID.ArenaBattle
    public const int BINGQI_WAR = 13; // SceneID.ArenaBattlePlayBack
    public const int DAODIAN = 8; // SceneID.PvpCombat
    public const int DEIDAO_WAR = 12; // SceneID.PvpCombatPlayBack
}
