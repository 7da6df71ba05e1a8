/// <summary>
/// Tournament PVP battle: it loads SnatchSceneData with preloading on, picks the first hand by
/// comparing fight values, and always allows fast end. When the result is sent, it passes the
/// outcome and the battle data to TournamentModule and keeps that outcome. At battleEnd it opens
/// the win or lose UI with the tournament UI as argument and, if the final result differs from the
/// one sent, shows a notice. The enemy's name comes from the module's challenger name.
/// </summary>
public class TournamentScene : FastEndBattleScene
{

	private TournamentModule tournamentModule;

	/// <summary>
	/// Outcome passed to SendRankBattle; battleEnd compares it with the final result.
	/// </summary>
	private bool isTempSucced = false;

	private bool isPreLoad = true;
	// Use this for initialization
	protected override void OnLoad()
    {
        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();

        base.OnLoad();
    }

	protected override void LoadSceneData()
	{
		sceneData = new SnatchSceneData();
		SnatchSceneData data = sceneData as SnatchSceneData;
		data.isPreLoad = isPreLoad;
		sceneData.scene = this;
		sceneData.Load();
	}
	
	public override void RecordBattleData()
	{
		// Stores the last battle's data and win flag under the tournament PVP type.
		this.battleDataManager.LastBattleData = this.battleData;
		this.battleDataManager.LastBattleIsWin = this.IsVictory;
		this.battleDataManager.LastBattleType = EnumBattleType.PVP_Tournament;
	}

	public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }
	
	protected override void OnRelease()
    {
        base.OnRelease();
    }

	public override void battleEnd (bool isSuccess)
	{
		if(isSuccess)
		{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theFriendTiaoZhanWinUI, new object[]{EnumUIType.theTournamentUI});
		}
		else
		{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theFriendTiaoZhanLoseUI, new object[]{EnumUIType.theTournamentUI});
		}
		
		// On a mismatch, a message box shows both values when debug info is on; otherwise a
		// generic tip appears.
		if(this.isTempSucced != isSuccess)
		{
			if(Game.Instance.isPrintDebugInfo)
			{
				UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000775)+ this.isVictory + LanguageManager.Instance.GetText(1000776)+isSuccess);
			}
			else
			{
				UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000777));
			}
			
		}
		
		base.battleEnd(isSuccess);

	}
	
	protected override void SendDungeonStartMessage()
	{
		this.isTempSucced = isVictory;
		// The payload is the battle data, a $ and then 1 or 0 for the outcome: data "abc" with a
		// win gives "abc$1".
		tournamentModule.SendRankBattle(this.isVictory, this.battleData + "$"  + (isVictory ? "1" : "0"));
		base.SendDungeonStartMessage ();
	}
	
	protected override EnumCampType CalculateFirstHand()
    {
        // Monsters act first only when the enemy fight value is strictly higher; a tie goes to the
        // heroes.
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

    protected override void OnPlayBackgroundAudio()
    {
        AudioManager.Instance.PlayGameAudio(103189);
    }

    public override string GetMajorName(EnumCampType camp)
    {
        if (camp == EnumCampType.EnumHeroCamp)
        {
            return PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else if (camp == EnumCampType.EnumMonsterCamp)
        {
            string name;
            if (tournamentModule.GetChallengerName(out name))
            {
                return name;
            }

            // A missing challenger name yields an empty string, as does any camp other than the
            // two handled.
            return string.Empty;
        }

        return string.Empty;
    }
}
