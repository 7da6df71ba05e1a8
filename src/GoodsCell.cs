/*
 * Item cell that shows an icon, a background, a count in one of three label positions, a
 * description that can be coloured, a check mark and a set badge for equipment. A click, when
 * enabled, broadcasts "ui_GoodsCell_Click" with the Id, can also broadcast
 * "ui_TreasureDebris_Select", and then may open theAwardDescUI. Every cell listens for
 * "ui_TreasureDebris_Select" and shows its check mark only when the message's id matches its own
 * non-zero Id. That makes the check a single selection across cells.
 */
using UnityEngine;

public class GoodsCell : MonoBehaviour {

    public int Id;

    [SerializeField]
    public UIButton button_Self;
    [SerializeField]
    public UISprite sprite_BackIcon;
    [SerializeField]
    public UISprite sprite_Icon;
    [SerializeField]
    public UILabel label_Desc;
    [SerializeField]
    public UILabel label_NumLeft;
    [SerializeField]
    public UILabel label_NumCenter;
    [SerializeField]
    public UILabel label_NumRight;
    [SerializeField]
    public UISprite sprite_Check;
    public PlayFrameAnimation suitAnimation;

    /// <summary>
    /// When true, a click also sends the single-select message that moves the check mark.
    /// </summary>
    private bool isResponseCheck;
    /// <summary>
    /// Decides whether goodFilter may open theAwardDescUI; SetGoodsCellData overwrites it on each
    /// call.
    /// </summary>
    private bool isShowTip = true;

    /// <summary>
    /// When false, clicks do nothing at all, not even the broadcasts.
    /// </summary>
    private bool isClickSelf = true;

    public bool ClickSelf
    {
        set
        { isClickSelf = value; }
        get { return isClickSelf; }
    }

    /// <summary>
    /// The subscription made here is removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self, null, null);
        MessageController.Instance.AddNotification("ui_TreasureDebris_Select", GoosClick);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_TreasureDebris_Select", GoosClick);
    }

    /// <summary>
    /// 设置cell数据
    /// </summary>
    /// <param name="backIcon">背景图标名字</param>
    public void SetGoodsCellData(int id,
        string backIcon, 
        string icon,
        string num, 
        string desc,
        EnumGoodsCellNumPos numPos, 
        bool isCheck = false, 
        bool responseCheck = false, 
        int quality = -1,
        bool isShowTip = true)
    {
        Id = id;
        isResponseCheck = responseCheck;
        this.isShowTip = isShowTip;
       
        // This is the starting check state; a later select message overrides it.
        sprite_Check.gameObject.SetActive(isCheck);

        AtlasManager.SetSpriteName(sprite_Icon, icon);
        // A null or empty backIcon leaves the current background sprite as it is.
        if (backIcon != null && !backIcon.Equals(string.Empty))
        {
            AtlasManager.SetSpriteName(sprite_BackIcon, backIcon);
        }
        // Only the chosen label gets the text and the other two are hidden; NULL hides all three.
        switch (numPos)
        {
            case EnumGoodsCellNumPos.Left:
                this.label_NumCenter.gameObject.SetActive(false);
                this.label_NumRight.gameObject.SetActive(false);
                label_NumLeft.text = "" + num;
                break;
            case EnumGoodsCellNumPos.Center:
                this.label_NumLeft.gameObject.SetActive(false);
                this.label_NumRight.gameObject.SetActive(false);
                label_NumCenter.text = "" + num;
                break;
            case EnumGoodsCellNumPos.Right:
                this.label_NumCenter.gameObject.SetActive(false);
                this.label_NumLeft.gameObject.SetActive(false);
                label_NumRight.text = "" + num;
                break;
            case EnumGoodsCellNumPos.NULL:
                this.label_NumLeft.gameObject.SetActive(false);
                this.label_NumCenter.gameObject.SetActive(false);
                this.label_NumRight.gameObject.SetActive(false);
                break;
        }

        // A quality of 0 or more wraps desc in the colour string for that quality plus the closing
        // "[-]" tag; the default of -1 leaves it plain.
        if (quality >= 0)
        {
            label_Desc.text = Utilities.GetQualityColorStr(quality) + desc + "[-]"; 
        }
        else
        {
            label_Desc.text = desc; 
        }

        // The badge changes only for a non-zero Id when a badge exists. It is shown for equipment
        // with a non-zero SetID and hidden for other equipment and other prototypes. With Id 0,
        // its current state is kept.
        if (Id != 0 && suitAnimation != null)
        {
            BasePrototype baseObj = PrototypeManager.Instance.GetPrototype<BasePrototype>(Id);
            if (baseObj != null && baseObj is EquipmentPrototype)
            {
                EquipmentPrototype equipmentPrototype = baseObj as EquipmentPrototype;
                if (equipmentPrototype.SetID != 0)
                {
                    suitAnimation.gameObject.SetActive(true);
                }
                else
                {
                    suitAnimation.gameObject.SetActive(false);
                }
            }
            else
            {
                suitAnimation.gameObject.SetActive(false);
            }
        }
    }

    private void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
    {
        if (!isClickSelf)
        {
            return;
        }
        //发送通用选中消息
        MessageController.Instance.SendNotification("ui_GoodsCell_Click", this, Id);
        //一次性checkBox
        if (isResponseCheck)
        {
            MessageController.Instance.SendNotification("ui_TreasureDebris_Select", this, Id);
        }
        GameDebug.Log("点击了GoodsCell  id = " + Id);
        goodFilter();
    }

    void GoosClick(Notification notification)
    {
        if (notification != null)
        {
            // The content is read back as an int. For example, a message carrying 1001 checks the
            // cell whose Id is 1001 and unchecks all the others, including cells with Id 0.
            int id = int.Parse(notification.Content.ToString());
            if (id == Id && Id !=0)
            {
                sprite_Check.gameObject.SetActive(true);
            }
            else
            {
                sprite_Check.gameObject.SetActive(false);
            }
        }
    }
  
    /// <summary>
    /// Skips opening the window when the label text contains any of the three listed words; the
    /// test runs on the full label text, colour tags included.
    /// </summary>
    void goodFilter()
    {
        if (isShowTip)
        {
            string name = label_Desc.text; 
            if (name.Contains("元宝") || name.Contains("铜板") || name.Contains("声望"))
            {
                return;
            }
		
            UIManager.Instance.OpenMutexUI(false,EnumUIType.theAwardDescUI,Id);
        }
    }
}
