/*
 * Fills one tower leaderboard row from a TowerTopInfo and its 1-based rank: name, level, tower
 * level, a head icon taken from the photo prototype, a rank badge, and a VIP effect.
 */
using UnityEngine;

public class TrialTowerRankingCell : MonoBehaviour
{
    public UISprite sprite_Head;        //棋盘底上得头像
    public UISprite sprite_HeadBack;    //棋盘底

    public UISprite sprite_ranking;
    public UISprite sprite_rankingBack;

    public UILabel lable_ranking;   //排名
    public UILabel lable_Name;      //昵称
    public UILabel lable_level;     //等级
    public UILabel lable_LayerNum;  //重数

    public PlayFrameAnimation vipEffect;

    public void SetTowerTopInfo(TowerTopInfo info, int ranking)
    {
        lable_ranking.text = "" + ranking;
        lable_Name.text = info.Name;
        lable_level.text = "" + info.Level;
        lable_LayerNum.text = "" + info.TowerLevel;
        // If no prototype matches PhotoId, both head sprites keep their previous names.
        BasePrototype pro = PrototypeManager.Instance.GetPrototype<BasePrototype>(info.PhotoId);
        if (null != pro)
        {
            AtlasManager.SetSpriteName(sprite_Head, pro.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, pro.BackIcon1);
        }
        // Ranks 1 to 3 use the badge at index rank minus one and hide the number; rank 4 and above
        // show the number over the last entry of TopRankingBack. A rank of 0 or less would index
        // -1 and throw.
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
        // The effect is shown only for VipLevel 5 and above.
        if (info.VipLevel >= 5)
        {
            vipEffect.gameObject.SetActive(true);
        }
        else
        {
            vipEffect.gameObject.SetActive(false);
        }
    }
}
