/*
 * Shows one treasure's details, either an owned item or a bare prototype, for treasures shown
 * without fetter, refining or unlock sections. SetUI stores the opener and the treasure, then
 * ShowTreasureInfo hides the base rows, refills them and calls SetTalismanInfo for the icon, name,
 * stars and the bag strengthen button. One property key is shown as accumulated experience instead
 * of a stat. Back, change and strengthen buttons route as in the fetter version, and an unequip
 * request is answered by ResponseUnEquipTalisman, registered in OnLoad and removed in OnRelease.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureNoFetterInfoUI : BaseUI
{
    public UIPanel panel_Team;
    public UIPanel panel_Bag;
    public UIPanel panel_Snatch;

    public UISprite sprite_Head;
	public UISprite sprite_Back;

    public UIButton button_TeamChange;
    public UIButton button_TeamDisboard;
    public UIButton button_TeamStrengthen;
    public UIButton button_BagStrengthen;
    public UIButton button_SnatchConfirm;
    public UIButton button_Back;

    public UILabel lable_Name;
    public UILabel lable_Desc;
    public UILabel lable_Aptitude;
    public UILabel lable_StrengthenLevel;

    /// <summary>
    /// Filled in dicProperty order with one counter, so the prototype must not have more properties
    /// than these slots.
    /// </summary>
    public UILabel[] lable_baseProId = new UILabel[3];
    public UILabel[] lable_baseProValue = new UILabel[3];
    
    public UISprite[] sprite_Star;

    /// <summary>
    /// Read from uiParams[2] and [3] only for team openers and passed to the change screen.
    /// </summary>
    private long heroId = 0;
    private int partId = 0;

    BagModule bagModule;
    GameObject objTreasureInfoCell = null;//羁绊Cell对象
    //宝物信息
    TreasureItemData curTreasureData;
    /// <summary>
    /// Taken from curTreasureData when one is set, otherwise supplied through SetUI;
    /// SetTalismanInfo reads this field.
    /// </summary>
    TalismanPrototype talismanPro = null;

    int index = 0;
    /// <summary>
    /// 从哪个UI打开的
    /// </summary>
    EnumUIType backUIType = EnumUIType.none;

	/// <summary>
	/// Saved in OnLoad so SetStarNum can reset the star row before offsetting it.
	/// </summary>
	Vector3 starSrcPos = Vector3.zero;
    /// <summary>
    /// 既定UI类型，用于界面的初始化
    /// </summary>
    /// <returns></returns>

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theNoFetterTreasureInfoUI;
    }


    protected override void OnLoad()
    {
        // Captured before any SetStarNum call has moved the parent.
        starSrcPos = sprite_Star[0].transform.parent.localPosition;

        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        // The snatch confirm button shares the Back handler.
        UIManager.SetButtonEventHandler(button_SnatchConfirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_TeamChange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Change, null, null);
        UIManager.SetButtonEventHandler(button_TeamDisboard.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Disboard, null, null);
        UIManager.SetButtonEventHandler(button_TeamStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Strengthen, null, null);
        UIManager.SetButtonEventHandler(button_BagStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Strengthen, null, null);

        // The reply to ButtonOnClick_Disboard's request arrives here; OnRelease removes the same
        // handler.
        MessageController.Instance.AddNotification("UnEquipTalisman", ResponseUnEquipTalisman);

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

        Vector3 vPos = Vector3.zero;
        // Snatch and Arena share a panel, OtherTeam hides all three, and other openers leave the
        // panels untouched.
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
        
        // Rows are hidden first so that a previous treasure with more properties leaves no stale
        // rows.
        for (int i = 0; i < lable_baseProId.Length; i++)
        {
            lable_baseProId[i].gameObject.SetActive(false);
            lable_baseProValue[i].gameObject.SetActive(false);
        }

        lable_StrengthenLevel.text = string.Empty + 0;
        if (curTreasureData != null)
        {
            talismanPro = curTreasureData.talismanPrototype;
       
            lable_StrengthenLevel.text = string.Empty + curTreasureData.StrengLevel;

            int min = 0;  //打开的属性条的数量

            float exitPro = 0f;
            foreach (KeyValuePair<int, float> pair in talismanPro.dicProperty)
            {
                exitPro = pair.Value;
                lable_baseProId[min].gameObject.SetActive(true);
                lable_baseProValue[min].gameObject.SetActive(true);

                //加上强化计算后的值
                if (talismanPro.dicIntensify.ContainsKey(pair.Key))
                {
                    // Strengthened value is base plus level times per-level gain, e.g. 0.05 + 4 ×
                    // 0.01 = 0.09.
                    exitPro = pair.Value + (curTreasureData.StrengLevel * talismanPro.dicIntensify[pair.Key]);
                }

                // The test uses the strengthened value, so 0.09 prints as 0.09 × 100 followed by
                // "%" with no fixed rounding, while 5 or more falls to the branches below.
                if (exitPro < 5)//属性值小于5为万分比
                {
                    lable_baseProValue[min].text = "+" + exitPro * 100 + "%";
                }
                else if(pair.Key == 1000308)
                {
                    int cumulativeEXP = 0;
                    if(curTreasureData.talismanPrototype.dictExp.ContainsKey(100063))
                    {
                        cumulativeEXP = curTreasureData.talismanPrototype.dictExp[100063];
                    }
                    cumulativeEXP += curTreasureData.CumulativeExp;//强化所用的经验
                    lable_baseProValue[min].text = "+" + cumulativeEXP;
                }
                else//属性值大于5为数值
                {
                    lable_baseProValue[min].text = "+" + exitPro;
                }
                lable_baseProId[min].text = LanguageManager.Instance.GetText(pair.Key);

                min++;
            }

            SetTalismanInfo(talismanPro);
            
        }
        else if (talismanPro != null)
        {
            // Prototype-only path: no strengthening is added, the threshold is 1, and values carry
            // no "+" sign, e.g. 0.2 prints "20%".
            int min = 0;  //打开的属性条的数量
			foreach (KeyValuePair<int, float> pair in talismanPro.dicProperty)
            {
                lable_baseProId[min].gameObject.SetActive(true);
                lable_baseProValue[min].gameObject.SetActive(true);

                lable_baseProId[min].text = LanguageManager.Instance.GetText(pair.Key);

                if (pair.Value < 1)//属性值小于1为万分比
                {
                    lable_baseProValue[min].text = string.Empty + pair.Value * 100 + "%";
                }
                else//属性值大于1为数值
                {
                    lable_baseProValue[min].text = string.Empty + pair.Value;
                }

                min++;
            }

            SetTalismanInfo(talismanPro);
        }


          
        // Tells "ui_Open_Result" listeners the screen is filled, passing the treasure
        // button-effect tag.
        Notification notification = new Notification("ui_Open_Result", this, ButtonEffecRespond.ButtonEffec_Treasure);
        notification.Send(false);
    }

	void SetTalismanInfo(TalismanPrototype talismanProInfo)
	{
		// The null test is on the argument while the body reads the field; every caller here
		// passes talismanPro, so both are the same prototype.
		if(null != talismanProInfo)
		{
	        AtlasManager.SetSpriteName(sprite_Head, talismanPro.Icon);
	   		AtlasManager.SetSpriteName(sprite_Back, talismanPro.BackIcon1);
	        lable_Name.text = string.Empty + Utilities.GetQualityColorStr(talismanPro.Quality) 
				+ talismanPro.Name;
	        lable_Desc.text = talismanPro.Desc;
	        lable_Aptitude.text = string.Empty + talismanPro.Aptitude;
			SetStarNum(talismanPro.Quality);
	
			// Non-upgradable treasures hide the bag upgrade button; upgradable ones show it.
			button_BagStrengthen.gameObject.SetActive(talismanPro.IsCanIntensify);
        }
	}

    /// <summary>
    /// Shows the label and tints it grey when the current level is below the target; at or above it
    /// the colour is left as it was.
    /// </summary>
    void SetUnlockProColor(UILabel lablePro, int curLevel, int targetlevel)
    {
        lablePro.gameObject.SetActive(true);
        if (curLevel < targetlevel)
        {
            lablePro.color = Color.gray;
        }
    }
    protected override void SetUI(params object[] uiParams)
    {
        // Needs at least the opener and the treasure; with fewer parameters only base.SetUI runs.
        if (uiParams != null && uiParams.Length > 1)
        {
            if (uiParams[0] is EnumUIType)//界面是从哪里打开的  当前界面是否在最上层（主界面除外）
            {
                backUIType = (EnumUIType)uiParams[0];
                
                if (backUIType == EnumUIType.none)
                {
                    this.isTweenScal = true;
                }
            }
            // Any other type in uiParams[1] keeps the previous curTreasureData and talismanPro.
            if (uiParams[1] is TreasureItemData)
            {
                curTreasureData = (TreasureItemData)uiParams[1];
            }
            else if (uiParams[1] is TalismanPrototype)
            {
                curTreasureData = null;
                talismanPro = (TalismanPrototype)uiParams[1];
            }
            // Runs before heroId and partId are read; only the change button uses them later.
            ShowTreasureInfo();

            if (backUIType == EnumUIType.theTeamUI || backUIType == EnumUIType.theOtherTeamUI)
            {
                // Unboxing needs exact types: a boxed long hero id and a boxed int slot id.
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
        // Bag returns to its treasure list, none and Snatch close this screen, Team and OtherTeam
        // reopen their screens with false, and anything else is reopened as is.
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
        else if (backUIType == EnumUIType.theOtherTeamUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theOtherTeamUI, false);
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
        // The change screen is opened, then fetched from UIManager to receive the hero and slot.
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
        // Needs curTreasureData to be set; its item id goes with the request answered by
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
    /// 宝物换降
    /// </summary>
    /// <param name="notify"></param>
    void ResponseUnEquipTalisman(Notification notify)
    {
        GameDebug.Log("宝物卸下成功！！！！");
        Dictionary<string, object> treasureData = notify.Content as Dictionary<string, object>;
        // Reply content goes to BagModule as a string-keyed dictionary, and becomes null through
        // the as cast if it is some other type.
        bagModule.UnEquipTalismanData(treasureData);

        // After unequipping, the team screen is reopened in place of this one.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
    }

	void SetStarNum(int starNum)
	{
		Transform tranPar = sprite_Star[0].transform.parent;
		// Reset before offsetting so repeated calls do not add up the shift.
		tranPar.localPosition = starSrcPos;
		for (int i = 0; i < sprite_Star.Length; ++i)
		{
			sprite_Star[i].gameObject.SetActive(false);
			if (i < starNum)
			{
				sprite_Star[i].gameObject.SetActive(true);
			}
		}
		//调整位置
		if (sprite_Star.Length > 0)
		{
			// Shifts right by half the hidden stars' width, e.g. 4 stars, quality 2 and x scale 20
			// give 2 × 0.5 × 21 = 21.
			float offsetX = (sprite_Star.Length - starNum) * 0.5f * (sprite_Star[0].transform.localScale.x + 1);
			Vector3 pos = new Vector3(tranPar.localPosition.x,tranPar.localPosition.y,tranPar.localPosition.z);
			pos.x = tranPar.localPosition.x + offsetX;
			tranPar.localPosition = pos;
		}
	}
}
