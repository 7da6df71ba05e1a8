/*
 * Fills one row of the fight-value ranking list from a FightValueTopInfo: rank, name, level and
 * fight value, plus a legion label that is hidden when there is no group name.
 */
using UnityEngine;
public class FightValueRankingCell : MonoBehaviour {

	public UIButton button_Team;
	public UISprite sprite_ranking;
	public UISprite sprite_rankingBack;

	public UILabel lable_ranking;
	public UILabel lable_Name;
	public UILabel lable_level;
	public UILabel lable_LegionNum;
	public UILabel lable_FightValue;

	public void SetFightValueRankingInfo(FightValueTopInfo info)
	{
		lable_ranking.text = string.Empty + info.Ranking;
		lable_Name.text = info.Name;
		// The else branch turns the legion label back on, so a reused cell shows it again.
		if( info.GroupName == string.Empty)
		{
			lable_LegionNum.gameObject.SetActive(false);
		}
		else
		{
			lable_LegionNum.gameObject.SetActive(true);
			lable_LegionNum.text = info.GroupName;
		}
		
		// Ranks 1 to 3 show a sprite from index rank-1; a rank of 0 or below keeps the number.
		if (info.Ranking >= 1 && info.Ranking <= 3)
		{
			sprite_ranking.gameObject.SetActive(true);
			lable_ranking.gameObject.SetActive(false);
			AtlasManager.SetSpriteName(sprite_ranking, SpriteNamesList.TopRankingNum[(int)info.Ranking - 1]);
			AtlasManager.SetSpriteName(sprite_rankingBack, SpriteNamesList.TopRankingBack[(int)info.Ranking - 1]);
		}
		else
		{
			sprite_ranking.gameObject.SetActive(false);
			lable_ranking.gameObject.SetActive(true);
			// Any rank outside 1 to 3 uses the last entry of TopRankingBack, so rank 7 and rank
			// 250 get the same background.
			AtlasManager.SetSpriteName(sprite_rankingBack, SpriteNamesList.TopRankingBack[SpriteNamesList.TopRankingBack.Length - 1]);
		}
		
		
		lable_level.text = string.Empty + info.Level;
		lable_FightValue.text = string.Empty + info.FightValue;
	}
}
