/*
 * Shows the damage from a finished boss fight, passed in as the first UI parameter, and goes back
 * to the main city when Back is pressed.
 */
using UnityEngine;

public class BossRewardUI : BaseUI
{
    public UIButton button_Back;
    public UILabel label_Damage;
    private BossModule bossModule;
    private float damage;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBossRewardUI;
    }
    protected override void SetUI(params object[] uiParams)
    {
        // With no parameters the method returns before base.SetUI, and the label keeps its
        // previous text.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        // The parameter must be a boxed float; a boxed int or double makes this cast throw. A
        // value of 1234.9 is shown as "1234".
        damage = (float)uiParams[0];
        label_Damage.text = Mathf.FloorToInt(damage).ToString();
        base.SetUI(uiParams);
    }
	protected override void OnLoad (){
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Back);
        bossModule = ModuleManager.Instance.GetModule<BossModule>();
        base.OnLoad ();
    }
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
	protected override void OnStart(){}
	protected override void OnRelease(){
        base.OnRelease ();
    }
    /// <summary>
    /// 返回主界面
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // theBossBattleUI is passed along with the MainCity scene change.
        Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.theBossBattleUI);
    }
}
