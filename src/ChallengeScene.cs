/// <summary>
/// Challenge fight against another player's team (scene 8, a friend challenge): the result is sent
/// as friendFight, and the result screen leads back to the friend screen.
/// </summary>
public class ChallengeScene : FastEndBattleScene
{
    private FriendModule friendModule;
    private EnemyTeamModule enemyModule;

    protected override void OnLoad()
    {
        friendModule = ModuleManager.Instance.GetModule<FriendModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        base.OnLoad();
    }

    /// <summary>
    /// The opponent's team is read like the arena's.
    /// </summary>
    protected override void LoadSceneData()
    {
        sceneData = new SnatchSceneData();
        sceneData.scene = this;
        sceneData.Load();
    }

    /// <summary>
    /// Kept so the result screen can replay the fight.
    /// </summary>
    public override void RecordBattleData()
    {
        battleDataManager.LastBattleData = battleData;
        battleDataManager.LastBattleIsWin = IsVictory;
        battleDataManager.LastBattleType = EnumBattleType.PVP_FRIEND_CHALLENGE;
    }

    /// <summary>
    /// The replay waits for the friendFight answer (FriendModule sends battle_MessageBack).
    /// </summary>
    protected override void SendDungeonStartMessage()
    {
        base.SendDungeonStartMessage();
        friendModule.SendFriendFightMessage(enemyModule.EnemyID, isVictory);
    }

    public override void battleEnd(bool isSuccess)
    {
        if (isSuccess)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theFriendTiaoZhanWinUI, new object[] { EnumUIType.theFriendUI });
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theFriendTiaoZhanLoseUI, new object[] { EnumUIType.theFriendUI });
        }
        base.battleEnd(isSuccess);
    }

    protected override EnumCampType CalculateFirstHand()
    {
        if (Utilities.CalcEnemyFightValue() > Utilities.CalcFightValue())
        {
            return EnumCampType.EnumMonsterCamp;
        }
        return EnumCampType.EnumHeroCamp;
    }

    public override bool CanFastEnd()
    {
        return true;
    }

    public override string GetMajorName(EnumCampType camp)
    {
        if (camp == EnumCampType.EnumHeroCamp)
        {
            return PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else if (camp == EnumCampType.EnumMonsterCamp)
        {
            // FriendJiaoLiuTiaoZhanUI names the friend before the scene loads.
            return enemyModule.EnemyName;
        }
        return string.Empty;
    }
}
