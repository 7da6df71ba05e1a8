/*
 * Attached to each hero model by BattleOtherTeamUIControl, it opens the hero info window for its
 * enemy data on a tap. Drags slide the shared role and control panels directly, and the release
 * steps BattleOtherTeamUIData.CurrentIndex and posts "ui_battleTeam_Move" so the view snaps into
 * place.
 */
using UnityEngine;

public class BattleOtherTeamUIControlCell : MonoBehaviour
{
    private EnemyItemData source;
    private int addTeamPos;
	
	private bool isRight = false;
	private bool isLeft = false;
	
	/// <summary>
	/// Set by any drag past the threshold; the click NGUI sends after that release is swallowed and
	/// the flag is cleared.
	/// </summary>
	private bool isOnDrag = false;
	
    public void SetBattleTeamUIControlCellData(EnemyItemData source, int addTeamPos)
    {
        this.source = source;
        this.addTeamPos = addTeamPos;
    }

    void OnClick()
    {
		if(isOnDrag)
		{
			isOnDrag = false;
			return;
		}
	
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
		HeroInfoUI tempHeroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI); 
		// addTeamPos is the model's list position from initListRoleItem.
		tempHeroInfoUI.SetEnemyInfoUIData(source, EnumUIType.theOtherTeamUI, EnumHeroUIListType.heroList, addTeamPos);
		
    }
	
	void OnDrag(Vector2 delta)
	{

        // The raw delta is scaled by a game-wide factor, and only scaled moves beyond 1 unit
        // either way count as a drag.
        Vector2 tmpDelta = delta * Game.Instance.dragDeltaOff;
		if(tmpDelta.x > 1f)//向右
		{
			isRight = true;
			isOnDrag = true;
			// A control panel left of 0 means the partner page is partly showing; at the last hero
			// a right drag pulls it back, clamped at 0. Otherwise the role panel follows the
			// finger.
			if(BattleOtherTeamUIData.ControlPanel.transform.localPosition.x < 0)
			{
				if(BattleOtherTeamUIData.CurrentIndex == BattleOtherTeamUIData.TeamHeroCount-1)
				{
					float tempX = BattleOtherTeamUIData.ControlPanel.transform.localPosition.x + tmpDelta.x;
					if(tempX > 0)
					{
						tempX = 0;
					}
					BattleOtherTeamUIData.ControlPanel.transform.localPosition =  new Vector3(tempX, BattleOtherTeamUIData.ControlPanel.transform.localPosition.y,BattleOtherTeamUIData.ControlPanel.transform.localPosition.z);
				}
			}
			else{
				float tempX = BattleOtherTeamUIData.RolePanel.transform.localPosition.x + tmpDelta.x;
				BattleOtherTeamUIData.RolePanel.transform.localPosition =  new Vector3(tempX, BattleOtherTeamUIData.RolePanel.transform.localPosition.y, BattleOtherTeamUIData.RolePanel.transform.localPosition.z);
			}
		}
		else if(tmpDelta.x <  -1f)//向左
		{
			isLeft = true;
			isOnDrag = true;
			// At the last hero, left drags move the role panel until it reaches
			// -(TeamHeroCount-1)*EachOffset, then start pulling the control panel toward the
			// partner page.
			if(BattleOtherTeamUIData.CurrentIndex == BattleOtherTeamUIData.TeamHeroCount-1)
			{
				if(BattleOtherTeamUIData.RolePanel.transform.localPosition.x > -(BattleOtherTeamUIData.TeamHeroCount-1)*BattleOtherTeamUIData.EachOffset )
				{
					float tempX = BattleOtherTeamUIData.RolePanel.transform.localPosition.x + tmpDelta.x;
					BattleOtherTeamUIData.RolePanel.transform.localPosition = new Vector3(tempX, BattleOtherTeamUIData.RolePanel.transform.localPosition.y, BattleOtherTeamUIData.RolePanel.transform.localPosition.z);
				}
				else{
					float tempX = BattleOtherTeamUIData.ControlPanel.transform.localPosition.x + tmpDelta.x;
					BattleOtherTeamUIData.ControlPanel.transform.localPosition =  new Vector3(tempX, BattleOtherTeamUIData.ControlPanel.transform.localPosition.y, BattleOtherTeamUIData.ControlPanel.transform.localPosition.z);
				}
			}
			else{
				float tempX = BattleOtherTeamUIData.RolePanel.transform.localPosition.x + tmpDelta.x;
				BattleOtherTeamUIData.RolePanel.transform.localPosition = new Vector3(tempX, BattleOtherTeamUIData.RolePanel.transform.localPosition.y, BattleOtherTeamUIData.RolePanel.transform.localPosition.z);
			}
		}

	}
	
	void OnPress(bool isPressed)
	{
			// The flags are set only while dragging and cleared at the end of every call, so the
			// release after a drag moves the index: left advances up to TeamHeroCount (the partner
			// page), right steps back down to 0.
			if(BattleOtherTeamUIData.CurrentIndex < BattleOtherTeamUIData.TeamHeroCount && isLeft)
			{
				BattleOtherTeamUIData.CurrentIndex++;
			}
			//-----拖拽时为防止模型转过度
			if(BattleOtherTeamUIData.CurrentIndex > 0 && isRight)
			{
				BattleOtherTeamUIData.CurrentIndex--;
			}
		
		if(isPressed)
		{
		}
		else{
			// Release posts the move notification even without a drag, which re-tweens to the
			// current index.
			MessageController.Instance.SendNotification("ui_battleTeam_Move", this);
		}
		isLeft = false;
		isRight = false;
	}
}
