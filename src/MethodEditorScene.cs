/// <summary>
/// Scene of the skill method editor (GameMethodEditor, scene 5): the test battle's sprites stand in
/// the scene, nothing is calculated or replayed by itself, and MethodEditorSpriteList makes the
/// sprite with ID 2 use a chosen skill on battle data it supplies.
/// </summary>
public class MethodEditorScene : BattleScene
{
    /// <summary>
    /// Nothing is sent to a server, so the replay is never held back.
    /// </summary>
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

    protected override void InitCamera()
    {
        CameraManager.Instance.InitMethodEditorCamera();
    }

    /// <summary>
    /// Builds the sprites only: the editor's actions come from CreateBattleData, not from a
    /// calculated fight.
    /// </summary>
    protected override void BeginRound()
    {
        isRoundEnd = false;
        roundIndex++;
        isVictory = false;
        currentActionSprite = null;
        CreateFightSprite();
        battleDataManager.InitBattleData();
        DoNotify(EnumSceneNotifyType.NextRound, roundIndex);
    }

    /// <summary>
    /// The sprites enter the battle, then the editor's list is told the scene is ready. No action
    /// is started.
    /// </summary>
    public override void SceneMoveComplate()
    {
        DoNotify(EnumSceneNotifyType.RoundBegin, roundIndex);
        for (int campIndex = 0; campIndex < showBattleSpriteList.Length; campIndex++)
        {
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[campIndex].Length; positionIndex++)
            {
                if (showBattleSpriteList[campIndex][positionIndex] != null)
                {
                    showBattleSpriteList[campIndex][positionIndex].BeginBattle();
                }
            }
        }
        MessageController.Instance.SendNotification("SceneLoadComplete", this, null);
    }

    /// <summary>
    /// Loads battle data written in BattleDataManager's text form; the next UseSkill plays its
    /// first action.
    /// </summary>
    public void CreateBattleData(string battleDatas)
    {
        battleDataManager.ToBattleData(battleDatas);
    }

    /// <summary>
    /// The sprite uses the skill in slot skillIndex against the targets of the next recorded action.
    /// A slot whose sprite the list removed (RemoveSprite, then AddSprite with the same ID) is
    /// given the scene's sprite with that ID first.
    /// </summary>
    public void UseSkill(int skillIndex, FightSprite sprite)
    {
        foreach (FightSprite[] slots in showBattleSpriteList)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null && !spriteList.Contains(slots[i]))
                {
                    slots[i] = GetSpriteByID(slots[i].ID) as FightSprite;
                }
            }
        }
        SingleActionData actionData = battleDataManager.GetNextActionData(maxTurnCount);
        currentActionSprite = sprite;
        sprite.UseSkill(skillIndex, actionData);
    }
}
