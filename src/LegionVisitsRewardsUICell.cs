/*
 * Shows one reward tier: a title from the required building level, and one icon, name and count
 * for each reward entry. Setting Source fills it in.
 */
using UnityEngine;
/// <summary>
/// 军团拜访奖励条目
/// </summary>
public class LegionVisitsRewardsUICell : MonoBehaviour
{
    public UILabel label_Name;

    public UISprite[] sprite_Reward;

    public UISprite[] sprite_RewardBack;

    public UILabel[] label_PropsName;

    public UILabel[] label_PropsNum;

    private LegionVisitRewardPrototype source;

    public LegionVisitRewardPrototype Source
    {
        get { return source; }
        set
        {
            this.source = value;
            Show();
        }
    }

    void Awake()
    {

    }

    private void Show()
    {
        LegionBuildPrototype prototype = PrototypeManager.Instance.GetPrototype<LegionBuildPrototype>(Source.BulidLimit);
        // Level 0 gets a fixed starter title; other levels get the level number followed by the
        // tier suffix.
        if (prototype.BuildLevel == 0)
        {
            label_Name.text = "初级奖励";
        }
        else
        {
            label_Name.text = prototype.BuildLevel + "级奖励";
        }
        int i = 0;
        // Rewards fill the slot arrays in order, so dicReward must not have more entries than
        // there are slots.
        foreach (var item in Source.dicReward)
        {
            BasePrototype baseprototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(item.Key);
            AtlasManager.SetSpriteName(sprite_Reward[i], baseprototype.Icon);
            AtlasManager.SetSpriteName(sprite_RewardBack[i], baseprototype.BackIcon1);
            label_PropsNum[i].text = "" + item.Value;
            // The item name is prefixed with the colour code for its quality.
            label_PropsName[i].text = Utilities.GetQualityColorStr(baseprototype.Quality) + baseprototype.Name;
            i++;
        }
    }
}
