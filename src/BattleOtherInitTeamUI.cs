/*
 * Opens another player's battle team view. SetUI expects a player id, a name and a level; it asks
 * the arena module to request that player's battle array and has the enemy team module set up its
 * base data under the given name.
 */
using UnityEngine;

public class BattleOtherInitTeamUI : BaseUI {

    ArenaModule arenaModule;
    EnemyTeamModule enemyModule;

    public override EnumUIType GetUIType() {
        return EnumUIType.theInitBattleTeamUI;
    }
    protected override void OnLoad() {
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams) {
        if (uiParams.Length > 0){
            this.viewPlayerBattleTeam(uiParams[0].ToString(), uiParams[1].ToString(), (int)uiParams[2]);
        }
        base.SetUI(uiParams);
    }

    private void viewPlayerBattleTeam(string playerId, string name, int level) {
        arenaModule.SendGetOtherPlayerBattleArray(playerId);
        enemyModule.InitTeamBaseData(name);
    }
}
