/*
 * Draws one reward-center row: setting Source fills the description and time labels and adds one
 * goods cell per GoodsBean to a horizontal strip. The strip can be dragged sideways with OnDrag.
 * On release, OnPress tweens it back into range using goodsCount and the last drag direction.
 */
using System;
using UnityEngine;



/// <summary>
/// 奖励中心UI子类.
/// </summary>
public class RewardCenterUICell:MonoBehaviour
{
    public UILabel label_Desc;
    public UILabel label_Time;
    public UIButton button_Get;
    public GameObject objRewardList;

    /// <summary>
    /// 物品cell.
    /// </summary>
    private GameObject objRewardCell;

    /// <summary>
    /// 拖拽方向.
    /// </summary>
    private bool isDragLeft;

    /// <summary>
    /// Cached by Show from goodsList.Count and read by OnPress to bound the strip.
    /// </summary>
    private int goodsCount;
    /// <summary>
    /// 当前cell的数据
    /// </summary>
    private RewardCenterItemData source;


    /// <summary>
    /// 当前cell的数据
    /// </summary>
    public RewardCenterItemData Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
            Show();
        }
    }

    /// <summary>
    /// 这个cell第一次加载时调用，只会调用一次
    /// 一般是用来进行一些初始化的工作
    /// </summary>
    private void Awake()
    {
        // Source is set right after the row is instantiated, so the goods prefab is loaded here in
        // Awake, before Show first needs it.
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheLingJiangZhongXinGoodsCell") as GameObject;
    }

    /// <summary>
    /// 展示.
    /// </summary>
    private void Show()
    {
        goodsCount = Source.goodsList.Count;
        label_Desc.text = String.Empty + Source.rewardCenterPrototype.Name;
        label_Time.text = String.Empty + GameTimeManager.Instance.GetTimeDataText(  Source.Time);
        RefreshRewardList(null);

    }


    /// <summary>
    /// 刷新领奖列表.
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void RefreshRewardList(Notification notify)
    {
        
        // Goods cells sit at x = -90, -40, 10, 60 and so on; OnPress treats four goods or fewer as
        // needing no scroll.
        float posX = -90;
        int tempcount = 0;

        foreach (GoodsBean bean in Source.goodsList)
        {
            
            GameObject cell = NGUITools.AddChild(objRewardList.gameObject, objRewardCell);
            RewardCenterGoodsCell cellScript = cell.GetComponent<RewardCenterGoodsCell>();
            cellScript.Source = bean;

            cell.transform.localPosition = new Vector3(posX, -7.05f, 0);
            posX += 50;
           
            tempcount++;
        }

    }


	/// <summary>
	/// 点击.
	/// </summary>
    private void OnClick()
    {
        
    }


    /// <summary>
    /// 拖拽.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        // The drag delta is scaled by a global factor; a scaled x movement between -1 and 1 does
        // nothing and leaves isDragLeft unchanged.
        Vector2 value = delta * Game.Instance.dragDeltaOff;


        if (value.x > 1)
        {
            isDragLeft = false;

            float posX = objRewardList.transform.localPosition.x + value.x;

            objRewardList.transform.localPosition = new Vector3(posX, objRewardList.transform.localPosition.y, objRewardList.transform.localPosition.z);

        }
        else
        {
            if (value.x < -1)
            {
                isDragLeft = true;

                float posX = objRewardList.transform.localPosition.x + value.x;
                objRewardList.transform.localPosition = new Vector3(posX, objRewardList.transform.localPosition.y, objRewardList.transform.localPosition.z);
            }
        }
    }


    /// <summary>
    /// 按压
    /// </summary>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    void OnPress(bool isPressed)
    {
		Vector3 pos = objRewardList.transform.localPosition;
        if (isPressed)
        {
            // Pressing stops any running snap tween so the drag starts from where the strip is.
            iTween.Stop(objRewardList.gameObject);

        }
		else
		{
			// On release, a strip pulled right of 0, or one holding four goods or fewer, snaps
			// back to 0 over one second.
			if (pos.x >= 0)
			{
				iTween.MoveTo(objRewardList.gameObject, iTween.Hash("position", new Vector3(0,0 ), "islocal", true, "delay", 0, "time", 1f));
			}
			else if (goodsCount <= 4)
			{
				iTween.MoveTo(objRewardList.gameObject, iTween.Hash("position", new Vector3(0, 0), "islocal", true, "delay", 0, "time", 1f));
			}
			else if (pos.x <= goodsCount*50 && isDragLeft)
			{
				// Otherwise, after a leftward drag it snaps to the last page: with 6 goods the
				// target is -(6-4)*50 = -100. After a rightward drag it stays where it was
				// released.
				iTween.MoveTo(objRewardList.gameObject, iTween.Hash("position", new Vector3(-(goodsCount - 4)*50, 0), "islocal", true, "delay", 0, "time", 1f));
			}
		}
        
    }
}
