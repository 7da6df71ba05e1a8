/*
 * Fills one arena ranking row with a player's rank, level, name, up to three hero icons and a VIP
 * effect. It also keeps the player's ID, name and level for the team button. Awake wires the
 * button and Start looks up the arena and enemy-team modules. SetRankingInfo must run before a
 * click so that the stored ID and name are set.
 */
using UnityEngine;

public class ArenaRankingCell : MonoBehaviour
{
    //排名,人物等级,文字主城市,军团
    public UILabel lable_Ranking, lable_Level, lable_Name, lable_Legions;
    //奖励铜钱,奖励声望
    public UILabel lable_RewardCoin, lable_RewardReputation;
    //按钮——出战队伍
    public UIButton button_BattleTeam;

    //武将阵型阵列
    public UISprite[] sprite_BattleTeam = new UISprite[3];
    //武将底图数组
    public UISprite[] sprite_HeadBack = new UISprite[3];
    //vip等级特效
    public PlayFrameAnimation vipEffect;

    //玩家ID
    private string playerId;
    private string playerName;
    private int playerLevel;

    private ArenaModule arenaModule;

    private EnemyTeamModule enemyModule;

    private void Awake()
    {
        UIManager.SetButtonEventHandler(button_BattleTeam.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BattleTeam);
    }

    // Use this for initialization
    void Start()
    {
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
    }

    //设置排名信息
    public void SetRankingInfo(RankingItemData rankingData)
    {
        lable_Ranking.text = string.Empty + rankingData.Ranking;
        lable_Level.text = string.Empty + rankingData.Level;
        lable_Name.text = rankingData.Name;
        // All three hero slots are hidden first, so a reused row shows no leftover icons;
        // sprite_HeadBack uses the same index, so it needs at least as many entries as
        // sprite_BattleTeam.
        for (int i = 0; i < sprite_BattleTeam.Length; i++)
        {
            sprite_BattleTeam[i].gameObject.SetActive(false);
            sprite_HeadBack[i].gameObject.SetActive(false);
        }
        BasePrototype basePrototype = null;
        // Slot i always shows hero i. A hero whose prototype is not found leaves its slot hidden
        // instead of shifting later heroes left, and heroes past the last slot are skipped.
        for (int i = 0; i < rankingData.HeroList.Count; i++)
        {
            basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(rankingData.HeroList[i]);
            if (i < sprite_BattleTeam.Length && basePrototype != null)
            {
                sprite_BattleTeam[i].gameObject.SetActive(true);
                sprite_HeadBack[i].gameObject.SetActive(true);
                AtlasManager.SetSpriteName(sprite_BattleTeam[i], basePrototype.Icon);
                AtlasManager.SetSpriteName(sprite_HeadBack[i], basePrototype.BackIcon1);
            }
        }
        // VIP level 5 and above turns the effect on and lower levels turn it off, so a reused row
        // never keeps an old effect.
        if (rankingData.VipLevel >= 5)
        {
            vipEffect.gameObject.SetActive(true);
        }
        else
        {
            vipEffect.gameObject.SetActive(false);
        }
        //玩家ID
        playerId = rankingData.PlayerID;
        playerName = rankingData.Name;
        playerLevel = rankingData.Level;
    }

    /// <summary>
    /// 点击出战队伍按钮事件
    /// </summary>
    private void ButtonOnClick_BattleTeam(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Requests this player's battle array by the stored ID and prepares the enemy team view
        // with the stored name.
        arenaModule.SendGetOtherPlayerBattleArray(playerId);
        enemyModule.InitTeamBaseData(playerName);
    }
}
