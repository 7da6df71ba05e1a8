/*
 * Provides a formation screen where heroes in troop slots are dragged onto other slots to swap
 * positions. On load, each hero button records its home position, a hit rect around it, and an
 * initial button-to-slot mapping. On start, a model is spawned under each occupied slot's button.
 * A press records which button and slot are involved, dragging moves the button, and release finds
 * the slot under it. The same slot snaps the button back; another slot sends a ChangeTroops
 * request. The ChangeTroops response reloads troop data, swaps the two buttons with tweens and
 * refreshes the info panels. Closing sends BattleTeamUIBuzhen_Close, which BattleTeamUI uses to
 * show its control panel again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 出战队伍布阵界面
/// </summary>
public class BattleTeamUIBuzhen : BaseUI
{
    public UIButton button_Close;
    public UIButton[] button_Hero;
    public UIPanel[] panel_Info;
    public UILabel[] label_Level;
    public UILabel[] label_JingJie;
    public UILabel[] label_Name;
    public UISprite[] sprite_Icon;
    public UISprite[] sprite_BackIcon;

    private BattleTeamModule battleTeamModule;

    /// <summary>
    /// currButtonIndex is the pressed button and currPosIndex is the slot it stood in at press
    /// time. Both are set on press and read on release and in ChangePosition.
    /// </summary>
    private int currButtonIndex;
    /// <summary>
    /// toButtonIndex is the button currently standing in the target slot; ChangePosition resolves
    /// it.
    /// </summary>
    private int toButtonIndex;
    private int currPosIndex;
    /// <summary>
    /// toPosIndex is the target slot chosen by GotMove.
    /// </summary>
    private int toPosIndex;

    /// <summary>
    /// Home position of each slot, keyed by slot index and captured once at load.
    /// </summary>
    public Dictionary<int, Vector3> dicButtonPos = new Dictionary<int, Vector3>();
    public Dictionary<int, LBRect> dicButtonRect = new Dictionary<int, LBRect>();
    /// <summary>
    /// Model per button index, null where the slot was empty at start. Handlers use the null check
    /// to ignore empty buttons.
    /// </summary>
    private Dictionary<int, GameObject> dicAddHero = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps each button index to the slot it currently occupies. It starts as identity (i to i) and
    /// changes on every swap.
    /// </summary>
    private Dictionary<int, int> dicButtonIndex = new Dictionary<int, int>();

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTeamUIBuzhen;
    }

    protected override void OnLoad()
    {
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        MessageController.Instance.AddNotification("ChangeTroops", new ControllerHandler(ResponseTroopsData));

        SetButtonsPos();
        base.OnLoad();
    }

    private void SetButtonsPos()
    {
        dicButtonPos.Clear();

        for (int i = 0; i < button_Hero.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_Hero[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Hero, i);
            UIManager.SetButtonEventHandler(button_Hero[i].gameObject, EnumButtonEvent.OnPress, ButtonOnPress_Hero, i);
            UIManager.SetButtonEventHandler(button_Hero[i].gameObject, EnumButtonEvent.OnDrag, ButtonOnDrag_Hero, i);
            UIManager.SetButtonEventHandler(button_Hero[i].gameObject, EnumButtonEvent.OnDrop, ButtonOnDrop_Hero, i);

            dicButtonPos.Add(i, button_Hero[i].transform.localPosition);
            // The hit rect is taken from each button's starting position. Rects stay fixed to the
            // slots while buttons move.
            dicButtonRect.Add(i, new LBRect(button_Hero[i].transform.localPosition.x - 33, button_Hero[i].transform.localPosition.y - 50, 66, 100));
            dicButtonIndex.Add(i, i);
        }
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnStart()
    {
        RefreshTroopsList();
        base.OnStart();
    }

    protected override void OnRelease()
    {
        dicButtonPos = null;
        dicButtonRect = null;
        dicAddHero = null;
        dicButtonIndex = null;

        MessageController.Instance.RemoveNotification("ChangeTroops", new ControllerHandler(ResponseTroopsData));
        base.OnRelease();
    }

    //刷新布阵英雄出现列表
    private void RefreshTroopsList()
    {
        for (int i = 0; i < battleTeamModule.GetTroopsHeroList().Count; i++)
        {
            long tempHeroId = battleTeamModule.GetTroopsHeroList()[i];
            GameObject obj = null;
            if (tempHeroId != 0)
            {
                ItemData heroItemData = battleTeamModule.GetHeroItemData(tempHeroId);

                // The model uses half the prototype's UI scale on x and y.
                Vector3 tempScal = heroItemData.heroPrototype.UIScal;
                tempScal.x = tempScal.x * 0.5f;
                tempScal.y = tempScal.y * 0.5f;
                tempScal.z = tempScal.y;

                obj = Utilities.CreateUIModel(8, button_Hero[i].gameObject, heroItemData.HeroPrefabPath, tempScal, false);
                obj.transform.localPosition = new Vector3(0f, -50f, -30f);
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            // Every list index gets an entry, including null for hero id 0. This keeps dicAddHero
            // aligned with button indices.
            dicAddHero.Add(i, obj);

        }
        SetHeroInfoData();
        for (int i = 0; i < dicAddHero.Count; i++)
        {
            if (dicAddHero[i] != null)
            {
                // Each model turns to 180 degrees around y over 5 seconds, starting after a 1
                // second delay.
                iTween.RotateTo(dicAddHero[i], iTween.Hash("rotation", new Vector3(0f, 180f, 0f), "islocal", true, "time", 5f, "delay", 1f));
            }
        }
    }

    //改变位置
    private void ChangePosition()
    {
        // Finds the button whose current slot is the target. Example: button 0 in slot 0 is
        // dropped on slot 2, held by button 2. The map becomes 0→2 and 2→0. Button 0 tweens to
        // slot 2's home position and button 2 to slot 0's.
        foreach (KeyValuePair<int, int> kv in dicButtonIndex)
        {
            if (kv.Value == toPosIndex)
            {
                toButtonIndex = kv.Key;
            }
        }
        dicButtonIndex[currButtonIndex] = toPosIndex;
        dicButtonIndex[toButtonIndex] = currPosIndex;

        iTween.MoveTo(button_Hero[currButtonIndex].gameObject, iTween.Hash("position", dicButtonPos[toPosIndex], "islocal", true, "delay", 0f, "time", 0.5f));
        iTween.MoveTo(button_Hero[toButtonIndex].gameObject, iTween.Hash("position", dicButtonPos[currPosIndex], "islocal", true, "delay", 0f, "time", 0.5f));

    }

    #region--------按钮点击及区域判断--------
    //关闭按钮
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // After closing, the notification lets BattleTeamUI restore its control panel.
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theTeamUIBuzhen });
        //通知关闭布阵界面
        MessageController.Instance.SendNotification("BattleTeamUIBuzhen_Close", this,null);
    }
    //按钮选中英雄
    private void ButtonOnClick_Hero(ButtonScript obj, object args, object param1, object param2)
    {
        int index = (int)param1;
        // Empty slots have no model and ignore clicks.
        if (dicAddHero[index] == null)
            return;

    }
    //按钮按下
    private void ButtonOnPress_Hero(ButtonScript obj, object args, object param1, object param2)
    {
        int index = (int)param1;
        if (dicAddHero[index] == null)
            return;
        GameDebug.Log("ButtonOnPress_Hero = " + index);
        // args is the press state. Pressing down records the button and its slot; releasing
        // resolves the drop through GotMove.
        bool isDown = (bool)args;
        if (isDown)
        {
            currButtonIndex = index;
            currPosIndex = dicButtonIndex[currButtonIndex];
        }
        else
        {
            GotMove();
        }
    }
    //按钮拖动
    private void ButtonOnDrag_Hero(ButtonScript obj, object args, object param1, object param2)
    {
        int index = (int)param1;
        if (dicAddHero[index] == null)
            return;
        // args carries the 2D drag delta, scaled by the game's drag factor and added to the
        // button's local position.
        button_Hero[index].transform.localPosition += ((Vector3)(Vector2)args) * Game.Instance.dragDeltaOff;

    }
    //按钮放置
    private void ButtonOnDrop_Hero(ButtonScript obj, object args, object param1, object param2)
    {
        int index = (int)param1;
    }

    //检查拖动到指定位置
    private int CheckRectIndex(int currButtonIndex, int currPosIndex)
    {
        // The first slot rect containing the button's current position wins, including the
        // button's own slot rect. If no rect matches, the original slot is returned, so a drop
        // outside every slot snaps back.
        foreach (KeyValuePair<int, LBRect> kv in dicButtonRect)
        {
            Vector3 pos = button_Hero[currButtonIndex].transform.localPosition;
            if (kv.Value.Contains(pos))
            {
                return kv.Key;
            }
        }
        return currPosIndex;
    }

    //移动选中格子的位置
    private void GotMove()
    {

        int selectPosIndex = CheckRectIndex(currButtonIndex, currPosIndex);
        GameDebug.Log("CheckRectIndex index = " + selectPosIndex);
        toPosIndex = selectPosIndex;
        if (currPosIndex == toPosIndex)
        {
            // Dropped on its own slot or outside all slots: the button tweens back home over 0.5
            // seconds.
            iTween.MoveTo(button_Hero[currButtonIndex].gameObject, iTween.Hash("position", dicButtonPos[currPosIndex], "islocal", true, "delay", 0f, "time", 0.5f));
        }
        else
        {
            Notification requestTroopNotification = new Notification("ChangeTroops", this);
            requestTroopNotification["notification_connect_ui"] = true;
            // The hero id comes from the troop list entry at the slot the hero stood in, and the
            // target slot is sent as the position. The swap happens only when the ChangeTroops
            // response arrives.
            requestTroopNotification["heroID"] = battleTeamModule.GetTroopsHeroList()[currPosIndex];
            requestTroopNotification["postion"] = toPosIndex;
            requestTroopNotification.Send();
        }
    }

    #endregion

    //监听返回布阵英雄的数据
    private void ResponseTroopsData(Notification notify)
    {
        GameDebug.Log("武将上阵成功！！！！");
        Dictionary<string, object> HeroData = notify.Content as Dictionary<string, object>;
        // Troop data is reloaded first so that the info refresh below reads the updated list.
        // ChangePosition reuses the indices stored by the last GotMove.
        battleTeamModule.LoadHeroTroopsData(HeroData);

        ChangePosition();
        SetHeroInfoData();
    }

    //设置布阵武将的信息
    private void SetHeroInfoData()
    {
        // Info panels are indexed by troop list position. A panel is hidden where the hero id is
        // 0.
        for (int i = 0; i < battleTeamModule.GetTroopsHeroList().Count; i++)
        {
            long tempHeroId = battleTeamModule.GetTroopsHeroList()[i];
            if (tempHeroId == 0)
                panel_Info[i].gameObject.SetActive(false);
            else
            {
                ItemData heroItemData = battleTeamModule.GetHeroItemData(tempHeroId);
                panel_Info[i].gameObject.SetActive(true);

                label_Level[i].text = "" + heroItemData.Level;
                label_JingJie[i].text = "" + heroItemData.ClassLevel;
                // Quality is 1-based and indexes the sprite name arrays, so quality 3 uses element
                // 2.
                AtlasManager.SetSpriteName(sprite_Icon[i], SpriteNamesList.HeroInfoHeadBackIcon[heroItemData.heroPrototype.Quality - 1]);
                AtlasManager.SetSpriteName(sprite_BackIcon[i], SpriteNamesList.HeroInfoHeadBackBoxIcon[heroItemData.heroPrototype.Quality - 1]);

                //伙伴名称
                if (heroItemData.Type == ItemType.TYPE_HERO)
                    label_Name[i].text = Utilities.GetQualityColorStr(heroItemData.heroPrototype.Quality) +
                    heroItemData.heroPrototype.Name;
                else
                    label_Name[i].text = Utilities.GetQualityColorStr(heroItemData.heroPrototype.Quality) +
                        PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
            }

        }

    }

}
