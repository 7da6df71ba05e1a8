/*
 * Pre-battle panel for the activity tree. OnLoad looks up the current activity level and the tree
 * reward table, and OnLoadData writes each table entry's damage range and reward into the label
 * arrays. Confirm starts the battle only when AttackNum is non-zero or the bag holds enough of the
 * required item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PVEBeginActivityTreeUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Confire;
    public UILabel[] label_Demage;
    public UILabel[] label_Reward;


    PVEModule pveModule;
    BagModule bagModule;

    PVEActivityItemData Source;

    Dictionary<int, ActiveTreeRewardPrototype> dicActiveTreePrototype;//活动大树奖励

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVEBeginActivityTreeUI;
    }

    protected override void OnLoad()
    {
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        Source = pveModule.GetPVEActivityItemData(pveModule.CurrBattleActivityLevel);
        dicActiveTreePrototype = PrototypeManager.Instance.GetPrototypeTable<ActiveTreeRewardPrototype>((int)IdBaseType.ActiveTreeRewardPrototypeId);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // The table is filled when the panel loads its data, so it shows while open.
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void Show()
    {
        int index = 0;
        // Entries fill the label arrays in the dictionary's enumeration order, so both arrays need
        // at least as many labels as the table has entries.
        foreach (KeyValuePair<int, ActiveTreeRewardPrototype> kvp in dicActiveTreePrototype)
        {
            label_Demage[index].text = string.Empty + kvp.Value.DamageRange;
            label_Reward[index].text = string.Empty + kvp.Value.RewardOnce;
            index++;
        }
    }

    void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.thePVEBeginActivityTreeUI });
    }

    void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        BasePropertyPrototype bossTreeTicket = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>((int)EnumSpecialDungeonId.EventMammon);
        // The prototype's Param holds an item id and a required count separated by '='. The number
        // of affordable battles is the held count divided by that count, rounded down, so 5 held
        // with 2 needed gives 2.
        List<string> baseProperty = Utilities.SplitString(bossTreeTicket.Param, '=');
        int propid = int.Parse(baseProperty[0]);
        int numNeed = int.Parse(baseProperty[1]);
        int numHave = bagModule.GetPropsDataItemNum(propid);
        int numBoss = numHave / numNeed;
        // Entry is refused with a tip only when AttackNum is 0 and no full set of the item is
        // held. Otherwise the scene for this level's TemplateID loads.
        if (Source.AttackNum == 0 && numBoss == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30141));
        }
        else
        {
            Game.Instance.ChangeScene(Source.TemplateID);
        }
    }
}
