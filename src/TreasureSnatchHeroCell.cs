/*
 * Fills one opponent row of the snatch list with the opponent's name, level, up to three hero
 * heads and a coloured probability label. Opponents whose PlunderID contains "npc" get the series
 * panel with its one and ten buttons, while all others get the normal panel.
 */
using UnityEngine;

/// <summary>
/// 武将夺宝组建
/// </summary>
public class TreasureSnatchHeroCell : MonoBehaviour
{

    public GameObject panel_SnatchNomal;
    public GameObject panel_SnatchSeries;

    public UIButton button_Snatch;
    public UIButton button_SnatchOne;
    public UIButton button_SnatchTen;

    public UILabel lable_Name;
    public UILabel lable_Probability;
    public UILabel lable_Level;
    public UISprite[] sprite_HeroHead = new UISprite[3];
    public UISprite[] sprite_HeadBack = new UISprite[3];

    public void SetSnatchHeroData(PlunderInfo plunderInfo, TalismanComposePrototype talismanComposePro)
    {
        lable_Name.text = plunderInfo.Name;
        lable_Level.text = "" + plunderInfo.Level;
        // Every head is hidden first, so a reused cell never keeps an earlier opponent's heads.
        // Only as many heroes as there are sprite slots are shown, and a hero without a prototype
        // leaves its slot hidden.
        for (int i = 0; i < sprite_HeroHead.Length; i++)
        {
            Utilities.SetObjIsActive(sprite_HeroHead[i].gameObject, false);
            Utilities.SetObjIsActive(sprite_HeadBack[i].gameObject, false);
        }
        for (int i = 0; i < plunderInfo.HeroList.Count; i++)
        {
            if (i < sprite_HeroHead.Length)
            {
                BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(plunderInfo.HeroList[i]);
                if (basePrototype == null) continue;
                Utilities.SetObjIsActive(sprite_HeroHead[i].gameObject, true);
                Utilities.SetObjIsActive(sprite_HeadBack[i].gameObject, true);
                AtlasManager.SetSpriteName(sprite_HeroHead[i],basePrototype.Icon);
                AtlasManager.SetSpriteName(sprite_HeadBack[i],basePrototype.BackIcon1);
            }
        }
        if (plunderInfo.PlunderID.Contains("npc"))
        {
            panel_SnatchSeries.gameObject.SetActive(true);
            panel_SnatchNomal.gameObject.SetActive(false);
        }
        else
        {
            panel_SnatchSeries.gameObject.SetActive(false);
            panel_SnatchNomal.gameObject.SetActive(true);
        }
        SetProbability(plunderInfo.Probability);

    }

    void SetProbability(int probability)
    {
        // Probability levels map onto consecutive property ids: 1 gives 1000122 and 3 gives
        // 1000124. The trailing "[-]" is NGUI's tag that closes a colour.
        int proId = 1000122 + (probability - 1);
        BasePropertyPrototype pro =PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(proId);
        lable_Probability.text = "" + pro.Param + pro.Name + "[-]";
    }
}
