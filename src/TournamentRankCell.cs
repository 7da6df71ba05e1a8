/*
 * Fills one row of the tournament ranking from a TournamentEnemyItem. The row shows name, level
 * and score, a rank display and background chosen by rank, a VIP effect, and the head portrait of
 * the first team member.
 */
using UnityEngine;

public class TournamentRankCell : MonoBehaviour
{
    public UILabel Lbl_Name;
    public UILabel Lbl_Level;
    public UILabel Lbl_Score;
    public UILabel Lbl_Rank;
    public UISprite Sp_Rank;
    public UISprite Sp_BG;
    public UISprite Sp_RankBG;
    public UISprite Sp_Head;
    public UISprite Sp_HeadBG;
    public GameObject Sp_Effect;

    public void InitData(TournamentEnemyItem item)
    {
        Lbl_Name.text = item.PlayerName;
        Lbl_Level.text = item.PlayerLevel.ToString();
        Lbl_Score.text = item.Score.ToString();
        // Ranks above 3 show the number as text and hide both rank sprites. Ranks 1 to 3 hide the
        // text and use a sprite pair picked by rank; for example, rank 2 uses "002" with
        // "paiming_02".
        if (item.Rank > 3)
        {
            Lbl_Rank.text = item.Rank.ToString();
            Sp_Rank.gameObject.SetActive(false);
            Sp_RankBG.gameObject.SetActive(false);
            AtlasManager.SetSpriteName(Sp_BG, "paiming_04");
        }
        else
        {
            Lbl_Rank.gameObject.SetActive(false);
            switch (item.Rank)
            {
                case 1:
                    AtlasManager.SetSpriteName(Sp_Rank, "001");
                    AtlasManager.SetSpriteName(Sp_BG, "paiming_01");
                    break;
                case 2:
                    AtlasManager.SetSpriteName(Sp_Rank, "002");
                    AtlasManager.SetSpriteName(Sp_BG, "paiming_02");
                    break;
                case 3:
                    AtlasManager.SetSpriteName(Sp_Rank, "003");
                    AtlasManager.SetSpriteName(Sp_BG, "paiming_03");
                    break;
            }
        }
        // VIP level 5 or more shows the effect; it is set in both branches so it always matches
        // the current item.
        if (item.VipLevel >= 5)
        {
            Sp_Effect.gameObject.SetActive(true);
        }
        else
        {
            Sp_Effect.gameObject.SetActive(false);
        }


        // The head portrait comes from TeamList[0], so the team list needs at least one entry.
        BasePrototype proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(item.TeamList[0]);

        AtlasManager.SetSpriteName(Sp_Head, proto.Icon);
        AtlasManager.SetSpriteName(Sp_HeadBG, proto.BackIcon1);
    }
}
