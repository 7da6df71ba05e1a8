/*
 * Runs a turn-based battle over one or more rounds, each round first simulated in full and then
 * replayed on screen. BeginRound builds the display sprites (FightSprite) and a parallel grid of
 * SpriteBattleData, and PreCalculate plays the whole round on that grid while BattleDataManager
 * records each action. Playback then steps through the recorded actions. OnUpdate turns nextAction
 * into a 0.05 s timer through ShowBattleProcess, the timer callback sets beginAction, OnUpdate
 * plays the next recorded action, and the acting sprite's ActionComplate notification sets
 * nextAction again. Both grids are indexed [camp][position] with six slots per camp. Playback
 * waits until isBattleMessageBack is set by the "battle_MessageBack" notification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleScene : BaseScene
{
    /// <summary>
    /// Starts at -1 so the first BeginRound raises it to 0. It indexes data.pveData, and round 0 is
    /// the case that creates rows, body skills and the hero sprites for the first time.
    /// </summary>
    protected int roundIndex = -1;
    /// <summary>
    /// Set by OnSceneNotify when a round is won and more pveData rounds remain. While it and
    /// isRoundEnd are both true, OnUpdate counts nextRoundDelay down and then starts the next
    /// round.
    /// </summary>
    protected bool nextRoundCountDown = false;
    /// <summary>
    /// Seconds left before the next round starts. It is reset to 0.5 each time the countdown fires.
    /// </summary>
    protected float nextRoundDelay = 0.5f;
    /// <summary>
    /// Mirrors the EnumIsInPlot scene property through OnPropertyChanged. While true,
    /// OnChangeComplate skips MoveScene, and OnUpdate stops after ShowBattleProcess, so neither the
    /// next-round countdown nor new actions run.
    /// </summary>
    public bool isInPlot;
    
    const int HeroCampIndex = (int)EnumCampType.EnumHeroCamp;
    const int MonsterCampIndex = (int)EnumCampType.EnumMonsterCamp;
    /// <summary>
    /// Simulation grid, [camp][position]. CreateSpriteBattleData gives each camp a fresh six-slot
    /// row every round. A unit's slot is set to null when its HP reaches zero during PreCalculate,
    /// so an empty row means that camp is wiped out.
    /// </summary>
    protected SpriteBattleData[][] spritePropertyDataList = new SpriteBattleData[2][];
    /// <summary>
    /// Per-camp cursor to the next position to act in the simulated turn. It is reset to {0,0} at
    /// the start of every turn.
    /// </summary>
    protected int[] currentActionSpriteIndexs;
    /// <summary>
    /// Set once a camp's simulation row becomes empty. It stops both the turn loop and the action
    /// loop of PreCalculate.
    /// </summary>
    protected bool isPreCalculateOver = false;
    protected SpriteBattleData currentActionSpriteData;
    /// <summary>
    /// Simulation units that died during the current action. The list is cleared after every
    /// action.
    /// </summary>
    protected List<SpriteBattleData> deadSpriteInCurrentActionList = new List<SpriteBattleData>();
    /// <summary>
    /// Counts the turns simulated this round. It is compared with maxTurnCount to tell a time out
    /// from a wipe.
    /// </summary>
    protected int currentTurnCount = 0;

    /// <summary>
    /// Triggers built by RegisterBattleDataTrigger. RunBattleDataTrigger drops each one once its
    /// IsFinish is true.
    /// </summary>
    protected List<BattleDataTrigger> battleDataTriggerList = new List<BattleDataTrigger>();

    /// <summary>
    /// Caps the simulated turns per round. The same value is passed to GetNextActionData during
    /// playback.
    /// </summary>
    public int maxTurnCount = 30;

    protected BattleDataManager battleDataManager;
    /// <summary>
    /// Set when the current display sprite finishes its action and by SceneMoveComplate. OnUpdate
    /// consumes it by calling ShowBattleProcess, which starts the next action timer.
    /// </summary>
    protected bool nextAction = false; 
    public FightSprite currentActionSprite;         // 当前出手角色
    public bool isRoundEnd = false;                 // 在一回合中出手完毕
    /// <summary>
    /// Set by the BeginActionCountDown timer callback. OnUpdate consumes it by fetching and playing
    /// the next recorded action.
    /// </summary>
    protected bool beginAction = false;
    /// <summary>
    /// Display grid laid out like spritePropertyDataList, [camp][position] with six slots. Slots
    /// hold the FightSprite shown at that position.
    /// </summary>
    protected  FightSprite[][] showBattleSpriteList = new FightSprite[2][];
    public List<BaseSprite> QTESpriteList = new List<BaseSprite>();

    public SpriteBattleData CurrentActionSpriteData { get { return currentActionSpriteData; } }

    public FightSprite CurrentActionSprite { get { return currentActionSprite; } }

    /// <summary>
    /// Body skill of each camp's major unit on the simulation side. PreCalculate captures it in
    /// round 0 and reapplies it in later rounds, so the skill carries over between rounds.
    /// </summary>
    public BodySkill[] bodyDataSkillList = new BodySkill[2];
    /// <summary>
    /// Display-side counterpart of bodyDataSkillList. SceneMoveComplate fills it in round 0 and
    /// reuses it afterwards.
    /// </summary>
    public BodySkill[] bodySkillList = new BodySkill[2];
    /// <summary>
    /// Gate for OnUpdate. SendDungeonStartMessage clears it, and BattleMessageBack sets it.
    /// </summary>
    protected bool isBattleMessageBack;

    /// <summary>
    /// Set by DoMoveScene when a later round begins. The next BattleMessageBack then moves the
    /// scene render to the new round.
    /// </summary>
    protected bool isMoveScene = false;

    public BattleEffectUI battleEffectUI;           // 战斗中的UI效果
    protected bool isVictory = false;               // 胜利
    /// <summary>
    /// When true, a camp wipe in the simulation sets isVictory to isSuccess instead of judging by
    /// which camp died.
    /// </summary>
    public bool isForce = false;                    // 是强制设定战斗结果
    public bool isSuccess = false;                  // 强制设定战斗结果为胜败

    public bool IsVictory
    {
        get { return isVictory; }
        set { isVictory = value; }
    }

    /// <summary>
    /// Reset in every BeginRound. While true, OnUpdate still fetches the next action but does not
    /// play it.
    /// </summary>
    protected bool isFastEnd = false;

    /// <summary>
    /// Last id handed to a TimeCountDown. It is pre-incremented, so the first timer gets id 1.
    /// </summary>
    public int TimeCountDownID = 0;
    /// <summary>
    /// Parallel to timeCountDownIDList: entry i of one belongs with entry i of the other. The
    /// countdown callbacks use this pairing to find and destroy a finished timer.
    /// </summary>
    public List<TimeCountDown> timeCountDownList = new List<TimeCountDown>();
    public List<int> timeCountDownIDList = new List<int>();
    /// <summary>
    /// Text snapshot of battleDataManager taken right after PreCalculate. It is logged as a
    /// warning.
    /// </summary>
    protected string battleData;

    /// <summary>
    /// BeginRound needs battleDataManager and a loaded BattleSceneData, so LoadSceneData and the
    /// module lookup must run first. isMoveScene is cleared only afterwards, and base.OnLoad runs
    /// last.
    /// </summary>
    protected override void OnLoad()
    {
        // Raises a negative static bodySkillHP to 0.
        if (BattleDataManager.bodySkillHP <= 0)
        {
            BattleDataManager.bodySkillHP = 0;
        }
        // The effect UI starts hidden. If the prefab is not found, battleEffectUI stays null.
        UnityEngine.Object effObject = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/TheBattleTeXiaoUI");
        if (effObject != null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(effObject) as GameObject;
            battleEffectUI = obj.GetComponent<BattleEffectUI>();
            obj.gameObject.SetActive(false);
        }

        InitCamera();

        // Registered before anything reads it. OnPropertyChanged copies it into isInPlot, and
        // GetSpriteByID casts its Content to bool.
        AddProperty((int)EnumBaseProperties.EnumIsInPlot, false);

        LoadSceneData();

        OpenUI();

        battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
        // The cast yields null unless sceneData is a BattleSceneData. LoadSceneData here creates
        // one, so an override must as well.
        BattleSceneData data = sceneData as BattleSceneData;
        data.RegisterBattleDataTrigger();
        UpdateTrigger(0);

        // Subscribes BattleMessageBack. OnRelease unsubscribes it.
        MessageController.Instance.AddNotification("battle_MessageBack", BattleMessageBack);

        // Builds and simulates round 0, which also clears isBattleMessageBack until the reply
        // notification arrives.
        BeginRound();

        // Kept false for round 0 so the first server reply does not move the scene. Only
        // DoMoveScene, used for later rounds, sets it.
        isMoveScene = false;

        // Hook, empty in this class. It runs after round 0 has been simulated, so battleData
        // already holds that round.
        RecordBattleData();

        base.OnLoad();
    }

    public virtual void RecordBattleData()
    {

    }

    /// <summary>
    /// Overridable camera setup. It runs before any sprite is created.
    /// </summary>
    protected virtual void InitCamera()
    {
        CameraManager.Instance.InitCamera();
    }

    protected override void OnPlayBackgroundAudio()
    {
        AudioManager.Instance.PlayGameAudio(103188);
    }

    protected virtual void OpenUI()
    {
        UIManager.Instance.OpenUI(EnumUIType.theBattleUI);
    }

    /// <summary>
    /// Creates the BattleSceneData, links it back to this scene, and loads it. Later code reads
    /// pveData and heroDataList from it.
    /// </summary>
    protected virtual void LoadSceneData()
    {
        sceneData = new BattleSceneData();
        sceneData.scene = this;
        sceneData.Load();
    }

    /// <summary>
    /// Sets the camera from the position group and subscribes SceneMoveComplate to the render's
    /// moveComplete, which is unsubscribed in OnRelease. Outside a plot it starts the opening
    /// countdown through MoveScene.
    /// </summary>
    protected override void OnChangeComplate()
    {
        CameraManager.Instance.SetCameraOriginalWithCameraPostion(sceneRender.positionGroup.GetCameraPosition(), sceneRender.positionGroup.GetCameraRotation());
        sceneRender.moveComplete += SceneMoveComplate;

        if (!isInPlot)
        {
            MoveScene();
        }
        else
        { 
            Debug.Log("111111111111111isInPlot");
        }
        base.OnChangeComplate();
    }
    /// <summary>
    /// Announces BattleBegin and starts a 1.0 s timer whose id pairs it with its list entry, so
    /// BeginBattleCountDown can find and destroy it before starting round display.
    /// </summary>
    public void  MoveScene()
    {
        DoNotify(EnumSceneNotifyType.BattleBegin);
        GameObject obj = new GameObject();
        TimeCountDown timer = obj.AddComponent<TimeCountDown>();
        ++TimeCountDownID;
        timeCountDownList.Add(timer);
        timeCountDownIDList.Add(TimeCountDownID);
        timer.beginBattleCountDown(1.0f, this, TimeCountDownID);
        Debug.Log("1111111111111111111111MoveScene");
    }

    /// <summary>
    /// Adapter from the moveComplete event signature to the parameterless SceneMoveComplate.
    /// </summary>
    private void SceneMoveComplate(object obj, CountDownTimeEventArgs args)
    {
        SceneMoveComplate();
    }
    /// <summary>
    /// Starts the display of the current round. It announces RoundBegin, calls BeginBattle on every
    /// sprite, sets up body skills and talents in the same order PreCalculate used on the
    /// simulation grid so the replay matches the recorded actions, and finally sets nextAction so
    /// OnUpdate starts playback.
    /// </summary>
    public virtual void SceneMoveComplate()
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

        // In round 0 each camp's major sprite gets a new body skill, which is stored per camp. In
        // later rounds the stored skill is handed back. If a camp has two major sprites, the later
        // position's skill is the one stored.
        if (roundIndex == 0)
        {
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[HeroCampIndex].Length; positionIndex++)
            {
                FightSprite sprite = showBattleSpriteList[HeroCampIndex][positionIndex];
                if (sprite != null && sprite.isMajor)
                {
                    sprite.AddBodySkill();
                    bodySkillList[HeroCampIndex] = sprite.bodySkill;
                }
            }
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[MonsterCampIndex].Length; positionIndex++)
            {
                FightSprite sprite = showBattleSpriteList[MonsterCampIndex][positionIndex];
                if (sprite != null && sprite.isMajor)
                {
                    sprite.AddBodySkill();
                    bodySkillList[MonsterCampIndex] = sprite.bodySkill;
                }
            }
        }
        else
        {
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[HeroCampIndex].Length; positionIndex++)
            {
                FightSprite sprite = showBattleSpriteList[HeroCampIndex][positionIndex];
                if (sprite != null && sprite.isMajor)
                {
                    sprite.SetBodySkill(bodySkillList[HeroCampIndex]);
                }
            }
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[MonsterCampIndex].Length; positionIndex++)
            {
                FightSprite sprite = showBattleSpriteList[MonsterCampIndex][positionIndex];
                if (sprite != null && sprite.isMajor)
                {
                    sprite.SetBodySkill(bodySkillList[MonsterCampIndex]);
                }
            }
        }

        // Talents run for the hero camp before the monster camp, the same order PreCalculate uses.
        for (int positionIndex = 0; positionIndex < showBattleSpriteList[HeroCampIndex].Length; positionIndex++)
        {
            FightSprite sprite = showBattleSpriteList[HeroCampIndex][positionIndex];
            if (sprite != null)
            {
                sprite.DoTalentInBattle();
            }
        }
        for (int positionIndex = 0; positionIndex < showBattleSpriteList[MonsterCampIndex].Length; positionIndex++)
        {
            FightSprite sprite = showBattleSpriteList[MonsterCampIndex][positionIndex];
            if (sprite != null)
            {
                sprite.DoTalentInBattle();
            }
        }

        nextAction = true;
    }
    protected bool IsMessageBack()
    {
        return isBattleMessageBack;
    }
    /// <summary>
    /// Each frame runs in a fixed order. Nothing happens until the server reply gate is open. A
    /// pending nextAction starts the action timer. Plot mode stops there. Otherwise the next-round
    /// countdown is advanced, and a pending beginAction plays one recorded action. Example: with
    /// 0.2 s frames the delay goes 0.5, 0.3, 0.1, -0.1, and the next round starts on the third
    /// frame.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (!IsMessageBack())
        {
            return;
        }
        if (nextAction)
        {
            nextAction = false;
            ShowBattleProcess();
        }
        if (isInPlot)
        {
            return;
        }
        if (isRoundEnd && nextRoundCountDown)
        {
            nextRoundDelay -= ElapsedSeconds;
            if (nextRoundDelay <= 0)
            {
                isRoundEnd = false;
                nextRoundCountDown = false;
                nextRoundDelay = 0.5f;

                // Simulation state is reset before BeginRound because PreCalculate would stop at
                // once if isPreCalculateOver were still true. DoMoveScene then marks that the next
                // server reply must move the scene.
                ResetPreCalculateData();
                BeginRound();
                DoMoveScene();
            }
        }

        if (beginAction)
        {
            beginAction = false;
            // The notification content is "round,turn,action" joined by commas.
            DoNotify(EnumSceneNotifyType.ActionBegin, roundIndex + "," + battleDataManager.CurrentTurnIndex + "," + battleDataManager.CurrentActionIndex);
            // A null result plays nothing. Playback then stays idle until another flag is set.
            SingleActionData actionData = battleDataManager.GetNextActionData(maxTurnCount);
            if (actionData != null && !isFastEnd)
            {
                // A time-out record ends the battle with the current IsVictory, which TimeOut in
                // this class sets to false.
                if (actionData.singleActionDataFlag == SingleActionDataFlag.timeOut)
                {
                    DoNotify(EnumSceneNotifyType.BattleEnd, IsVictory);
                }
                else
                {
                    // Maps the recorded attacker position and camp to the display grid. That slot
                    // must hold a sprite, so the display grid has to match the simulated one.
                    currentActionSprite = GetSpriteByPositionIndex(actionData.attackerPositionIndex, actionData.attackerCamp);
                    currentActionSprite.UseSkill(actionData);
                }
            }
        }
        base.OnUpdate(ElapsedSeconds);
    }
    /// <summary>
    /// Example: with three pveData rounds, roundIndex 1 gives 1 &gt;= 2, which is false, so another
    /// round follows. roundIndex 2 gives 2 &gt;= 2, so this is the last round.
    /// </summary>
    private bool HasRound()
    {
        BattleSceneData data = sceneData as BattleSceneData;
        if (roundIndex >= (data.pveData.Count - 1))
        {
            return false;
        }
        return true;
    }
    public int GetMaxRoundCount()
    {
        BattleSceneData data = sceneData as BattleSceneData;
        return data.pveData.Count;
    }
    /// <summary>
    /// One-based count for display: roundIndex 0 is round 1.
    /// </summary>
    public int GetCurrentRoundCount()
    {
        return roundIndex + 1;
    }

    /// <summary>
    /// Resets per-round flags and advances roundIndex before building anything, because every
    /// builder reads pveData[roundIndex]. Display sprites come first, then battle data init, then
    /// the simulation grid. The full round is simulated before the start message is sent and
    /// NextRound is announced.
    /// </summary>
    protected virtual void BeginRound()
    {
        GameConfigData.Instance.Ignore(false);
        isRoundEnd = false;
        isFastEnd = false;
        roundIndex++;
        isVictory = false;
        currentActionSprite = null;
        CreateFightSprite();
        battleDataManager.InitBattleData();
        CreateSpriteBattleData();

        PreCalculate();
        battleData = battleDataManager.ToString();
        GameDebug.LogWarning(battleData);
        SendDungeonStartMessage();
        DoNotify(EnumSceneNotifyType.NextRound, roundIndex);
    }

    /// <summary>
    /// Both branches give each camp a new six-slot row and then fill it from this round's monsters
    /// and the shared heroDataList. Round 0 also runs the SceneChangeComplete triggers first and is
    /// the only branch that does. Monsters are loaded before heroes, so each hero's Load sees the
    /// monsters already placed in the grid.
    /// </summary>
    protected virtual void CreateSpriteBattleData()
    {
        if (roundIndex == 0)
        {
            for (int i = 0; i < spritePropertyDataList.Length; i++)
            {
                spritePropertyDataList[i] = new SpriteBattleData[6];
            }
            RunBattleDataTrigger(EnumSceneNotifyType.SceneChangeComplete, null);

            currentActionSpriteIndexs = new int[2]
                { 
                    0,
                    0,
                };

            BattleSceneData data = sceneData as BattleSceneData;
            List<SpriteSelfData> dataList = data.pveData[roundIndex].monsterDataList;
            for (int i = 0; i < dataList.Count; i++)
            {
                SpriteBattleData battleData = new SpriteBattleData();
                // Subscribed before Load. This handler is what nulls the slot and ends the
                // simulation when the unit dies.
                battleData.PropertyChanged += HandleSpriteBattleDataPropertyChanged;
                battleData.Load(dataList[i], spritePropertyDataList);
                // The slot comes from the data's camp and positionIndex, not its list order. A
                // position outside 0-5 throws, and two entries at one position leave the later one
                // in place.
                spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = battleData;
            }
            // heroDataList carries over between rounds. RemoveSpriteInHeroDataList deletes heroes
            // killed in the simulation, so they are not rebuilt next round.
            dataList = data.heroDataList;
            for (int i = 0; i < dataList.Count; i++)
            {
                SpriteBattleData battleData = new SpriteBattleData();
                battleData.PropertyChanged += HandleSpriteBattleDataPropertyChanged;
                battleData.Load(dataList[i], spritePropertyDataList);
                spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = battleData;
            }
        }
        else
        {
            for (int i = 0; i < spritePropertyDataList.Length; i++)
            {
                spritePropertyDataList[i] = new SpriteBattleData[6];
            }
            currentActionSpriteIndexs = new int[2]
                { 
                    0,
                    0,
                };

            BattleSceneData data = sceneData as BattleSceneData;
            List<SpriteSelfData> dataList = data.pveData[roundIndex].monsterDataList;
            for (int i = 0; i < dataList.Count; i++)
            {
                SpriteBattleData battleData = new SpriteBattleData();
                battleData.PropertyChanged += HandleSpriteBattleDataPropertyChanged;
                battleData.Load(dataList[i], spritePropertyDataList);
                spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = battleData;
            }
            dataList = data.heroDataList;
            for (int i = 0; i < dataList.Count; i++)
            {
                SpriteBattleData battleData = new SpriteBattleData();
                battleData.PropertyChanged += HandleSpriteBattleDataPropertyChanged;
                battleData.Load(dataList[i], spritePropertyDataList);
                spritePropertyDataList[(int)dataList[i].camp][dataList[i].positionIndex] = battleData;
            }
        }
    }
    /// <summary>
    /// Simulates the entire round on spritePropertyDataList before anything is shown. Body skills
    /// and talents are set up exactly as SceneMoveComplate will later do on screen. Each turn is
    /// recorded through NewTurn/SaveTurn and each action through NewAction/SaveAction. Finally,
    /// hero HP and head count before and after are stored on battleDataManager.
    /// </summary>
    protected void PreCalculate()
    {
        RunBattleDataTrigger(EnumSceneNotifyType.RoundBegin, roundIndex);

        if (roundIndex == 0)
        {
            for (int positionIndex = 0; positionIndex < spritePropertyDataList[HeroCampIndex].Length; positionIndex++)
            {
                SpriteBattleData data = spritePropertyDataList[HeroCampIndex][positionIndex];
                if (data != null && data.isMajor)
                {
                    data.AddBodySkill();
                    bodyDataSkillList[HeroCampIndex] = data.bodySkill;
                }
            }
            for (int positionIndex = 0; positionIndex < spritePropertyDataList[MonsterCampIndex].Length; positionIndex++)
            {
                SpriteBattleData data = spritePropertyDataList[MonsterCampIndex][positionIndex];
                if (data != null && data.isMajor)
                {
                    data.AddBodySkill();
                    bodyDataSkillList[MonsterCampIndex] = data.bodySkill;
                }
            }
        }
        else
        {
            for (int positionIndex = 0; positionIndex < spritePropertyDataList[HeroCampIndex].Length; positionIndex++)
            {
                SpriteBattleData data = spritePropertyDataList[HeroCampIndex][positionIndex];
                if (data != null && data.isMajor)
                {
                    data.SetBodySkill(bodyDataSkillList[HeroCampIndex]);
                }
            }
            for (int positionIndex = 0; positionIndex < spritePropertyDataList[MonsterCampIndex].Length; positionIndex++)
            {
                SpriteBattleData data = spritePropertyDataList[MonsterCampIndex][positionIndex];
                if (data != null && data.isMajor)
                {
                    data.SetBodySkill(bodyDataSkillList[MonsterCampIndex]);
                }
            }
        }

        for (int positionIndex = 0; positionIndex < spritePropertyDataList[HeroCampIndex].Length; positionIndex++)
        {
            SpriteBattleData data = spritePropertyDataList[HeroCampIndex][positionIndex];
            if (data != null)
            {
                data.DoTalentInBattle();
            }
        }
        for (int positionIndex = 0; positionIndex < spritePropertyDataList[MonsterCampIndex].Length; positionIndex++)
        {
            SpriteBattleData data = spritePropertyDataList[MonsterCampIndex][positionIndex];
            if (data != null)
            {
                data.DoTalentInBattle();
            }
        }

        // Placeholder value. It is overwritten by CalculateFirstHand at the start of every turn.
        int campIndexOfCurrentActionSprite = HeroCampIndex;
        // Sums hero HP and counts heroes before any action, as the baseline for the loss figures
        // stored at the end.
        float beforeTotalSelfHP = 0;
        int beforeSelfNumber = 0;
        for (int index = 0; index < spritePropertyDataList[HeroCampIndex].Length; index++)
        {
            if (spritePropertyDataList[HeroCampIndex][index] != null)
            {
                PropertyItem item = spritePropertyDataList[HeroCampIndex][index].GetProperty(EnumSpriteProperties.HP);
                beforeTotalSelfHP += (float)item.Content;
                beforeSelfNumber++;
            }
        }

        currentTurnCount = 0;
        for (int turnIndex = 0; turnIndex < maxTurnCount; turnIndex++)
        {
            if (isPreCalculateOver)
            {
                break;
            }

            currentTurnCount++;
            // Chooses the camp that opens this turn. The base class always picks the hero camp.
            campIndexOfCurrentActionSprite = (int)CalculateFirstHand();
            battleDataManager.NewTurn();
            RunBattleDataTrigger(EnumSceneNotifyType.TurnBegin, roundIndex + "," + battleDataManager.AllTurnCount);

            // 在回合之中, 死亡技能清CD, 受击技能清CD 
            for (int campIndex = 0; campIndex < spritePropertyDataList.Length; campIndex++)
            {
                for (int positionIndex = 0; positionIndex < spritePropertyDataList[campIndex].Length; positionIndex++)
                {
                    SpriteBattleData data = spritePropertyDataList[campIndex][positionIndex];
                    if (data != null)
                    {
                        PropertyItem item = data.GetProperty(EnumSpriteProperties.DeadTalentSkillUseCount);
                        item.Content = 1;

                        item = data.GetProperty(EnumSpriteProperties.UnderAttackTalentSkillUseCount);
                        item.Content = 1;
                    }
                }
            }

            // Both cursors restart so every slot gets one visit per turn.
            currentActionSpriteIndexs[0] = 0;
            currentActionSpriteIndexs[1] = 0;
            // Runs at most 12 times, six slots per camp. Each iteration advances exactly one
            // cursor, so the 12 steps visit every slot once. Example: heroes at 0 and 1, a monster
            // at 0: hero 0 acts, then monster 0, then hero 1. Monster cursor then skips 1 to 5 and
            // reaches 6, and control switches to heroes, whose cursor skips 2 to 5.
            for (int i = 0; i < (spritePropertyDataList[0].Length + spritePropertyDataList[1].Length); i++)
            {
                if (isPreCalculateOver)
                {
                    break;
                }
                // A unit killed earlier in this turn has a null slot and is treated like an empty
                // position.
                currentActionSpriteData = spritePropertyDataList[campIndexOfCurrentActionSprite][currentActionSpriteIndexs[campIndexOfCurrentActionSprite]];
                if (currentActionSpriteData != null)
                {
                    // The action is bracketed by NewAction and SaveAction so the manager records
                    // exactly one action. Playback later reads them in this order.
                    battleDataManager.NewAction();
                    currentActionSpriteData.UseSkill();
                    battleDataManager.SaveAction();

                    currentActionSpriteIndexs[campIndexOfCurrentActionSprite]++;
                    // After acting, the turn passes to the other camp. If that camp has already
                    // used all six positions, it comes straight back.
                    campIndexOfCurrentActionSprite++;
                    campIndexOfCurrentActionSprite = campIndexOfCurrentActionSprite % 2;

                    if (currentActionSpriteIndexs[campIndexOfCurrentActionSprite] == 6)
                    {
                        campIndexOfCurrentActionSprite++;
                        campIndexOfCurrentActionSprite = campIndexOfCurrentActionSprite % 2;
                    }
                }
                else
                {
                    // An empty slot advances the same camp without handing the turn over. The camp
                    // changes only when its cursor reaches 6.
                    currentActionSpriteIndexs[campIndexOfCurrentActionSprite]++;
                    if (currentActionSpriteIndexs[campIndexOfCurrentActionSprite] == 6)
                    {
                        campIndexOfCurrentActionSprite++;
                        campIndexOfCurrentActionSprite = campIndexOfCurrentActionSprite % 2;
                    }
                }
                for (int index = 0; deadSpriteInCurrentActionList.Count < index; index++)
                {
                    SpriteBattleData data = deadSpriteInCurrentActionList[index];
                    data.Release();
                    data = null;
                }
                deadSpriteInCurrentActionList.Clear();
            }
            // Closes the turn in the manager, including a turn cut short by a wipe.
            battleDataManager.SaveTurn();
        }
        // True only when all turns were used without a camp being wiped. Example: maxTurnCount 30
        // and no wipe by turn 30 calls TimeOut.
        if ((currentTurnCount == maxTurnCount) && (!isPreCalculateOver))
        {
            TimeOut();
        }

        // Dead heroes' slots are already null, so only survivors are counted. Example: 3 heroes
        // with 3000 HP before and 2 survivors with 1200 after give totalLossHP 1800 and
        // selfDeadCount 1.
        float afterTotalSelfHP = 0;
        int afterSelfNumber = 0;
        for (int index = 0; index < spritePropertyDataList[HeroCampIndex].Length; index++)
        {
            if (spritePropertyDataList[HeroCampIndex][index] != null)
            {
                PropertyItem item = spritePropertyDataList[HeroCampIndex][index].GetProperty(EnumSpriteProperties.HP);
                afterTotalSelfHP += (float)item.Content;
                afterSelfNumber++;
            }
        }
        battleDataManager.totalLossHP = beforeTotalSelfHP - afterTotalSelfHP;
        battleDataManager.selfDeadCount = beforeSelfNumber - afterSelfNumber;
        battleDataManager.totalHP = beforeTotalSelfHP;
    }

    /// <summary>
    /// Hook for the opening camp of each turn. Subclasses can override it.
    /// </summary>
    protected virtual EnumCampType CalculateFirstHand()
    {
        return EnumCampType.EnumHeroCamp;
    }

    /// <summary>
    /// A time out counts as a loss unless a subclass overrides this.
    /// </summary>
    protected virtual void TimeOut()
    {
        isVictory = false;
    }
    /// <summary>
    /// Clears simulation state between rounds. The outer grid gets null rows, which
    /// CreateSpriteBattleData refills. nextAction is cleared so a leftover flag cannot start
    /// playback during the round change.
    /// </summary>
    protected void ResetPreCalculateData()
    {
        battleDataManager.ReleaseBattleData();
        spritePropertyDataList = new SpriteBattleData[2][];

        deadSpriteInCurrentActionList.Clear();
        currentActionSpriteIndexs = null;
        isPreCalculateOver = false;
        currentActionSpriteData = null;
        nextAction = false;
    }

    /// <summary>
    /// In round 0 it creates both six-slot rows, places every unit at its position-group spot, and
    /// hands the hero row to sceneRender. In later rounds hero sprites stay in place and are only
    /// recovered. Every monster slot is removed and refilled from this round's pveData.
    /// </summary>
    protected virtual void CreateFightSprite()
    {
        if (roundIndex == 0)
        {
            sceneRender.InitPositionGroup();

            for (int i = 0; i < showBattleSpriteList.Length; i++)
            {
                showBattleSpriteList[i] = new FightSprite[6];
            }
            BattleSceneData data = sceneData as BattleSceneData;
            List<SpriteSelfData> dataList = data.pveData[roundIndex].monsterDataList;
            for (int index = 0; index < dataList.Count; index++)
            {
                SpriteSelfData selfData = dataList[index];
                selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                FightSprite fightSprite = new FightSprite();
                fightSprite.selfData = selfData;
                AddSprite(fightSprite);
                showBattleSpriteList[(int)dataList[index].camp][dataList[index].positionIndex] = fightSprite;
            }
            dataList = data.heroDataList;
            for (int index = 0; index < dataList.Count; index++)
            {
                SpriteSelfData selfData = dataList[index];
                selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                FightSprite fightSprite = new FightSprite();
                fightSprite.selfData = selfData;
                AddSprite(fightSprite);
                showBattleSpriteList[(int)dataList[index].camp][dataList[index].positionIndex] = fightSprite;
            }

            // The render keeps this row array. Later rounds replace elements of the hero row but
            // not the array, so the reference stays current.
            sceneRender.sprites = showBattleSpriteList[HeroCampIndex];
        }
        else
        {
            BattleSceneData data = sceneData as BattleSceneData;
            List<SpriteSelfData> dataList = data.heroDataList;
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[HeroCampIndex].Length; positionIndex++)
            {
                if (showBattleSpriteList[HeroCampIndex][positionIndex] != null)
                {
                    // Surviving heroes keep their sprite objects across rounds and are recovered
                    // here, before the position group is reset.
                    showBattleSpriteList[HeroCampIndex][positionIndex].Recovery();
                }
            }

            sceneRender.InitPositionGroup();

            for (int positionIndex = 0; positionIndex < showBattleSpriteList[MonsterCampIndex].Length; positionIndex++)
            {
                // RemoveSprite is called for every monster slot, including empty ones.
                RemoveSprite(showBattleSpriteList[MonsterCampIndex][positionIndex]);
                showBattleSpriteList[MonsterCampIndex][positionIndex] = null;
            }

            dataList = data.pveData[roundIndex].monsterDataList;
            for (int index = 0; index < dataList.Count; index++)
            {
                SpriteSelfData selfData = dataList[index];
                selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                FightSprite fightSprite = new FightSprite();
                fightSprite.selfData = selfData;
                AddSprite(fightSprite);
                showBattleSpriteList[(int)dataList[index].camp][dataList[index].positionIndex] = fightSprite;
            }
        }
    }
    /// <summary>
    /// Does nothing once the round has ended. At the start of each recorded turn (action index 0)
    /// it announces TurnBegin and resets the per-turn skill use counts on the display sprites, as
    /// PreCalculate did in the simulation. It then starts a 0.05 s timer whose callback sets
    /// beginAction.
    /// </summary>
    protected void ShowBattleProcess()
    {
        if (isRoundEnd)
        {
            return;
        }
        if (battleDataManager.CurrentActionIndex == 0)
        {
            DoNotify(EnumSceneNotifyType.TurnBegin, roundIndex + "," + battleDataManager.CurrentTurnIndex);

            for (int campIndex = 0; campIndex < showBattleSpriteList.Length; campIndex++)
            {
                for (int positionIndex = 0; positionIndex < showBattleSpriteList[campIndex].Length; positionIndex++)
                {
                    FightSprite sprite = showBattleSpriteList[campIndex][positionIndex];
                    if (sprite != null)
                    {
                        PropertyItem item = sprite.GetProperty(EnumSpriteProperties.DeadTalentSkillUseCount);
                        item.Content = 1;

                        item = sprite.GetProperty(EnumSpriteProperties.UnderAttackTalentSkillUseCount);
                        item.Content = 1;
                    }
                }
            }
        }
        GameObject obj = new GameObject();
        TimeCountDown timer = obj.AddComponent<TimeCountDown>();
        ++TimeCountDownID;
        timeCountDownList.Add(timer);
        timeCountDownIDList.Add(TimeCountDownID);
        timer.beginCountDown(0.05f, this, TimeCountDownID);
    }

    /// <summary>
    /// Removes and destroys the finished timer found by its id. beginAction is set even when the id
    /// is not found.
    /// </summary>
    public void BeginActionCountDown(object obj, CountDownTimeEventArgs args, int id)
    {
        if (timeCountDownIDList.Contains(id))
        {
            int Index = timeCountDownIDList.IndexOf(id);
            TimeCountDown timer = timeCountDownList[Index];
            timeCountDownList.Remove(timer);
            timeCountDownIDList.Remove(id);
            GameObject.Destroy(timer.gameObject);
        }
        beginAction = true;
    }

    /// <summary>
    /// Same cleanup as BeginActionCountDown, but it starts the round display directly instead of
    /// the next action.
    /// </summary>
    public void BeginBattleCountDown(object obj, CountDownTimeEventArgs args, int id)
    {
        if (timeCountDownIDList.Contains(id))
        {
            int Index = timeCountDownIDList.IndexOf(id);
            TimeCountDown timer = timeCountDownList[Index];
            timeCountDownList.Remove(timer);
            timeCountDownIDList.Remove(id);
            GameObject.Destroy(timer.gameObject);
        }
        SceneMoveComplate();
            Debug.Log("1111111111111111111111BeginBattleCountDown");
    }
    /// <summary>
    /// The round ends when every monster slot is empty or released, or else when every hero slot
    /// is. Because it tests EnumRelease rather than death, it waits for dying sprites to finish
    /// releasing. On round end every sprite's effects are cleared and its action ended, and
    /// RoundEnd is announced with the isVictory found in the simulation.
    /// </summary>
    protected void CheckIsRoundEnd()
    {
        if (isRoundEnd)
        {
            return;
        }
        bool ret = true;
        for (int positionIndex = 0; positionIndex < showBattleSpriteList[MonsterCampIndex].Length; positionIndex++)
        {
            if (showBattleSpriteList[MonsterCampIndex][positionIndex] != null
                && showBattleSpriteList[MonsterCampIndex][positionIndex].RoleState != EnumSpriteState.EnumRelease)
            {
                ret = false;
                break;
            }
        }
        if (!ret)
        {
            ret = true;
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[HeroCampIndex].Length; positionIndex++)
            {
                if (showBattleSpriteList[HeroCampIndex][positionIndex] != null
                    && showBattleSpriteList[HeroCampIndex][positionIndex].RoleState != EnumSpriteState.EnumRelease)
                {
                    ret = false;
                    break;
                }
            }
        }
        isRoundEnd = ret;
        if (isRoundEnd)
        {
            for (int campIndex = 0; campIndex < showBattleSpriteList.Length; campIndex++)
            {
                for (int positionIndex = 0; positionIndex < showBattleSpriteList[campIndex].Length; positionIndex++)
                {
                    if (showBattleSpriteList[campIndex][positionIndex] != null)
                    {
                        showBattleSpriteList[campIndex][positionIndex].ClearEffects();
                        showBattleSpriteList[campIndex][positionIndex].EndAction();
                    }
                }
            }
            DoNotify(EnumSceneNotifyType.RoundEnd, isVictory);
        }
    }
    /// <summary>
    /// ActionComplate from the current acting sprite lets playback continue unless that action
    /// ended the round. ReleaseSprite from any sprite re-checks round end. Both cases read
    /// currentActionSprite.ID, so an acting sprite must be set when these arrive.
    /// </summary>
    protected override void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        switch (type)
        {
            case EnumSpriteNotifyType.ActionComplate:
                {
                    if (currentActionSprite.ID == sprite.ID)
                    {
                        nextAction = true;
                        CheckIsRoundEnd();
                        if (isRoundEnd && nextAction)
                        {
                            nextAction = false;
                        }
                    }
                }
                break;
            case EnumSpriteNotifyType.ReleaseSprite:
                {
                    if (currentActionSprite.ID == sprite.ID)
                    {
                        nextAction = true;
                    }
                    CheckIsRoundEnd();
                    if (isRoundEnd && nextAction)
                    {
                        nextAction = false;
                    }
                }
                break;
            case EnumSpriteNotifyType.AddHpBar:
                {
                    DoNotify(EnumSceneNotifyType.AddHpBar, sprite);
                }
                break;
        }
        base.HandleSpriteNotify(sprite, type, content);
    }

    /// <summary>
    /// Display-side death: HP at or below zero marks the sprite dead and announces SpriteDead. If
    /// either camp then has no living sprite, the acting sprite's action is ended.
    /// </summary>
    protected override void HandlePropertyChanged(BaseSprite sprite, int id, object oldValue, object newValue)
    {
        switch (id)
        {
            case (int)EnumSpriteProperties.HP:
                {
                    PropertyItem item = sprite.GetProperty(EnumSpriteProperties.HP);
                    if ((float)item.Content <= 0)
                    {
                        item = sprite.GetProperty(EnumSpriteProperties.Camp);
                        int camp = (int)item.Content;

                        sprite.RoleState = EnumSpriteState.EnumDead;
                        DoNotify(EnumSceneNotifyType.SpriteDead, sprite);

                        bool ret = true;
                        for (int positionIndex = 0; positionIndex < showBattleSpriteList[MonsterCampIndex].Length; positionIndex++)
                        {
                            if (showBattleSpriteList[MonsterCampIndex][positionIndex] != null && (!showBattleSpriteList[MonsterCampIndex][positionIndex].IsDead()))
                            {
                                ret = false;
                                break;
                            }
                        }
                        if (!ret)
                        {
                            ret = true;
                            for (int positionIndex = 0; positionIndex < showBattleSpriteList[HeroCampIndex].Length; positionIndex++)
                            {
                                if (showBattleSpriteList[HeroCampIndex][positionIndex] != null && (!showBattleSpriteList[HeroCampIndex][positionIndex].IsDead()))
                                {
                                    ret = false;
                                    break;
                                }
                            }
                        }
                        if (ret)
                        {
                            currentActionSprite.EndAction();
                        }
                    }
                }
                break;
        }
        base.HandlePropertyChanged(sprite, id, oldValue, newValue);
    }

    /// <summary>
    /// Simulation-side death. The unit leaves the grid, stops being watched, is dropped from
    /// heroDataList if a hero, and is queued in the dead list. If its whole row is now empty, the
    /// result is fixed and PreCalculate stops. currentActionSpriteData is dereferenced, so such a
    /// wipe has to happen while a unit is acting.
    /// </summary>
    protected void HandleSpriteBattleDataPropertyChanged(SpriteBattleData sprite, int id, object oldValue, object newValue)
    {
        switch (id)
        {
            case (int)EnumSpriteProperties.HP:
                {
                    PropertyItem item = sprite.GetProperty(EnumSpriteProperties.HP);
                    if ((float)item.Content <= 0)
                    {
                        int campIndex = (int)sprite.camp;
                        spritePropertyDataList[campIndex][sprite.positionIndex] = null;
                        // Unsubscribing means later HP changes on the dead unit cannot run this
                        // handler again.
                        sprite.PropertyChanged -= HandleSpriteBattleDataPropertyChanged;
                        RemoveSpriteInHeroDataList(sprite);
                        deadSpriteInCurrentActionList.Add(sprite);

                        bool ret = true;
                        for (int positOfCampIndex = 0; positOfCampIndex < spritePropertyDataList[campIndex].Length; positOfCampIndex++)
                        {
                            if (spritePropertyDataList[campIndex][positOfCampIndex] != null)
                            {
                                ret = false;
                            }
                        }
                        if (ret)
                        {
                            if (isForce)
                            {
                                isVictory = isSuccess;
                            }
                            else
                            {
                                // The battle is won exactly when the monster row was emptied. The
                                // last enemy killed is remembered by spriteID.
                                isVictory = campIndex == MonsterCampIndex;
                                if (isVictory)
                                {
                                    battleDataManager.enemyLastDeadSpriteID = sprite.spriteID;
                                }
                            }
                            isPreCalculateOver = true;
                            currentActionSpriteData.isPreCalculateOver = true;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Removes the first hero entry at the dead unit's position. Monster deaths leave the lists
    /// untouched, since monsters are reloaded from pveData each round.
    /// </summary>
    protected virtual void RemoveSpriteInHeroDataList(SpriteBattleData sprite)
    {
        BattleSceneData data = sceneData as BattleSceneData;
        List<SpriteSelfData> dataList = data.heroDataList;
        if (sprite.camp == EnumCampType.EnumHeroCamp)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].positionIndex == sprite.positionIndex)
                {
                    dataList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// No checks: positionIndex must be 0-5 for the camp's row, and the result can be null.
    /// </summary>
    public FightSprite GetSpriteByPositionIndex(int positionIndex, EnumCampType campType)
    {
        return showBattleSpriteList[(int)campType][positionIndex];
    }
    public virtual bool FastEndRound()
    {
        return false;
    }
    public virtual void Trusteeship()
    {

    }

    /// <summary>
    /// A won round with more rounds left queues the next round through nextRoundCountDown. A win in
    /// the last round, or any loss, announces BattleEnd with the result.
    /// </summary>
    protected override void OnSceneNotify(EnumSceneNotifyType type, object content)
    {
        switch (type)
        {
            case EnumSceneNotifyType.RoundEnd:
                {
                    if (isVictory)
                    {
                        if (HasRound())
                        {
                            nextRoundCountDown = true;
                        }
                        else
                        {
                            DoNotify(EnumSceneNotifyType.BattleEnd, true);
                        }
                    }
                    else
                    {
                        DoNotify(EnumSceneNotifyType.BattleEnd, false);
                    }
                }
                break;
        }
        base.OnSceneNotify(type, content);
    }

    /// <summary>
    /// Calls UpdateTrigger(0) after RoundBegin, TurnBegin and SceneChangeComplete notifications
    /// have been handled.
    /// </summary>
    protected override void DoNotifyEnd(EnumSceneNotifyType type, object content)
    {
        switch (type)
        {
            case EnumSceneNotifyType.RoundBegin:
                {
                    UpdateTrigger(0);
                }
                break;
            case EnumSceneNotifyType.TurnBegin:
                {
                    UpdateTrigger(0);
                }
                break;
            case EnumSceneNotifyType.SceneChangeComplete:
                {
                    UpdateTrigger(0);
                }
                break;
        }
        base.DoNotifyEnd(type, content);
    }


    /// <summary>
    /// Clears the reply gate in this class, which sends nothing, so playback waits for the next
    /// "battle_MessageBack" notification.
    /// </summary>
    protected virtual void SendDungeonStartMessage()
    {
        isBattleMessageBack = false;
    }

    public void DoSendDungeonStartMessage()
    {
        SendDungeonStartMessage();
    }

    /// <summary>
    /// Opens the playback gate. When a later round is pending, it also moves the scene render. An
    /// exception there shows a message tip instead of propagating.
    /// </summary>
    protected virtual void BattleMessageBack(Notification notify)
    {
        isBattleMessageBack = true;
        if (isMoveScene)
        {
            try
            {
                if (sceneRender != null)
                {
                    sceneRender.MoveScene();
                }
            }
            catch (Exception)
            {
                UIManager.Instance.OpenMessageTips("BattleMessageBack sceneRender!");
            }
        }
    }

    protected virtual void DoMoveScene()
    {
        isMoveScene = true;
    }

    /// <summary>
    /// Releases skill methods and unsubscribes both handlers, then fades the camera and drops the
    /// battle grids. Methods that index the grids assume they are non-null, so none of them can run
    /// after this.
    /// </summary>
    protected override void OnRelease()
    {
        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        skillModule.ReleaseMethodList();

        sceneRender.moveComplete -= SceneMoveComplate;
        MessageController.Instance.RemoveNotification("battle_MessageBack", BattleMessageBack);

        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1.0f, 0.1f);
        spritePropertyDataList = null;
        deadSpriteInCurrentActionList.Clear();
        deadSpriteInCurrentActionList = null;
        currentActionSpriteIndexs = null;
        currentActionSpriteData = null;
        for (int i = 0; i < showBattleSpriteList.Length; i++)
        {
            for (int j = 0; j < showBattleSpriteList[i].Length; j++)
            {
                showBattleSpriteList[i][j] = null;
            }
        }
        showBattleSpriteList = null;
        currentActionSprite = null;
        GameConfigData.Instance.Ignore(false);
        base.OnRelease();
    }

    /// <summary>
    /// Keeps isInPlot in step with the EnumIsInPlot scene property.
    /// </summary>
    protected override void OnPropertyChanged(int id, object oldValue, object newValue)
    {
        switch (id)
        {
            case (int)EnumBaseProperties.EnumIsInPlot:
                {
                    isInPlot = (bool)newValue;
                }
                break;
        }
    }

    /// <summary>
    /// Takes a comma-separated list of integer trigger ids, e.g. "3, 7" gives 3 and 7 after Trim.
    /// An empty string adds nothing. Ids with no prototype are skipped, and a non-numeric entry
    /// makes Convert.ToInt32 throw.
    /// </summary>
    public void RegisterBattleDataTrigger(string triggerID)
    {
        if (triggerID.Equals(string.Empty))
        {
            return;
        }
        string[] array = triggerID.Split(',');
        for (int i = 0; i < array.Length; i++)
        {
            int id = Convert.ToInt32(array[i].ToString().Trim());
            TriggerPrototype prototype = PrototypeManager.Instance.GetPrototype<TriggerPrototype>(id);
            if (prototype == null)
            {
                continue;
            }
            BattleDataTrigger batchDataTrigger = prototype.CreateBattleDataTriggerInstance(this);
            battleDataTriggerList.Add(batchDataTrigger);
        }
    }

    /// <summary>
    /// Runs every trigger in list order. A finished trigger is removed and i steps back so the next
    /// one is not skipped. Example: [A, B] with A finishing at i = 0 gives i = -1, then 0, which
    /// runs B.
    /// </summary>
    public void RunBattleDataTrigger(EnumSceneNotifyType type, object content = null)
    {
        for (int i = 0; i < battleDataTriggerList.Count; i++)
        {
            BattleDataTrigger trigger = battleDataTriggerList[i];
            trigger.RunDataTrigger(this, type, content);
            if (trigger.IsFinish)
            {
                battleDataTriggerList.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Replaces display sprites at given positions. Each list is read by index i alongside its
    /// camp's position list. A hero id of 0 clears the slot, -2 means the player's major hero from
    /// HeroModule, and any other value is a prototype id. Existing data at that position is reused
    /// unless the force flag is 1. Self sprites go into row 1 and enemies into row 0.
    /// </summary>
    public void ChangeSprites(List<int> selfPositionIndexs, List<int> selfHeroIDs, List<int> selfEliteFlags, List<int> selfFoceFlags,
                             List<int> enemyPositionIndexs, List<int> enemyHeroIDs, List<int> enemyEliteFlags, List<int> enemyFoceFlags)
    {
        if ((selfPositionIndexs.Count != selfHeroIDs.Count) && (enemyPositionIndexs.Count != enemyHeroIDs.Count))
        {
            return;
        }

        BattleSceneData data = sceneData as BattleSceneData;
        List<SpriteSelfData> monsterDatas = data.pveData[roundIndex].monsterDataList;
        List<SpriteSelfData> heroDatas = data.heroDataList;


        for (int i = 0; i < selfPositionIndexs.Count; i++)
        {
            if (selfHeroIDs[i] != 0)
            {
                SpriteSelfData selfData = null;
                for (int j = 0; j < heroDatas.Count; j++)
                {
                    // No break, so if several entries share the position, the last one is used.
                    if (selfPositionIndexs[i] == heroDatas[j].positionIndex)
                    {
                        selfData = heroDatas[j];
                    }
                }
                if (selfData == null || selfFoceFlags[i] == 1)
                {
                    selfData = new MonsterSelfData();
                    if (selfHeroIDs[i] == -2)
                    {//主角
                        HeroModule module = ModuleManager.Instance.GetModule<HeroModule>();
                        HeroItemData heroItemData = module.GetMajorHeroItemData();
                        selfData.camp = EnumCampType.EnumHeroCamp;
                        selfData.positionIndex = selfPositionIndexs[i];
                        // Self sprite ids are position + 1. Example: position 0 gives id 1.
                        selfData.spriteID = selfData.positionIndex + 1;
                        selfData.SpritePrototypeID = heroItemData.heroPrototype.PrototypeId;
                        selfData.rotation = Vector3.zero;
                        selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                        selfData.data = heroItemData;
                    }
                    else
                    {
                        selfData.camp = EnumCampType.EnumHeroCamp;
                        selfData.positionIndex = selfPositionIndexs[i];
                        selfData.spriteID = selfData.positionIndex + 1;
                        selfData.SpritePrototypeID = selfHeroIDs[i];
                        selfData.rotation = Vector3.zero;
                        selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                        selfData.data = new MonsterItemData(selfData.spriteID, selfData.SpritePrototypeID);
                    }
                }
                else
                {
                    selfData.rotation = Vector3.zero;
                    selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                }

                FightSprite sprite = new FightSprite();
                sprite.selfData = selfData;
                AddSprite(sprite);

                // An elite flag of 1 gives every skinned mesh its own instance of the
                // bodySkillMaterials material.
                if (selfEliteFlags[i] == 1)
                {
                    SkinnedMeshRenderer[] meshRenders = sprite.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                    for (int j = 0; j < meshRenders.Length; j++)
                    {
                        if (meshRenders[j] != null)
                        {
                            meshRenders[j].material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Battle/bodySkillMaterials")) as Material;
                        }
                    }
                }

                if (showBattleSpriteList[1][selfPositionIndexs[i]] != null)
                {
                    showBattleSpriteList[1][selfPositionIndexs[i]].Hide();
                    // The replaced sprite is hidden and given ID -1, so ID searches in
                    // GetSpriteByID no longer match it.
                    showBattleSpriteList[1][selfPositionIndexs[i]].ID = -1;
                }
                showBattleSpriteList[1][selfPositionIndexs[i]] = sprite;
                sprite.BeginBattle();
            }
            else
            {
                if (showBattleSpriteList[1][selfPositionIndexs[i]] != null)
                {
                    showBattleSpriteList[1][selfPositionIndexs[i]].Hide();
                    showBattleSpriteList[1][selfPositionIndexs[i]].ID = -1;
                    showBattleSpriteList[1][selfPositionIndexs[i]] = null;
                }
            }
        }

        for (int i = 0; i < enemyPositionIndexs.Count; i++)
        {
            if (enemyHeroIDs[i] != 0)
            {
                SpriteSelfData selfData = null;
                for (int j = 0; j < monsterDatas.Count; j++)
                {
                    if (enemyPositionIndexs[i] == monsterDatas[j].positionIndex)
                    {
                        selfData = monsterDatas[j] as MonsterSelfData;
                    }
                }
                if (selfData == null || enemyFoceFlags[i] == 1)
                {
                    selfData = new MonsterSelfData();

                    selfData.camp = EnumCampType.EnumMonsterCamp;
                    selfData.positionIndex = enemyPositionIndexs[i];
                    // Enemy sprite ids are position + 7. Example: position 2 gives 2 + 1 + 6 = 9,
                    // above the self ids 1-6.
                    selfData.spriteID = selfData.positionIndex + 1 + 6;
                    selfData.SpritePrototypeID = enemyHeroIDs[i];
                    selfData.rotation = Vector3.zero;
                    // Enemies are turned 180 degrees about the y axis.
                    selfData.rotation.y += 180;
                    selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                    selfData.data = new MonsterItemData(selfData.spriteID, selfData.SpritePrototypeID);
                }
                else
                {
                    selfData.rotation = Vector3.zero;
                    selfData.rotation.y += 180;
                    selfData.position = sceneRender.positionGroup.GetPosition(selfData.camp, selfData.positionIndex);
                }

                FightSprite sprite = new FightSprite();
                sprite.selfData = selfData;
                AddSprite(sprite);

                if (enemyEliteFlags[i] == 1)
                {
                    SkinnedMeshRenderer[] meshRenders = sprite.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                    for (int j = 0; j < meshRenders.Length; j++)
                    {
                        if (meshRenders[j] != null)
                        {
                            meshRenders[j].material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Battle/bodySkillMaterials")) as Material;
                        }
                    }
                }

                if (showBattleSpriteList[0][enemyPositionIndexs[i]] != null)
                {
                    showBattleSpriteList[0][enemyPositionIndexs[i]].Hide();
                    showBattleSpriteList[0][enemyPositionIndexs[i]].ID = -1;
                }
                showBattleSpriteList[0][enemyPositionIndexs[i]] = sprite;
                sprite.BeginBattle();
            }
            else
            {
                if (showBattleSpriteList[0][enemyPositionIndexs[i]] != null)
                {
                    showBattleSpriteList[0][enemyPositionIndexs[i]].Hide();
                    showBattleSpriteList[0][enemyPositionIndexs[i]].ID = -1;
                    showBattleSpriteList[0][enemyPositionIndexs[i]] = null;
                }
            }
        }
    }

    /// <summary>
    /// Simulation-side counterpart of ChangeSprites. For each position it builds new
    /// SpriteBattleData, or clears the slot when the id is 0, in row 1 for self and row 0 for
    /// enemies. It also replaces, appends or removes the matching entry in heroDataList or this
    /// round's monsterDataList, so later rounds rebuild the change. Unlike ChangeSprites, existing
    /// data is never reused.
    /// </summary>
    public void ChangeSpriteDatas(List<int> selfPositionIndexs, List<int> selfHeroIDs,
                                 List<int> enemyPositionIndexs, List<int> enemyHeroIDs)
    {
        if ((selfPositionIndexs.Count != selfHeroIDs.Count) && (enemyPositionIndexs.Count != enemyHeroIDs.Count))
        {
            return;
        }

        BattleSceneData data = sceneData as BattleSceneData;
        List<SpriteSelfData> monsterDatas = data.pveData[roundIndex].monsterDataList;
        List<SpriteSelfData> heroDatas = data.heroDataList;


        for (int i = 0; i < selfPositionIndexs.Count; i++)
        {
            if (selfHeroIDs[i] != 0)
            {
                SpriteSelfData selfData = new MonsterSelfData();
                if (selfHeroIDs[i] == -2)
                {//主角
                    HeroModule module = ModuleManager.Instance.GetModule<HeroModule>();
                    HeroItemData heroItemData = module.GetMajorHeroItemData();
                    selfData.camp = EnumCampType.EnumHeroCamp;
                    selfData.positionIndex = selfPositionIndexs[i];
                    selfData.SpritePrototypeID = heroItemData.heroPrototype.PrototypeId;
                    selfData.spriteID = selfData.positionIndex + 1;
                    selfData.data = heroItemData;
                }
                else
                {
                    selfData.camp = EnumCampType.EnumHeroCamp;
                    selfData.positionIndex = selfPositionIndexs[i];
                    selfData.SpritePrototypeID = selfHeroIDs[i];
                    selfData.spriteID = selfData.positionIndex + 1;
                    selfData.data = new MonsterItemData(selfData.spriteID, selfData.SpritePrototypeID);
                }
                SpriteBattleData battleData = new SpriteBattleData();
                battleData.PropertyChanged += HandleSpriteBattleDataPropertyChanged;
                battleData.Load(selfData, spritePropertyDataList);
                spritePropertyDataList[1][selfPositionIndexs[i]] = battleData;

                bool exist = false;
                for (int j = 0; j < heroDatas.Count; j++)
                {
                    if ((heroDatas[j].camp == EnumCampType.EnumHeroCamp) && (heroDatas[j].positionIndex == selfPositionIndexs[i]))
                    {
                        // Every matching entry is replaced, while the removal branch below deletes
                        // only the first match.
                        heroDatas[j] = selfData;
                        exist = true;
                    }
                }
                if (!exist)
                {
                    heroDatas.Add(selfData);
                }
            }
            else
            {
                spritePropertyDataList[1][selfPositionIndexs[i]] = null;
                for (int j = 0; j < heroDatas.Count; j++)
                {
                    if ((heroDatas[j].camp == EnumCampType.EnumHeroCamp) && (heroDatas[j].positionIndex == selfPositionIndexs[i]))
                    {
                        heroDatas.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < enemyPositionIndexs.Count; i++)
        {
            if (enemyHeroIDs[i] != 0)
            {
                SpriteSelfData selfData = new MonsterSelfData();

                selfData.camp = EnumCampType.EnumMonsterCamp;
                selfData.positionIndex = enemyPositionIndexs[i];
                selfData.spriteID = selfData.positionIndex + 1 + 6;
                selfData.SpritePrototypeID = enemyHeroIDs[i];

                selfData.data = new MonsterItemData(selfData.spriteID, selfData.SpritePrototypeID);

                SpriteBattleData battleData = new SpriteBattleData();
                battleData.PropertyChanged += HandleSpriteBattleDataPropertyChanged;
                battleData.Load(selfData, spritePropertyDataList);
                spritePropertyDataList[0][enemyPositionIndexs[i]] = battleData;

                bool exist = false;
                for (int j = 0; j < monsterDatas.Count; j++)
                {
                    // Matches monster entries whose camp equals 0, together with the position.
                    if ((monsterDatas[j].camp == 0) && (monsterDatas[j].positionIndex == enemyPositionIndexs[i]))
                    {
                        monsterDatas[j] = selfData;
                        exist = true;
                    }
                }
                if (!exist)
                {
                    monsterDatas.Add(selfData);
                }
            }
            else
            {
                spritePropertyDataList[0][enemyPositionIndexs[i]] = null;
                for (int j = 0; j < monsterDatas.Count; j++)
                {
                    if ((monsterDatas[j].camp == 0) && (monsterDatas[j].positionIndex == enemyPositionIndexs[i]))
                    {
                        monsterDatas.RemoveAt(j);
                        break;
                    }
                }
            }
        }
        BattleSceneData battleSceneData = sceneData as BattleSceneData;
        // Passes both id lists to the scene data after the grids and lists have been updated.
        battleSceneData.PreLoadData(selfHeroIDs, enemyHeroIDs);
    }

    /// <summary>
    /// Restores normal time scale. Subclasses can extend this.
    /// </summary>
    public virtual void battleEnd(bool isSuccess)
    {
        Time.timeScale = 1.0f;
    }
    /// <summary>
    /// Each flag selects a camp. Dead sprites' HP bars are hidden too.
    /// </summary>
    public void HideSpriteHpBar(bool hideHero, bool hideMonster)
    {
        if (hideHero)
        {
            for (int i = 0; i < showBattleSpriteList[HeroCampIndex].Length; i++)
            {
                if (showBattleSpriteList[HeroCampIndex][i] != null)
                {
                    showBattleSpriteList[HeroCampIndex][i].HideHpBar();
                }
            }
        }
        if (hideMonster)
        {
            for (int i = 0; i < showBattleSpriteList[MonsterCampIndex].Length; i++)
            {
                if (showBattleSpriteList[MonsterCampIndex][i] != null)
                {
                    showBattleSpriteList[MonsterCampIndex][i].HideHpBar();
                }
            }
        }
    }
    /// <summary>
    /// Despite the parameter names, true shows that camp's bars. Dead sprites are skipped.
    /// </summary>
    public void ShowSpriteHpBar(bool hideHero, bool hideMonster)
    {
        if (hideHero)
        {
            for (int i = 0; i < showBattleSpriteList[HeroCampIndex].Length; i++)
            {
                FightSprite sprite = showBattleSpriteList[HeroCampIndex][i];
                if (sprite != null && !sprite.IsDead())
                {
                    sprite.ShowHpBar();
                }
            }
        }
        if (hideMonster)
        {
            for (int i = 0; i < showBattleSpriteList[MonsterCampIndex].Length; i++)
            {
                FightSprite sprite = showBattleSpriteList[MonsterCampIndex][i];
                if (sprite != null && !sprite.IsDead())
                {
                    sprite.ShowHpBar();
                }
            }
        }
    }
    /// <summary>
    /// Only living sprites change name visibility.
    /// </summary>
    public void ShowSpriteName(bool isShow)
    {
        for (int campIndex = 0; campIndex < showBattleSpriteList.Length; campIndex++)
        {
            for (int positionIndex = 0; positionIndex < showBattleSpriteList[campIndex].Length; positionIndex++)
            {
                FightSprite sprite = showBattleSpriteList[campIndex][positionIndex];
                if (sprite != null && !sprite.IsDead())
                {
                    if (isShow)
                    {
                        sprite.ShowName();
                    }
                    else
                    {
                        sprite.HideName();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides all sprites of the chosen camps, dead ones included. ShowSprite below brings back only
    /// the living.
    /// </summary>
    public void HideSprite(bool hideHero, bool hideMonster)
    {
        if (hideHero)
        {
            for (int i = 0; i < showBattleSpriteList[HeroCampIndex].Length; i++)
            {
                if (showBattleSpriteList[HeroCampIndex][i] != null)
                {
                    showBattleSpriteList[HeroCampIndex][i].Hide();
                }
            }
        }
        if (hideMonster)
        {
            for (int i = 0; i < showBattleSpriteList[MonsterCampIndex].Length; i++)
            {
                if (showBattleSpriteList[MonsterCampIndex][i] != null)
                {
                    showBattleSpriteList[MonsterCampIndex][i].Hide();
                }
            }
        }
    }

    public void ShowSprite()
    {
        for (int i = 0; i < showBattleSpriteList[HeroCampIndex].Length; i++)
        {
            FightSprite sprite = showBattleSpriteList[HeroCampIndex][i];
            if (sprite != null && !sprite.IsDead())
            {
                sprite.Show();
            }
        }
        for (int i = 0; i < showBattleSpriteList[MonsterCampIndex].Length; i++)
        {
            FightSprite sprite = showBattleSpriteList[MonsterCampIndex][i];
            if (sprite != null && !sprite.IsDead())
            {
                sprite.Show();
            }
        }
    }

    /// <summary>
    /// Moves living sprites of the chosen camps to the named layer. LayerMask.NameToLayer returns
    /// -1 for an unknown name.
    /// </summary>
    public void SetSpriteToLayer(string modeName, bool setHero, bool setMonster)
    {
        if (setHero)
        {
            for (int i = 0; i < showBattleSpriteList[HeroCampIndex].Length; i++)
            {
                FightSprite sprite = showBattleSpriteList[HeroCampIndex][i];
                if (sprite != null && !sprite.IsDead())
                {
                    Utilities.SetModelsInLayer(sprite.gameObject, LayerMask.NameToLayer(modeName));
                }
            }
        }
        if (setMonster)
        {
            for (int i = 0; i < showBattleSpriteList[MonsterCampIndex].Length; i++)
            {
                FightSprite sprite = showBattleSpriteList[MonsterCampIndex][i];
                if (sprite != null && !sprite.IsDead())
                {
                    Utilities.SetModelsInLayer(sprite.gameObject, LayerMask.NameToLayer(modeName));
                }
            }
        }
    }
    /// <summary>
    /// The EnumCurrentMaster id resolves to the major sprite of the acting sprite's camp. It falls
    /// back to the hero camp in a plot or when nothing is acting. Any other id is searched linearly
    /// in spriteList. Returns null when spriteList is empty or nothing matches.
    /// </summary>
    public override BaseSprite GetSpriteByID(int ID)
    {
        if (spriteList != null && spriteList.Count > 0)
        {
            if (ID == (int)EnumSpriteElementType.EnumCurrentMaster)// 当前主角
            {
                EnumCampType type = EnumCampType.EnumHeroCamp;
                bool isInPorlt = (bool)GetProperty((int)EnumBaseProperties.EnumIsInPlot).Content;
                if (isInPorlt)
                {
                    type = EnumCampType.EnumHeroCamp;
                }
                else if (currentActionSprite != null)
                {
                    PropertyItem item = currentActionSprite.GetProperty(EnumSpriteProperties.Camp);
                    type = (EnumCampType)(int)item.Content;
                }
                for (int i = 0; i < showBattleSpriteList[(int)type].Length; i++)
                {
                    if (showBattleSpriteList[(int)type][i] != null && showBattleSpriteList[(int)type][i].isMajor)
                    {
                        return showBattleSpriteList[(int)type][i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < spriteList.Count; i++)
                {
                    if (spriteList[i].ID == ID)
                    {
                        return spriteList[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Simulation counterpart of GetSpriteByID. EnumCurrentMaster always resolves to the hero
    /// camp's major unit, and other ids return the first grid entry with that spriteID. Example: an
    /// enemy built by ChangeSpriteDatas at position 2 has spriteID 9.
    /// </summary>
    public SpriteBattleData GetSpriteBattleDataByID(int ID)
    {
        if (spritePropertyDataList != null)
        {
            if (ID == (int)EnumSpriteElementType.EnumCurrentMaster)// 当前主角
            {
                EnumCampType type = EnumCampType.EnumHeroCamp;
                for (int i = 0; i < spritePropertyDataList[(int)type].Length; i++)
                {
                    if (spritePropertyDataList[(int)type][i] != null && spritePropertyDataList[(int)type][i].isMajor)
                    {
                        return spritePropertyDataList[(int)type][i];
                    }
                }
            }
            else
            {
                for (int i = 0; i < spritePropertyDataList.Length; i++)
                {
                    for (int j = 0; j < spritePropertyDataList[i].Length; j++)
                    {
                        if (spritePropertyDataList[i][j] != null)
                        {
                            if (spritePropertyDataList[i][j].spriteID == ID)
                            {
                                return spritePropertyDataList[i][j];
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    public virtual bool CanFastEnd()
    {
        return false;
    }

    /// <summary>
    /// Returns the live array, so callers' changes affect the scene directly.
    /// </summary>
    public FightSprite[][] GetShowBattleSpriteList()
    {
        return showBattleSpriteList;
    }
    /// <summary>
    /// Returns the live simulation grid. It is replaced on each round change and set to null in
    /// OnRelease.
    /// </summary>
    public SpriteBattleData[][] GetSpritePropertyDataList()
    {
        return spritePropertyDataList;
    }

    /// <summary>
    /// Stores the UI parameters on the battle data manager as given.
    /// </summary>
    public void SetBattleUIData(params object[] UIParams)
    {
        battleDataManager.UIParams = UIParams;
    }

    /// <summary>
    /// Only the hero camp gets a name, the player's name. Every other camp gets an empty string.
    /// </summary>
    public virtual string GetMajorName(EnumCampType camp)
    {
        if (camp == EnumCampType.EnumHeroCamp)
        {
            return PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else if (camp == EnumCampType.EnumMonsterCamp)
        {
            return string.Empty;
        }
        return string.Empty;
    }
}
