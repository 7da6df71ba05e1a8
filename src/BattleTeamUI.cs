/*
 * Builds the team screen. On load it looks up the hero and battle-team modules, fills the shared
 * BattleTeamUIData values, and instantiates the select and control prefabs under their two panels.
 * It then subscribes to the formation screen's close notification. SetUI copies optional open
 * parameters into BattleTeamUIData before the base call. When the formation screen reports
 * closing, the control panel is moved back into view. OnRelease removes the subscription that
 * OnLoad added.
 */
using UnityEngine;

public class BattleTeamUI : BaseUI
{
    public UIPanel panel_Select;
    public UIPanel panel_Control;

    private HeroModule heroModule;
    private BattleTeamModule battleTeamModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTeamUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

        // InitData reads battleTeamModule, so it must run after the module lookups above.
        InitData();
        GameObject obj_Select = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_Select") as GameObject;
        NGUITools.AddChild(panel_Select.gameObject, obj_Select);
        GameObject obj_Control = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_Control") as GameObject;
        NGUITools.AddChild(panel_Control.gameObject, obj_Control);

        // The same handler is removed in OnRelease; the pair keeps the subscription tied to this
        // screen's lifetime.
        MessageController.Instance.AddNotification("BattleTeamUIBuzhen_Close", new ControllerHandler(this.ResponseBuZhenUIClose));

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            GameDebug.Log("uiParams[0].ToString()==" + uiParams[0].ToString());
            // The first parameter is parsed through its string form. For example, ("true") sets
            // isMoveToPartner. ("false", 2) sets list_currentIndex to 2. ("false") alone changes
            // nothing. isMoveToPartner is only ever set to true here, never cleared.
            bool isMove = bool.Parse(uiParams[0].ToString());
            if (isMove)
            {
                BattleTeamUIData.isMoveToPartner = isMove;
            }
            else
            {
                if (uiParams.Length == 2)
                {
                    int index = int.Parse(uiParams[1].ToString());
                    BattleTeamUIData.list_currentIndex = index;
                    GameDebug.Log("BattleTeamUIData.list_currentIndex:" + BattleTeamUIData.list_currentIndex);
                }
            }

        }
        else
        {
            // With no parameters the list index resets to 0.
            BattleTeamUIData.list_currentIndex = 0;
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("BattleTeamUIBuzhen_Close", new ControllerHandler(this.ResponseBuZhenUIClose));

        base.OnRelease();
    }

    private void InitData()
    {
        BattleTeamUIData.list_offset = 300;
        // One extra card is counted for the partner entry, and the total is capped at 6. For
        // example, 7 troop heroes give 8, which is clamped to 6.
        BattleTeamUIData.teamHeroCount = battleTeamModule.GetTroopsHeroCount() + 1;  //加上伙伴点击卡牌

        if (BattleTeamUIData.teamHeroCount > 6)
        {
            BattleTeamUIData.teamHeroCount = 6;
        }

        BattleTeamUIData.move_Time = 0.5f;
        BattleTeamUIData.move_PartnerPos = new Vector3(-306f, 0, 0);
    }

    //监听关闭布阵界面
    private void ResponseBuZhenUIClose(Notification notify)
    {
        SetShowControlUI(true);
    }

    public void SetShowControlUI(bool isShow)
    {
        // The control panel is shown or hidden by moving it: true puts it at the origin, false
        // moves it 500 units down.
        if (isShow)
            panel_Control.transform.localPosition = Vector3.zero;
        else
            panel_Control.transform.localPosition = new Vector3(0, -500, 0);
    }

}
