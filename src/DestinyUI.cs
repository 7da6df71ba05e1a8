/*
 * Shows the destiny screen: a ring of star cells for the next light-up, the player's header
 * values, the total stat bonus and the bonus of the next upgrade, and lets the player light up the
 * next destiny. OnLoad asks DestinyModule for the count, and ResponseGetDestinyNum passes the
 * reply into the module before RefreshUI rebuilds the ring and labels from it. A light-up click
 * checks silver and stars and sends the request. ResponseActiveDestiny then updates the module and
 * starts PlayEffect, which pulls every cell to the ring centre. When the last tween ends,
 * DisappearComplete and CompleteEffect show the fire effect for one second, re-enable the button
 * and refresh again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天命界面
/// </summary>

public class DestinyUI : BaseUI
{
    public UILabel lable_StarNum;               //拥有天命数量
    public UILabel lable_StarRewardDesc;        //每星缘奖励描述
    public UIButton button_Close;               //关闭
    public UIButton button_lightUp;             //点亮星缘
    public ParticleSystem par_gossip;           //符文效果
    public ParticleSystem par_gossipFire;       //符文点亮效果

    /// <summary>
    /// Two slots for the bonuses of the next upgrade; only the first two entries of the module's
    /// list are ever shown.
    /// </summary>
    public AddPropertyInfo addProInfoOne;        //加成属性
    public AddPropertyInfo addProInfoTwo;

    /// <summary>
    /// Parent of the star cells built by RefreshDestinyList; cell positions are local to it.
    /// </summary>
    public UIPanel panel_DestinyList;
    // 左侧

    public UILabel lable_Level;         //等级
    public UILabel lable_Name;          //玩家名称
    public UILabel label_Silver;        //银两
    public UILabel label_Gold;          //金币

    public UISprite sprite_Vip;         //vip等级

    /// <summary>
    /// Stars required for the next light-up, filled from destinyModule.needPoint.
    /// </summary>
    public UILabel lable_NeedStar;
    /// <summary>
    /// Silver cost of the next light-up, the same value ButtonOnClick_LightUp compares against the
    /// player's silver.
    /// </summary>
    public UILabel lable_NeedSilverCoin;

    public UILabel lable_Marshal;       //武勋
    public UILabel lable_Force;         //膂力
    public UILabel lable_Brains;        //智力
    public UILabel lable_Att;           //攻击强度
    public UILabel lable_Life;          //生命
    public UILabel lable_PhyDefense;    //物理防御
    public UILabel lable_MagDefense;    //魔法防御

    /// <summary>
    /// Prefab for each star cell, loaded once in OnLoad.
    /// </summary>
    private GameObject objDestinyCell;      //名缘cell
    private DestinyModule destinyModule;
    private HeroModule heroModule;
    private VipModule vipModule;
    /// <summary>
    /// Number of cells built by the last RefreshDestinyList, equal to needPoint at that time;
    /// PlayEffect uses it to pick the cell that carries the completion callback.
    /// </summary>
    private int curStarNum;                 //当前星数
    /// <summary>
    /// False while the light-up animation runs; it blocks a second PlayEffect and goes with the
    /// disabled button.
    /// </summary>
    private bool isFinish = true;
    /// <summary>
    /// Ring size: cells sit at half of it, 90 units from the centre.
    /// </summary>
    private float diameter = 180f;              //位置半径
    /// <summary>
    /// Live star cells, created by RefreshDestinyList and destroyed by DestoryDestinyCells.
    /// </summary>
    private List<DestinyCell> destinyCellList;
    /// <summary>
    /// Y of the light-up button's collider centre, read once in OnLoad and used as the ring's
    /// vertical centre.
    /// </summary>
    private float srcPosY;               //原始位置

    #region Base interface

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theDestinyUI;
    }

    protected override void OnLoad()
    {
        srcPosY = button_lightUp.GetComponent<BoxCollider>().center.y;
        // Both effects are put on layer 8, and every particle system under each of them gets
        // render queue 3010.
        Utilities.SetModelsInLayer(par_gossip.gameObject, 8);
        Utilities.SetModelsInLayer(par_gossipFire.gameObject, 8);
        ParticleSystem[] parArr = par_gossip.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < parArr.Length; i++)
        {
            parArr[i].renderer.material.renderQueue = 3010;
        }
        parArr = par_gossipFire.gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < parArr.Length; i++)
        {
            parArr[i].renderer.material.renderQueue = 3010;
        }
        // The fire effect stays hidden until DisappearComplete shows it.
        par_gossipFire.gameObject.SetActive(false);
        destinyCellList = new List<DestinyCell>();
        objDestinyCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TianMingCell") as GameObject;

        destinyModule = ModuleManager.Instance.GetModule<DestinyModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // These handlers must be removed in OnRelease with the same names and delegates. Nothing
        // is drawn until the count reply reaches ResponseGetDestinyNum, which calls RefreshUI.
        MessageController.Instance.AddNotification("destinyAdd", ResponseActiveDestiny);
        MessageController.Instance.AddNotification("getDestinyNum", ResponseGetDestinyNum);

        UIManager.SetButtonEventHandler(button_lightUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LightUp);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        //发送获取天命数量
        destinyModule.SendGetDestinyNum();

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("destinyAdd", ResponseActiveDestiny);
        MessageController.Instance.RemoveNotification("getDestinyNum", ResponseGetDestinyNum);
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        // The star cells are children created here, so they are destroyed explicitly before the
        // base teardown.
        DestoryDestinyCells();
        base.OnDoDestroy();
    }

    #endregion

    #region RefreshUI

    private void RefreshUI(Notification notification)
    {
        // The ring is rebuilt before the labels; both read the module state stored by the latest
        // response.
        RefreshDestinyList();
        ReFreshProUI();
    }

    /// <summary>
    /// 刷新UI界面
    /// </summary>
    private void ReFreshProUI()
    {
        //基础属性
        lable_Level.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        //vip
       AtlasManager.SetSpriteName(sprite_Vip,vipModule.GetVipSpriteName());
        //玩家名称
        HeroItemData heroItemData = heroModule.GetMajorHeroItemData();
        if (heroItemData != null)
        {
            lable_Name.text = Utilities.GetQualityColorStr(heroItemData.heroPrototype.Quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }
        else
        {
            lable_Name.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        } 
        //拥有天命星数
        lable_StarNum.text = string.Empty + destinyModule.allPoint;
        //点亮需要天命星数
        lable_NeedStar.text = string.Empty + destinyModule.needPoint;
        //点亮需要银币
        lable_NeedSilverCoin.text = string.Empty + destinyModule.needSilverCoin;

        //多少天命天命之前显示
        if (destinyModule.destinyNum <= 72)
        {
            // At or below 72 destinies the description is shown; above 72 it is hidden.
            Utilities.SetObjIsActive(lable_StarRewardDesc.gameObject, true);
            // Exactly 72 uses text 30164; below it, text 30163 is formatted with the remaining
            // count, e.g. destinyNum 65 gives 7.
            if (destinyModule.destinyNum == 72)
            {
                lable_StarRewardDesc.text = LanguageManager.Instance.GetText(30164);
            }
            else
            {
                string starRewardDesc = string.Format(LanguageManager.Instance.GetText(30163), (72 - destinyModule.destinyNum));
                lable_StarRewardDesc.text = starRewardDesc;
            }
        }
        else
        {
            Utilities.SetObjIsActive(lable_StarRewardDesc.gameObject, false);
        }

        //天命加成属性
        lable_Marshal.text = "+" + 0;
        // Every bonus label starts at +0, so a stat absent from GetDestinyAllPro keeps +0.
        lable_Force.text = "+" + 0;
        lable_Brains.text = "+" + 0;
        lable_Att.text = "+" + 0;
        lable_Life.text = "+" + 0;
        lable_PhyDefense.text = "+" + 0;
        lable_MagDefense.text = "+" + 0;
        HeroProItemData heroProItemData = null;
        //当前所有属性
        List<HeroProItemData> allPorList = destinyModule.GetDestinyAllPro();
        // Each non-null entry overwrites its label by property id; ids outside the seven cases are
        // ignored, and a repeated id leaves the last value shown.
        for (int i = 0; i < allPorList.Count; i++)
        {
            heroProItemData = allPorList[i];
            if (heroProItemData != null)
            {
                switch ((EnumSpriteProperties)heroProItemData.proId)
                {
                    case EnumSpriteProperties.Godhood:
                        lable_Marshal.text = "+" + heroProItemData.proValue;
                        break;
                    case EnumSpriteProperties.Force:
                        lable_Force.text = "+" + heroProItemData.proValue;
                        break;
                    case EnumSpriteProperties.Spirit:
                        lable_Brains.text = "+" + heroProItemData.proValue;
                        break;
                    case EnumSpriteProperties.Attack:
                        lable_Att.text = "+" + heroProItemData.proValue;
                        break;
                    case EnumSpriteProperties.PhysicalDefense:
                        lable_PhyDefense.text = "+" + heroProItemData.proValue;
                        break;
                    case EnumSpriteProperties.MagicDefense:
                        lable_MagDefense.text = "+" + heroProItemData.proValue;
                        break;
                    case EnumSpriteProperties.HP:
                        lable_Life.text = "+" + heroProItemData.proValue;
                        break;
                }
            }
        }

        //加成的属性
        addProInfoOne.obj_Parent.SetActive(false);
        // Both slots are hidden and moved back to the origin first, so a shorter list than last
        // time leaves no stale slot on screen.
        addProInfoTwo.obj_Parent.SetActive(false);
        addProInfoOne.obj_Parent.transform.localPosition = Vector3.zero;
        addProInfoTwo.obj_Parent.transform.localPosition = Vector3.zero;
        List<HeroProItemData> addPorList = destinyModule.GetUpgradeDestinyPro();
        if (addPorList.Count > 0)
        {
            heroProItemData = addPorList[0];
            // A null first entry returns with both slots still hidden.
            if (heroProItemData == null)
                return;
            addProInfoOne.obj_Parent.SetActive(true);
            addProInfoOne.lable_ProId.text = LanguageManager.Instance.GetText(heroProItemData.proId);
            addProInfoOne.lable_ProValue.text = "+" + heroProItemData.proValue;

            // With one entry the first slot is shifted to x 27.24; with two or more the second
            // slot is filled, and entries past index 1 are not shown.
            if (addPorList.Count <= 1)
                addProInfoOne.obj_Parent.transform.localPosition = new Vector3(27.24f, 0, 0);

            else
            {
                heroProItemData = addPorList[1];
                addProInfoTwo.obj_Parent.SetActive(true);
                addProInfoTwo.lable_ProId.text = LanguageManager.Instance.GetText(heroProItemData.proId);
                addProInfoTwo.lable_ProValue.text = "+" + heroProItemData.proValue;
            }

        }
    }

    /// <summary>
    /// 刷新当前缘数量
    /// </summary>
    private void RefreshDestinyList()
    {
        // Old cells are removed before new ones are laid out, so the list holds only the current
        // ring.
        DestoryDestinyCells();
        float per = 0f;
        Vector2 v2 = Vector2.zero;
        GameObject obj = null;
        DestinyCell destinyCell = null;
        // needPoint sets the cell count; zero or less builds no cells.
        curStarNum = destinyModule.needPoint;
        for (int i = 0; i < curStarNum; i++)
        {
            if (i == 0 && curStarNum != 0)
            {
                // per is the angle between neighbouring cells, 2π divided by the count.
                per = Mathf.PI * 2f / (float)curStarNum;
            }
            // Cell i sits at angle per*(i+1), sine for x and cosine for y, at radius 90. With 4
            // cells: i=0 gives (90, 0), i=1 gives (0, -90), i=2 gives (-90, 0), i=3 gives (0, 90),
            // so the last cell is at the top and the order runs clockwise.
            v2.x = Mathf.Sin(per * i + per) * diameter * 0.5f;
            v2.y = Mathf.Cos(per * i + per) * diameter * 0.5f;
            obj = NGUITools.AddChild(panel_DestinyList.gameObject, objDestinyCell);
            // The ring is shifted up by srcPosY so it centres on the light-up button's collider.
            obj.transform.localPosition = new Vector3(v2.x, v2.y + srcPosY, 0f);
            destinyCell = obj.GetComponent<DestinyCell>();
            // The first allPoint cells are lit; e.g. needPoint 6 with allPoint 4 lights cells 0 to
            // 3.
            destinyCell.SetDestinyCellInfo((i < destinyModule.allPoint) ? true : false);
            destinyCellList.Add(destinyCell);
        }
    }

    /// <summary>
    /// 摧毁天命星数量
    /// </summary>
    private void DestoryDestinyCells()
    {
        for (int i = 0; i < destinyCellList.Count; i++)
        {
            // DestroyImmediate removes the objects at once, so a rebuild in the same frame does
            // not overlap the old cells in the panel.
            UnityEngine.Object.DestroyImmediate(destinyCellList[i].gameObject);
        }
        destinyCellList.Clear();
    }

    #endregion

    #region Button event

    private void ResponseGetDestinyNum(Notification notification)
    {
        if (destinyModule != null)
        {
            // The module reads the dictionary and updates its counts before the refresh reads
            // them.
            Dictionary<string, object> dictionary = notification.Content as Dictionary<string, object>;
            destinyModule.ResponseGetDestinyNum(dictionary);
            RefreshUI(null);
        }
    }

    //点亮天命
    private void ButtonOnClick_LightUp(ButtonScript obj, object args, object param1, object param2)
    {
        string silverStr = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        // Silver is stored as a string and parsed to long before the cost comparison.
        long curSilverNum = long.Parse(silverStr);
        if (curSilverNum < destinyModule.needSilverCoin)
        {
            // Too little silver shows text 30068 wrapped in red NGUI colour markup and sends
            // nothing.
            UIManager.Instance.OpenMessageTips("[ff0000]" + LanguageManager.Instance.GetText(30068) + "[-]");
            return;
        }
        // Too few stars shows text 30086; the silver check runs first, so a player short of both
        // sees only the silver tip.
        if (destinyModule.needPoint > destinyModule.allPoint)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30086));
            return;
        }
        destinyModule.SendActiveDestiny();
        // After the request, a ui_buttonRespond_Result notification carries the active-destiny
        // guide button id.
        Notification notification = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_ActiveDestiny);
        notification.Send(false);
    }

    //关闭
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void ResponseActiveDestiny(Notification notification)
    {
        // The sound plays even when destinyModule is null.
        AudioManager.Instance.PlayGameAudio(1031376);
        if (destinyModule != null)
        {
            Dictionary<string, object> dictionary = notification.Content as Dictionary<string, object>;
            destinyModule.ResponseActiveDestiny(dictionary);
            // Labels are not refreshed here; the old cells animate, and CompleteEffect refreshes
            // once the effect ends.
            PlayEffect();
        }
    }

    #endregion

    //播放天命效果
    private void PlayEffect()
    {
        // A second call while an animation runs is ignored.
        if (!isFinish)
            return;
        isFinish = false;
        button_lightUp.isEnabled = false;
        float per = 0f;
        Vector2 v2 = Vector2.zero;
        Vector3 vector3 = new Vector3(0, srcPosY, 0f);
        for (int i = 0; i < destinyCellList.Count; i++)
        {
            if (i == 0 && curStarNum != 0)
            {
                per = Mathf.PI * 2f / (float)curStarNum;
            }
            // Every cell moves to the ring centre over 0.8 s after a 0.3 s delay. Only the cell at
            // index curStarNum - 1, the last one built, carries DisappearComplete; all tweens
            // share the same timing, so they end together.
            if (i == curStarNum - 1)
            {
                iTween.CompleteMethod comMethod = new iTween.CompleteMethod(DisappearComplete);
                iTween.MoveTo(destinyCellList[i].gameObject, iTween.Hash("position", vector3, "islocal", true, "delay", 0.3f, "time", 0.8f, "oncomplete", comMethod));
            }
            else
            {
                iTween.MoveTo(destinyCellList[i].gameObject, iTween.Hash("position", vector3, "islocal", true, "delay", 0.3f, "time", 0.8f));
            }
        }
    }

    /// <summary>
    /// 消失之后
    /// </summary>
    private void DisappearComplete()
    {
        // The fire effect is shown once the cells have gathered, and the coroutine times its end.
        par_gossipFire.gameObject.SetActive(true);
        StartCoroutine(CompleteEffect());
    }

    private IEnumerator CompleteEffect()
    {
        // After one second the guard and button are reset, the fire is hidden, and RefreshUI
        // rebuilds the ring from the state ResponseActiveDestiny stored.
        yield return new WaitForSeconds(1f);
        isFinish = true;
        button_lightUp.isEnabled = true;
        par_gossipFire.gameObject.SetActive(false);
        RefreshUI(null);
    }
}
