/*
 * Drives the controls of a trusteeship battle: the auto-battle, speed and name toggles, a start
 * button, and six position buttons that drag heroes between formation slots between rounds. OnLoad
 * wires the buttons, subscribes to scene and message notifications, and restores speed and toggle
 * state from BattleDataManager. OnRelease removes those subscriptions, sets time back to normal
 * speed and saves the speed choice. HandleSceneNotify runs the round flow, showing the start
 * button in manual play or starting the round at once under trusteeship. dicButtonIndex records
 * which slot each button now stands on, and ChangePosition swaps heroes and entries together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleTrusteeshipUI : BaseUI
{
    public UIButton button_Trusteeship;
    public UIButton button_Accelerate;
    public UIButton button_Begin;
    public UIButton button_Move;
    public UIButton button_MessageCallback;
    public UIButton button_Name;

    private bool isShowName = false;
    /// <summary>
    /// When true the battle starts rounds by itself and the position buttons ignore input.
    /// </summary>
    private bool isTrusteeship = false;
    private bool isTrusteeshiped = false;
    /// <summary>
    /// Locks the position buttons while a round is being fought; reset to false when the start
    /// button is offered again.
    /// </summary>
    private bool isInBattle = false;

    public UISprite[] sprite_AccelerateSpeed;
    public UISprite[] sprite_Trusteeship;
    public UILabel label_TurnCount;
    public UILabel label_DropCount;

    /// <summary>
    /// One button per hero slot; OnLoad reads all six, so each must be assigned.
    /// </summary>
    public UIButton[] button_Position = new UIButton[6];

    private TrusteeshipBattleScene currentScene;
    public GameObject buttonList;

    /// <summary>
    /// Drop area per slot, built from the button's start local position offset by -45 and -50 with
    /// size 90 by 100; CheckRectIndex tests against it.
    /// </summary>
    public Dictionary<int, LBRect> dicButtonRect = new Dictionary<int, LBRect>();
    private Dictionary<int, GameObject> dicAddHero = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps button index to the slot it currently stands on. It starts as 0→0 … 5→5 and
    /// ChangePosition swaps pairs, so the values always stay a permutation of the slot indices.
    /// </summary>
    private Dictionary<int, int> dicButtonIndex = new Dictionary<int, int>();
    /// <summary>
    /// Home local position of each slot, keyed by slot index.
    /// </summary>
    public Dictionary<int, Vector3> dicButtonPos = new Dictionary<int, Vector3>();
    /// <summary>
    /// Set on press and read by GotMove and ChangePosition: the dragged button, the button it is
    /// dropped onto, and the two slots involved.
    /// </summary>
    private int currButtonIndex;
    private int toButtonIndex;
    private int currPosIndex;
    private int toPosIndex;
    private Vector3 oringePosition;
    private Vector3 oringeScreenPoint;
    private Vector3 oringeInputPosition;
    private Vector3 oringeInputScreenPoint;
    /// <summary>
    /// Screen-space gap between the button centre and the pointer at press time, kept during the
    /// drag.
    /// </summary>
    private Vector3 offset;
    private Vector3 lastPosition = Vector3.zero;

    public FightSprite reliveSprite;
    /// <summary>
    /// Multiplier for the revive cost: 1 at each round end, raised by one after each revive.
    /// </summary>
    public int reliveCount = 1;
    public int relivePositionIndex = -1;

    public BattleTipCellUI battleTipCellUI;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleTrusteeshipUI;
    }

    protected override void SetUI(params System.Object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Trusteeship.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Trusteeship, null, null);
        UIManager.SetButtonEventHandler(button_Accelerate.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Accelerate, null, null);
        UIManager.SetButtonEventHandler(button_Begin.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Begin, null, null);
        UIManager.SetButtonEventHandler(button_Move.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Move, null, null);
        UIManager.SetButtonEventHandler(button_MessageCallback.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MessageCallback, null, null);
        UIManager.SetButtonEventHandler(button_Name.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Name, null, null);

        // Each button passes its own index as param1 to all three handlers. Setting parent keeps
        // the world position, so the local positions stored afterwards are relative to
        // buttonList's parent, the same space the drag code compares against.
        for (int i = 0; i < button_Position.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Position[i].gameObject, EnumButtonEvent.OnDrag, ButtonOnDrag_Position, i, null);
            UIManager.SetButtonEventHandler(button_Position[i].gameObject, EnumButtonEvent.OnPress, ButtonOnPress_Position, i, null);
            UIManager.SetButtonEventHandler(button_Position[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Position, i, null);

            button_Position[i].gameObject.transform.parent = buttonList.transform.parent;
            dicButtonPos.Add(i, button_Position[i].transform.localPosition);
            dicButtonRect.Add(i, new LBRect(button_Position[i].transform.localPosition.x - 45, button_Position[i].transform.localPosition.y - 50, 90, 100));
            dicButtonIndex.Add(i, i);
        }

        currentScene = Game.Instance.CurrentScene as TrusteeshipBattleScene;
        // Paired with the unsubscribe in OnRelease.
        currentScene.SceneNotify += HandleSceneNotify;

        MessageController.Instance.AddNotification("battle_MessageCancelCallback", MessageCancelCallback);
        this.button_MessageCallback.gameObject.SetActive(false);

        MessageController.Instance.AddNotification("resurgenceHero", ResponseResurgenceHero);

        // The speed choice is stored per server and player, keyed as serverId_playerId.
        string key = LoginData.Instance.currSelectServerId + "_" + LoginData.Instance.PlayerID;
        accelerateSpeedIndex = 0;
        if(BattleDataManager.accelerateSpeedIndexs.ContainsKey(key))
        {
            accelerateSpeedIndex = BattleDataManager.accelerateSpeedIndexs[key];
        }
        else
        {
            BattleDataManager.accelerateSpeedIndexs.Add(key,0);
        }


        // The index selects one of three sprites; (i+1)%3 and (i+2)%3 are the other two, e.g.
        // index 2 hides sprites 0 and 1.
        Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        sprite_AccelerateSpeed[accelerateSpeedIndex].gameObject.SetActive(true);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 1) % 3].gameObject.SetActive(false);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 2) % 3].gameObject.SetActive(false);


        isTrusteeship = BattleDataManager.isTrusteeship;
        // Sprite 1 marks trusteeship on and sprite 0 marks it off.
        sprite_Trusteeship[BattleDataManager.isTrusteeship ? 1 : 0].gameObject.SetActive(true);
        sprite_Trusteeship[BattleDataManager.isTrusteeship ? 0 : 1].gameObject.SetActive(false);

        // Under trusteeship the position buttons are locked from the start.
        isInBattle = isTrusteeship;

        isShowName = BattleDataManager.isShowName;
        

        label_TurnCount.text = "0/" + currentScene.maxTurnCount;

        this.button_Move.gameObject.SetActive(false);

        // The next-round tip is built once from its prefab, hidden, and placed at MainPanel's
        // origin at unit scale.
        GameObject bos = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBattleTiShiCellUI") as GameObject;
        bos = GameObject.Instantiate(bos) as GameObject;

        battleTipCellUI = bos.GetComponent<BattleTipCellUI>();

        battleTipCellUI.gameObject.SetActive(false);

        bos.transform.parent = MainPanel.transform;
        bos.transform.localPosition = new Vector3(0, 0, 0);
        bos.transform.localScale = new Vector3(1, 1, 1);

        base.OnLoad();
    }

    protected override void OnStart()
    {
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        // Returns time to normal speed so a speed-up chosen here does not outlast this UI.
        Time.timeScale = 1;

        currentScene.SceneNotify -= HandleSceneNotify;

        MessageController.Instance.RemoveNotification("battle_MessageCancelCallback", MessageCancelCallback);
        MessageController.Instance.RemoveNotification("resurgenceHero", ResponseResurgenceHero);

        // The current speed choice is written under the same key OnLoad read, then saved.
        string key = LoginData.Instance.currSelectServerId + "_" + LoginData.Instance.PlayerID;
        if (BattleDataManager.accelerateSpeedIndexs.ContainsKey(key))
        {
            BattleDataManager.accelerateSpeedIndexs[key] = accelerateSpeedIndex;
        }
        else
        {
            BattleDataManager.accelerateSpeedIndexs.Add(key, accelerateSpeedIndex);
        }
        BattleDataManager.SaveBattleConfigData();

        base.OnRelease();
    }

    #region 点击事件
    private void ButtonOnClick_Trusteeship(ButtonScript obj, object args, object param1, object param2)
    {
        // The new state is applied to BattleDataManager and the sprites at once; the round flow
        // reads isTrusteeship at the next SceneChangeComplete or RoundBegin.
        isTrusteeship = !isTrusteeship;
        BattleDataManager.isTrusteeship = isTrusteeship;
        sprite_Trusteeship[BattleDataManager.isTrusteeship ? 1 : 0].gameObject.SetActive(true);
        sprite_Trusteeship[BattleDataManager.isTrusteeship ? 0 : 1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Index into BattleDataManager.accelerateSpeed and sprite_AccelerateSpeed; OnLoad restores it
    /// from saved data.
    /// </summary>
    int accelerateSpeedIndex = 0;
    private void ButtonOnClick_Accelerate(ButtonScript obj, object args, object param1, object param2)
    {
        // The allowed speeds depend on level. At 40 or more the index cycles 0, 1, 2. From 5 to 39
        // it cycles 0, 1, and a tip appears when leaving index 1. Below 5 a tip appears and the
        // index stays 0, since any value % 1 is 0. Example: level 20 at index 1 shows the tip,
        // then (1+1)%2 = 0. The property must parse as an integer.
        string majorLevel = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
        int level = int.Parse(majorLevel);

        if(level >= 40)
        {
            accelerateSpeedIndex += 1;
            accelerateSpeedIndex = accelerateSpeedIndex % 3;
            Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        }
        else if (level >= 5)
        {
            if (accelerateSpeedIndex == 1)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30221));
            }
            accelerateSpeedIndex += 1;
            accelerateSpeedIndex = accelerateSpeedIndex % 2;
            Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        }
        else  
        {

            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30075));
            accelerateSpeedIndex += 1;
            accelerateSpeedIndex = accelerateSpeedIndex % 1;
            Time.timeScale = BattleDataManager.accelerateSpeed[accelerateSpeedIndex];
        }
        sprite_AccelerateSpeed[accelerateSpeedIndex].gameObject.SetActive(true);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 1) % 3].gameObject.SetActive(false);
        sprite_AccelerateSpeed[(accelerateSpeedIndex + 2) % 3].gameObject.SetActive(false);
    }

    private void ButtonOnClick_Begin(ButtonScript obj, object args, object param1, object param2)
    {
        // Dead heroes are hidden and dragging is switched off before the round starts; isInBattle
        // then blocks the position buttons until the start button is offered again.
        currentScene.HideDeadHero();
        currentScene.EnableDrag(false);
        button_Begin.gameObject.SetActive(false);
        currentScene.BeginBattle();
        isInBattle = true;
    }

    private void ButtonOnClick_Move(ButtonScript obj, object args, object param1, object param2)
    {
        button_Move.gameObject.SetActive(false);
    }
    #endregion


    #region 场景事件
    public void HandleSceneNotify(BaseScene sprite, EnumSceneNotifyType type, object content)
    {
        // Each notification type carries a different content: a boxed int for RoundBegin and a
        // FightSprite for AddHpBar and AddReliveEffect.
        switch (type)
        {
            case EnumSceneNotifyType.SceneChangeComplete:
                button_Move.gameObject.SetActive(false);
                button_Begin.gameObject.SetActive(false);
                // In manual play the start button is shown at full alpha and the position buttons
                // unlock.
                if (!isTrusteeship)
                {
                    button_Begin.gameObject.SetActive(true);
                    UISprite us = button_Begin.GetComponentInChildren<UISprite>();
                    if(us != null)
                    {
                        us.alpha = 1;
                    }
                    isInBattle = false;
                }
                else
                {
                    // Under trusteeship the button's components are switched off and then straight
                    // back on by BeginButtonShowFinished, which also hides the button and starts
                    // the round, so no click is needed.
                    isTrusteeshiped = true;
                    button_Begin.gameObject.SetActive(true);
                    button_Begin.enabled = false;
                    UIButton ub = button_Begin.GetComponent<UIButton>();
                    UIButtonScale ubs = button_Begin.GetComponent<UIButtonScale>();
                    UIButtonOffset ubo = button_Begin.GetComponent<UIButtonOffset>();
                    UIButtonSound ust = button_Begin.GetComponent<UIButtonSound>();
                    ub.enabled = false;
                    ubo.enabled = false;
                    ust.enabled = false;
                    ubs.enabled = false;

                    BeginButtonShowFinished(null);
                    currentScene.EnableDrag(true);
                }
                break;
            case EnumSceneNotifyType.RoundBegin:
                // A content of 0 skips the start-button handling; names are shown or hidden for
                // every value.
                if ((int)content != 0)
                {
                    if (!isTrusteeship)
                    {
                        button_Begin.gameObject.SetActive(true);
                        UISprite us = button_Begin.GetComponentInChildren<UISprite>();
                        if (us != null)
                        {
                            us.alpha = 1;
                        }
                        isInBattle = false;
                        // Dead heroes are shown again so they can be clicked for revival before
                        // the next round.
                        currentScene.ShowDeadHero();
                    }
                    else
                    {
                        isTrusteeshiped = true;
                        button_Begin.gameObject.SetActive(true);
                        button_Begin.enabled = false;
                        UIButton ub = button_Begin.GetComponent<UIButton>();
                        UIButtonScale ubs = button_Begin.GetComponent<UIButtonScale>();
                        UIButtonOffset ubo = button_Begin.GetComponent<UIButtonOffset>();
                        UIButtonSound ust = button_Begin.GetComponent<UIButtonSound>();
                        ub.enabled = false;
                        ubo.enabled = false;
                        ust.enabled = false;
                        ubs.enabled = false;


                        BeginButtonShowFinished(null);
                        currentScene.EnableDrag(true);
                    }
                    // The next-round tip is hidden whenever a nonzero round begins.
                    battleTipCellUI.gameObject.SetActive(false);
                }
                //war:显示名字
                currentScene.ShowSpriteName(isShowName);
                break;
            case EnumSceneNotifyType.RoundEnd:
                reliveCount = 1;
                // The tip appears only if another round remains: at round 2 of 3 it reads 3/3, at
                // round 3 of 3 it is skipped.
                if (currentScene.GetCurrentRoundCount() + 1 <= currentScene.GetMaxRoundCount())
                {
                    //tips:显示下回合提示
                    battleTipCellUI.gameObject.SetActive(true);

                    battleTipCellUI.lable_round.text = (currentScene.GetCurrentRoundCount() + 1).ToString() + "/" + currentScene.GetMaxRoundCount().ToString();
                    battleTipCellUI.lable_name.text = (currentScene.sceneData as BattleSceneData).DungeonName();

                    TweenAlpha[] alphaTween = battleTipCellUI.GetComponents<TweenAlpha>();
                    // Every alpha tween on the tip is reset and replayed so it fades in from the
                    // start.
                    for (int i = 0; i < alphaTween.Length; i++)
                    {
                        alphaTween[i].Reset();
                        alphaTween[i].enabled = true;
                    }
                }
                // The turn counter goes back to 0 of the maximum at every round end.
                label_TurnCount.text = "0/" + currentScene.maxTurnCount.ToString();
                break;
            case EnumSceneNotifyType.AddHpBar:
                // A new HP bar is added under MainPanel for the FightSprite in content, stretched
                // to 1.3 on y.
                GameObject orb = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/HPBar") as GameObject;
                orb = NGUITools.AddChild(MainPanel.gameObject, orb);
                FightSprite fs = content as FightSprite;
                fs.SetHPBar(orb.GetComponent<HpBar>());
                orb.transform.localScale = new Vector3(1f, 1.3f, 1f);
                break;
            case EnumSceneNotifyType.TurnBegin:
                BattleDataManager bdm = ModuleManager.Instance.GetModule<BattleDataManager>();
                // CurrentTurnIndex counts from 0, so index 0 shows 1/max.
                label_TurnCount.text = (bdm.CurrentTurnIndex + 1).ToString() + "/" + currentScene.maxTurnCount.ToString();
                break;
            case EnumSceneNotifyType.AddReliveEffect:
                GameObject go = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ReliveEffect") as GameObject;
                // The relive effect is added under MainPanel and handed to the FightSprite in
                // content through its UIFollow component.
                go = NGUITools.AddChild(MainPanel.gameObject, go);
                UIFollow uf = go.GetComponent<UIFollow>();
                FightSprite fs1 = content as FightSprite;
                fs1.SetReliveEffect(uf);
                break;
        }
    }

    /// <summary>
    /// Called with null from HandleSceneNotify; it undoes the component switch-off done there,
    /// hides the button and starts the round.
    /// </summary>
    public void BeginButtonShowFinished(UITweener tween)
    {
        button_Begin.enabled = true;

        button_Begin.gameObject.SetActive(false);

        UIButton ub = button_Begin.GetComponent<UIButton>();
        UIButtonScale ubs = button_Begin.GetComponent<UIButtonScale>();
        UIButtonOffset ubo = button_Begin.GetComponent<UIButtonOffset>();
        UIButtonSound ust = button_Begin.GetComponent<UIButtonSound>();
        ub.enabled = true;
        ubo.enabled = true;
        ust.enabled = true;
        ubs.enabled = true;

        currentScene.BeginBattle();
        isTrusteeshiped = false;
    }

    public void MoveButtonShowFinished(UITweener tween)
    {
        button_Move.gameObject.transform.localPosition = Vector3.zero;
        button_Move.gameObject.SetActive(false);
    }
    #endregion

    private void ButtonOnPress_Position(ButtonScript obj, object args, object param1, object param2)
    {
        // Press records where the drag began; release ends the drag and resolves the drop. It does
        // nothing under trusteeship, during a round, or when no hero stands on the button's
        // current slot.
        if(!isTrusteeship && !isInBattle)
        {
            int index = (int)param1;
            BaseSprite bs = currentScene.GetSpriteByPositionIndex(dicButtonIndex[index], EnumCampType.EnumHeroCamp);
            if(bs == null)
            {
                return;
            }
            // args carries the press state: true on press, false on release.
            bool isPressed = (bool)args;

            if (isPressed)
            {
                lastPosition = Input.mousePosition;
                SpriteDrag sd = bs.gameObject.GetComponent<SpriteDrag>();
                sd.BeginDrag();
                currButtonIndex = index;
                currPosIndex = dicButtonIndex[currButtonIndex];
                oringePosition = button_Position[index].transform.position;
                oringeScreenPoint = UICamera.currentCamera.WorldToScreenPoint(oringePosition);

                // The pointer is projected at the button's screen depth so ScreenToWorldPoint
                // lands on the button's plane.
                oringeInputScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, oringeScreenPoint.z);
                oringeInputPosition = UICamera.currentCamera.ScreenToWorldPoint(oringeInputScreenPoint);
                offset = oringeScreenPoint - oringeInputScreenPoint;
            }
            else
            {
                SpriteDrag sd = bs.gameObject.GetComponent<SpriteDrag>();
                sd.EndDrag();
                GotMove();
            }
        }
    }

    /// <summary>
    /// Moves the button so it keeps the offset it had from the pointer at press time: if the press
    /// was 10 px left of the centre, the centre stays 10 px right of the pointer.
    /// </summary>
    private void ButtonOnDrag_Position(ButtonScript obj, object args, object param1, object param2)
    {
        if (!isTrusteeship && !isInBattle)
        {
            int index = (int)param1;
            BaseSprite bs = currentScene.GetSpriteByPositionIndex(dicButtonIndex[index],EnumCampType.EnumHeroCamp);
            if(bs == null)
            {
                return;
            }

            lastPosition = Input.mousePosition;
            SpriteDrag sd = bs.gameObject.GetComponent<SpriteDrag>();
            sd.Draging();

            Vector3 inputScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, oringeScreenPoint.z);
            Vector3 currScreenPoint = inputScreenPoint + offset;
            Vector3 currPoint = UICamera.currentCamera.ScreenToWorldPoint(currScreenPoint);
            button_Position[index].transform.position = currPoint;
        }
    }

    private void ButtonOnClick_Position(ButtonScript obj, object args, object param1, object param2)
    {
        if (!isTrusteeship && !isInBattle)
        {
            int index = (int)param1;
            FightSprite bs = currentScene.GetSpriteByPositionIndex(dicButtonIndex[index],EnumCampType.EnumHeroCamp);
            // Only a dead hero triggers revival. Its sprite and slot are saved and the confirm box
            // shows the cost reliveCount × 200, e.g. 200 for the first revive in a round and 400
            // for the second.
            if (bs != null && bs.IsDead())
            {
                reliveSprite = bs;
                relivePositionIndex = dicButtonIndex[index];

                UIManager.Instance.OpenDoubleMessageBox(string.Format(LanguageManager.Instance.GetText(1000752),(reliveCount*200).ToString()), ButtonOnClick_ReliveConfire, null);
            }
        }
    }


    //检测位置变化时方法
    private void GotMove()
    {
        // CheckRectIndex returns the slot whose drop area holds the released button, or the
        // starting slot when none does. Dropping on the same slot tweens hero and button back to
        // their home positions over 0.5 s.
        int index = CheckRectIndex(currButtonIndex);
        toPosIndex = index;
        
        if(currPosIndex == toPosIndex)
        {
            BaseSprite bs = currentScene.GetSpriteByPositionIndex(dicButtonIndex[currButtonIndex],EnumCampType.EnumHeroCamp);
            PropertyItem pi = bs.GetProperty(EnumSpriteProperties.HomePosition);
            iTween.MoveTo(bs.gameObject, iTween.Hash("position", (Vector3)pi.Content, "islocal", true, "delay", 0f, "time", 0.5f));
            iTween.MoveTo(button_Position[currButtonIndex].gameObject, iTween.Hash("position", dicButtonPos[currPosIndex], "islocal", true, "delay", 0f, "time", 0.5f));
        }
        else
        {
            ChangePosition();
        }
    }

    //检查矩形点击范围是否处于矩形之内
    private int CheckRectIndex(int currIndex)
    {
        // The button's local centre is tested against each slot area in dictionary order, and the
        // first hit wins.
        Vector3 pos = button_Position[currIndex].transform.localPosition;

        foreach (KeyValuePair<int, LBRect> kvp in dicButtonRect)
        {
            if(kvp.Value.Contains(pos))
            {
                return kvp.Key;
            }
        }
        return currPosIndex;
    }

    //位置修改
    private void ChangePosition()
    {
        // Finds the button now on the target slot; since the values form a permutation, exactly
        // one entry matches.
        foreach(KeyValuePair<int ,int> kvp in dicButtonIndex)
        {
            if(kvp.Value == toPosIndex)
            {
                toButtonIndex = kvp.Key;
            }
        }

        // Both lookups use the slot entries from before the swap below, so they must run first.
        BaseSprite currBs = currentScene.GetSpriteByPositionIndex(dicButtonIndex[currButtonIndex],EnumCampType.EnumHeroCamp);
        BaseSprite toBs = currentScene.GetSpriteByPositionIndex(dicButtonIndex[toButtonIndex],EnumCampType.EnumHeroCamp);
        // An empty target slot takes the scene's position for that slot and the scene is told the
        // hero moved there. An occupied one swaps the two heroes' home positions and the scene
        // swaps the members.
        if(toBs == null)
        {
            Vector3 toBsPos = currentScene.sceneRender.positionGroup.GetPosition(EnumCampType.EnumHeroCamp,dicButtonIndex[toButtonIndex]);
            iTween.MoveTo(currBs.gameObject, iTween.Hash("position", toBsPos, "islocal", true, "delay", 0f, "time", 0.5f));
            currBs.GetProperty(EnumSpriteProperties.HomePosition).Content = toBsPos;

            //改变场景数据
            currentScene.SwitchMember(currBs as FightSprite, dicButtonIndex[toButtonIndex]);
        }
        else
        {
            Vector3 toBsPos = (Vector3)toBs.GetProperty(EnumSpriteProperties.HomePosition).Content;
            Vector3 currBsPos = (Vector3)currBs.GetProperty(EnumSpriteProperties.HomePosition).Content;
            iTween.MoveTo(currBs.gameObject, iTween.Hash("position", toBsPos, "islocal", true, "delay", 0f, "time", 0.5f));
            iTween.MoveTo(toBs.gameObject, iTween.Hash("position", currBsPos, "islocal", true, "delay", 0f, "time", 0.5f));
            toBs.GetProperty(EnumSpriteProperties.HomePosition).Content = currBsPos;
            currBs.GetProperty(EnumSpriteProperties.HomePosition).Content = toBsPos;

            currentScene.SwitchMember(currBs as FightSprite, toBs as FightSprite);
        }
        

        // Swaps the two buttons' slot entries and tweens each to its new slot's home. E.g. button
        // 0 on slot 0 dropped on slot 3 held by button 3: button 0 goes to slot 3 and button 3 to
        // slot 0.
        dicButtonIndex[currButtonIndex] = toPosIndex;
        dicButtonIndex[toButtonIndex] = currPosIndex;
        iTween.MoveTo(button_Position[currButtonIndex].gameObject, iTween.Hash("position", dicButtonPos[toPosIndex], "islocal", true, "delay", 0f, "time", 0.5f));
        iTween.MoveTo(button_Position[toButtonIndex].gameObject, iTween.Hash("position", dicButtonPos[currPosIndex], "islocal", true, "delay", 0f, "time", 0.5f));

    }

    #region MessageBox

    private void ButtonOnClick_MessageCallback(ButtonScript obj, object args, object param1, object param2)
    {
        // The button hides once clicked; MessageCancelCallback shows it again when
        // battle_MessageCancelCallback is posted.
        button_MessageCallback.gameObject.SetActive(false);
        currentScene.DoSendDungeonStartMessage();
    }

    private void MessageCancelCallback(Notification notify)
    {
        this.button_MessageCallback.gameObject.SetActive(true);
    }
    #endregion

    private void ButtonOnClick_Name(ButtonScript obj, object args, object param1, object param2)
    {
        // The setting is applied to the scene at once and kept in BattleDataManager for later
        // sessions.
        isShowName = !isShowName;
        currentScene.ShowSpriteName(isShowName);
        BattleDataManager.isShowName = isShowName;
    }

    private void ButtonOnClick_ReliveConfire(ButtonScript obj, object args, object param1, object param2)
    {
        // Sends resurgenceHero with the current reliveCount as num; OnLoad registers
        // ResponseResurgenceHero under the same name.
        Notification notify = new Notification("resurgenceHero", this, null);
        notify["notification_connect_ui"] = true;
        notify["num"] = reliveCount;
        notify.Send(true, true, null);
    }

    private void ResponseResurgenceHero(Notification notify)
    {
        // Raises the cost multiplier for the next revive this round, revives the hero at the slot
        // saved by the click, and applies the current name setting to it.
        reliveCount += 1;
        currentScene.ReliveHero(relivePositionIndex);
        if (reliveSprite != null)
        {
            if (isShowName)
            {
                reliveSprite.ShowName();
            }
            else
            {
                reliveSprite.HideName();
            }
        }
    }
}
