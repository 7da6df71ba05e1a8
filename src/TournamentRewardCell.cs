/*
 * Fills one reward preview row. The row label takes the prototype's Name, and each Go_Reward slot
 * shows one ItemList entry or is hidden when the list is shorter.
 */
using UnityEngine;

public class TournamentRewardCell : MonoBehaviour
{

    public UILabel Lbl_Rank;
    public GameObject[] Go_Reward;

    public void InitData(TournamentRewardPrototype item)
    {
        Lbl_Rank.text = item.Name;
        for (int i = 0; i < Go_Reward.Length; i++)
        {
            if (i < item.ItemList.Count)
            {
                // Each used slot needs children named "bg", "icon", "name" and "num".
                UISprite bg = Go_Reward[i].transform.Find("bg").GetComponent<UISprite>();
                UISprite icon = Go_Reward[i].transform.Find("icon").GetComponent<UISprite>();
                UILabel name = Go_Reward[i].transform.Find("name").GetComponent<UILabel>();
                UILabel num = Go_Reward[i].transform.Find("num").GetComponent<UILabel>();
                num.text = item.ItemList[i].Num.ToString();
                // The quality colour tag comes before the name and "[-]" closes it, so the colour
                // doesn't spill into later text.
                name.text = Utilities.GetQualityColorStr(item.ItemList[i].RewardPrototype.Quality)+item.ItemList[i].RewardPrototype.Name+"[-]";
                AtlasManager.SetSpriteName(icon, item.ItemList[i].RewardPrototype.Icon);
                AtlasManager.SetSpriteName(bg, item.ItemList[i].RewardPrototype.BackIcon1);
            }
            else
            {
                Go_Reward[i].SetActive(false);
            }
        }
    }
}
