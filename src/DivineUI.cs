/*
 * Divine screen that loads two prefabs in OnLoad and creates the help and reward panels only on
 * first click. Later clicks reactivate the same instances, which hide themselves when closed. The
 * help panel is added under MainPanel, while the reward panel is instantiated without a parent and
 * is destroyed explicitly in OnDoDestroy.
 */
using UnityEngine;

/// <summary>
/// 战星界面
/// </summary>
public class DivineUI : BaseUI
{
    public UILabel lable_CurStarNum;    //剩余战星数量   
    public UISlider slider_Divine;      //当前战星进度
    /// <summary>
    /// Four material sprites; this class does not set them.
    /// </summary>
    public UISprite[] sprite_NeedList = new UISprite[4];   //消耗材料

    public UIButton button_Explain;     //说明        
    public UIButton button_Lookreward;  //觉看奖励       
    public UIButton button_Refresh;     //刷新       

    /// <summary>
    /// Five refresh slots; this class does not set them.
    /// </summary>
    public UIButton[] button_refreshList = new UIButton[5];    //刷新列表,4个橙色,一个紫色
    public UISprite[] sprite_refreshList = new UISprite[5];    //刷新列表,4个橙色,一个紫色

    private GameObject objReward;       
    private DivineRewardUI diviRewardUI;  
    private GameObject objExplain;
    private DivineExplainUI explain;

    public UILabel lable_maxDivineTime;//日战星次数
    public UILabel lable_curDivineTime;//已战星次数
    public UILabel lable_FreeFreshTime;//下次免费刷新剩余时间

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theDivineUI;
    }

    /// <summary>
    /// Prefabs are only loaded here; instances are created on the first click of each button.
    /// </summary>
    protected override void OnLoad()
    {
        //预制
        objReward = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheZhanXingJiangLiUI") as GameObject;
        objExplain = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ZhanXingShuoMingCell") as GameObject;
        //按钮事件
        UIManager.SetButtonEventHandler(button_Explain.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Explain,true);
        UIManager.SetButtonEventHandler(button_Lookreward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Lookreward,true);
        UIManager.SetButtonEventHandler(button_Refresh.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refresh,true);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        // The reward panel has no parent here, so it is destroyed by hand; if it was never opened
        // there is nothing to destroy.
        if (diviRewardUI != null)
            DestroyImmediate(diviRewardUI.gameObject);
        base.OnDoDestroy();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {

    }

    //玩法说明
    private void ButtonOnClick_Explain(ButtonScript obj, object args, object param1, object param2)
    {
        // Created once under MainPanel, with its local z set to -100 while x and y are kept.
        if (explain == null)
        {
            GameObject obj_explain = NGUITools.AddChild(MainPanel.gameObject, objExplain);
            explain = obj_explain.GetComponent<DivineExplainUI>();
            Vector3 scale = obj_explain.transform.localPosition;
            scale.z = -100f;
            obj_explain.transform.localPosition = scale;
        }
        explain.gameObject.SetActive(true);
    }

    //打开战星奖励界面
    private void ButtonOnClick_Lookreward(ButtonScript obj, object args, object param1, object param2)
    {
        // Instantiated without a parent, unlike the help panel, and kept for reuse.
        if (diviRewardUI == null)
        {
            //创建 战星奖励  UI界面
            GameObject obj_reward = GameObject.Instantiate(objReward) as GameObject;
            diviRewardUI = obj_reward.GetComponent<DivineRewardUI>();
        }
        diviRewardUI.gameObject.SetActive(true);
    }

    //刷新星数列表按钮执行
    private void ButtonOnClick_Refresh(ButtonScript obj, object args, object param1, object param2)
    {

    }
}
