/*
 * Fills one campaign cell by setting its head sprite and deciding whether the tip sprite and
 * number label are shown. Only the tower and boss types can show the tip; every other type hides
 * both.
 */
using UnityEngine;

public class CampaignUICell : MonoBehaviour
{

    public UISprite sprite_Head;
    public UISprite sprite_Tips;
    public UILabel lable_Num;

    public void Show(CampaignType campaignType, string name, string spriteName)
    {
        AtlasManager.SetSpriteName(this.sprite_Head, spriteName);

        if (campaignType == CampaignType.CampaignType_Tower)
        {
            if (LevelLimitManager.Instance.IsOpenTower())
            {
                var towerModule = ModuleManager.Instance.GetModule<TowerModule>();
                // Both are hidden when no tower entity is loaded or no free resets remain.
                // Otherwise the count is shown; for example, FreeResetNum 2 gives the label 2.
                if (towerModule.towerEntity == null || towerModule.towerEntity.FreeResetNum <= 0)
                {
                    this.sprite_Tips.gameObject.SetActive(false);
                    this.lable_Num.gameObject.SetActive(false);
                    return;
                }
                
                this.lable_Num.text = "" + towerModule.towerEntity.FreeResetNum;
                this.sprite_Tips.gameObject.SetActive(true);
                this.lable_Num.gameObject.SetActive(true);
            }
            else
            {
                this.sprite_Tips.gameObject.SetActive(false);
                this.lable_Num.gameObject.SetActive(false);
            }
        }
        else if (campaignType == CampaignType.CampaignType_Boss)
        {
            // Both start hidden and only the tip can come back. It shows when a countdown id is
            // set (not -1) and the boss start time is at or before server time. The number label
            // stays hidden for bosses.
            this.sprite_Tips.gameObject.SetActive(false);
            this.lable_Num.gameObject.SetActive(false);
            
            var bossModule = ModuleManager.Instance.GetModule<BossModule>();
            if (bossModule.countDowntimeID != -1 && (bossModule.bossLockData.startTime <= GameTimeManager.Instance.getServerTimeMilliSecond()))
            {
                this.sprite_Tips.gameObject.SetActive(true);
            }
            
        }
        else
        {
            this.sprite_Tips.gameObject.SetActive(false);
            this.lable_Num.gameObject.SetActive(false);
        }
    }

}
