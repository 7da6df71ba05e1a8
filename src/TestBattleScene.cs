/// <summary>
/// Test battle scene: loading marks the battle message as already back, data comes from
/// TestBattleSceneData, and battleEnd does nothing. Each round resets the flags, rebuilds sprites
/// and battle data, precalculates, logs the battle data string as a warning, then announces
/// NextRound.
/// </summary>
public class TestBattleScene : FastEndBattleScene
{
	
	protected override void OnLoad()
    {
        isBattleMessageBack = true;

		base.OnLoad();
    }

	protected override void LoadSceneData()
	{
		sceneData = new TestBattleSceneData();
		sceneData.scene = this;
		sceneData.Load();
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
	}
	
	protected override void BeginRound()
	{
		isRoundEnd = false;
		roundIndex ++;
		isVictory = false;

		
		CreateFightSprite();
		battleDataManager.InitBattleData();
		CreateSpriteBattleData();
		PreCalculate();
		battleData = battleDataManager.ToString();
				
		GameDebug.LogWarning(battleData);
		
		DoNotify(EnumSceneNotifyType.NextRound, roundIndex);
	}
}
