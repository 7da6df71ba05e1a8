/*
 * Handles clicks and horizontal drags on a hero card in the team layout screen. A click opens the
 * hero info screen when controlType is 0. When it is 1 and the player's level meets the slot's
 * unlock level, it opens the hero change screen. A click that ends a drag is ignored. Drags move
 * the role panel or control panel held in BattleTeamUIData static fields. On release, OnPress
 * steps BattleTeamUIData.list_currentIndex one place in the drag direction and broadcasts
 * "ui_battleTeam_Move". SetBattleTeamUIControlCellData must be called before a click reads source
 * or addTeamPos.
 */
using UnityEngine;

/// <summary>
/// 代表模型人物控制面板
/// </summary>
public class BattleTeamUIControlCell : MonoBehaviour
{
    private HeroItemData source = null;			//英雄数据

    private int controlType = 0;                          //控制类型 0:代表查看信息  1:代表重新设置英雄
    private int addTeamPos = -1;						 //添加英雄位置



    #region UI相关
    /// <summary>
    /// Direction flags set by OnDrag and read then cleared by OnPress on every press and release.
    /// </summary>
    private bool isRight = false;
    private bool isLeft = false;
    /// <summary>
    /// Set by any drag past the threshold; the next OnClick clears it and returns, so letting go
    /// after a drag does not also count as a click.
    /// </summary>
    private bool isOnDrag = false;
    #endregion



    #region 公共方法

    public void SetBattleTeamUIControlCellData(HeroItemData source, int controlType, int addTeamPos)
    {
        this.source = source;
        this.controlType = controlType;
        this.addTeamPos = addTeamPos;
    }

    #endregion

    #region 回调方法
    void OnClick()
    {
        if (isOnDrag)
        {
            isOnDrag = false;
            return;
        }
        else
        {
            GameDebug.Log("ControlType = " + controlType);

            if (controlType == 0)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
                HeroInfoUI heroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
                heroInfoUI.SetHeroInfoUIData(this.source, EnumUIType.theTeamUI, EnumHeroUIListType.heroList, addTeamPos);

                // Records "1206|" plus the hero's prototype id as a button sequence with
                // GameController.
                GameController.Instance.AddUIButtonSequence("1206|" + source.heroPrototype.PrototypeId);
            }
            else if (controlType == 1)
            {
                // The major level is stored as a string property and parsed here. If it is below
                // the unlock level for addTeamPos, tip text 30073 is shown with that level and no
                // screen opens.
                int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
                BattleTeamModule battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

                if (majorLevel < battleTeamModule.limitLevelDic[addTeamPos])
                {
                    string str = string.Format(LanguageManager.Instance.GetText(30073), battleTeamModule.limitLevelDic[addTeamPos]);
                    UIManager.Instance.OpenMessageTips(str);
                    return;
                }

                //UI
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroChangeUI);
                HeroChangeManagerUI heroChangeManagerUI = UIManager.Instance.GetUI<HeroChangeManagerUI>(EnumUIType.theHeroChangeUI);
                heroChangeManagerUI.SetHeroChangeUIData(EnumUIType.theTeamUI, addTeamPos);

            }
        }

    }

    void OnDrag(Vector2 delta)
    {
        // The raw delta is scaled by Game.Instance.dragDeltaOff; a scaled x within ±1 is treated
        // as no drag and sets no flags.
        Vector2 tempDelta = delta * Game.Instance.dragDeltaOff;

        if (tempDelta.x > 1)
        {
            isRight = true;
            isOnDrag = true;

            // A right drag first pulls a left-shifted control panel back, but only at the last
            // index, clamped at 0. For example, x=-30 with delta 12 gives -18, and x=-5 with delta
            // 12 is clamped to 0. When the control panel is not left of 0, the role panel moves
            // instead.
            if (BattleTeamUIData.staticControlPanel.transform.localPosition.x < 0)
            {
                if (BattleTeamUIData.list_currentIndex == BattleTeamUIData.teamHeroCount - 1)
                {
                    float posX = BattleTeamUIData.staticControlPanel.transform.localPosition.x + tempDelta.x;
                    if (posX > 0)
                        posX = 0;
                    BattleTeamUIData.staticControlPanel.transform.localPosition = new Vector3(posX, BattleTeamUIData.staticControlPanel.transform.localPosition.y, BattleTeamUIData.staticControlPanel.transform.localPosition.z);
                }

            }
            else
            {
                float posX = BattleTeamUIData.staticRolePanel.transform.localPosition.x + tempDelta.x;
                BattleTeamUIData.staticRolePanel.transform.localPosition = new Vector3(posX, BattleTeamUIData.staticRolePanel.transform.localPosition.y, BattleTeamUIData.staticRolePanel.transform.localPosition.z);
            }
        }
        else if (tempDelta.x < -1)
        {
            isLeft = true;
            isOnDrag = true;

            if (BattleTeamUIData.list_currentIndex == BattleTeamUIData.teamHeroCount - 1)
            {
                // A left drag at the last index moves the role panel until it reaches
                // -(teamHeroCount-1)*list_offset. With 6 heroes and an offset of 100 that is -500.
                // Past that, the control panel moves instead.
                if (BattleTeamUIData.staticRolePanel.transform.localPosition.x > -1 * (BattleTeamUIData.teamHeroCount - 1) * BattleTeamUIData.list_offset)
                {
                    float posX = BattleTeamUIData.staticRolePanel.transform.localPosition.x + tempDelta.x;
                    BattleTeamUIData.staticRolePanel.transform.localPosition = new Vector3(posX, BattleTeamUIData.staticRolePanel.transform.localPosition.y, BattleTeamUIData.staticRolePanel.transform.localPosition.z);
                }
                else
                {
                    float posX = BattleTeamUIData.staticControlPanel.transform.localPosition.x + tempDelta.x;
                    BattleTeamUIData.staticControlPanel.transform.localPosition = new Vector3(posX, BattleTeamUIData.staticControlPanel.transform.localPosition.y, BattleTeamUIData.staticControlPanel.transform.localPosition.z);
                }

            }
            else
            {
                float posX = BattleTeamUIData.staticRolePanel.transform.localPosition.x + tempDelta.x;
                BattleTeamUIData.staticRolePanel.transform.localPosition = new Vector3(posX, BattleTeamUIData.staticRolePanel.transform.localPosition.y, BattleTeamUIData.staticRolePanel.transform.localPosition.z);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        // Left increments only while the index is below teamHeroCount, and right decrements only
        // while it is above 0. The second check sees the value after the first.
        if (BattleTeamUIData.list_currentIndex < BattleTeamUIData.teamHeroCount)
        {
            if (isLeft)
            {
                BattleTeamUIData.list_currentIndex++;
            }
        }

        if (BattleTeamUIData.list_currentIndex > 0)
        {
            if (isRight)
            {
                BattleTeamUIData.list_currentIndex--;
            }
        }

        if (isPressed)
        {

        }
        else
        {
            // Only a release broadcasts the move so listeners re-sync to the new index; a press
            // just clears the flags below.
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this, null);
        }

        isLeft = false;
        isRight = false;
    }



    #endregion
}
