/*
 * Builds a horizontal strip of TeamHeroCount+1 selection cells: one per stage hero, plus a final
 * partner cell. It keeps the cell at BattleOtherTeamUIData.CurrentIndex inside the clip area of
 * its draggable panel, building the strip once in Start and scrolling it again on every
 * "ui_battleTeam_Move" notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOtherTeamUISelect : MonoBehaviour
{
    public UIPanel Panel_SelectList;
    private GameObject objHeroCell;

    private BattleOtherTeamUI battleTeamUI;

    //for move.
	private EnemyTeamModule enemyModule;
    /// <summary>
    /// Cells in creation order, so a list index equals the team index.
    /// </summary>
    private List<GameObject> heroList;

    // Use this for initialization
    void Start()
    {
        heroList = new List<GameObject>();
		
		enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		
        Object objPartnerCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_SelectCell");
        objHeroCell = (objPartnerCell as GameObject);
        showTeamHeroList(null);

        battleTeamUI = UIManager.Instance.GetUI<BattleOtherTeamUI>(EnumUIType.theOtherTeamUI);
        // Registered after the first build, which scrolls once by itself.
        MessageController.Instance.AddNotification("ui_battleTeam_Move" , moveIntoComplate);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_battleTeam_Move", moveIntoComplate);
    }

    void moveIntoComplate(Notification notify)
    {
        int curIndex = BattleOtherTeamUIData.CurrentIndex;
        // Indices past the strip are ignored.
        if (curIndex < heroList.Count)
        {
            UIDraggablePanel dragPanel = Panel_SelectList.GetComponent<UIDraggablePanel>();
            GameObject heroCell = heroList[curIndex];

            Bounds bou = NGUIMath.CalculateRelativeWidgetBounds(heroCell.transform, heroCell.transform);

            Vector3 transform = dragPanel.transform.localPosition;
            // The cell's x as seen through the panel's own offset; the visible area spans
            // ±clipRange.z/2 around it.
            float downMove = transform.x + heroCell.transform.localPosition.x;//左偏移距离
            // clipRange.z is the clip width: a width of 400 gives the bounds -200 and 200.
            float xDis = -dragPanel.panel.clipRange.z / 2;
            float yDis = dragPanel.panel.clipRange.z / 2;
            // E.g. a cell at -250 against -200 overshoots by 50, so the panel moves right by 70
            // (50 plus a 20 margin) over 0.1 s; a right overshoot moves it left by the overflow
            // plus 55.
            if (downMove < xDis)//超出左边界
            {
                downMove = xDis - downMove;
                transform.x = transform.x + downMove + 20f;
                dragPanel.MoveTo(0.1f, transform);
            }
            else if (downMove > yDis)//超出右边界
            {
                downMove -= yDis;
                transform.x = transform.x - downMove - 55f;
                dragPanel.MoveTo(0.1f, transform);
            }
        }
    }

    void showTeamHeroList(Notification notify)
    {

        clearTeamHeroListItem();
        float offSetX_Start = -90f;
        float OffSetX_Each = 70f;
        // The extra iteration makes the partner cell.
        for (int index = 0; index < BattleOtherTeamUIData.TeamHeroCount + 1; index++)
        {   

            GameObject obj = NGUITools.AddChild(Panel_SelectList.gameObject, objHeroCell);
            BattleTeamUISelectCell cell = obj.GetComponent<BattleTeamUISelectCell>();

            // indexTag marks the first cell 1, the last (partner) cell 2, and all others 0.
            int indexTag = 0;
            if (index == 0)
            {
                indexTag = 1;
            }
            else if (index == BattleOtherTeamUIData.TeamHeroCount)
            {
                indexTag = 2;
            }
            if (index < BattleOtherTeamUIData.TeamHeroCount)
            {
                long heroId = enemyModule.GetTeamHeroList()[index];
				if(heroId != 0)
				{
					
					ItemData sourceData = enemyModule.GetHeroItemData(heroId);
					cell.SetBattleTeamUISelectData(index, indexTag, true, sourceData.heroPrototype.Icon,
	                                               sourceData.heroPrototype.BackIcon1, sourceData.heroPrototype.TypeIcon,
	                                               sourceData.heroPrototype.BackIcon2, false);
				}
				else
				{
					// A zero hero id still gets a cell, placed but without data, so the strip
					// keeps one cell per index.
					GameDebug.LogWarning("heroId Is Zero!");
				}
              
            }
            else
            {
                // The partner cell uses a fixed atlas|sprite icon and no other art.
                cell.SetBattleTeamUISelectData(index, indexTag, true, "HeroItem|team_109", string.Empty, string.Empty, string.Empty, false);
            }

            // Cells step 70 to the right from -90: index 0 at -90, 1 at -20, 2 at 50.
            obj.transform.localPosition = new Vector3(offSetX_Start, 0, 0);
            offSetX_Start += OffSetX_Each;
            heroList.Add(obj);
        }
        // Scrolls the new strip to the current index right away.
        moveIntoComplate(null);
    }

    void clearTeamHeroListItem()
    {
        // Without true only active cells are found; DestroyImmediate removes them at once rather
        // than at frame end.
        BattleTeamUISelectCell[] tempBattleTeamCell = Panel_SelectList.GetComponentsInChildren<BattleTeamUISelectCell>();
        for (int index = 0; index < tempBattleTeamCell.Length; index++)
        {
            DestroyImmediate(tempBattleTeamCell[index].gameObject);
        }
        heroList.Clear();
    }
}
