/*
 * Builds the bottom strip of team heads, keeps it scrolled to the selected slot and handles the
 * formation button. Start gets the modules, wires the button and loads the cell prefab. It then
 * builds teamHeroCount+1 cells from the team list and subscribes MoveIntoComplate to
 * "ui_battleTeam_Move". That message is sent by the cells and drag handlers after
 * list_currentIndex changes. heroList holds the cells in slot order, so list_currentIndex maps
 * straight to a cell.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 功能描述：底部团队英雄列表
/// </summary>
public class BattleTeamUISelect : MonoBehaviour
{
	#region 需要绑定的UI控件 可在Inspector面板里绑定
	public UIButton button_Buzhen;
	public UIPanel panel_SelectList;
	#endregion
	
	#region 各类变量
	private GameObject objHeroCell;
	private BattleTeamUI battleTeamUI;
    private BattleTeamModule battleTeamModule;
    private VipModule vipModule;
    private PVEModule pveModule;
    /// <summary>
    /// Cells in slot order; cleared and refilled with each rebuild.
    /// </summary>
    private List<GameObject> heroList;
	#endregion
	
	#region 界面初始化相关
	void Start()
	{
        heroList = new List<GameObject>();
        
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();

        UIManager.SetButtonEventHandler(button_Buzhen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_BuZhen);

        objHeroCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_SelectCell") as GameObject;

        ShowTeamHeroList(null);

        battleTeamUI = UIManager.Instance.GetUI<BattleTeamUI>(EnumUIType.theTeamUI);

        MessageController.Instance.AddNotification("ui_battleTeam_Move", MoveIntoComplate);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_battleTeam_Move", MoveIntoComplate);
    }
	
	#endregion
	
	#region 相关回调
	void ButtonOnClick_BuZhen(ButtonScript obj, object args,object param1,object param2)
	{
        // The formation screen opens only once stage 10111 is passed; otherwise tip 1000738 is
        // shown. The control UI is hidden before the formation UI opens.
        if (!pveModule.isPassPveBigLevel(10111))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000738));
            return;
        }
		battleTeamUI.SetShowControlUI(false);
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theTeamUIBuzhen);
	}
	#endregion
	
	#region 根据英雄数据生成英雄显示列表
	void ShowTeamHeroList(Notification notify)
	{
		ClearTeamHeroListItem();
		
		// Cells start at x=-90 and step 70 to the right, so slots 0, 1 and 2 sit at -90, -20 and
		// 50.
		float offset = -90;
		for(int i = 0; i < BattleTeamUIData.teamHeroCount + 1; i++)
		{
			GameObject objTemp = NGUITools.AddChild(panel_SelectList.gameObject,objHeroCell);
            BattleTeamUISelectCell cell = objTemp.GetComponent<BattleTeamUISelectCell>();
			
			// Type 1 marks the first cell and 2 the extra last cell, 0 the rest.
			// BattleTeamUISelectCell uses type 1 with index 0 for the VIP effect, and type 0 for
			// its level check on click.
			int paintStutus = 0;
				
			if (i == 0)
			{
				paintStutus = 1;
			}
			else if (i == BattleTeamUIData.teamHeroCount)
			{
				paintStutus = 2;
			}

			if (i < BattleTeamUIData.teamHeroCount)
			{
				//获取英雄ID
				long heroId = battleTeamModule.GetTeamHeroList()[i];
				
				if (heroId == 0)
				{
                    int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

                    // An empty slot counts as open once the major level reaches limitLevelDic[i];
                    // open slots get one frame sprite, and locked ones a grey head.
                    if (majorLevel >= battleTeamModule.limitLevelDic[i])
                    {
                        cell.SetBattleTeamUISelectData(i, paintStutus, true, "HeroItem|enhance_010", string.Empty, string.Empty, string.Empty);
                    }
                    else
                    {
                        cell.SetBattleTeamUISelectData(i, paintStutus, false, "HeroItem|bg_common_headgray", string.Empty, string.Empty, string.Empty);
                    }
                    
				}
				else
				{
					//获取英雄数据
					ItemData itemData = battleTeamModule.GetHeroItemData(heroId);
					
					//设置单元格
					cell.SetBattleTeamUISelectData(i, paintStutus, true, itemData.heroPrototype.Icon, itemData.heroPrototype.BackIcon1, itemData.heroPrototype.TypeIcon, itemData.heroPrototype.BackIcon2);
				}
			}
			else
			{
                // The extra cell after the team slots has only the team_109 sprite, marked open
                // with no hero.
                cell.SetBattleTeamUISelectData(i, paintStutus, true, "HeroItem|team_109", string.Empty, string.Empty, string.Empty);
			}
			
			objTemp.transform.localPosition = new Vector3(offset, 0f, 0f);
			offset += 70f;
			
			heroList.Add(objTemp);
		}

        // Scrolls the new strip so the current selection is in view.
        MoveIntoComplate(null);
	}

    void MoveIntoComplate(Notification notify)
    {
        int currentIndex = BattleTeamUIData.list_currentIndex;

        if (currentIndex >= 0 && currentIndex < heroList.Count)
        {
            //获取当前选中英雄头像
            UIDraggablePanel panel = panel_SelectList.GetComponent<UIDraggablePanel>();
            GameObject selectedObj = heroList[currentIndex];
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(selectedObj.transform, selectedObj.transform);

            //获取滚动列表的位置
            Vector3 listPosition = panel.transform.localPosition;
            // The cell's x in panel space is compared with half the clip width (clipRange.z). With
            // width 400 the bounds are -200 and 200. A cell at 230 moves the list left by
            // 30+55=85, and one at -250 moves it right by 50+20=70, over 0.1 seconds.
            float selectedPos = listPosition.x + selectedObj.transform.localPosition.x;
            float min = -panel.panel.clipRange.z  * 0.5f; 
            float max = panel.panel.clipRange.z * 0.5f;

            if (selectedPos < min)
            {
                selectedPos = min - selectedPos;
                listPosition.x = listPosition.x + selectedPos + 20;
                panel.MoveTo(0.1f, listPosition);
            }
            else if (selectedPos > max)
            {
                selectedPos -= max;
                listPosition.x = listPosition.x - selectedPos - 55; 
                panel.MoveTo(0.1f, listPosition);
            }
        }
    }
	
	//清除英雄列表
	void ClearTeamHeroListItem()
	{
		BattleTeamUISelectCell[] heroCells = panel_SelectList.GetComponentsInChildren<BattleTeamUISelectCell>();
		for (int i = 0; i < heroCells.Length; i++)
		{
			UnityEngine.Object.DestroyImmediate(heroCells[i].gameObject);
		}
        // Cleared with the cells so indexes stay aligned with the rebuilt strip.
        heroList.Clear();
	}
	#endregion
}
