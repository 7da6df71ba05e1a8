/*
 * Shows the details of one treasure, either an owned item (TreasureItemData) or a bare
 * TalismanPrototype, and routes its buttons. SetUI takes the opener's EnumUIType, the treasure
 * and, for team openers, a hero id and slot id, then calls ShowTreasureInfo. ShowTreasureInfo
 * picks a button panel by opener, fills base, refining and unlock property rows, sets the star row
 * and spawns one fetter cell per fetter entry. Button handlers open the change, strengthen or
 * refine screen with curTreasureData and backUIType, or go back to the opener. Unequipping sends
 * "UnEquipTalisman"; the reply handler, registered in OnLoad and removed in OnRelease, updates
 * BagModule and reopens the team screen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable pair of sprites, a background and a refining mark, so Unity can edit it in the
/// inspector.
/// </summary>
[System.Serializable]
public class RefiningSpriteInfo
{
    public UISprite sprite_back;
    public UISprite sprite_Refiningmark;

}

public class TreasureInfoUI: BaseUI
{
    /// <summary>
    /// ShowTreasureInfo turns on at most one of the Team, Bag and Snatch panels depending on the
    /// opener; panel_Fetter is the parent of the spawned fetter cells.
    /// </summary>
    public UIPanel panel_Team;
    public UIPanel panel_Bag;
    public UIPanel panel_Snatch;
    public UIPanel panel_Fetter;

    public UISprite sprite_Head;
    public UISprite sprite_Back;

    public UIButton button_TeamChange;
    public UIButton button_TeamDisboard;
    public UIButton button_TeamStrengthen;
    public UIButton button_TeamRefine;
    public UIButton button_BagStrengthen;
    public UIButton button_BagRefine;
    public UIButton button_SnatchConfirm;
    public UIButton button_Back;

    public UILabel lable_Name;
    public UILabel lable_Desc;
    public UILabel lable_Aptitude;
    public UILabel lable_StrengthenLevel;

    /// <summary>
    /// Base rows are filled in dicProperty order with one shared counter, so each Id array and its
    /// Value array must be the same length and hold at least as many slots as the prototype has
    /// properties.
    /// </summary>
    public UILabel[] lable_baseProId = new UILabel[3];
    public UILabel[] lable_baseProValue = new UILabel[3];
    /// <summary>
    /// Unlock rows advance once per unlock level, so levels beyond the second are not shown.
    /// </summary>
    public UILabel[] lable_UnLockProId = new UILabel[2]; //有2个
    public UILabel[] lable_UnlockProValue = new UILabel[2];
    public UILabel lable_RefiningProId;
    public UILabel lable_RefiningProValue;
    /// <summary>
    /// One mark per refining level; the first RefineLevel marks are shown and the rest hidden.
    /// </summary>
    public UISprite[] sprite_Refining;

    public UISprite[] sprite_Star;

    /// <summary>
    /// Equipping hero and slot, read from uiParams[2] and [3] only when opened from a team screen,
    /// and passed on to the change screen.
    /// </summary>
    private long heroId = 0;
    private int partId = 0;

    BagModule bagModule;
    /// <summary>
    /// Loaded once in OnLoad and cloned under panel_Fetter for every fetter entry.
    /// </summary>
    GameObject objTreasureInfoCell = null;//羁绊Cell对象
    //宝物信息
    TreasureItemData curTreasureData;
    /// <summary>
    /// Taken from curTreasureData when one is set, otherwise supplied directly through SetUI.
    /// </summary>
    TalismanPrototype talismanPro = null;
    /// <summary>
    /// 从哪个UI打开的
    /// </summary>
    EnumUIType backUIType = EnumUIType.none;

	/// <summary>
	/// The star row's starting local position, so SetStarNum can reset to it before each offset
	/// instead of adding shifts on top of one another.
	/// </summary>
	Vector3 starSrcPos = Vector3.zero;
    /// <summary>
    /// 既定UI类型，用于界面的初始化
    /// </summary>
    /// <returns></returns>

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureInfoUI;
    }


    protected override void OnLoad()
    {
        // Captured before any SetStarNum call has moved the parent.
        starSrcPos = sprite_Star[0].transform.parent.localPosition;

        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        objTreasureInfoCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBaoWuMessageUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        // The snatch confirm button shares the Back handler, so it returns to the opener the same
        // way.
        UIManager.SetButtonEventHandler(button_SnatchConfirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_TeamChange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Change, null, null);
        UIManager.SetButtonEventHandler(button_TeamDisboard.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Disboard, null, null);
        UIManager.SetButtonEventHandler(button_TeamStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Strengthen, null, null);
        UIManager.SetButtonEventHandler(button_TeamRefine.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refine, null, null);
        UIManager.SetButtonEventHandler(button_BagStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Strengthen, null, null);
        UIManager.SetButtonEventHandler(button_BagRefine.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refine, null, null);

        // The reply to the unequip request sent by ButtonOnClick_Disboard arrives here; OnRelease
        // removes the same handler.
        MessageController.Instance.AddNotification("UnEquipTalisman", ResponseUnEquipTalisman);

        //init ui
        Utilities.SetObjIsActive(sprite_Head.gameObject,false);
        // Content widgets start hidden and ShowTreasureInfo turns them back on once data has
        // arrived.
        Utilities.SetObjIsActive(sprite_Back.gameObject, false);
        Utilities.SetObjIsActive(lable_Name.gameObject, false);
        Utilities.SetObjIsActive(lable_Desc.gameObject, false);
        Utilities.SetObjIsActive(lable_Aptitude.gameObject, false);
        Utilities.SetObjIsActive(lable_StrengthenLevel.gameObject, false);
        for (int i = 0; i < lable_baseProId.Length; i++)
        {
            Utilities.SetObjIsActive(lable_baseProId[i].gameObject, false);
            Utilities.SetObjIsActive(lable_baseProValue[i].gameObject, false);
        }
        Utilities.SetObjIsActive(lable_RefiningProId.gameObject, false);
        Utilities.SetObjIsActive(lable_RefiningProValue.gameObject, false);
        for (int i = 0; i < lable_UnLockProId.Length; i++)
        {
            Utilities.SetObjIsActive(lable_UnLockProId[i].gameObject, false);
            Utilities.SetObjIsActive(lable_UnlockProValue[i].gameObject, false);
        }
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("UnEquipTalisman", ResponseUnEquipTalisman);

        base.OnRelease();
    }
    //显示基础属性
    void ShowTreasureInfo()
    {
        // Reads curTreasureData first and talismanPro second, so SetUI must assign them before
        // calling this.
        Vector3 vPos = Vector3.zero;
        // Snatch and Arena share the snatch panel, OtherTeam hides all three panels, and any other
        // opener, such as none, leaves the panels as they were.
        switch (backUIType)
        {
            case EnumUIType.theBagUI:
                Utilities.SetObjIsActive(panel_Bag.gameObject, true);
                Utilities.SetObjIsActive(panel_Snatch.gameObject, false);
                Utilities.SetObjIsActive(panel_Team.gameObject, false);
                break;
            case EnumUIType.theSnatchUI:
            case EnumUIType.theArenaUI:
                Utilities.SetObjIsActive(panel_Snatch.gameObject, true);
                Utilities.SetObjIsActive(panel_Team.gameObject, false);
                Utilities.SetObjIsActive(panel_Bag.gameObject, false);
                break;
            case EnumUIType.theTeamUI:
                Utilities.SetObjIsActive(panel_Team.gameObject, true);
                Utilities.SetObjIsActive(panel_Snatch.gameObject, false);
                Utilities.SetObjIsActive(panel_Bag.gameObject, false);
                break;
            case EnumUIType.theOtherTeamUI:
                Utilities.SetObjIsActive(panel_Team.gameObject, false);
                Utilities.SetObjIsActive(panel_Snatch.gameObject, false);
                Utilities.SetObjIsActive(panel_Bag.gameObject, false);
                break;
        }
        for (int i = 0; i < sprite_Refining.Length; ++i)
        {
            sprite_Refining[i].gameObject.SetActive(false);
        }
        int min = 0;  //打开的属性条的数量
        Utilities.SetObjIsActive(lable_StrengthenLevel.gameObject, true);
        // Stays 0 when only a prototype is shown.
        lable_StrengthenLevel.text = string.Empty + 0;
        if(curTreasureData != null)
        {
            // The item's own prototype replaces whatever talismanPro held from an earlier call.
            talismanPro = curTreasureData.talismanPrototype;
       
            lable_StrengthenLevel.text = string.Empty + curTreasureData.StrengLevel;

            // With 5 marks and RefineLevel 2, marks 0 and 1 are shown and 2 to 4 hidden.
            for (int i = 0; i < sprite_Refining.Length; ++i)
            {
                if(i < curTreasureData.RefineLevel) 
                {
                    sprite_Refining[i].gameObject.SetActive(true);
                }
                else
                {
                    sprite_Refining[i].gameObject.SetActive(false);  
                }
            }

            float exitPro = 0f;
            foreach (KeyValuePair<int, float> pair in talismanPro.dicProperty)
            {
                exitPro = pair.Value;
                Utilities.SetObjIsActive(lable_baseProId[min].gameObject, true);
                Utilities.SetObjIsActive(lable_baseProValue[min].gameObject, true);

                //加上强化计算后的值
                if (talismanPro.dicIntensify.ContainsKey(pair.Key))
                {
                    // The strengthened value is base plus level times per-level gain, e.g. 0.05 +
                    // 3 × 0.01 = 0.08 at StrengLevel 3.
                    exitPro = pair.Value + (curTreasureData.StrengLevel * talismanPro.dicIntensify[pair.Key]);
                }

                // The percent-or-number choice tests the base value, not the strengthened one:
                // 0.08 prints "+8.00%", while base 100 with gain 10 at level 3 prints "+130".
                if (pair.Value < 5)//属性值小于5为万分比
                {
					lable_baseProValue[min].text = "+" + Convert.ToDouble((exitPro * 100)).ToString("0.00") + "%";
                }
                else//属性值大于5为数值
                {
					lable_baseProValue[min].text = "+" + exitPro;
                }
                lable_baseProId[min].text = LanguageManager.Instance.GetText(pair.Key);

                min++;
            }

            Utilities.SetObjIsActive(lable_RefiningProId.gameObject, true);
            Utilities.SetObjIsActive(lable_RefiningProValue.gameObject, true);
            //精炼属性
            if (curTreasureData.RefineLevel > 0)
            {
                // Both refining labels are overwritten for each entry, so only the last enumerated
                // entry of dictRefine stays on screen.
                foreach (KeyValuePair<int, int> pair in curTreasureData.dictRefine)
                {
                    lable_RefiningProId.text = LanguageManager.Instance.GetText(pair.Key); ;
                    if (pair.Value < 1)//属性值小于1为万分比
                    {
                        lable_RefiningProValue.text = "+" + (pair.Value) * 100 + "%";
                    }
                    else//属性值大于1为数值
                    {
                        lable_RefiningProValue.text = "+" + pair.Value;
                    }
                }
            }
            else
            {
                int refiningId = 0;
                // With no refining yet, the prototype's first refining property is named with a
                // value of 0; if it has none, both refining labels are hidden.
                if (curTreasureData.talismanPrototype.GetTalismanRefiningPro(out refiningId, out exitPro))
                {
                    lable_RefiningProId.text = string.Empty + LanguageManager.Instance.GetText(refiningId);
                    lable_RefiningProValue.text = string.Empty + 0;
                }
                else
                {
                    Utilities.SetObjIsActive(lable_RefiningProId.gameObject, false);
                    Utilities.SetObjIsActive(lable_RefiningProValue.gameObject, false);
                }
            }

            SetStarNum(talismanPro.Quality);
            
        }
        else if (talismanPro != null)
        {

            // Prototype-only path: no strengthening is added and the percent threshold is 1 rather
            // than 5, e.g. 0.2 prints "+20%".
            foreach (KeyValuePair<int, float> pair in talismanPro.dicProperty)
            {
                Utilities.SetObjIsActive(lable_baseProId[min].gameObject, true);
                Utilities.SetObjIsActive(lable_baseProValue[min].gameObject, true);

                lable_baseProId[min].text = LanguageManager.Instance.GetText(pair.Key);

                if (pair.Value < 1)//属性值小于1为万分比
                {
                    lable_baseProValue[min].text = "+" +pair.Value * 100 + "%";
                }
                else//属性值大于1为数值
                {
                    lable_baseProValue[min].text = "+" +pair.Value;
                }

                min++;
            }

			SetStarNum(talismanPro.Quality);
        }

        // From here talismanPro must be set by one of the two branches above.
        Utilities.SetObjIsActive(sprite_Head.gameObject, true);
        AtlasManager.SetSpriteName(sprite_Head, talismanPro.Icon);
        Utilities.SetObjIsActive(sprite_Back.gameObject, true);
        AtlasManager.SetSpriteName(sprite_Back, talismanPro.BackIcon1);
        Utilities.SetObjIsActive(lable_Name.gameObject, true);
        lable_Name.text = string.Empty + Utilities.GetQualityColorStr(talismanPro.Quality) + talismanPro.Name;

        Utilities.SetObjIsActive(lable_Desc.gameObject, true);
        lable_Desc.text = talismanPro.Desc;
        Utilities.SetObjIsActive(lable_Aptitude.gameObject, true);
        lable_Aptitude.text = string.Empty + talismanPro.Aptitude;
        Dictionary<int, float> exitproDic = null;
        min = 0;
        string tempText = string.Empty;
        // Each outer key is the strengthen level that unlocks its inner properties, and the key is
        // appended to the text as the unlock level.
        foreach (KeyValuePair<int, Dictionary<int,float>> pair in talismanPro.unlockPrototype)
        {
            exitproDic = pair.Value;
            foreach (KeyValuePair<int,float> MinPair in exitproDic)
            {
                // Inner entries of one level all write to the same row, so the last one wins; rows
                // past the array length are skipped.
                if (min < lable_UnLockProId.Length)
                {
                    Utilities.SetObjIsActive(lable_UnLockProId[min].gameObject, true);
                    Utilities.SetObjIsActive(lable_UnlockProValue[min].gameObject, true);

                    lable_UnLockProId[min].text = LanguageManager.Instance.GetText(MinPair.Key);
                    if (MinPair.Value < 1)//属性值小于1为万分比
                    {
                        lable_UnlockProValue[min].text = "+" + (MinPair.Value) * 100 + "%"
                            + "(" + pair.Key + "级解锁)";
                    }
                    else//属性值大于1为数值
                    {
                        lable_UnlockProValue[min].text = "+" + MinPair.Value
                            + "(" + pair.Key + "级解锁)";
                    }
                    tempText = lable_UnlockProValue[min].text;
                    // Green when the item's strengthen level has reached the unlock level, grey
                    // otherwise; a prototype-only view is always grey.
                    if (curTreasureData != null && curTreasureData.StrengLevel >= pair.Key)
                    {
                        lable_UnlockProValue[min].text = "[00FF00]" + tempText + "[-]";
                    }
                    else 
                    {
                        lable_UnlockProValue[min].text = "[3C3C3C]" + tempText + "[-]";
                    }
                }

            
            }
            // Advances once per unlock level, not per property.
            min++;
        }
        //羁绊信息
        HeroPrototype hero = null;
        FriendShipPrototype fsp = null;
        // This local is the character key for the HeroPrototype lookup and hides the field of the
        // same name inside this method.
        int heroId = 0;
        int fspId = 0;
        int i1 = 0;
        // Cells stack downward from y = -128.82 in steps of 90: -128.82, -218.82, -308.82 for the
        // first three fetters.
        float cellOffset = 90;
        Vector2 vfirst = new Vector2(0, -128.82f);
        vPos = Vector3.zero;
        foreach (KeyValuePair<int, int> pair in talismanPro.dicFetter)
        {
            fspId = pair.Value;
            heroId = pair.Key;

            fsp = PrototypeManager.Instance.GetPrototype<FriendShipPrototype>(fspId);
            hero = HeroPrototype.GetHeroProByCharactor(heroId);

            vPos.y = vfirst.y - (cellOffset * i1);
            GameObject objCell = NGUITools.AddChild(panel_Fetter.gameObject, objTreasureInfoCell);
            objCell.transform.localPosition = vPos;
            TreasureFetterInfoCell TFICell = objCell.GetComponent<TreasureFetterInfoCell>();
            // Each cell gets the friendship prototype looked up by the dictionary value and the
            // hero looked up by the key.
            TFICell.SetFetterInfo(fsp, hero);
            i1++;
        }
        // Tells listeners of "ui_Open_Result" that the screen has been filled, with the treasure
        // button-effect tag.
        Notification notification = new Notification("ui_Open_Result", this, ButtonEffecRespond.ButtonEffec_Treasure);
        notification.Send(false);
    }
    protected override void SetUI(params object[] uiParams)
    {
        // Needs at least the opener and the treasure; with fewer parameters only base.SetUI runs.
        if (uiParams != null && uiParams.Length > 1)
        {
            if (uiParams[0] is EnumUIType)//界面是从哪里打开的  当前界面是否在最上层（主界面除外）
            {
                backUIType = (EnumUIType)uiParams[0];

                // An opener of none turns on the scale tween for this screen.
                if (backUIType == EnumUIType.none)
                {
                    this.isTweenScal = true;
                }
            }
            // Any other type in uiParams[1] leaves both curTreasureData and talismanPro as they
            // were.
            if (uiParams[1] is TreasureItemData)
            {
                curTreasureData = (TreasureItemData)uiParams[1];
            }
            else if (uiParams[1] is TalismanPrototype)
            {
                curTreasureData = null;
                talismanPro = (TalismanPrototype)uiParams[1];
            }
            // Runs before heroId and partId are read; those are used only later, by the change
            // button.
            ShowTreasureInfo();

            if (backUIType == EnumUIType.theTeamUI || backUIType == EnumUIType.theOtherTeamUI)
            {
                // Unboxing needs the exact types, so a team opener must pass a boxed long hero id
                // and a boxed int slot id.
                heroId = (long)uiParams[2];
                partId = (int)uiParams[3];
            }
        }
        base.SetUI(uiParams);
    }
    /// <summary>
    /// 点击按钮 - 返回
    /// </summary>
    /// <param name="button"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Bag reopens the bag on its treasure list, none and Snatch just close this screen, Team
        // reopens the team screen, and any other opener, such as Arena or OtherTeam, is reopened
        // as is.
        if (backUIType == EnumUIType.theBagUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI, EnumBagUIListType.Bag_TreasureList);
        }
        else if (backUIType == EnumUIType.none || backUIType == EnumUIType.theSnatchUI)
        {
            UIManager.Instance.CloseMutexUI(this.GetUIType());
        }
        else if (backUIType == EnumUIType.theTeamUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, backUIType);
        }
    }
    /// <summary>
    /// 点击按钮 - 替换
    /// </summary>
    /// <param name="button"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void ButtonOnClick_Change(ButtonScript obj, object args, object param1, object param2)
    {
        // The change screen is opened first and then fetched from UIManager to receive the hero
        // and slot.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureChangeUI);
        TreasureChangeUIManager treasureChangeUI = UIManager.Instance.GetUI<TreasureChangeUIManager>(EnumUIType.theTreasureChangeUI);
        treasureChangeUI.SetEquipChangeUIData(EnumUIType.theTeamUI, heroId, partId);
    }
    /// <summary>
    /// 点击按钮 - 卸下
    /// </summary>
    /// <param name="button"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void ButtonOnClick_Disboard(ButtonScript obj, object args, object param1, object param2)
    {
        // Needs curTreasureData to be set; the item id goes out with a request whose reply reaches
        // ResponseUnEquipTalisman.
        Notification notification = new Notification("UnEquipTalisman", this, null);
        notification["talismanID"] = curTreasureData.ItemId;
        notification["notification_connect_ui"] = true;
        notification.Send(true, true);
    }
    /// <summary>
    /// 点击按钮 - 强化
    /// </summary>
    /// <param name="button"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    void ButtonOnClick_Strengthen(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureStrengthenUI);
        BagTreasureStrengthenUI bagTreasureStrengthen = UIManager.Instance.GetUI<BagTreasureStrengthenUI>(EnumUIType.theTreasureStrengthenUI);
        // Openers of none and OtherTeam are mapped to the bag as the strengthen screen's return
        // target.
        if (backUIType == EnumUIType.none || backUIType == EnumUIType.theOtherTeamUI)
        {
            bagTreasureStrengthen.SetTheItemUIData(EnumUIType.theBagUI, curTreasureData, true);
        }
        else
        {
            bagTreasureStrengthen.SetTheItemUIData(backUIType, curTreasureData, true);
        }
    }
    /// <summary>
    /// 点击按钮 - 精炼
    /// </summary>
    void ButtonOnClick_Refine(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureRefiningUI);
        TreasureRefiningUI treasureRefiningUI = UIManager.Instance.GetUI<TreasureRefiningUI>(EnumUIType.theTreasureRefiningUI);
        // The same mapping of none and OtherTeam to the bag is used as the refining screen's
        // return target.
        if (backUIType == EnumUIType.none || backUIType == EnumUIType.theOtherTeamUI)
        {
            treasureRefiningUI.SetTreasureRefiningData(EnumUIType.theBagUI, curTreasureData);
        }
        else
        {
            treasureRefiningUI.SetTreasureRefiningData(backUIType, curTreasureData);
        }
    }
    /// <summary>
    /// 宝物换降
    /// </summary>
    /// <param name="notify"></param>
    void ResponseUnEquipTalisman(Notification notify)
    {
        GameDebug.Log("宝物卸下成功！！！！");
        Dictionary<string, object> treasureData = notify.Content as Dictionary<string, object>;
        // The reply content is passed to BagModule as a string-keyed dictionary; any other content
        // type becomes null through the as cast.
        bagModule.UnEquipTalismanData(treasureData);

        // After unequipping, the team screen is reopened in place of this one.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
    }

	void SetStarNum(int starNum)
	{
		Transform tranPar = sprite_Star[0].transform.parent;
		// Resetting first keeps repeated calls from adding up the shift.
		tranPar.localPosition = starSrcPos;
		for (int i = 0; i < sprite_Star.Length; ++i)
		{
			sprite_Star[i].gameObject.SetActive(false);
			// Every star is hidden first and then the first starNum are shown, so any count above
			// the array length shows all of them.
			if (i < starNum)
			{
				sprite_Star[i].gameObject.SetActive(true);
			}
		}
		//调整位置
		if (sprite_Star.Length > 0)
		{
			// The row shifts right by half the hidden stars' width, e.g. 5 stars, quality 3 and x
			// scale 30 give (5 − 3) × 0.5 × 31 = 31.
			float offsetX = (sprite_Star.Length - starNum) * 0.5f * (sprite_Star[0].transform.localScale.x + 1);
			Vector3 pos = new Vector3(tranPar.localPosition.x,tranPar.localPosition.y,tranPar.localPosition.z);
			pos.x = tranPar.localPosition.x + offsetX;
			tranPar.localPosition = pos;
		}
	}
}
