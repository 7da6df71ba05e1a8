/// <summary>
/// Scene ids registered by SceneManager. Numbers follow the literal ids callers pass to ChangeScene:
/// 2 login, 3 main city, 4 transition, 6 hero draw, 7 arena, 8 friend challenge, 9 create role,
/// 10 boss, 11/12/13 snatch/2v2/arena replays, 15 the first scene Game loads, 17 tournament replay.
/// </summary>
public enum SceneID
{
    StartGame = 1,
    Login = 2,
    Main = 3,
    ChangeScene = 4,
    LotteryHero = 6,
    ArenaBattle = 7,
    PvpCombat = 8,
    CreateMajor = 9,
    BossBattle = 10,
    SnatchBattlePlayBack = 11,
    PvpCombatPlayBack = 12,
    ArenaBattlePlayBack = 13,
    SnatchBattle = 14,
    StartLoadScene = 15,
    Tournament = 16,
    TournamentPlayBack = 17,
    WuXingShan = 18,
}
