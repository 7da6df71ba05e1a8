using System;

/// <summary>
/// Scene that lives beside the loaded scenes for the whole session (Game.StartNewbieGuide) and runs
/// the tutorial: it registers NewbieGuideModule's current trigger, and when that trigger's effects
/// have run it moves the module on to the next one, until the module reports the guide finished.
/// </summary>
public class NewbieGuideScene : BaseScene
{
    public NewbieGuideState guidState = NewbieGuideState.NewbieGuide_End;
    /// <summary>
    /// Set by guide screens while they are open, so other screens hold back their pop-ups.
    /// </summary>
    public bool isOpenGuideUI;

    private int effectId;
    private NewbieGuideModule newbieGuideModule;

    /// <summary>
    /// Id of the guide effect now running; guide screens look their parameters up by it.
    /// </summary>
    public int EffectId
    {
        get { return effectId; }
    }

    /// <summary>
    /// Updated with the game's update objects, since Game only updates the current scene itself.
    /// </summary>
    protected override void OnLoad()
    {
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        Game.Instance.RegisterUpdateObject(this);
        if (Game.Instance.isNeedNewbieGuide)
        {
            RegisterCurrentTrigger();
        }
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        Game.Instance.UnRegisterUpdateObject(this);
        base.OnRelease();
    }

    public void SetCurEffectId(int effectId)
    {
        this.effectId = effectId;
    }

    /// <summary>
    /// Jumps the guide to another trigger (the skip button of the guide screen). When the module
    /// does not follow the jump (the skip-all id -999, or an id outside the tutorial), the guide
    /// ends.
    /// </summary>
    public void SkipToTrigger(int triggerId)
    {
        if (newbieGuideModule.SkipToTriggerId(triggerId))
        {
            RegisterCurrentTrigger();
        }
        else
        {
            guidState = NewbieGuideState.NewbieGuide_End;
        }
    }

    /// <summary>
    /// A finished guide (or trigger "0") registers nothing and leaves the state at its end.
    /// </summary>
    private void RegisterCurrentTrigger()
    {
        string triggerId = newbieGuideModule.GetCurTrigger();
        if (newbieGuideModule.isFinality || triggerId == "0" || triggerId == string.Empty)
        {
            guidState = NewbieGuideState.NewbieGuide_End;
            return;
        }
        guidState = NewbieGuideState.NewbieGuide_Start;
        RegisterTrigger(triggerId, new EventUnit(HandleTriggerComplete));
    }

    private void HandleTriggerComplete(object sender, EventArgs e)
    {
        if (newbieGuideModule.NextTrigger())
        {
            RegisterCurrentTrigger();
        }
        else
        {
            guidState = NewbieGuideState.NewbieGuide_End;
        }
    }
}
