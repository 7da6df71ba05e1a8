/*
 * Base for in-scene game objects that wraps a Unity GameObject and layers on a keyed property
 * table, a queue of actions, timed effects, duties and a state machine. Load seeds default
 * properties and builds the state machine, after which OnUpdate each frame advances the head of
 * the action queue and then ticks the state machine. Actions run one at a time from the front of
 * the list; when the head reports Completed it is dropped and the next one begins on a later
 * update. Property changes, animation completions and action completions are raised as events that
 * BaseScene subscribes to when the sprite is added. Release tears this down and destroys the
 * GameObject.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public delegate void SpritePropertyChangedHandler(BaseSprite sprite, int id, object oldValue, object newValue);
public delegate void SpriteNotifyHandler(BaseSprite sprite, EnumSpriteNotifyType type, object content);
public delegate void SpriteStateChangeHandler(BaseSprite sender, EnumObjectState state, EnumObjectState oldState);

public class BaseSprite : IDynamicProperty, IInteract, ILoad, IUpdate
{
    public event SpritePropertyChangedHandler PropertyChanged;
    public event SpriteNotifyHandler SpriteNotify;
    public event SpriteStateChangeHandler SpriteStateChanged;//状态切换时触发

    public Renderer Render;
    public int PrototypeID;//配表

    public AnimationControl animationControl;

    protected GameObject m_pGameObject;

    /// <summary>
    /// Assigning attaches a new AnimationControl to the incoming object and moves the
    /// animation-complete subscription to it, destroys the previous GameObject, and caches
    /// transform, tag and layer so the getters below avoid repeated engine lookups.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            return m_pGameObject;
        }
        set
        {
            if (m_pGameObject != null && animationControl != null)
            {
                animationControl.AnimationOnceComplete -= HandleAnimationOnceComplete;
            }
            animationControl = value.AddComponent<AnimationControl>();
            animationControl.AnimationOnceComplete += HandleAnimationOnceComplete;
            GameObject.Destroy(m_pGameObject);
            m_pGameObject = value;
            if (m_pGameObject != null)
            {
                m_pTransform = m_pGameObject.transform;
                m_strTag = m_pGameObject.tag;
                m_nLayer = m_pGameObject.layer;
            }
        }
    }

    protected Transform m_pTransform;

    public Transform transform
    {
        get { return m_pTransform; }
    }

    protected string m_strTag;

    public string tag
    {
        get { return m_strTag; }
    }

    protected int m_nLayer;

    public int layer
    {
        get { return m_nLayer; }
    }

    /// <summary>
    /// Forwards a finished one-shot animation first to the subclass hook with the animation name,
    /// then to SpriteNotify as AnimationComplate with the full event args.
    /// </summary>
    private void HandleAnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        OnAnimationCompletedHandler(e.m_AnimationName);
        if (SpriteNotify != null)
        {
            SpriteNotify.Invoke(this, EnumSpriteNotifyType.AnimationComplate, e);
        }
    }

    protected EnumObjectState state;
    /// <summary>
    /// The event and hook fire before the field is written, so inside them State still returns the
    /// old value; assigning the current value does nothing.
    /// </summary>
    public EnumObjectState State
    {
        get { return state; }
        set
        {
            if (state == value) { return; }
            if (SpriteStateChanged != null)
            {
                SpriteStateChanged.Invoke(this, value, state);
            }
            OnStateChangedHandler(value, state);
            state = value;
        }
    }

    /// <summary>
    /// The action last started by ExecuteCurrentAction; it can still point at a completed action
    /// until the next one begins.
    /// </summary>
    protected IAction currentAction;
    /// <summary>
    /// Queue whose element 0 is the running action; created lazily and set to null again when
    /// ClearAction empties it.
    /// </summary>
    protected List<SpriteAction> actions;
    public List<SpriteEffect> effects;
    protected List<SpriteDuty> duties;
    public List<SpriteDuty> Duties { get { return duties; } }

    public int ID;
    public EnumSpriteType Type;
    public int PositionIndex;

    public BaseScene currentScene;
    /// <summary>
    /// The hook receives both the old and new scene before the field changes, so it can detach from
    /// the previous one.
    /// </summary>
    public BaseScene CurrentScene
    {
        get { return currentScene; }
        set
        {
            OnCurrentSceneChanging(currentScene, value);
            currentScene = value;
        }
    }

    protected Dictionary<int, PropertyItem> properties;

    private Vector3 position;
    /// <summary>
    /// The transform moves on every set, but a SpritePosition change is raised only when the value
    /// differs; the field is written last, so the old position is passed. Example: moving from
    /// (0,0,0) to (1,0,0) raises old (0,0,0), new (1,0,0); setting (1,0,0) again raises nothing.
    /// </summary>
    public virtual Vector3 Position
    {
        get { return position; }
        set
        {
            if (m_pGameObject != null)
            {
                m_pGameObject.transform.position = value;
            }
            if (!value.Equals(position))
            {
                DoPropertyChanged((int)(EnumSpriteProperties.SpritePosition), position, value);
            }
            position = value;
        }
    }

    public string ShowName
    {
        get { return animationControl.ShowName; }
    }

    /// <summary>
    /// Effect types listed here are refused by AddEffect.
    /// </summary>
    public List<int> immuneEffectTypeList = new List<int>();
    //State
    protected StateMachine m_StateMachine = null;

    public StateMachine FSM
    {
        get { return m_StateMachine; }
    }

    virtual public object GetValue(string Key) { return null; }

    virtual public bool SetValue(string Key, object Value)
    {
        return false;
    }


    /// <summary>
    /// If the requested animation cannot play, falls back to Idle played once and logs the missing
    /// name; if Idle cannot play either, it only logs and returns. Every play uses a 0.05 fade, and
    /// nothing happens without an AnimationControl.
    /// </summary>
    virtual public void SetShow(string showName, float speed, WrapMode mode, bool isCross)
    {
        if (animationControl != null)
        {

            if (!animationControl.CanPlay(showName))
            {
                if (!animationControl.CanPlay("Idle"))
                {
                    GameDebug.LogWarning(gameObject.name + " " + "Idle");
                    return;
                }
                animationControl.PlayAnimation("Idle", 0.05f, speed, WrapMode.Once, isCross);

                GameDebug.LogWarning(gameObject.name + " " + showName);
                return;
            }
            animationControl.PlayAnimation(showName, 0.05f, speed, mode, isCross);
        }


    }

    public void StopShow()
    {
        if (animationControl != null)
        {
            animationControl.StopAnimation();
        }
    }

    virtual protected void OnCurrentSceneChanging(BaseScene currentScene, BaseScene newScene)
    { }

    virtual protected void OnStateChangedHandler(EnumObjectState newState, EnumObjectState oldState) { }
    /// <summary>
    /// Writes the state field directly, so SpriteStateChanged does not fire for Loading or Ready.
    /// Default position, show name and type properties exist before OnLoad, and the state machine
    /// is built first so OnLoad can use FSM. OnUpdate relies on FSM, so Load must run before the
    /// first update; BaseScene.AddSprite does this.
    /// </summary>
    public void Load()
    {
        state = EnumObjectState.Loading;
        AddProperty((int)(EnumSpriteProperties.SpritePosition), default(Vector3));
        AddProperty((int)(EnumSpriteProperties.SpriteShowName), string.Empty);
        AddProperty((int)(EnumSpriteProperties.SpriteType), EnumSpriteType.None);

        m_StateMachine = new StateMachine(this);

        OnLoad();
        state = EnumObjectState.Ready;
    }

    virtual protected void OnLoad() { }

    virtual protected void OnAnimationCompletedHandler(string showName) { }
    /// <summary>
    /// Adding an ID that already exists replaces the earlier item; the dictionary is created on
    /// first use.
    /// </summary>
    public void AddProperty(PropertyItem propertyItem)
    {
        if (properties == null)
        {
            properties = new Dictionary<int, PropertyItem>();
        }
        if (properties.ContainsKey(propertyItem.ID))
        {
            RemoveProperty(propertyItem.ID);
        }
        properties.Add(propertyItem.ID, propertyItem);
        propertyItem.Owner = this;
    }

    public void AddProperty(int id, object content)
    {
        PropertyItem property = new PropertyItem(id, content);
        AddProperty(property);
    }

    /// <summary>
    /// Returns null both when no properties exist and when the ID is missing; only the second case
    /// logs an error.
    /// </summary>
    public PropertyItem GetProperty(int id)
    {
        if (properties == null) { return null; }
        if (properties.ContainsKey(id))
        {
            return properties[id];
        }
        else
        {
            GameDebug.LogError("sprite property non " + id + "key.");
            return null;
        }
    }

    public PropertyItem GetProperty(EnumSpriteProperties property)
    {
        return GetProperty((int)property);
    }

    public void RemoveProperty(int id)
    {
        if (properties != null && properties.ContainsKey(id))
        {
            properties.Remove(id);
        }
    }

    public void ClearProperty()
    {
        if (properties != null)
        {
            properties.Clear();
            properties = null;
        }
    }

    /// <summary>
    /// The subclass hook runs before external PropertyChanged subscribers such as the owning scene.
    /// </summary>
    public void DoPropertyChanged(int id, object oldvalue, object newValue)
    {
        OnPropertyChanged(id, oldvalue, newValue);
        if (PropertyChanged != null)
        {
            PropertyChanged.Invoke(this, id, oldvalue, newValue);
        }
    }

    virtual protected void OnPropertyChanged(int id, object oldValue, object newValue)
    {
    }

    /// <summary>
    /// Appends to the end of the queue, so it runs after every queued action; the sprite subscribes
    /// to the action's state changes to learn when it completes.
    /// </summary>
    public void AddAction(SpriteAction action)
    {
        if (actions == null)
        {
            actions = new List<SpriteAction>();
        }
        action.Owner = this;
        action.ActionStateChanged += new ActionHandler(HandleActionActionComplateHandler);
        actions.Add(action);
    }
    /// <summary>
    /// Like AddAction but at a given position; index follows List.Insert, so it must lie between 0
    /// and the count, and inserting at 0 places the action ahead of the current head.
    /// </summary>
    public void InsertAction(SpriteAction action, int index)
    {
        if (actions == null)
        {
            actions = new List<SpriteAction>();
        }
        action.Owner = this;
        action.ActionStateChanged += new ActionHandler(HandleActionActionComplateHandler);
        actions.Insert(index, action);
    }


    public void ClearAction()
    {
        ClearAction(true);
    }

    /// <summary>
    /// With cancelCurrentAction, the running action is cancelled and forgotten first, so the loop
    /// then cancels and drops every queued action. Without it, the current action is skipped and
    /// stays as the only remaining entry while the others are unsubscribed and cancelled. An
    /// emptied queue is set to null.
    /// </summary>
    public void ClearAction(bool cancelCurrentAction)
    {
        if (cancelCurrentAction && currentAction != null)
        {
            currentAction.Cancel();
            currentAction.ActionStateChanged -= new ActionHandler(HandleActionActionComplateHandler);
            currentAction = null;
        }
        if (actions != null)
        {
            foreach (SpriteAction action in actions)
            {
                if (action == currentAction) { continue; }
                action.ActionStateChanged -= new ActionHandler(HandleActionActionComplateHandler);
                action.Cancel();
            }
            // Removes everything except the current action; when currentAction is null that is
            // every entry.
            actions.RemoveAll(a => a != currentAction);
            if (actions.Count <= 0)
            {
                actions = null;
            }
        }
    }

    /// <summary>
    /// Reacts only to Completed, and only when the sender is still the head of the queue; any other
    /// sender is ignored. The head is unsubscribed, optionally switched to a looping Idle,
    /// announced as ActionComplate, then removed so the next queued action can start on a later
    /// ExecuteCurrentAction.
    /// </summary>
    void HandleActionActionComplateHandler(IAction sender, EnumActionState state)
    {
        if (state == EnumActionState.Completed)
        {
            SpriteAction action = sender as SpriteAction;

            if (GetNextAction() == action)
            {
                action.ActionStateChanged -= new ActionHandler(HandleActionActionComplateHandler);
                if (action.ToWaitingShow)
                {
                    SetShow("Idle", 1f, WrapMode.Loop, false);
                }
                if (SpriteNotify != null)
                {
                    SpriteNotify.Invoke(this, EnumSpriteNotifyType.ActionComplate, action);
                }
                actions.RemoveAt(0);
                if (actions.Count <= 0)
                {
                    action = null;
                    currentAction = null;
                }
            }
        }
    }


    /// <summary>
    /// Advances the queue head: an action in None becomes currentAction and is executed; one in
    /// Start is ticked if it implements IUpdate; other states are left alone. Example: with [A, B],
    /// the first call executes A, later calls tick A, and once A completes and is removed the next
    /// call executes B. An empty queue clears currentAction.
    /// </summary>
    virtual protected void ExecuteCurrentAction(float ElapsedSeconds)
    {
        SpriteAction action = GetNextAction();
        if (action == null)
        {
            currentAction = null;
            return;
        }
        if (action.State == EnumActionState.None)
        {
            currentAction = action;
            DoActionBegin(action);
        }
        else if (action.State == EnumActionState.Start)
        {
            if (action is IUpdate)
            {
                (action as IUpdate).OnUpdate(ElapsedSeconds);
            }
        }
    }

    private void DoActionBegin(SpriteAction action)
    {
        action.Execute();
    }


    virtual protected SpriteAction GetNextAction()
    {
        if (actions != null && actions.Count > 0)
        {
            return actions[0];
        }
        return null;
    }

    public void DoNotify(EnumSpriteNotifyType type, object content)
    {
        if (SpriteNotify != null)
        {
            SpriteNotify.Invoke(this, type, content);
        }

    }

    /// <summary>
    /// Null and immune effect types are ignored. One effect per type is kept: an existing effect of
    /// the same type is detached and removed before the new one is attached, so a second effect of
    /// that type replaces the first rather than stacking.
    /// </summary>
    public void AddEffect(SpriteEffect effect)
    {
        if (effect == null) { return; }
        if (effects == null)
        {
            effects = new List<SpriteEffect>();
        }

        for (int i=0;i<immuneEffectTypeList.Count;i++)
        {
            if(immuneEffectTypeList[i]==effect.effectType)
            {
                return;
            }
        }

        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i].effectType == effect.effectType)
            {
                RemoveEffect(effects[i]);
                break;
            }
        }

        effect.Attach(this);
        effects.Add(effect);
    }

    /// <summary>
    /// Detaches before removing; the list itself is kept even when it becomes empty.
    /// </summary>
    public void RemoveEffect(SpriteEffect effect)
    {
        if (effect == null || effects == null) { return; }
        effect.Detach();
        effects.Remove(effect);
    }
    /// <summary>
    /// Detaches every effect and empties the list but keeps it allocated, unlike ClearDuties, which
    /// sets its list to null.
    /// </summary>
    public void ClearEffects()
    {
        if (effects != null)
        {
            foreach (SpriteEffect effect in effects)
            {
                effect.Detach();
            }
            effects.Clear();
        }
    }
    /// <summary>
    /// Each effect acts once per call; one whose Duration is zero or below afterwards is removed,
    /// and i steps back so the element sliding into its slot is not skipped. Example: with [E0, E1]
    /// and E0 expiring, E0 is removed, i returns to 0, and E1 runs next.
    /// </summary>
    virtual protected void DoEffects()
    {
        if (effects != null)
        {
            for (int i = 0; i < effects.Count; i++)
            {
                SpriteEffect effect = effects[i];
                effect.DoEffect();
                if (effect.Duration <= 0)
                {
                    RemoveEffect(effect);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Passes the command to every duty in order and returns true whether or not any duty exists.
    /// </summary>
    virtual public bool Hello(string Command, object Content)
    {
        if (duties != null)
        {
            foreach (SpriteDuty duty in duties)
            {
                duty.Hello(Command, Content);
            }
        }
        return true;
    }

    /// <summary>
    /// Null is ignored; the duty gets this sprite as owner before joining the list.
    /// </summary>
    public void AddDuty(SpriteDuty duty)
    {
        if (duty == null) { return; }
        if (duties == null)
        {
            duties = new List<SpriteDuty>();
        }
        duty.Owner = this;
        duties.Add(duty);
    }

    /// <summary>
    /// An emptied list is dropped to null, so Duties may return null.
    /// </summary>
    public void RemoveDuty(SpriteDuty duty)
    {
        if (duty == null || duties == null) { return; }
        duties.Remove(duty);
        if (duties.Count <= 0)
        {
            duties = null;
        }
    }

    public void ClearDuties()
    {
        if (Duties != null)
        {
            duties.Clear();
            duties = null;
        }
    }

    /// <summary>
    /// Action queue first, then the state machine; FSM exists only after Load.
    /// </summary>
    virtual public void OnUpdate(float ElapsedSeconds)
    {
        ExecuteCurrentAction(ElapsedSeconds);
        FSM.SMUpdate(ElapsedSeconds);
    }

    virtual public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    virtual public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    virtual public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }


    virtual public void SetSpriteDying() { }

    virtual public void setSpriteSpeed(float speed) { }
    virtual public void setSpriteAttackSpeed(float speed) { }

    virtual public EnumSpriteState RoleState
    {
        get { return EnumSpriteState.EnumIdle; }
        set { }
    }

    /// <summary>
    /// Clears effects, duties, properties and actions, cancelling the current action, before the
    /// OnRelease hook and destroying the GameObject. State is set through the property last, so
    /// SpriteStateChanged reports Disabled after everything else is gone.
    /// </summary>
    public void Release()
    {
        ClearEffects();
        ClearDuties();
        ClearProperty();
        ClearAction();
        OnRelease();
        if (gameObject != null)
        {
            gameObject.SetActive(false);
            GameObject.Destroy(gameObject);
        }
        this.State = EnumObjectState.Disabled;
    }

    virtual protected void OnRelease() { }


   virtual public void InitBaseRenderComponent()
    {

    }
  
}
