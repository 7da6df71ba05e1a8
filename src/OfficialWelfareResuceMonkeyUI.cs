/*
 * Drives the rescue screen of the Wuxingshan scene, which has two states decided by
 * WuxingshanModule.IsRescue(). Before the rescue, the rescue button shows and the Bull Demon
 * King's three lines cycle every 10 seconds. After it, a pre-claim button, a green countdown and
 * Sun Wukong's lines replace them. Buttons send rescue step 1 or 2 to the module, and the screen
 * changes only when the "RefreshRescueMonkey" notification runs RefreshRescue. That method
 * switches to the rescued or claimed state and drives the scene's card display. A one-second timer
 * notification keeps the countdown current and enables pre-claim once it ends.
 */
using UnityEngine;

public class OfficialWelfareResuceMonkeyUI : BaseUI
{
    public UIButton button_Return;

    public UIButton button_Rescue;
    //领取
    public UIButton button_PreGet;
    public UISprite sprite_PreGetBackground;
    public UISprite sprite_preGet;

    public UIButton button_Get;

    public UILabel label_Time;
    public UILabel label_year;

    /// <summary>
    /// 孙悟空提示文字
    /// </summary>
    public UILabel label_Dialog1;
    /// <summary>
    /// 牛魔王提示文字
    /// </summary>
    public UILabel label_Dialog2;

    /// <summary>
    /// 孙悟空对话框
    /// </summary>
    public UIPanel panel_Dialog1;

    /// <summary>
    /// 牛魔王对话框
    /// </summary>
    public UIPanel panel_Dialog2;

    public UILabel label_other;
    public UILabel label_other2;
    public UILabel label_other3;

    public UISprite sprite_other3;

    private WuxingshanModule wuxingshanModule;
    /// <summary>
    /// Gates the per-second clock text. It stays false before the rescue so the label is not
    /// overwritten, and is set true in OnLoad's rescued branch or by BeginChangeTme.
    /// </summary>
    private bool canChangeTime = false;
    public GameObject timeEffect;

    private WuXingShanScene wuXingShanScene;
    /// <summary>
    /// 牛魔王说的话 对应的 index
    /// </summary>
    private int[] dialog2Indexs = new int[] { 30212, 30213, 30214 };
    /// <summary>
    /// 牛魔王说的话 对应的 index
    /// </summary>
    private int[] dialog2AudioIndexs = new int[] { 1031680, 1031681, 1031682 };
    /// <summary>
    /// Indexes dialog2Indexs and dialog2AudioIndexs together, so both arrays must hold at least
    /// three entries for ShowDialog2's modulo 3. It is reset to 0 in OnLoad.
    /// </summary>
    private int dialogIndexCount = 0;

    /// <summary>
    /// Home position of the Bull Demon King dialog, saved in OnLoad before the first ShowDialog2
    /// runs three seconds later. Each line is jittered around this point, so the dialog does not
    /// drift.
    /// </summary>
    private Vector3 dialog2Positon = Vector3.zero;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialWelfareResuceMonkeyUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Return.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Return, null, null);
        UIManager.SetButtonEventHandler(button_Rescue.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Rescue, null, null);
        UIManager.SetButtonEventHandler(button_PreGet.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PreGet, null, null);
        UIManager.SetButtonEventHandler(button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get, null, null);

        panel_Dialog1.gameObject.SetActive(false);
        panel_Dialog2.gameObject.SetActive(false);

        wuxingshanModule = ModuleManager.Instance.GetModule<WuxingshanModule>();

        wuXingShanScene = Game.Instance.CurrentScene as WuXingShanScene;

        if (!wuxingshanModule.IsRescue())
        {
            // Methods are scheduled by name, so renaming ShowDialog1 or ShowDialog2 breaks these
            // calls without a compile error. The first line appears after 3 seconds, then every
            // 10.
            InvokeRepeating("ShowDialog2", 3, 10);
            button_PreGet.gameObject.SetActive(false);
            canChangeTime = false;
        }
        else
        {
            // Opening after the rescue enables the per-second clock at once.
            canChangeTime = true;
            label_other.text = LanguageManager.Instance.GetText(30216);
            button_Rescue.gameObject.SetActive(false);
            button_PreGet.gameObject.SetActive(true);
            label_year.gameObject.SetActive(false);
            label_other2.color = Color.green;
            label_Time.color = Color.green;
            label_year.color = Color.green;
            InvokeRepeating("ShowDialog1", 3, 10);

            // 对于领取，需要判断是否已经领取
            if (wuxingshanModule.countDownTimeID == -1)
            {
                // In the rescued state a countdown id of -1 means the wait is over, so the
                // pre-claim button opens at once with its claimable look and jump effect.
                label_Time.text = "00:00:00";
                AtlasManager.SetSpriteName(sprite_PreGetBackground, "Button|BT_Y");
                AtlasManager.SetSpriteName(sprite_preGet, "TheHuoDongUI_01|wukong_13");

                var effectScript = button_PreGet.GetComponent<PlayJumpEffect>();
                effectScript.enabled = true;
                label_other.gameObject.SetActive(false);
                label_other3.gameObject.SetActive(false);
                sprite_other3.gameObject.SetActive(false);
            }
            else
            {
                label_Time.text = wuxingshanModule.GetTimeString();
                // While the countdown runs, the button stays disabled until TimeCountOneSecondBack
                // sees it end.
                button_PreGet.isEnabled = false;
            }
        }

        dialog2Positon = panel_Dialog2.transform.localPosition;

        MessageController.Instance.AddNotification("RefreshRescueMonkey", RefreshRescue);
        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        // The handler removes itself on its first call, so only the first completed card animation
        // reveals the final Get button and the card effect.
        wuXingShanScene.cardAnimationControl.AnimationOnceComplete += HandleAnimationOnceComplete;
        dialogIndexCount=0;
        base.OnLoad();
    }

    void HandleAnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        wuXingShanScene.cardAnimationControl.AnimationOnceComplete -= HandleAnimationOnceComplete;
        button_Get.gameObject.SetActive(true);
        wuXingShanScene.ShowCardEffect();
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("RefreshRescueMonkey", RefreshRescue);
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        // CancelInvoke with no argument stops every pending Invoke on this component, including a
        // ShowCard still waiting.
        CancelInvoke();
        base.OnRelease();
    }

    #region Button触发
    private void ButtonOnClick_Return(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneType.Wolf);
    }

    private void ButtonOnClick_Rescue(ButtonScript obj, object args, object param1, object param2)
    {
        // Step 1 requests the rescue and step 2 the pre-claim. Nothing on screen changes here;
        // RefreshRescue does that work.
        wuxingshanModule.SendResuceMonkeyMessage(1);
    }

    private void ButtonOnClick_PreGet(ButtonScript obj, object args, object param1, object param2)
    {
        wuxingshanModule.SendResuceMonkeyMessage(2);
    }

    private void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(SceneType.Wolf);
    }

    #endregion


    #region/////////////////////     InputRespond     //////////////////////

    #endregion

    #region/////////////////////    MessageHandler    //////////////////////
    /// <summary>
    /// 后端使用提要谷成功后 前端收到的消息
    /// </summary>
    /// <param name="notify"></param>
    public void RefreshRescue(Notification notify)
    {
        // IsRescue is tested first, so a call in which the rescue state holds never reaches the
        // claimed branch.
        if (wuxingshanModule.IsRescue())
        {
            panel_Dialog2.gameObject.SetActive(false);
            // Pending invokes are cancelled before the new ones are scheduled; in the reverse
            // order the ShowCard call below would be cancelled too. Sun Wukong's first line then
            // waits 8 seconds.
            CancelInvoke();
            InvokeRepeating("ShowDialog1", 8, 10);

            //隐藏特效
            wuXingShanScene.HideEffect();
            button_Rescue.gameObject.SetActive(false);
            button_PreGet.gameObject.SetActive(true);
            label_year.gameObject.SetActive(false);
            // Pre-claim starts disabled here; TimeCountOneSecondBack enables it when the countdown
            // ends.
            button_PreGet.isEnabled = false;
            
            label_other.text = LanguageManager.Instance.GetText(30216);
            timeEffect.SetActive(true);
            label_other2.color = Color.green;
            label_Time.color = Color.green;
            label_year.color = Color.green;

            TweenScale[] scales = label_Time.GetComponents<TweenScale>();
            for (int i = 0; i < scales.Length; i++)
            {
                scales[i].enabled = true;
            }

            // Return stays disabled until EndChangeTime turns it back on.
            button_Return.isEnabled = false;

            // The card appears 1.5 seconds after the rescue effects start.
            Invoke("ShowCard", 1.5f);
        }
        else if (wuxingshanModule.IsGet())
        {
            // Claimed state: the scene handles its card, every label and button above is hidden,
            // and all dialog invokes stop.
            wuXingShanScene.AfterClickButton();

            button_PreGet.gameObject.SetActive(false);
            label_other2.gameObject.SetActive(false);
            label_Time.gameObject.SetActive(false);
            label_year.gameObject.SetActive(false);
            button_Return.gameObject.SetActive(false);
            label_other.gameObject.SetActive(false);

            CancelInvoke();
            wuXingShanScene.HideCardAfterRescue();
        }
    }

    private void ShowDialog1()
    {
        panel_Dialog1.gameObject.SetActive(true);
        TweenAlpha tweenAlpha = panel_Dialog1.GetComponent<TweenAlpha>();
        // Resetting before Play restarts the fade each time the repeating invoke fires.
        tweenAlpha.Reset();
        if (wuxingshanModule.countDownTimeID == -1)
        {
            //已经到期
            label_Dialog1.text = LanguageManager.Instance.GetText(30219);
            AudioManager.Instance.PlayGameAudio(1031684);
        }
        else
        {
            label_Dialog1.text = LanguageManager.Instance.GetText(30215);
            AudioManager.Instance.PlayGameAudio(1031683);
        }
        tweenAlpha.Play(true);
    }
    private void ShowDialog2()
    {
        panel_Dialog2.gameObject.SetActive(true);
        TweenAlpha tweenAlpha = panel_Dialog2.GetComponent<TweenAlpha>();
        tweenAlpha.Reset();
        label_Dialog2.text = LanguageManager.Instance.GetText(dialog2Indexs[dialogIndexCount]);
        AudioManager.Instance.PlayGameAudio(dialog2AudioIndexs[dialogIndexCount]);
        // Cycles 0, 1, 2, 0, … through the three lines and their audio.
        dialogIndexCount++;
        dialogIndexCount = dialogIndexCount % 3;

        Vector3 tempV3 = panel_Dialog2.transform.localPosition;
        // The integer Range overload excludes its upper bound, so each axis moves between -20 and
        // +19 from the saved home position.
        tempV3.x = dialog2Positon.x + UnityEngine.Random.Range(-20, 20);
        tempV3.y = dialog2Positon.y + UnityEngine.Random.Range(-20, 20);
        panel_Dialog2.transform.localPosition = tempV3;
        tweenAlpha.Play(true);
    }

    private void TimeCountOneSecondBack(Notification notify)
    {
        // Updates the clock only while the entity exists, a countdown is running and canChangeTime
        // has been set.
        if (wuxingshanModule.rescueSunEntity != null && wuxingshanModule.countDownTimeID != -1)
        {
            if (canChangeTime)
            {
                label_Time.text = wuxingshanModule.GetTimeString();
            }
        }

        // 当孙悟空存在, 计时器为空, 并且已经过了解救时间后
        if (wuxingshanModule.rescueSunEntity != null && wuxingshanModule.IsRescue() && wuxingshanModule.countDownTimeID == -1)
        {
            // 这里是在 说服牛魔王 之后 RefreshRescue 才会被触发, 之后就没必要再触发了
            MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
            
            // This is the same claimable look OnLoad sets when the screen opens after the
            // countdown has ended. It also enables the button that RefreshRescue disabled.
            label_Time.text = "00:00:00";
            AtlasManager.SetSpriteName(sprite_PreGetBackground, "Button|BT_Y");
            AtlasManager.SetSpriteName(sprite_preGet, "TheHuoDongUI_01|wukong_13");

            button_PreGet.isEnabled = true;

            var effectScript = button_PreGet.GetComponent<PlayJumpEffect>();
            effectScript.enabled = true;
            label_other.gameObject.SetActive(false);
            label_other3.gameObject.SetActive(false);
            sprite_other3.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Turns on the per-second clock and fills the label at once rather than waiting for the next
    /// tick.
    /// </summary>
    private void BeginChangeTme()
    {
        canChangeTime = true;
        label_Time.text = wuxingshanModule.GetTimeString();
    }
    /// <summary>
    /// Re-enables the Return button that RefreshRescue disables during the rescue sequence.
    /// </summary>
    private void EndChangeTime()
    {
        button_Return.isEnabled = true;
    }
    /// <summary>
    /// Target of the delayed Invoke in RefreshRescue.
    /// </summary>
    private void ShowCard()
    {
        wuXingShanScene.ShowCardAfterRescue();
    }

    #endregion
}
