/*
 * Game scene base that owns a list of sprites, a scene render object, scene data and a keyed
 * property table, and drives them each frame. Sprites join through AddSprite, which wires their
 * property and notify events to overridable handlers and then loads them. OnUpdate ticks every
 * sprite, then the scene's triggers in the shared TriggerManager, then the render, in that order.
 * A global "gamescene_changecomplete" message, subscribed in OnLoad, tells the render and any
 * SceneNotify listeners that a scene change has finished. OnRelease unwinds all of this: message
 * subscription, triggers, camera effects, sprites, data and render.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public delegate void HandlerSceneChangeComplateHandler(BaseScene sender);
/// <summary>
/// Signature of SceneNotify subscribers; content is whatever DoNotify was given and may be null.
/// </summary>
public delegate void SceneNotifyHandler(BaseScene sender, EnumSceneNotifyType type, object content);

public class BaseScene : BaseObject, IDynamicProperty, IUpdate
{

    public SceneRender sceneRender;
    public event SceneNotifyHandler SceneNotify;

    /// <summary>
    /// Every trigger method of this class passes this scene as the owner argument, and OnRelease
    /// calls ReleaseTrigger with the same scene.
    /// </summary>
    protected TriggerManager triggerManager = TriggerManager.Instance;
    /// <summary>
    /// Sprites in insertion order; AddSprite and RemoveSprite are the paths that keep event
    /// subscriptions in step with list membership.
    /// </summary>
    protected List<BaseSprite> spriteList = new List<BaseSprite>();

    /// <summary>
    /// Created on the first AddProperty and set back to null by ClearProperty, so readers must
    /// handle null.
    /// </summary>
    protected Dictionary<int, PropertyItem> properties;

    private int sceneId;
    public int CurrentSceneId
    {
        get { return sceneId; }
        set { sceneId = value; }
    }

    protected List<GameObject> prefabList;
    public SceneData sceneData;


    protected override void OnStateChange(EnumObjectState newState, EnumObjectState oldState)
    {
    }

    protected override void OnLoad()
    {
        // Subscribed here and removed in OnRelease with the same handler, so a released scene no
        // longer reacts to the message.
        MessageController.Instance.AddNotification("gamescene_changecomplete", ChangeComplate);
        OnPlayBackgroundAudio();
    }

    /// <summary>
    /// Runs on the change-complete message: the render is told first, then DoNotify reaches the
    /// OnSceneNotify hook and SceneNotify subscribers, and the OnChangeComplate hook comes last.
    /// </summary>
    protected void ChangeComplate(Notification notify)
    {
        GameDebug.Log("111111111111ChangeComplate");
        if (sceneRender != null)
        {
            sceneRender.ChangeComplate();
        }
        DoNotify(EnumSceneNotifyType.SceneChangeComplete, null);
        OnChangeComplate();
    }
    protected virtual void OnChangeComplate()
    {
    }

    /// <summary>
    /// Order matters: the sprite knows its scene and has its events wired before Load runs, so
    /// anything Load raises reaches HandlePropertyChanged and HandleSpriteNotify. Null is ignored;
    /// adding the same sprite twice lists it twice and subscribes twice.
    /// </summary>
    public void AddSprite(BaseSprite baseSprite)
    {
        if (baseSprite != null)
        {
            spriteList.Add(baseSprite);
            baseSprite.CurrentScene = this;
            baseSprite.PropertyChanged += new SpritePropertyChangedHandler(HandlePropertyChanged);
            baseSprite.SpriteNotify += new SpriteNotifyHandler(HandleSpriteNotify);
            baseSprite.Load();
        }
    }

    /// <summary>
    /// Linear scan returning the first sprite with the ID, or null when none matches or the list is
    /// empty.
    /// </summary>
    public virtual BaseSprite GetSpriteByID(int ID)
    {
        if (spriteList != null && spriteList.Count > 0)
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
                if (spriteList[i].ID == ID)
                {
                    return spriteList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when the scene has no sprites, but an empty list when sprites exist and none
    /// matches; callers must handle both.
    /// </summary>
    public List<BaseSprite> GetSpriteByPrototypeID(int prototypeID)
    {
        List<BaseSprite> result = null;
        if (spriteList != null && spriteList.Count > 0)
        {
            result = new List<BaseSprite>();
            for (int i = 0; i < spriteList.Count; i++)
            {
                if (spriteList[i].PrototypeID == prototypeID)
                {
                    result.Add(spriteList[i]);
                }
            }
        }
        return result;
    }

    virtual protected void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {

    }

    
    virtual protected void HandlePropertyChanged(BaseSprite sprite, int id, object oldValue, object newValue)
    {
        
    }

    /// <summary>
    /// Unsubscribes with freshly built delegates, which works because C# delegate removal matches
    /// on target and method. The sprite is then released, destroying its GameObject and marking it
    /// Disabled; nulling the parameter does not affect the caller.
    /// </summary>
    public void RemoveSprite(BaseSprite baseSprite)
    {
        if (baseSprite != null)
        {
            spriteList.Remove(baseSprite);
            baseSprite.PropertyChanged -= new SpritePropertyChangedHandler(HandlePropertyChanged);
            baseSprite.SpriteNotify -= new SpriteNotifyHandler(HandleSpriteNotify);
            baseSprite.Release();
            baseSprite = null;
        }
    }

    public List<ITrigger> RegisterTrigger(string triggerID)
    {
        return triggerManager.RegisterTrigger(triggerID, this);
    }
    public List<ITrigger> RegisterTrigger(string triggerID, EventUnit eventUnit)
    {
        return triggerManager.RegisterTrigger(triggerID, this, eventUnit);
    }
    public ITrigger CreateTrigger(int triggerID)
    {
        return triggerManager.CreateTrigger(triggerID, this);
    }
    public ITrigger CreateTrigger(int triggerID, EventUnit eventUnit)
    {
        return triggerManager.CreateTrigger(triggerID, this, eventUnit);
    }
    public void DestroyTrigger(int triggerID)
    {
        triggerManager.DestroyTrigger(triggerID, this);
    }
    public void DestroyTrigger(string triggerID)
    {
        triggerManager.DestroyTrigger(triggerID, this);
    }

    public void DestroyTrigger(ITrigger trigger)
    {
        triggerManager.DestroyTrigger(trigger, this);
    }
    /// <summary>
    /// A Disabled scene skips the whole tick. The loop rereads Count, so a sprite added during this
    /// pass is ticked in the same pass.
    /// </summary>
    public virtual void OnUpdate(float ElapsedSeconds)
    {
        if (this.State == EnumObjectState.Disabled)
        {
            return;
        }
        for (int i = 0; i < spriteList.Count; i++)
        {
            BaseSprite sprite = spriteList[i];
            if (sprite != null)
            {
                sprite.OnUpdate(ElapsedSeconds);
            }
        }
        UpdateTrigger(ElapsedSeconds);
        if (sceneRender != null)
        {
            sceneRender.OnUpdate(ElapsedSeconds);
        }
    }
    public virtual void OnFixedUpdate(float ElapsedSeconds)
    {
    }
    public virtual void OnLateUpdate(float ElapsedSeconds)
    {
    }
    protected void UpdateTrigger(float ElapsedSeconds)
    {
        triggerManager.UpdateTrigger(ElapsedSeconds, this);
    }


    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    /// <summary>
    /// Sprites are removed from the end backwards because RemoveSprite shrinks spriteList; walking
    /// forwards would skip entries. PlayerPrefs are flushed before the base release runs.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("gamescene_changecomplete", ChangeComplate);
		
        triggerManager.ReleaseTrigger(this);
        CameraManager.Instance.ClearAllCameraEffect();
        if (spriteList != null && spriteList.Count > 0)
        {
            for (int i = spriteList.Count - 1; i >= 0; i--)
            {
                RemoveSprite(spriteList[i]);
            }
        }
        if (sceneData != null)
        {
            sceneData.Release();
            sceneData = null;
        }
        if (sceneRender != null)
        {
            sceneRender.Release();
        }

        PlayerPrefs.Save();
        base.OnRelease();
    }

    /// <summary>
    /// Three-stage dispatch: the subclass hook sees the notification before external subscribers,
    /// and DoNotifyEnd runs after all of them.
    /// </summary>
    public void DoNotify(EnumSceneNotifyType type, object content = null)
    {
        OnSceneNotify(type, content);
        if (SceneNotify != null)
        {
            SceneNotify.Invoke(this, type, content);
        }
        DoNotifyEnd(type, content);
    }

    protected virtual void OnSceneNotify(EnumSceneNotifyType type, object content)
    {
    }

    protected virtual void DoNotifyEnd(EnumSceneNotifyType type, object content)
    {
    }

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
    /// Returns null if no property was ever added, but throws when the table exists and lacks the
    /// ID, unlike BaseSprite.GetProperty, which logs and returns null.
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
            throw new Exception("sprite property non " + id + "key.");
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
    /// Only reaches the OnPropertyChanged hook; the scene has no public event for property changes.
    /// </summary>
    public void DoPropertyChanged(int id, object oldvalue, object newValue)
    {
        OnPropertyChanged(id, oldvalue, newValue);
    }

    virtual protected void OnPropertyChanged(int id, object oldValue, object newValue)
    {
    }

    virtual protected void OnPlayBackgroundAudio()
    {
    }
}
