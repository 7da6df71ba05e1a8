/*
 * Runs a two-tab hero screen: a list of owned heroes and a list of hero soul shards. OnLoad wires
 * the buttons and tab checkboxes, subscribes to notifications, records the scroll start positions
 * and builds one object pool per tab, sized to the current counts. Switching tabs clears the other
 * tab's cells and rebuilds the chosen list. The first four cells spawn at once and slide in from
 * the side, and a coroutine spawns the rest one per frame while a wait UI is open. Bag expansion
 * and shard compounding send server notifications, and their responses update module data and
 * redraw the screen. OnRelease removes the same subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroUI : BaseUI 
{
    HeroModule heroModule = null;
    BattleTeamModule battleTeamModule;

    //------------------------------------------------------
    //--UI
    public UIPanel panel_HeroList;
    public UIPanel panel_HeroSoulList;

	public UICheckbox checkbox_HeroList;
	public UICheckbox checkbox_SoulList;

	public UIButton button_Expand;
    public UIButton button_Sell;

	/// <summary>
	/// Container for the hero count label; it is visible only on the hero tab.
	/// </summary>
	public GameObject obj_GuidNum;
    public UILabel label_GuidNum;

    public UISprite sprite_Sign;
    public UILabel lable_Num;
    //--List
    UIDraggablePanel dragHeroPanel;
    UIDraggablePanel dragHeroSoulPanel;
    //------------------------------------------------------
    //--Data
    EnumHeroUIListType currListType = EnumHeroUIListType.heroList;
    //============================================================
    Vector3 dragHeroSrcPos = Vector3.zero;
    Vector3 dragHeroSoulSrcPos = Vector3.zero;  
    //-----------------------
    float cellPosY = -70;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theHeroUI;
    }

    protected override void OnLoad()
    {
        dragHeroPanel = panel_HeroList.GetComponent<UIDraggablePanel>();
        dragHeroSoulPanel = panel_HeroSoulList.GetComponent<UIDraggablePanel>();

        // Read before any list is built, so the positions are the panels' untouched starting
        // offsets.
        dragHeroSrcPos = dragHeroPanel.transform.localPosition;
        dragHeroSoulSrcPos = dragHeroSoulPanel.transform.localPosition;

        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

        UIManager.SetButtonEventHandler(button_Expand.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Expand, null, null);
        UIManager.SetButtonEventHandler(button_Sell.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sell, null, null);

        // param1 carries the tab enum, so one handler serves both tab checkboxes.
        UIManager.SetButtonEventHandler(checkbox_HeroList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, (object)EnumHeroUIListType.heroList, null);
        UIManager.SetButtonEventHandler(checkbox_SoulList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, (object)EnumHeroUIListType.heroSoulList, null);

        // Each subscription here is removed in OnRelease with the same handler.
        MessageController.Instance.AddNotification("ExpandHeroBag", ResponseExpandHeroData);
        MessageController.Instance.AddNotification("CompoundHero", ResponseCompoundHeroData);

        MessageController.Instance.AddNotification("ui_newItem_acquire", ItemRefresh);
        RefreshSign();

        // Pools must exist before SetCheckOnTabState spawns any cells from them.
        ObjectPoolLoadHero();
        ObjectPoolLoadHeroSoul();
		
		base.OnLoad();
    }

    protected override void SetUI( params System.Object[] uiParams)
    {
        // The first parameter is used only when it is a boxed EnumHeroUIListType; anything else
        // keeps the current tab.
        if (uiParams != null && uiParams.Length > 0 && uiParams[0] is EnumHeroUIListType)
        {
            currListType = (EnumHeroUIListType)uiParams[0];
            // Opening straight on the soul tab sets the tab checkboxes and hides the hero-only
            // controls before the lists are drawn.
            if (currListType == EnumHeroUIListType.heroSoulList)
            {
                checkbox_HeroList.isChecked = false;
                checkbox_SoulList.isChecked = true;

                button_Expand.gameObject.SetActive(false);
                button_Sell.gameObject.SetActive(false);
                obj_GuidNum.gameObject.SetActive(false);

            }
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        SetCheckOnTabState(currListType);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ExpandHeroBag", ResponseExpandHeroData);
        MessageController.Instance.RemoveNotification("CompoundHero", ResponseCompoundHeroData);

        MessageController.Instance.RemoveNotification("ui_newItem_acquire", ItemRefresh);

        base.OnRelease();
    }

    /// <summary>
    /// Only the hero tab has a count. It shows the current count over the bag maximum, for example
    /// "12/50"; on the soul tab the label is left as it is.
    /// </summary>
    void SetGuidNum()
    {
        switch (currListType)
        {
            case EnumHeroUIListType.heroList:
                label_GuidNum.text = heroModule.GetHeroListGuidNum() + "/" + heroModule.heroMaxGuidNum;
                break;
        }

    }


    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // A click on the tab that is already active returns early, so the list is not rebuilt
        // without need.
        if (currListType == (EnumHeroUIListType)param1)
        {
            return;
        }
        SetCheckOnTabState((EnumHeroUIListType)(int)param1);
    }

    /// <summary>
    /// Stores the tab, then destroys the other tab's cells before rebuilding the chosen one, so
    /// only one list's cells exist at a time.
    /// </summary>
    private void SetCheckOnTabState(EnumHeroUIListType param)
    {
        currListType = param;
        switch (param)
        {
            case EnumHeroUIListType.heroList:
                ClearHeroSoulListItem();
                button_Expand.gameObject.SetActive(true);
                button_Sell.gameObject.SetActive(true);
                panel_HeroList.gameObject.SetActive(true);
                panel_HeroSoulList.gameObject.SetActive(false);
                obj_GuidNum.gameObject.SetActive(true);
                RefreshHeroList(null);
                SetGuidNum();
                break;
            case EnumHeroUIListType.heroSoulList:
                ClearHeroListItem();
                button_Expand.gameObject.SetActive(false);
                button_Sell.gameObject.SetActive(false);
                panel_HeroSoulList.gameObject.SetActive(true);
                panel_HeroList.gameObject.SetActive(false);
                obj_GuidNum.gameObject.SetActive(false);
                RefreshHeroSoulList(null);
                break;
        }

    }

    private void ButtonOnClick_Expand(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Gold is stored as a string property and parsed before it is compared with the expansion
        // cost.
        int userGold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if (userGold >= heroModule.HeroBagExpandCost)
        {
            // If the player can pay, a confirm dialog shows the cost and calls
            // ButtonOnClick_ExpandConfire only on confirmation. If not, the recharge UI opens.
            String content = String.Format(LanguageManager.Instance.GetText(1000307), heroModule.HeroBagExpandCost);
            UIManager.Instance.OpenDoubleMessageBox(content, ButtonOnClick_ExpandConfire, null);
        }
        else
        {
            RechargeModule.OpenRechargeUI();
        }  
    }

    private void ButtonOnClick_ExpandConfire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The server reply comes back through ResponseExpandHeroData, which was registered in
        // OnLoad.
        Notification notification = new Notification("ExpandHeroBag", this, null);
        notification["notification_connect_ui"] = true;
        notification.Send(true, true, null);
    }

    private void ResponseExpandHeroData(Notification notify)
    {
        GameDebug.Log("扩充英雄成功！！！！");
        Dictionary<String, object> data = notify.Content as Dictionary<string, object>;
        // Takes the new bag size from the response's "maxSellNum" entry, then redraws the count
        // label.
        heroModule.heroMaxGuidNum = int.Parse(data["maxSellNum"].ToString());
        SetGuidNum();
    }

    private void ButtonOnClick_Sell(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The sell screen opens only when the level check passes; otherwise the click does
        // nothing.
        if (LevelLimitManager.Instance.CheckOpenSellItem() == true)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.hero);
        }
        
    }

    /// <summary>
    /// Destroys any earlier pool holder under the Game object and despawns the "HeroUI" pool. It
    /// then creates a fresh holder and pool and preloads as many cell prefabs as the player has
    /// heroes.
    /// </summary>
    void ObjectPoolLoadHero()
    {
        Transform pool = Game.Instance.gameObject.transform.FindChild("HeroUIPoolManager");
        if (pool != null)
        {
            UnityEngine.Object.DestroyImmediate(pool.gameObject);
        }
        ObjectPoolManager.Instance.DespawnAll("HeroUI");

        GameObject poolObject = new GameObject();
        poolObject.name = "HeroUIPoolManager";
        poolObject.transform.parent = Game.Instance.gameObject.transform;
        PathologicalGames.SpawnPool spawnPool = ObjectPoolManager.Instance.CreatePool("HeroUI", poolObject);

        List<HeroItemData> tempHeroList = heroModule.GetHeroList();
        ObjectPoolManager.Instance.New("HeroUI", "Prefabs/UI/Control/TheHeroUICell", tempHeroList.Count);
        // Turns on timed preloading for every prefab pool in the spawn pool, using the frame count
        // and delay set here.
        for (int i = 0; i < spawnPool._perPrefabPoolOptions.Count; i++)
        {
            spawnPool._perPrefabPoolOptions[i].preloadTime = true;
            spawnPool._perPrefabPoolOptions[i].preloadFrames = 1;
            spawnPool._perPrefabPoolOptions[i].preloadDelay = 0.1f;
        }
    }

    /// <summary>
    /// Same pool rebuild as ObjectPoolLoadHero for the soul tab, sized by the sorted shard list.
    /// </summary>
    void ObjectPoolLoadHeroSoul()
    {
        Transform pool = Game.Instance.gameObject.transform.FindChild("HeroSoulUIPoolManager");
        if (pool != null)
        {
            UnityEngine.Object.DestroyImmediate(pool.gameObject);
        }
        ObjectPoolManager.Instance.DespawnAll("HeroSoulUI");

        GameObject poolObject = new GameObject();
        poolObject.name = "HeroSoulUIPoolManager";
        poolObject.transform.parent = Game.Instance.gameObject.transform;
        PathologicalGames.SpawnPool spawnPool = ObjectPoolManager.Instance.CreatePool("HeroSoulUI", poolObject);

        List<HeroShardItemData> tempHeroShardList = heroModule.GetHeroShardSortList();
        ObjectPoolManager.Instance.New("HeroSoulUI", "Prefabs/UI/Control/TheHeroUISoulCell", tempHeroShardList.Count);
        for (int i = 0; i < spawnPool._perPrefabPoolOptions.Count; i++)
        {
            spawnPool._perPrefabPoolOptions[i].preloadTime = true;
            spawnPool._perPrefabPoolOptions[i].preloadFrames = 1;
            spawnPool._perPrefabPoolOptions[i].preloadDelay = 0.1f;
        }
    }

    //=================================================================
    void RefreshHeroList(Notification notify)
    {
        //对于英雄系统我们需要做分波刷新 先显示几个等待时间 然后在显示其他的 缓解游戏卡顿
        UIManager.Instance.OpenInterfaceWaitUI();
        // Stops a staggered load that is still running, so two coroutines do not fill the panel at
        // once. It also stops any other coroutine on this behaviour.
        StopAllCoroutines();

        ClearHeroListItem();

        dragHeroPanel.SetDragPanelPos(dragHeroSrcPos);

        float Y = 105;
        List<HeroItemData> tempHeroList = heroModule.GetHeroList();
        Vector3 tempHeroPos = Vector3.zero;
        for (int i = 0; i < tempHeroList.Count; i++)
        {
            tempHeroPos.x = 0;
            tempHeroPos.y = Y;

            // Only the first four rows are built here; AsynLoadHeroObj creates the rest.
            if (i >= 4)
            {
                break;
            }
            // Each row spawns 300 units to the right and tweens to x = 0. The delay is 0.1 + i ×
            // 0.1 seconds (0.1 s for row 0, 0.4 s for row 3), and each move lasts 0.5 s, so the
            // rows arrive one after another.
            tempHeroPos.x = 300;

            GameObject item = ObjectPoolManager.Instance.Spawn("HeroUI", "Prefabs/UI/Control/TheHeroUICell", tempHeroPos, Quaternion.identity);

            // Local position, rotation and scale are set after parenting, so the cell sits in the
            // panel's own coordinates at unit scale.
            item.transform.parent = panel_HeroList.transform;
            item.transform.localPosition = tempHeroPos;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;


            HeroUICell heroUICell = item.GetComponent<HeroUICell>();

            heroUICell.SetItemCellData(tempHeroList[i]);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0,item.transform.localPosition.y, 0), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
            Y += cellPosY;
        }
        StartCoroutine(AsynLoadHeroObj());
    }

    /// <summary>
    /// Re-reads the hero list and steps Y for every index, so spawned rows line up below the first
    /// four; index 4 lands at 105 − 4 × 70 = −175. These rows appear at x = 0 with no tween.
    /// </summary>
    IEnumerator AsynLoadHeroObj()
    {
        float Y = 105;
        List<HeroItemData> tempHeroList = heroModule.GetHeroList();
        Vector3 tempHeroPos = Vector3.zero;
        for (int i = 0; i < tempHeroList.Count; i++)
        {
            tempHeroPos.x = 0;
            tempHeroPos.y = Y;

            if(i >= 4)
            {
                GameObject item = ObjectPoolManager.Instance.Spawn("HeroUI", "Prefabs/UI/Control/TheHeroUICell", tempHeroPos, Quaternion.identity);
                item.transform.parent = panel_HeroList.transform;
                item.transform.localPosition = tempHeroPos;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                HeroUICell heroUICell = item.GetComponent<HeroUICell>();
                heroUICell.SetItemCellData(tempHeroList[i]);
                // Each later cell is spawned one frame after the previous one. With four heroes or
                // fewer there is no yield, so the wait UI closes while StartCoroutine is still
                // running.
                yield return new WaitForSeconds(0);
            }
            Y += cellPosY;
        }
        UIManager.Instance.CloseInterfaceWaitUI();
    }


    /// <summary>
    /// Destroys each cell's GameObject at once instead of returning it to the pool.
    /// </summary>
    void ClearHeroListItem()
    {
        HeroUICell[] heroUICells = panel_HeroList.GetComponentsInChildren<HeroUICell>();
        for (int i = 0; i < heroUICells.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(heroUICells[i].gameObject);
        }
    }
    //=================================================================
    void RefreshHeroSoulList(Notification notify)
    {
        //对于英雄系统我们需要做分波刷新 先显示几个等待时间 然后在显示其他的 缓解游戏卡顿
        UIManager.Instance.OpenInterfaceWaitUI();
        StopAllCoroutines();

        ClearHeroSoulListItem();

        dragHeroSoulPanel.SetDragPanelPos(dragHeroSoulSrcPos);
        float Y = 105;

        List<HeroShardItemData> tempHeroShardList = heroModule.GetHeroShardSortList();
        Vector3 tempHeroSoulPos = Vector3.zero;

        for (int i = 0; i < tempHeroShardList.Count; i++)
        {
            tempHeroSoulPos.x = 0;
            tempHeroSoulPos.y = Y;

            if (i >= 4)
            {
                break;
            }
            tempHeroSoulPos.x = 300;

            GameObject item = ObjectPoolManager.Instance.Spawn("HeroSoulUI", "Prefabs/UI/Control/TheHeroUISoulCell", tempHeroSoulPos, Quaternion.identity);

            item.transform.parent = panel_HeroSoulList.transform;
            item.transform.localPosition = tempHeroSoulPos;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            HeroUISoulCell heroUISoulCell = item.GetComponent<HeroUISoulCell>();

            heroUISoulCell.SetItemCellData(tempHeroShardList[i]);
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(-2.5f, item.transform.localPosition.y, 0), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
            Y += cellPosY;
        }
        StartCoroutine(AsynLoadHeroSoulObj());
    }

    /// <summary>
    /// Spawns soul cells from index 4 onward, one per frame, at the Y positions the first four rows
    /// continue; it closes the wait UI when done.
    /// </summary>
    IEnumerator AsynLoadHeroSoulObj()
    {
        float Y = 105;
        List<HeroShardItemData> tempHeroShardList = heroModule.GetHeroShardSortList();
        Vector3 tempHeroSoulPos = Vector3.zero;
        for (int i = 0; i < tempHeroShardList.Count; i++)
        {
            tempHeroSoulPos.x = 0;
            tempHeroSoulPos.y = Y;

            if (i >= 4)
            {
                GameObject item = ObjectPoolManager.Instance.Spawn("HeroSoulUI", "Prefabs/UI/Control/TheHeroUISoulCell", tempHeroSoulPos, Quaternion.identity);
                item.transform.parent = panel_HeroSoulList.transform;
                item.transform.localPosition = tempHeroSoulPos;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                HeroUISoulCell heroUISoulCell = item.GetComponent<HeroUISoulCell>();

                heroUISoulCell.SetItemCellData(tempHeroShardList[i]);
                yield return new WaitForSeconds(0);
            }
            Y += cellPosY;
        }
        UIManager.Instance.CloseInterfaceWaitUI();
    }

    /// <summary>
    /// Destroys each shard cell's GameObject at once instead of returning it to the pool.
    /// </summary>
    void ClearHeroSoulListItem()
    {
        HeroUISoulCell[] heroSoulUICells = panel_HeroSoulList.GetComponentsInChildren<HeroUISoulCell>();
        for (int i = 0; i < heroSoulUICells.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(heroSoulUICells[i].gameObject);
        }
    }
    //=================================================================英雄将魂合成
    //--------------------------------------
    #region 英雄将魂合成
    public void SendCompoundHeroMessage(int shardId)
    {
        Notification notification = new Notification("CompoundHero", this, null);
        notification["notification_connect_ui"] = true;
        notification["shardID"] = shardId;
        notification.Send(true, true, null);
    }

    private void ResponseCompoundHeroData(Notification notify)
    {
        GameDebug.Log("武魂合成成功！！！！");
        Dictionary<String, object> data = notify.Content as Dictionary<string, object>;
        // The module applies the compound result first; the soul list is then rebuilt from the
        // updated shard data.
        heroModule.GotCompoundHeroData(data);
        RefreshHeroSoulList(null);
    }
     #endregion
    /// <summary>
    /// Hides the badge and count, then shows them with the number of pending debris notices; three
    /// notices show "3", and none leave the badge hidden.
    /// </summary>
    private void RefreshSign()
    {
        Utilities.SetObjIsActive(sprite_Sign.gameObject, false);
        Utilities.SetObjIsActive(lable_Num.gameObject, false);

        List<NoticeData> lst = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_GeneralDebris);
        if (lst != null && lst.Count > 0)
        {
            Utilities.SetObjIsActive(sprite_Sign.gameObject, true);
            Utilities.SetObjIsActive(lable_Num.gameObject, true);
            lable_Num.text = "" + lst.Count;
        }
    }

    private void ItemRefresh(Notification notify)
    {
        if (notify != null && notify.Content != null)
        {
            // The notification content is cast straight to EnumNoticeUI, and only debris notices
            // refresh the badge.
            EnumNoticeUI type = (EnumNoticeUI)notify.Content;

            if (type == EnumNoticeUI.Notice_GeneralDebris)
            {
                RefreshSign();
            }
        }
    }
}
