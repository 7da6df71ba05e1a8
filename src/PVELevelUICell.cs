/*
 * Renders one small PVE level in the list and starts it when clicked. Assigning Source draws the
 * cell and tags both buttons with the level's prototype id; Awake must already have run so that
 * the click handlers and pveModule exist. While the level has no stars and its lock back is
 * visible, Update loops a spin-then-pulse animation. A click on either button sets
 * pveModule.currBattleSmallLevel. For an unstarred level, it then checks vitality and a scene
 * property before opening the battle-start window.
 */
using UnityEngine;


public class PVELevelUICell : MonoBehaviour
{
    /// <summary>
    /// 选中自己按钮
    /// </summary>
    public UIButton button_Self;

    /// <summary>
    /// 进攻
    /// </summary>
    public UIButton button_Attack;

    /// <summary>
    /// 背景
    /// </summary>
    public UISprite sprite_BackIcon;

    /// <summary>
    /// 主图标
    /// </summary>
    public UISprite sprite_Head;

    /// <summary>
    /// 主图标背景
    /// </summary>
    public UISprite sprite_HeadBack;

    /// <summary>
    /// 剧情背景
    /// </summary>
    public UISprite sprite_PveBack;

    /// <summary>
    /// 名称
    /// </summary>
    public UILabel label_Name;

    /// <summary>
    /// 星级背景
    /// </summary>
    public UISprite[] sprite_StarBack;

    /// <summary>
    /// 星级
    /// </summary>
    public UISprite[] sprite_Star;

    /// <summary>
    /// 剩余进攻次数
    /// </summary>
    public UILabel label_Count;

    /// <summary>
    /// 剧情关数
    /// </summary>
    public UISprite[] sprite_Index; 

    /// <summary>
    /// 未开状态
    /// </summary>
    public UISprite sprite_State;

    // 背景
    public UISprite sprite_StateBack;
    PVEModule pveModule;

    //未开打 达到解锁时间
    private float rotate = 0f;

    /// <summary>
    /// Grow and shrink offsets for the pulse phase. All three animation fields reset together when
    /// a cycle ends.
    /// </summary>
    private float scaleMax = 0f;

    private float scaleMin = 0f;
    /// <summary>
    /// 数据源
    /// </summary>
    private PVESmallItemData source = null; 

    public PVESmallItemData Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;

            Show();

            UIManager.SetButtonEventHandlerSign(Source.dungeonPrototype.PrototypeId + "", button_Self.gameObject);

            UIManager.SetButtonEventHandlerSign(Source.dungeonPrototype.PrototypeId + "", button_Attack.gameObject);
        }
    }

    private void Awake()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();

        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self);

        UIManager.SetButtonEventHandler(button_Attack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Attack);
    }

    private void OnDestroy()
    {
        
    }

    /// <summary>
    /// Each cycle turns sprite_StateBack 10° per frame until rotate reaches 360, which takes 36
    /// frames. It then sets sprite_State to sprite_HeadBack's scale plus 5, then plus 10, over two
    /// frames. Next it sets the scale to sprite_HeadBack's minus 0.7, 1.4 and so on until scaleMin
    /// reaches 10 after 15 frames, and then the cycle restarts. Hiding sprite_StateBack, as Show
    /// does for starred levels, keeps this idle.
    /// </summary>
    void Update()
    {
        if (Source.StarLevel == 0 && sprite_StateBack.gameObject.activeSelf == true)
        {
            //待解锁
            if (rotate >= 360f)
            {
              

                if (scaleMax < 10f)
                {
                    scaleMax += 5f;

                    float x = sprite_HeadBack.transform.localScale.x + scaleMax;
                    float y = sprite_HeadBack.transform.localScale.y + scaleMax;

                    sprite_State.transform.localScale = new Vector3(x, y, 1f);
                }
                else
                {
                    scaleMin += 0.7f;

                    float x = sprite_HeadBack.transform.localScale.x - scaleMin;
                    float y = sprite_HeadBack.transform.localScale.y - scaleMin;

                    sprite_State.transform.localScale = new Vector3(x, y, 1f);
                    if (scaleMin >= 10f)
                    {
                        rotate = 0;
                        scaleMax = 0f;
                        scaleMin = 0f;
                    }
                }
            }
            else
            {
                rotate += 10f;

                Vector3 euler = new Vector3(0f, 0f, rotate);

                sprite_StateBack.transform.rotation = Quaternion.Euler(euler);
            }
        }
    }

    void Show()
    {
        //背景
        AtlasManager.SetSpriteName(sprite_BackIcon, Source.dungeonPrototype.BackgroundName);

        //主图标
        AtlasManager.SetSpriteName(sprite_Head, Source.dungeonPrototype.IconName);

        //主图标 底板
        AtlasManager.SetSpriteName(sprite_HeadBack, SpriteNamesList.PVELevelBossSign[Source.dungeonPrototype.IsBoss]);

        //剧情
        AtlasManager.SetSpriteName(sprite_PveBack, SpriteNamesList.PveBackground[Source.dungeonPrototype.IsBoss]);

        //名称
        label_Name.text = Source.dungeonPrototype.Name;

        //进攻次数
        label_Count.text = "" + (Source.dungeonPrototype.MaxAttackNum - Source.AttackNum) + "/" + Source.dungeonPrototype.MaxAttackNum;

        //第几关
        SetIndexSprite(Source.dungeonPrototype.StageName);

        //右边布
        for (int i = 0; i < sprite_StarBack.Length; i++)
        {
            // Slots past MaxStarLevel hide both the frame and the star; slots past the earned
            // StarLevel hide only the star. With 5 slots, a maximum of 3 and 1 star earned, slot 0
            // shows a star, slots 1–2 show empty frames and slots 3–4 are hidden.
            if (i >= Source.dungeonPrototype.MaxStarLevel)
            {
                sprite_StarBack[i].gameObject.SetActive(false);
                sprite_Star[i].gameObject.SetActive(false);
            }

            if (i >= Source.StarLevel)
            {
                sprite_Star[i].gameObject.SetActive(false);
            }
        }

        //是否可以玩

        if (Source.StarLevel == 0)
        {
            // Unstarred levels get the locked sprites that Update animates. Starred levels hide
            // the rotating back instead.
            AtlasManager.SetSpriteName(sprite_State, "BT_02");
            AtlasManager.SetSpriteName(sprite_StateBack, "BT_02_01");
        }
        else
        {
            AtlasManager.SetSpriteName(sprite_State, "BT_01");
            sprite_StateBack.gameObject.SetActive(false);
        }
    }

    private void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
    {
        StartLevelAttack();       
    } 

    private void ButtonOnClick_Attack(ButtonScript obj, object args, object param1, object param2)
    {
        StartLevelAttack();
    }

    private void StartLevelAttack()
    {
        // Set first, because other windows, such as the continuous-fight reward window, read the
        // chosen level from this field.
        pveModule.currBattleSmallLevel = Source.TemplateID;

        GameDebug.Log("PVEUISubCell ButtonOnClick_Self");

        if (Source.StarLevel == 0)
        {
            float vitatly = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly));

            // Only unstarred levels are checked against the vitality cost. A shortfall opens the
            // vitality purchase window and skips the guide notification below.
            if (vitatly < source.dungeonPrototype.Vitality)
            {
                //提示体力不足  打开补体力界面
                UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyVitalityUI, PVEBuyVitalityType.Vitatly);

                return;
            }

            //点击具体某一小关卡   做剧情
            BaseScene curScene = Game.Instance.CurrentScene;

            curScene.DoNotify(EnumSceneNotifyType.InSmallLevel, source.TemplateID);

            //直接进战斗状态, 需要跳过该关的剧情判断本关是否需要剧情,要判断。

            PropertyItem pi = curScene.GetProperty(0);

            // The content of scene property 0 is unboxed as bool. When it is true, this method
            // opens nothing further after the InSmallLevel notify.
            if (!(bool)pi.Content)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBeginUI);
            }
        }
        else
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBeginUI);
        }

        Notification notify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_ClickPveSub);
        notify.Send(false);
    }

    private void SetIndexSprite(int index)
    {
        // Stage numbers are drawn as one or two digit sprites. 7 uses slot 1 only and hides slot
        // 0, while 27 sets slot 0 to "Num_002" and slot 1 to "Num_007"; 100 or more changes
        // nothing.
        if (index < 10)
        {
            AtlasManager.SetSpriteName(sprite_Index[1], "Num_00" + index);
            sprite_Index[0].gameObject.SetActive(false);
        }
        else if (index < 100)
        {
            int post = index / 10;

            int _post = index % 10;

            AtlasManager.SetSpriteName(sprite_Index[0], "Num_00" + post);

            AtlasManager.SetSpriteName(sprite_Index[1], "Num_00" + _post);
        }
    }
}
