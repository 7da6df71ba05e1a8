
/// <summary>
/// Replays a recorded battle. It marks the battle message as already back, loads PlayBackSceneData
/// and opens only the battle UI. Each round starts with the recorded outcome as IsVictory, fast end
/// is always allowed, and player names come from battleDataManager. At the end it returns to the
/// main city UI that matches LastBattleType, using UIParams for friend challenge and snatch
/// replays, before the base end handling.
/// </summary>
public class PlayBackScene : FastEndBattleScene
{
    protected override void OnLoad()
    {
        this.isBattleMessageBack = true;
        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        this.sceneData = new PlayBackSceneData();
        this.sceneData.scene = this;
        this.sceneData.Load();
    }

    protected override void OpenUI()
    {
        UIManager.Instance.OpenUI(EnumUIType.theBattleUI, new object[0]);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    public override void battleEnd(bool isSuccess)
    {
        // A battle type not listed here changes no scene; only base.battleEnd runs.
        switch (this.battleDataManager.LastBattleType)
        {
        case EnumBattleType.PVP_ARENA:
            Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theArenaUI, new object[] { });
            break;
        case EnumBattleType.PVP_FRIEND_CHALLENGE:
            Game.Instance.ChangeScene(EnumSceneType.MainCity, (EnumUIType)this.battleDataManager.UIParams[0], null);
            break;
        case EnumBattleType.PVP_SNATCH:
            // UIParams entries are unboxed as int. If entry 0 or entry 1 equals 1, the snatch UI
            // opens. Otherwise the treasure snatch UI opens with entry 2 as its argument.
            if ((int)this.battleDataManager.UIParams[0] == 1 || (int)this.battleDataManager.UIParams[1] == 1)
            {
                Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theSnatchUI, new object[0]);
            }
            else
            {
                Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theTreasureSnatchUI, new object[]{
                    (int)this.battleDataManager.UIParams[2]
                });
            }
            break;
        case EnumBattleType.PVP_REPORT:
            Game.Instance.ChangeScene(EnumSceneType.MainCity);
            break;
        case EnumBattleType.PVP_Tournament:
            ModuleManager.Instance.GetModule<TournamentModule>().SendFindPKPlayer(false);
            Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theTournamentUI, new object[0]);
            break;
        }
        base.battleEnd(isSuccess);
    }

    /// <summary>
    /// Replaces the base round start. It clears the round flags and the isVictory field, creates
    /// the sprites, and then sets the IsVictory property from LastBattleIsWin before notifying
    /// NextRound.
    /// </summary>
    protected override void BeginRound()
    {
        GameConfigData.Instance.Ignore(false);
        this.isRoundEnd = false;
        this.isFastEnd = false;
        this.roundIndex++;
        this.isVictory = false;
        this.currentActionSprite = null;
        this.CreateFightSprite();
        this.IsVictory = this.battleDataManager.LastBattleIsWin;
        this.DoNotify(EnumSceneNotifyType.NextRound, this.roundIndex);
    }

    public override bool CanFastEnd()
    {
        return true;
    }

    public override string GetMajorName(EnumCampType camp)
    {
        return this.battleDataManager.GetPlayerName(camp);
    }
}
