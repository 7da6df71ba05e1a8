/*
 * One opponent entry in a tournament list. InitData stores the enemy and fills level, name, fight
 * value, legion and up to TouXiang.Length team portraits. The button registered in Start begins a
 * battle against the stored enemy, so InitData must run before the player can click.
 */
using UnityEngine;

public class TournamentBitchCell : MonoBehaviour
{
    public GameObject[] TouXiang;
    public UILabel Lbl_Level;
    public UILabel Lbl_Name;
    public UILabel Lbl_FightValue;
    public UIButton Btn_KickAss;
    public GameObject VipEffect;
    public UILabel Lbl_Legion;
    private TournamentEnemyItem enemy;
    private TournamentModule tournamentModule;

    // Use this for initialization
    void Start()
    {
        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();
        UIManager.SetButtonEventHandler(Btn_KickAss.gameObject, EnumButtonEvent.OnClick, Btn_KickAss_Click);
    }

    private void Btn_KickAss_Click(ButtonScript obj, object args, object param1, object param2)
    {
        tournamentModule.BeginBattle(enemy);
    }

    public void InitData(TournamentEnemyItem item)
    {
        enemy = item;
        Lbl_Level.text = enemy.PlayerLevel.ToString();
        Lbl_Name.text = enemy.PlayerName;
        Lbl_FightValue.text = enemy.FightValue.ToString();
        Lbl_Legion.text = enemy.LegionName;
        // Slots beyond the team size are hidden; for example, with five slots and a three-member
        // team, slots 3 and 4 become inactive.
        for (int i = 0; i < TouXiang.Length; i++)
        {
            if (i >= enemy.TeamList.Count)
            {
                TouXiang[i].SetActive(false);
            }
            else
            {
                TouXiang[i].SetActive(true);
                // Team entries are prototype ids, and each shown slot needs children named "BG"
                // and "Icon".
                BasePrototype proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(enemy.TeamList[i]);
                UISprite BG = TouXiang[i].transform.Find("BG").GetComponent<UISprite>();
                UISprite Icon = TouXiang[i].transform.Find("Icon").GetComponent<UISprite>();

                AtlasManager.SetSpriteName(Icon, proto.Icon);
                AtlasManager.SetSpriteName(BG, proto.BackIcon1);
            }
        }
        // The effect is set in both branches, so it follows the latest data on every InitData
        // call; VIP level 5 and above turns it on.
        if (enemy.VipLevel >= 5)
        {
            VipEffect.SetActive(true);
        }
        else
        {
            VipEffect.SetActive(false);
        }
    }
}
