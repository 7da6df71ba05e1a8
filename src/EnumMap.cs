/// <summary>
/// Replay scenes by the scene a battle was recorded in (battle data ends with the scene id):
/// snatch, arena and 2v2 fights and their replay scenes.
/// </summary>
public static class EnumMap
{
    public const int FABAO = (int)SceneID.SnatchBattle;
    public const int FABAO_WAR = (int)SceneID.SnatchBattlePlayBack;
    public const int BINGQI = (int)SceneID.ArenaBattle;
    public const int BINGQI_WAR = (int)SceneID.ArenaBattlePlayBack;
    public const int DAODIAN = (int)SceneID.PvpCombat;
    public const int DEIDAO_WAR = (int)SceneID.PvpCombatPlayBack;
}
