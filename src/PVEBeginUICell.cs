/*
 * Draws one difficulty row of a dungeon entry window and handles its attack, repeat-attack and
 * cooldown buttons. The row's star is set first; assigning Source then redraws the row from that
 * star, the stage's reached StarLevel and PVEModule's cooldown state. Attack checks unlock,
 * attempts, vitality and bag space before switching scene. Repeat attack runs the same checks for
 * up to ten runs and sends a start request instead of switching scene. Buying attempts or clearing
 * the cooldown is passed to the open PVEBeginUI, whose countdown id this row also polls each
 * frame.
 */
using UnityEngine;

public class PVEBeginUICell : MonoBehaviour
{
    public UIButton button_Attack;
    public UIButton button_AttackMore;

    public UILabel label_Count;

    public UIButton button_CountDown;
    public UILabel label_CountDown;
    public UILabel label_CountDownMoney;

    public UILabel label_Star;
    public UILabel label_Silver;
    public UILabel label_WillSoul;

    public UISprite sprite_Enable;

    public UISprite sprite_AttackBackGround;

    PVEModule pveModule;
    PVEBeginUI pveBeginUI;

    /// <summary>
    /// Remaining attempts capped at 10, recomputed in Show and used as the run count for repeat
    /// attack.
    /// </summary>
    private int continuousCount;//连续攻打
    private BagCheckFull checkFull;

    private PVESmallItemData source;
    /// <summary>
    /// Setting this redraws the row at once, so currStar must already be set.
    /// </summary>
    public PVESmallItemData Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
            Show();
        }
    }

    private int currStar = 1;
    public void SetCurrStar(int starNum)
    {
        currStar = starNum;

        // The star number is stored on both attack buttons as their handler sign.
        UIManager.SetButtonEventHandlerSign("" + currStar, button_Attack.gameObject);
        UIManager.SetButtonEventHandlerSign("" + currStar, button_AttackMore.gameObject);
    }

    void Awake()
    {
        checkFull = gameObject.AddComponent<BagCheckFull>();

        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        // Looked up in Awake, so the entry window must already be registered with UIManager when
        // the row is created.
        pveBeginUI = UIManager.Instance.GetUI<PVEBeginUI>(EnumUIType.thePVEBeginUI);

        UIManager.SetButtonEventHandler(button_Attack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Attack);
        UIManager.SetButtonEventHandler(button_AttackMore.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AttackMore);
        UIManager.SetButtonEventHandler(button_CountDown.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_CountDown);
    }

    void OnDestroy()
    {
        
    }

    void Update()
    {
        // Refreshes the timer text every frame while the window's countdown runs.
        if (pveBeginUI.attackMoreCDTimeId != -1)
        {
            label_CountDown.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(pveBeginUI.attackMoreCDTimeId);
        }
    }

    private void Show()
    {
        // For example, MaxAttackNum 30 with AttackNum 25 gives 5, while 50 with 5 gives 45, which
        // is capped to 10.
        continuousCount = source.dungeonPrototype.MaxAttackNum - source.AttackNum;

        if (continuousCount > 10)
        {
            continuousCount = 10;
        }

        // Rows at or below the reached star show either repeat attack, when no cooldown is stored,
        // or the cooldown button with its price.
        if (Source.StarLevel >= currStar)//关卡第几次
        {
            if (pveModule.LastContinuousTime == 0)//攻打冷却时间是否结束
            {
                button_AttackMore.gameObject.SetActive(true);
            }
            else
            {
                button_CountDown.gameObject.SetActive(true);
                // The price rises by 10 for each earlier clear; for example, ContinuousPayNum 2
                // gives 30.
                int goldNum = (pveModule.ContinuousPayNum + 1) * 10;
                label_CountDownMoney.text = "" + goldNum;
                label_CountDown.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(pveBeginUI.attackMoreCDTimeId);
            }
        }

        int coinNumber = source.dungeonPrototype.CoinReward;
        int soulNumber = source.dungeonPrototype.SoulReward;

        //次数显示
        label_Count.text = string.Format(label_Count.text, continuousCount);


        switch (currStar)
        {
            case 1://第一次显示
                label_Silver.text = "" + coinNumber;
                label_WillSoul.text = "" + soulNumber;
                label_Star.text = "简单";

                if (Source.StarLevel == 0)//代表第一次
                {
                    button_AttackMore.gameObject.SetActive(false);
                    AtlasManager.SetSpriteName(sprite_AttackBackGround, SpriteNamesList.PveButtonType[0]);
                }
                break;
            case 2:
                // Stars 2 and 3 pay 1.5 times the base reward, truncated; for example, 101 coins
                // show as 151.
                label_Silver.text = "" + (int)(coinNumber * 1.5f);
                label_WillSoul.text = "" + (int)(soulNumber * 1.5f);
                label_Star.text = "普通";

                if (Source.StarLevel == 0)
                {
                    button_AttackMore.isEnabled = false;
                    // Across the three cases, background 0 goes to the row exactly one star above
                    // StarLevel. Background 1 goes to rows further above, and those rows of star 2
                    // or 3 also get a disabled repeat-attack button.
                    AtlasManager.SetSpriteName(sprite_AttackBackGround, SpriteNamesList.PveButtonType[1]);
                }
                else if (Source.StarLevel == 1)
                {
                    AtlasManager.SetSpriteName(sprite_AttackBackGround, SpriteNamesList.PveButtonType[0]);
                }
                break;
            case 3:
                label_Silver.text = "" + (int)(coinNumber * 1.5f);
                label_WillSoul.text = "" + (int)(soulNumber * 1.5f);
                label_Star.text = "困难";

                if (source.StarLevel == 0 || source.StarLevel == 1)
                {
                    button_AttackMore.isEnabled = false;
                    AtlasManager.SetSpriteName(sprite_AttackBackGround, SpriteNamesList.PveButtonType[1]);
                }
                else if (source.StarLevel == 2)
                {
                    AtlasManager.SetSpriteName(sprite_AttackBackGround, SpriteNamesList.PveButtonType[0]);
                }
                break;
        }

        // With no attempts left, the repeat-attack button is hidden whatever the star branches
        // decided.
        if (continuousCount == 0)
        {
            button_AttackMore.gameObject.SetActive(false);
        }
    }

    //第几次攻打
    void ButtonOnClick_Attack(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("ButtonOnClick_Attack");

        switch (currStar)
        {
            case 2://第二次
                // Star 2 needs StarLevel 1 and star 3 needs StarLevel 2. Otherwise a tip shows and
                // nothing else runs.
                if (Source.StarLevel == 0)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000745));
                    return;
                }
                break;
            case 3://第三次
                if (source.StarLevel == 0 || source.StarLevel == 1)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000746));
                    return;
                }
                break;
        }

        // A single attack checks vitality for one run only.
        if (CheckStartAttack(1) == false)
        {
            return;
        }

        if (checkFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_Treasure, BagType.BagType_Equip, BagType.BagType_EquipDebris, BagType.BagType_Generals))
        {
            return;
        }
        //记录位置
        SaveSmallLevelDragPos();
        //攻打难度
        pveModule.currBattleStarLevel = currStar;
        // The chosen difficulty is stored on PVEModule before the scene changes to the dungeon
        // prototype's id.
        Game.Instance.ChangeScene(source.dungeonPrototype.PrototypeId);
        
    }

    //连续攻打
    void ButtonOnClick_AttackMore(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("ButtonOnClick_AttackMore");

        if (!LevelLimitManager.Instance.CheckOpenPveAttackMoreLevel())
        {
            return;
        }

        // Vitality must cover every run; for example, a cost of 6 with continuousCount 10 needs
        // 60.
        if (CheckStartAttack(continuousCount) == false)
        {
            return;
        }

        if (checkFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_Treasure, BagType.BagType_Equip, BagType.BagType_EquipDebris, BagType.BagType_Generals))
        {
            return;
        }

        SaveSmallLevelDragPos();
        pveModule.currBattleStarLevel = currStar;
        // Repeat attack sends a start request for continuousCount runs and closes the window
        // instead of changing scene.
        pveModule.SendMoreDungeonStartMessage(continuousCount);
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBeginUI);
    }

    void ButtonOnClick_CountDown(ButtonScript obj, object args, object param1, object param2)
    {
        // The same price as shown on the countdown button. Confirming asks the entry window to
        // send the clear-cooldown request.
        int goldNum = (pveModule.ContinuousPayNum + 1) * 10;

        string str = string.Format(LanguageManager.Instance.GetText(30154), goldNum);

        UIManager.Instance.OpenDoubleMessageBox(str, ButtonOnClick_ResetCountDown);
    }

    private bool CheckStartAttack(int count)
    {
        //检查是否有攻打次数
        if (source.AttackNum >= source.dungeonPrototype.MaxAttackNum)
        {
            // When attempts run out, a confirm box offers a reset through the entry window's
            // recover request. The count argument plays no part in this check.
            UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(30155), ButtonOnClick_ResetAttackCount);
            return false;
        }

        // Vitality is read as a string property and parsed as a float before it is compared with
        // the cost times count.
        float vitality = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly));
        if (vitality < source.dungeonPrototype.Vitality * count)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyVitalityUI, PVEBuyVitalityType.Vitatly);

            return false;
        }

        return true;
    }

    private void ButtonOnClick_ResetAttackCount(ButtonScript obj, object args, object param1, object param2)
    {
        pveBeginUI.SendRecoverDungeonNumMessage();
    }

    private void ButtonOnClick_ResetCountDown(ButtonScript obj, object args, object param1, object param2)
    {
        pveBeginUI.SendClearContinuousCooldownMessage();

    }

    //保存上一个打过的小关卡的位置的位置
    private void SaveSmallLevelDragPos()
    {
        PVELevelUI ui = UIManager.Instance.GetUI<PVELevelUI>(EnumUIType.thePVELevelUI);

        // The position is saved only when the level window exists.
        if (ui != null)
        {
            ui.SaveSmallPvePos(pveModule.currBattleSmallLevel);
        }
    }
}
