/*
 * Fills one world-boss leaderboard row: rank, name, guild label, level and damage, with the same
 * top-three badge scheme as the tower rows. Its team button is wired by the window that creates
 * the row.
 */
using UnityEngine;

public class WorldBossRankingCell : MonoBehaviour
{
    public UIButton button_Team;    //阵容

    public UISprite sprite_ranking;
    public UISprite sprite_rankingBack;

    public UILabel lable_ranking;       //排名
    public UILabel lable_Name;  //昵称
    public UILabel lable_Legion;//公会名
    public UILabel lable_level;  //等级

    public UILabel lable_damage; //造成伤害

    public void SetWorldBossRankingInfo(TopTenInfo info, int ranking)
    {
        lable_ranking.text = "" + ranking;
        lable_Name.text = info.Name;
        // Only an exactly empty GroupName hides the guild label.
        if (info.GroupName == string.Empty)
        {
            lable_Legion.gameObject.SetActive(false);
        }
        else
        {
            lable_Legion.gameObject.SetActive(true);
            lable_Legion.text = info.GroupName;
        }
        // Rank 1 uses TopRankingNum[0] and TopRankingBack[0]; rank 4 and beyond use the plain
        // number over the last background.
        if (ranking <= 3)
        {
            sprite_ranking.gameObject.SetActive(true);
            lable_ranking.gameObject.SetActive(false);
            AtlasManager.SetSpriteName(sprite_ranking, SpriteNamesList.TopRankingNum[ranking - 1]);
            AtlasManager.SetSpriteName(sprite_rankingBack, SpriteNamesList.TopRankingBack[ranking - 1]);
        }
        else
        {
            sprite_ranking.gameObject.SetActive(false);
            lable_ranking.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_rankingBack, SpriteNamesList.TopRankingBack[SpriteNamesList.TopRankingBack.Length - 1]);
        }
        lable_level.text = "" + info.Level;
        lable_damage.text = "" + info.Damage;
    }
}
