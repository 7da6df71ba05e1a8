/*
 * Runs an arena PVP battle as a fast-end battle scene and reports its result through the arena
 * module. OnLoad caches the arena module before the base load. SendDungeonStartMessage sends the
 * rank-battle result and stores it in isTempSucced. battleEnd later compares that stored value
 * with the final outcome and shows a notice when they differ. The scene data comes from
 * SnatchSceneData. The enemy camp moves first only when its fight value is strictly higher.
 */
using UnityEngine;

public class ArenaScene : FastEndBattleScene
{
    private ArenaModule arenaModule;
    /// <summary>
    /// Outcome captured when the rank-battle message was sent; battleEnd compares it with the final
    /// result.
    /// </summary>
    private bool isTempSucced = false;

    public ArenaScene()
    {
    }

    protected override void OnLoad()
    {
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();

        base.OnLoad();
    }

    protected override void LoadSceneData()
    {
        sceneData = new SnatchSceneData();
        // The back-reference is set before Load runs.
        sceneData.scene = this;

        sceneData.Load();
    }

    public override void RecordBattleData()
    {
        battleDataManager.LastBattleData = battleData;
        battleDataManager.LastBattleIsWin = IsVictory;
        battleDataManager.LastBattleType = EnumBattleType.PVP_ARENA;
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    public override void battleEnd(bool isSuccess)
    {
        if (isSuccess)
        {
            // Both result screens receive theArenaUI as their single argument.
            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePlunderInfoWinUI, new object[] { EnumUIType.theArenaUI });
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePlunderInfoLoseUI, new object[] { EnumUIType.theArenaUI });
        }

        // Fires only when the result already reported to the server differs from the result passed
        // here.
        if (isTempSucced != isSuccess)
        {
            if (Game.Instance.isPrintDebugInfo)
            {
                UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000775) + isVictory + LanguageManager.Instance.GetText(1000776) + isSuccess);
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000777));
            }
        }

        base.battleEnd(isSuccess);
    }

    protected override void SendDungeonStartMessage()
    {
        isTempSucced = isVictory;
        // The payload is battleData, a "$" and the outcome flag, so "abc" with a win becomes
        // "abc$1".
        arenaModule.SendRankBattle(isVictory, battleData + "$" + (isVictory == true ? "1" : "0"));

        base.SendDungeonStartMessage();
    }

    protected override EnumCampType CalculateFirstHand()
    {
        // Equal fight values fall through to the hero camp, so the player moves first on a tie.
        if (Utilities.CalcEnemyFightValue() > Utilities.CalcFightValue())
        {
            return EnumCampType.EnumMonsterCamp;
        }

        return EnumCampType.EnumHeroCamp;
    }

    public override bool CanFastEnd()
    {
        return true;
    }

    protected override void OnPlayBackgroundAudio()
    {
        AudioManager.Instance.PlayGameAudio(103189);
    }

    public override string GetMajorName(EnumCampType camp)
    {
        if (camp == EnumCampType.EnumHeroCamp)
        {
            return PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else if (camp == EnumCampType.EnumMonsterCamp)
        {
            string name;

            // Returns an empty name when the module has no challenger name; any camp other than
            // hero or monster also gets an empty string.
            if (arenaModule.GetChallengerName(out name))
            {
                return name;
            }
            else
            {
                return string.Empty;
            }
        }

        return string.Empty;
    }
}
