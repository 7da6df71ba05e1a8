/*
 * Fills one row of the PVE ranking list from a DungeonTopInfo and the row's rank. It sets labels
 * for name, level, stars and fight value, sprites for the top three ranks, the player's head from
 * the prototype given by PhotoId, and a frame animation for VIP level 5 and above.
 */
using UnityEngine;

/// <summary>
/// PVE排行Cell
/// </summary>
public class PveRankingCell : MonoBehaviour {
	
	public UISprite sprite_Head;

	public UISprite sprite_HeadBack;

	public UISprite sprite_TopThree;
	public UISprite sprite_ranking;
	public UISprite sprite_rankingBack;
	public UILabel lable_ranking;
	public UILabel lable_Name;
	public UILabel lable_level;
	public UILabel lable_StarNum;
	public UILabel lable_checkpoint;	//关卡数
	public UILabel lable_FightValue;

	//vip5的特效
	public PlayFrameAnimation  vipEffectAnimation;

	public void SetPveRankingInfo(DungeonTopInfo topInfo,int topNum)
	{
		lable_ranking.text = string.Empty + topNum;
		lable_Name.text = topInfo.Name;
		lable_level.text = string.Empty + topInfo.Level;
		lable_StarNum.text = string.Empty + topInfo.StarNum;
		lable_FightValue.text = string.Empty + topInfo.FightValue;
		// Ranks 1 to 3 swap the number label for sprites. The else branch turns the label
		// back on, so a reused cell shows it again.
		if (topNum <= 3)
		{
			sprite_TopThree.gameObject.SetActive(true);
			sprite_ranking.gameObject.SetActive(true);
			lable_ranking.gameObject.SetActive(false);
			AtlasManager.SetSpriteName(sprite_ranking, SpriteNamesList.TopRankingNum[topNum - 1]);
			AtlasManager.SetSpriteName(sprite_rankingBack, SpriteNamesList.TopRankingBack[topNum - 1]);
		}
		else
		{
			sprite_ranking.gameObject.SetActive(false);
			sprite_TopThree.gameObject.SetActive(false);
			lable_ranking.gameObject.SetActive(true);
			AtlasManager.SetSpriteName(sprite_rankingBack, SpriteNamesList.TopRankingBack[SpriteNamesList.TopRankingBack.Length - 1]);
			// Only this branch sets the label's scale to 20 x 20; the top-three branch never sets
			// it back.
			lable_ranking.transform.localScale = new Vector3(20,20,1);
		}
		//玩家Head
		BasePrototype bp = PrototypeManager.Instance.GetPrototype<BasePrototype>(topInfo.PhotoId);
		// If no prototype exists for PhotoId, the head and its back keep whatever a reused cell
		// showed before.
		if (bp != null)
		{
			AtlasManager.SetSpriteName(sprite_Head, bp.Icon);
			AtlasManager.SetSpriteName(sprite_HeadBack, bp.BackIcon1);
		}


		if (topInfo.VipLevel >= 5)
		{
			this.vipEffectAnimation.gameObject.SetActive(true);
		}
		else
		{
			this.vipEffectAnimation.gameObject.SetActive(false);
		}
	}
}
