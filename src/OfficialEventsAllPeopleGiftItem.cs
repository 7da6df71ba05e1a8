/*
 * Shows one reward row of the all-people gift event, either the normal or the VIP variant. The
 * owning screen creates the row and calls InitData on it. Unity then runs Start, which loads the
 * goods cell prefab, wires the claim button and draws the row. Refresh redraws the row from the
 * module's shared gift data after a claim response. A claim first checks the VIP level, for the
 * VIP row only, and then sends the claim notification with useType 1 for VIP or 0 for normal.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialEventsAllPeopleGiftItem : MonoBehaviour {

    public UILabel LblVipLevel;
    public UILabel LblVipTips1;
    public UILabel LblVipTips2;
    public UIButton BtnGet;
    public UISprite SpAlreadyGet;
    public GameObject ListParent;

    OfficialEventsAllPeopleGiftItemData itemData;

    GameObject goodsCellPrefab;

    void Start()
    {
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(BtnGet.gameObject, EnumButtonEvent.OnClick, BtnGet_Click);
        Show();
    }

    void BtnGet_Click(ButtonScript obj, object args, object param1, object param2)
    {
        if (itemData.IsVipReward == true)
        {
            // The variable holds the player's current VIP level, stored as a string property and
            // parsed here. If it is below the row's RequiredVipLevel, the not-enough-level window
            // opens and no request is sent.
            int requiredVipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
            if (requiredVipLevel < itemData.RequiredVipLevel)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theOfficialEventsVipDiscountShopNotEnoughLevel);
                return;
            }
        }

        // The parent screen handles the response: it stores the new data and calls Refresh on
        // every row.
        Notification n = new Notification("eventUniversalVerfare", this);
        n["notification_connect_ui"] = true;

        if (itemData.IsVipReward == true)
        {
            n["useType"] = 1;
        }
        else
        {
            n["useType"] = 0;
        }

        n.Send(true);

    }

    //界面加载的时候赋值
    public void InitData(OfficialEventsAllPeopleGiftItemData data)
    {
        itemData = data;

    }

    public void Refresh()
    {
        Show();
    }

    void Show()
    {
        OfficialEventsAllPeopleGiftData officialAllPeopleGiftData = ModuleManager.Instance.
            GetModule<OfficialEventsModule>().officialAllPeopleGiftData;
        
        //先清空格子
        foreach (Transform t in ListParent.transform)
        {
            Destroy(t.gameObject);
        }
      
        //走VIP奖励
        if (itemData.IsVipReward == true)
        {
            LblVipLevel.gameObject.SetActive(true);
            LblVipTips1.gameObject.SetActive(true);
            LblVipTips2.gameObject.SetActive(true);
            LblVipLevel.text = itemData.RequiredVipLevel.ToString();

            // The VIP and normal rows look up their claimed state in separate id lists. When this
            // row's Id is present, the button is hidden and the claimed mark is shown.
            if (officialAllPeopleGiftData.VipRewardList.Contains(itemData.Id) == true)
            {
                BtnGet.gameObject.SetActive(false);
                SpAlreadyGet.gameObject.SetActive(true);
            }

        }
        else
        {
            LblVipLevel.gameObject.SetActive(false);
            LblVipTips1.gameObject.SetActive(false);
            LblVipTips2.gameObject.SetActive(false);

           if(officialAllPeopleGiftData.NormalRewardList.Contains(itemData.Id) == true)
           {
               BtnGet.gameObject.SetActive(false);
               SpAlreadyGet.gameObject.SetActive(true);
           }
        }

        int x = 0;
        foreach (KeyValuePair<int, int> item in itemData.RewardDict)
        {
            BasePrototype proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(item.Key);
            GameObject goodsCellGo = NGUITools.AddChild(ListParent, goodsCellPrefab);
            goodsCellGo.GetComponent<GoodsCell>().SetGoodsCellData(proto.PrototypeId, proto.BackIcon1, proto.Icon,
                item.Value.ToString(), Utilities.GetQualityColorStr(proto.Quality) + proto.Name,
                EnumGoodsCellNumPos.Right, false, false, -1, true);
            goodsCellGo.transform.localPosition = new Vector3(-60 + x * 50,0, 0);
            x++;
            
        }

    }


}


/// <summary>
/// Data for one gift row. The screen builds two of these from the same event data: they share the
/// same Id and differ in IsVipReward and RewardDict. RequiredVipLevel is set only on the VIP
/// instance.
/// </summary>
public class OfficialEventsAllPeopleGiftItemData
{
    public bool IsVipReward
    { get; set; }
    public int Id
    { get; set; }
    public Dictionary<int, int> RewardDict
    { get; set; }

    public int RequiredVipLevel
    { get; set; }

    
}
