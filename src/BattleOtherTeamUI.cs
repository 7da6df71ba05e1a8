/*
 * Displays an enemy team. OnLoad fills the static BattleOtherTeamUIData fields, refreshes the
 * enemy friendship data, and adds the select and control prefabs under their panels. SetUI then
 * sets either the starting hero index or the move-to-partner flag in that same public static
 * class.
 */
using UnityEngine;

public class BattleOtherTeamUI : BaseUI
{
    EnemyTeamModule enemyModule;

    public UIPanel Panel_Select;
    public UIPanel Panel_Control;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOtherTeamUI;
    }

    protected override void OnLoad()
    {
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        // initData runs before the two prefabs are added, so the shared values are already set by
        // the time those children exist.
        this.initData();
        FriendshipModule friendshipModule = ModuleManager.Instance.GetModule<FriendshipModule>();
        friendshipModule.RefreshEnemyFriendshipProperties();
        friendshipModule.RefreshEnemyEquipFriendship();
        friendshipModule.RefreshEnemyTreasureFriendship();
        GameObject PerformanceObj = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_Select_1") as GameObject;
        NGUITools.AddChild(Panel_Select.gameObject, PerformanceObj);
        PerformanceObj = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_Control_01") as GameObject;
        NGUITools.AddChild(Panel_Control.gameObject, PerformanceObj);

        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // The first parameter is read as text and parsed with bool.Parse, so it must read True
            // or False. A true value sets the partner flag, which is never cleared here. A false
            // value with exactly two parameters takes the second as the hero index. Passing no
            // parameters resets the index to 0.
            bool isMoveToParter = bool.Parse(uiParams[0].ToString());
            if (isMoveToParter)
            {
                BattleOtherTeamUIData.IsMoveToPartner = isMoveToParter;
            }
            else if (uiParams.Length == 2)
            {
                int r_Index = int.Parse(uiParams[1].ToString());
                BattleOtherTeamUIData.CurrentIndex = r_Index;
            }
        }
        else
        {
            BattleOtherTeamUIData.CurrentIndex = 0;
        }
        GameDebug.Log("CurrentIndex:" + BattleOtherTeamUIData.CurrentIndex);
        base.SetUI(uiParams);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void initData()
    {
        BattleOtherTeamUIData.EachOffset = 300;
        BattleOtherTeamUIData.TeamHeroCount = enemyModule.GetTroopsHeroCount();
        // Caps the team at six heroes; for example, a count of 8 becomes 6.
        if (BattleOtherTeamUIData.TeamHeroCount > 6) {
            BattleOtherTeamUIData.TeamHeroCount = 6;
        }
        BattleOtherTeamUIData.MoveTime = 0.5f;
        BattleOtherTeamUIData.MovePartnerPos = new Vector3(-306, 0, 0);
    }
}

public class BattleOtherTeamUIData
{
    public static GameObject RolePanel;
    public static GameObject ControlPanel;
    public static int CurrentIndex;
    public static int EachOffset;
    public static int TeamHeroCount = 0;
    public static float MoveTime;
    public static Vector3 MovePartnerPos = Vector3.zero;
    public static bool IsMoveToPartner = false;
}
