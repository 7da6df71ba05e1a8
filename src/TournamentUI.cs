/*
 * Drives the tournament screen, which has three tabs: the fight panel, the Bitch list and the
 * exchange shop. OnLoad loads the cell prefabs, wires the buttons, caches the modules, subscribes
 * to module notifications and saves the starting positions of the three model holders. Switching
 * tabs goes through changeWindow_Click, which fills the fight and shop tabs straight from
 * TournamentModule data. The Bitch tab only sends a request and fills its grid when the
 * refreshBitchList notification arrives. Notifications for refresh, exchange and PK info update
 * the open tab or start the PVP fight scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The values are passed as param1 by the tab checkboxes and as the refreshTournamentUI
/// notification parameter, and changeWindow_Click casts them back.
/// </summary>
public enum EnumTournamentWindowType
{
    Tournament = 0,
    Bitch = 1, 
    Reward = 2,

}

public class TournamentUI : BaseUI
{
    public UIButton button_Back;
    public UIButton button_Treasure;
    public UIButton button_Rank;
    public UIButton button_Refresh;

    public UICheckbox button_Biwu;
    public UICheckbox button_Chouren;
    public UICheckbox button_Duihuan;

    public GameObject Obj_Biwu;
    public GameObject Obj_Chouren;
    public GameObject Obj_Duihuan;

    public UILabel label_Energy;
    public UILabel label_Rank;
    public UILabel label_Point;
    public UILabel label_FightValue;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_Time;



    /// <summary>
    /// Indexed 0 to 2 in step with FightCells, one entry per enemy slot; refreshEnemy always
    /// touches indices 0, 1 and 2, so both arrays need at least three elements.
    /// </summary>
    public Transform[] Go_PlayerContainer;
    public GameObject position1;
    public GameObject position2;
    public GameObject position3;
    public TournamentFightCell[] FightCells;
    /// <summary>
    /// Starting local positions of position1 to position3, saved in OnLoad. refreshEnemy puts each
    /// holder back here before rebuilding its model, because it then moves the holder to a fixed
    /// slot offset.
    /// </summary>
    private Vector3 vec1;
    private Vector3 vec2;
    private Vector3 vec3;


    public UIGrid Gd_Bitch;
    /// <summary>
    /// Prefab for one Bitch list row, loaded once in OnLoad and cloned per entry by
    /// refreshBitchList.
    /// </summary>
    private GameObject objBitchCell;

    public UIGrid Gd_Exchange;
    public UILabel Lbl_Honour;
    /// <summary>
    /// Prefab for one shop row, loaded once in OnLoad and cloned per TournamentShopPrototype by
    /// refreshShopList.
    /// </summary>
    private GameObject objExchangeCell;



    TournamentModule tournamentModule;
    private HeroModule heroModule;

    EnumTournamentWindowType currentWindow;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTournamentUI;
    }
    /// <summary>
    /// Always opens on the Tournament tab. This needs OnLoad to have run first, because
    /// changeWindow_Click reads tournamentModule and the tab widgets.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        changeWindow_Click(null, null, EnumTournamentWindowType.Tournament, null);
        base.SetUI(uiParams);
    }

    protected override void OnLoad()
    {
        objExchangeCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBiWuDuiHuanCell") as GameObject;
        objBitchCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBiWuChouRenCell") as GameObject;


        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_Treasure.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Treasure, null, null);
        UIManager.SetButtonEventHandler(button_Rank.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Rank, null, null);
        UIManager.SetButtonEventHandler(button_Refresh.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refresh, null, null);

        // Each tab checkbox passes its own window type as param1, so one handler serves all three
        // tabs.
        UIManager.SetButtonEventHandler(button_Biwu.gameObject, EnumButtonEvent.OnClick, changeWindow_Click, EnumTournamentWindowType.Tournament, null);
        UIManager.SetButtonEventHandler(button_Chouren.gameObject, EnumButtonEvent.OnClick, changeWindow_Click, EnumTournamentWindowType.Bitch, null);
        UIManager.SetButtonEventHandler(button_Duihuan.gameObject, EnumButtonEvent.OnClick, changeWindow_Click, EnumTournamentWindowType.Reward, null);


        // Once initBiwu runs, it overwrites label_Energy in the count/15 format, so the Energy
        // property shown here lasts only until then.
        label_Energy.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy);
        label_FightValue.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);

        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        // Keep these four names and handlers identical to the RemoveNotification calls in
        // OnRelease so that every subscription is undone.
        MessageController.Instance.AddNotification("refreshTournamentUI", ResponseRefreshUI);
        MessageController.Instance.AddNotification("refreshBitchList", ResponseBitch);
        MessageController.Instance.AddNotification("refreshExchangeList", ResponseExchange);

        MessageController.Instance.AddNotification("getPkInfo", ResponsePKInfo);

        // Saved before any model is placed so that refreshEnemy can restore each holder to where
        // it began.
        vec1 = position1.transform.localPosition;
        vec2 = position2.transform.localPosition;
        vec3 = position3.transform.localPosition;

        tournamentModule.IsLock = false;

        base.OnLoad();
    }

    /// <summary>
    /// Unsubscribes exactly the four handlers added in OnLoad.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("refreshTournamentUI", ResponseRefreshUI);
        MessageController.Instance.RemoveNotification("refreshBitchList", ResponseBitch);
        MessageController.Instance.RemoveNotification("refreshExchangeList", ResponseExchange);
        MessageController.Instance.RemoveNotification("getPkInfo", ResponsePKInfo);
        base.OnRelease();
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
    }


    private void ButtonOnClick_Treasure(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theTournamentRewardUI);
    }

    private void ButtonOnClick_Rank(ButtonScript obj, object args, object param1, object param2)
    {
        tournamentModule.SendGetRankList();
    }

    /// <summary>
    /// Shared by the tab checkboxes, SetUI and ResponseRefreshUI. It unboxes param1 into the tab
    /// type, checks one checkbox, shows its panel and starts that tab's loader. A value outside the
    /// three cases only updates currentWindow and leaves the panels unchanged. A param1 that is not
    /// a boxed EnumTournamentWindowType makes the cast throw.
    /// </summary>
    private void changeWindow_Click(ButtonScript obj, object args, object param1, object param2)
    {
        EnumTournamentWindowType type = (EnumTournamentWindowType)param1;
        currentWindow = type;
        switch (type)
        {
            case EnumTournamentWindowType.Tournament:
                {
                    button_Biwu.isChecked = true;
                    button_Chouren.isChecked = false;
                    button_Duihuan.isChecked = false;

                    Obj_Biwu.SetActive(true);
                    Obj_Chouren.SetActive(false);
                    Obj_Duihuan.SetActive(false);
                    initBiwu();
                }
                break;
            case EnumTournamentWindowType.Bitch:
                {
                    button_Biwu.isChecked = false;
                    button_Chouren.isChecked = true;
                    button_Duihuan.isChecked = false;

                    Obj_Chouren.SetActive(true);
                    Obj_Biwu.SetActive(false);
                    Obj_Duihuan.SetActive(false);
                    initBitch();
                }
                break;
            case EnumTournamentWindowType.Reward:
                {
                    button_Biwu.isChecked = false;
                    button_Chouren.isChecked = false;
                    button_Duihuan.isChecked = true;

                    Obj_Duihuan.SetActive(true);
                    Obj_Biwu.SetActive(false);
                    Obj_Chouren.SetActive(false);
                    initShop();
                }
                break;
        }
    }

    /// <summary>
    /// Asks the server for new opponents only when the module allows a refresh; otherwise it shows
    /// a localized tip and sends nothing.
    /// </summary>
    private void ButtonOnClick_Refresh(ButtonScript obj, object args, object param1, object param2)
    {
        if (tournamentModule.CanRefreshTournamentData())
        {
            tournamentModule.SendFindPKPlayer(false);
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30226));
        }       
    }

    protected override void OnUpdate(float deltaTime)
    {
        // The countdown is floored to whole seconds before formatting, so a freshTime of 59.7 is
        // shown as 59.
        int freshTimeLeft = Mathf.FloorToInt(tournamentModule.freshTime);
        label_Time.text = GameTimeManager.Instance.getTimeClockText(freshTimeLeft);
        base.OnUpdate(deltaTime);
    }


    /// <summary>
    /// Shows the current honour, then rebuilds the shop grid from the prototype table. Purchase
    /// counts come later through each cell's initData.
    /// </summary>
    void initShop()
    {
        Lbl_Honour.text = tournamentModule.Honour.ToString();

        StartCoroutine(refreshShopList());
    }


    /// <summary>
    /// No UI is built here. The grid is filled by refreshBitchList once the module posts
    /// refreshBitchList and ResponseBitch starts it.
    /// </summary>
    void initBitch()
    {
        tournamentModule.SendGetBitchList();
    }



    void initBiwu()
    {
        // For example, a FightCount of 7 is shown as "7/15".
        int num = tournamentModule.FightCount;
        label_Energy.text = num + "/" + 15;

        label_Point.text = tournamentModule.Score.ToString();

        label_Rank.text = tournamentModule.RankNum.ToString();

        StartCoroutine(refreshEnemy());



    }



    /// <summary>
    /// Clears the grid, adds one TournamnetExchangeCell per shop prototype, then waits a
    /// fixed-update step before Reposition. Unity's Destroy takes effect only at the end of the
    /// frame, so an immediate Reposition would still lay out the old rows together with the new
    /// ones.
    /// </summary>
    IEnumerator refreshShopList()
    {
        foreach (Transform trans in Gd_Exchange.transform)
        {
            GameObject.Destroy(trans.gameObject);
        }

        List<TournamentShopPrototype> ls = PrototypeManager.Instance.GetPrototypeList<TournamentShopPrototype>(1115);
        for (int i = 0; i < ls.Count; i++)
        {
            GameObject go = NGUITools.AddChild(Gd_Exchange.gameObject, objExchangeCell);
            TournamnetExchangeCell exchangeCell = go.GetComponent<TournamnetExchangeCell>();
            exchangeCell.initData(ls[i]);
        }

        yield return new WaitForFixedUpdate();
        Gd_Exchange.Reposition();
    }





    /// <summary>
    /// Uses the same clear, fill, wait and reposition pattern as refreshShopList, with one
    /// TournamentBitchCell per entry of tournamentModule.BitchList.
    /// </summary>
    IEnumerator refreshBitchList()
    {
        foreach (Transform trans in Gd_Bitch.transform)
        {
            GameObject.Destroy(trans.gameObject);
        }

        for (int i = 0; i < tournamentModule.BitchList.Count; i++)
        {
            GameObject go = NGUITools.AddChild(Gd_Bitch.gameObject, objBitchCell);
            TournamentBitchCell bitch = go.GetComponent<TournamentBitchCell>();
            bitch.InitData(tournamentModule.BitchList[i]);
        }

        yield return new WaitForFixedUpdate();
        Gd_Bitch.Reposition();
    }



    /// <summary>
    /// Fills three fixed enemy slots from tournamentModule.EnemyList. Slots with an enemy get their
    /// fight cell, level, name, rank tag and hero model. Slots beyond the list length are hidden.
    /// With two enemies, for example, slots 0 and 1 are shown and slot 2 is hidden.
    /// </summary>
    IEnumerator refreshEnemy()
    {
        // With an empty list this shows a message box, but the loop below still runs and hides all
        // three slots.
        if (tournamentModule.EnemyList.Count == 0)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(20319));
        }
        for (int i = 0; i < 3; i++)
        {
            if (i < tournamentModule.EnemyList.Count)
            {
                FightCells[i].gameObject.SetActive(true);
                Go_PlayerContainer[i].gameObject.SetActive(true);
                TournamentEnemyItem enemyData = tournamentModule.EnemyList[i];

                FightCells[i].InitData(enemyData);


                // Transform.Find returns null for a missing child, so each slot container must
                // have children named Label_Lv, Label_Name, Label_Low, Label_Middle and
                // Label_High.
                UILabel lv = Go_PlayerContainer[i].Find("Label_Lv").GetComponent<UILabel>();
                int level = enemyData.PlayerLevel;
                lv.text = level.ToString();
                UILabel uname = Go_PlayerContainer[i].Find("Label_Name").GetComponent<UILabel>();
                uname.text = enemyData.PlayerName.ToString();
                // Exactly one tag is shown: Loser turns on Label_Low, JustSoSo turns on
                // Label_Middle and Bitch turns on Label_High. Any other enemy type leaves the tags
                // as they were.
                switch (enemyData.EnemyType)
                {
                    case EnumTournamentEnemyType.Loser:
                        {
                            var go = Go_PlayerContainer[i].Find("Label_Low");
                            go.gameObject.SetActive(true);

                            var go1 = Go_PlayerContainer[i].Find("Label_Middle");
                            go1.gameObject.SetActive(false);

                            var go2 = Go_PlayerContainer[i].Find("Label_High");
                            go2.gameObject.SetActive(false);
                        }
                        break;
                    case EnumTournamentEnemyType.JustSoSo:
                        {
                            var go = Go_PlayerContainer[i].Find("Label_Low");
                            go.gameObject.SetActive(false);

                            var go1 = Go_PlayerContainer[i].Find("Label_Middle");
                            go1.gameObject.SetActive(true);

                            var go2 = Go_PlayerContainer[i].Find("Label_High");
                            go2.gameObject.SetActive(false);
                        }
                        break;
                    case EnumTournamentEnemyType.Bitch:
                        {
                            var go = Go_PlayerContainer[i].Find("Label_Low");
                            go.gameObject.SetActive(false);

                            var go1 = Go_PlayerContainer[i].Find("Label_Middle");
                            go1.gameObject.SetActive(false);

                            var go2 = Go_PlayerContainer[i].Find("Label_High");
                            go2.gameObject.SetActive(true);
                        }
                        break;
                }

                // The model comes from the first hero in the enemy's team, so TeamList must hold
                // at least one entry.
                HeroPrototype hp = PrototypeManager.Instance.GetPrototype<HeroPrototype>(enemyData.TeamList[0]);
                Vector3 vecScal = new Vector3(200.0f, 200.0f, 1.0f);
                Vector3 vecPos = Vector3.zero;
                GameObject goParent = null;
                // The holder is reset to its saved position before the model is created and only
                // moved to its slot offset afterwards.
                switch (i)
                {
                    case 0:
                        {
                            position1.transform.localPosition = vec1;
                            goParent = position1;
                            vecPos = new Vector3(0.0f, -63.0f, 0.0f);
                        }
                        break;
                    case 1:
                        {
                            position2.transform.localPosition = vec2;
                            goParent = position2;
                            vecPos = new Vector3(-197.0f, -108.0f, 0.0f);
                        }
                        break;
                    case 2:
                        {
                            position3.transform.localPosition = vec3;
                            goParent = position3;
                            vecPos = new Vector3(203.0f, -108.0f, 0.0f);
                        }
                        break;
                }
                // Destroys the model left from an earlier refresh so each holder keeps one model.
                foreach(Transform it in goParent.transform)
                {
                    GameObject.Destroy(it.gameObject);
                }
                Utilities.CreateUIModel(9, goParent, hp.PrefabPath, vecScal, true);
                // For slot 1, for example, the holder ends at (-197, -108, 0) relative to its
                // parent.
                goParent.transform.localPosition = vecPos;
            }
            else
            {
                FightCells[i].gameObject.SetActive(false);
                Go_PlayerContainer[i].gameObject.SetActive(false);
            }
        }

        yield return new WaitForFixedUpdate();
    }



    /// <summary>
    /// The notification carries the tab to show; going through changeWindow_Click reloads that
    /// tab's data as well as switching to it.
    /// </summary>
    private void ResponseRefreshUI(Notification notify)
    {
        EnumTournamentWindowType type = (EnumTournamentWindowType)notify["notification_context_parameter"];
        changeWindow_Click(null, null, type, null);
    }

    private void ResponseBitch(Notification notify)
    {
        StartCoroutine(refreshBitchList());
    }

    /// <summary>
    /// Updates honour, then passes the exchanged item to every shop cell. Each cell reloads itself
    /// only when the item's Id matches its own prototype, and children without the cell component
    /// are skipped.
    /// </summary>
    private void ResponseExchange(Notification notify)
    {
        Lbl_Honour.text = tournamentModule.Honour.ToString();
        TournamentExchangeItem shop = (TournamentExchangeItem)notify["notification_context_parameter"];


        foreach (Transform trans in Gd_Exchange.transform)
        {
            TournamnetExchangeCell exchangeCell = trans.GetComponent<TournamnetExchangeCell>();
            if (exchangeCell != null)
            {
                exchangeCell.RefreshData(shop);
            }
        }

    }

    /// <summary>
    /// Hands the challenger data to ArenaModule and sets the battle type to tournament PVP before
    /// changing to the fight scene, so the battle type is already set when the scene loads.
    /// </summary>
    private void ResponsePKInfo(Notification notify)
    {
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        ArenaModule arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        arenaModule.ResponseChallengerInfo(dic);

        heroModule.currentBattleType = EnumBattleType.PVP_Tournament;
        Game.Instance.ChangeScene(EnumSceneType.FIGHT_7);
    }


}
