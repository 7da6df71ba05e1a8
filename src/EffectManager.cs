/*
 * Creates, registers and removes visual effects for scenes and UI. Every PlaySingleEffect and
 * PlaySingleUI method follows the same path: it loads or spawns the prefab, assigns a new id from
 * the shared globalID counter when selfData.id is -1, and attaches or reuses an EffectAI subclass.
 * It then applies showTime unless that is -1, calls Enter, and stores the AI in effectList under
 * that id so DeleteEffect can find it later. Scene effects come from ObjectPoolManager and go on
 * the Default layer, or on QTESprite while isQTEMode is set; UI effects are instantiated through
 * ResourcesManager. Floating numbers and text are built alike but never stored in effectList.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager
{
    /// <summary>
    /// Source of generated effect ids. It starts at 100000 and is pre-incremented, so the first
    /// generated id is 100001.
    /// </summary>
    private int globalID;

    /// <summary>
    /// Read only when an effect, number or text is created; objects made while it is true are moved
    /// to the QTESprite layer.
    /// </summary>
    public bool isQTEMode = false;

    /// <summary>
    /// Maps effect id to its AI component. Dictionary.Add throws on a duplicate key, so an id
    /// passed in through selfData must not already be present.
    /// </summary>
    public Dictionary<int, EffectAI> effectList = new Dictionary<int, EffectAI>();

    private static EffectManager instance;
    /// <summary>
    /// Created lazily on first access; after Release the next access builds a fresh manager whose
    /// counter is back at 100000.
    /// </summary>
    public static EffectManager Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new EffectManager();
            }
            return instance;
        }
    }

    public EffectManager()
    {
        globalID = 100000;
    }

    /// <summary>
    /// Empties and drops the registry and the instance; the GameObjects of registered effects are
    /// not destroyed here.
    /// </summary>
    public static void Release()
    {
        if (null != instance)
        {
            instance.effectList.Clear();
            instance.effectList = null;
            instance = null;
        }       
    }

    //播放单次特效
    // showTime left out is -1: the effect stays until its caller removes it (CreateEffectEffectUnit
    // counts its own show time).
    public GameObject PlaySingleEffect(string effectName, Vector3 position, Vector3 rotation, EffectSelfData selfData, float showTime = -1)
    {
        // An empty name returns null without touching the pool.
        if (effectName == string.Empty)
        {
            return null;
        }

        GameObject effectObject = ObjectPoolManager.Instance.Spawn(effectName, position, Quaternion.Euler(rotation));
        if (effectObject != null)
        {
            // The id is written into the caller's selfData object, the same object the AI then
            // holds, so the caller can read the assigned id afterwards.
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }
           
            //创建特效的ai层
            EffectAI effectAI = effectObject.GetComponent<EffectAI>();
            if (effectAI == null)
            {
                effectAI = effectObject.AddComponent<EffectAI>();
            }

            effectAI.effectSelfData = selfData;

            if (showTime != -1)
            {
                //设置特效存在时间
                effectAI.showTime = showTime;
            }

            //初始化特效的初始状态
            effectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, effectAI);

            // Default is set first and the QTE branch below overrides it, so this order decides
            // the final layer.
            Utilities.SetModelsInLayer(effectObject, LayerMask.NameToLayer("Default"));

            //如果处于QTE模式修改特效模式
            if (isQTEMode)
            {
                ChangeToQTEMode(effectObject);
            }
        }

        return effectObject;
    }

    //播放单次特效
    public GameObject PlaySingleEffect(string poolName, string effectName, Vector3 position, Vector3 rotation, EffectSelfData selfData, float showTime)
    {
        if (effectName == string.Empty)
        {
            return null;
        }

        // Same steps as the overload above, but spawned from the named pool.
        GameObject effectObject = ObjectPoolManager.Instance.Spawn(poolName, effectName, position, Quaternion.Euler(rotation));
        if (effectObject != null)
        {
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }
            //创建特效的ai层
            EffectAI effectAI = effectObject.GetComponent<EffectAI>();
            if (effectAI == null)
            {
                effectAI = effectObject.AddComponent<EffectAI>();
            }

            effectAI.effectSelfData = selfData;

            if (showTime != -1)
            {
                //设置特效存在时间
                effectAI.showTime = showTime;
            }

            //初始化特效的初始状态
            effectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, effectAI);

            Utilities.SetModelsInLayer(effectObject, LayerMask.NameToLayer("Default"));

            //如果处于QTE模式修改特效模式
            if (isQTEMode)
            {
                ChangeToQTEMode(effectObject);
            }
        }

        return effectObject;
    }

    /// <summary>
    /// Spawns at the origin with a FollowObjEffectAI, which moves it onto selfData.followOBj every
    /// frame. showTime left out is -1, as in the overload above.
    /// </summary>
    public GameObject PlaySingleEffect(string effectName, EffectSelfData selfData, float showTime = -1)
    {
        if (effectName == string.Empty)
        {
            return null;
        }

        GameObject effectObject = ObjectPoolManager.Instance.Spawn(effectName, Vector3.zero, Quaternion.identity);
        if (effectObject != null)
        {
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }
          
            // Reuses a FollowObjEffectAI already on the pooled object and adds one only when it is
            // absent.
            FollowObjEffectAI effectAI = effectObject.GetComponent<FollowObjEffectAI>();
            if (effectAI == null)
            {
                effectAI = effectObject.AddComponent<FollowObjEffectAI>();
            }

            effectAI.effectSelfData = selfData;

            if (showTime != -1)
            {
                //设置特效存在时间
                effectAI.showTime = showTime;
            }

            //初始化特效的初始状态
            effectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, effectAI);

            Utilities.SetModelsInLayer(effectObject, LayerMask.NameToLayer("Default"));

            //如果处于QTE模式修改特效模式
            if (isQTEMode)
            {
                ChangeToQTEMode(effectObject);
            }
        }

        return effectObject;
    }

    /// <summary>
    /// Returns 0 for an empty name, otherwise selfData.id, which stays whatever the caller passed
    /// if loading yields null. The AI gets a copy of selfData made after the id is assigned, so
    /// both carry the same id.
    /// </summary>
    public int PlaySingleUIEffect(string effectName, EffectSelfData selfData, float showTime, int depth)
    {
        if (effectName == string.Empty)
        {
            return 0;
        }

        GameObject effectObject =  ResourcesManager.Instance.ResourcesLoadInstance(effectName);
        if (effectObject != null)
        {
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }
          
            UIEffectAI uiEffectAI = effectObject.GetComponent<UIEffectAI>();
            if (uiEffectAI == null)
            {
                uiEffectAI = effectObject.AddComponent<UIEffectAI>();
            }

            uiEffectAI.effectSelfData = new EffectSelfData(selfData);

            if (showTime != -1)
            {
                //设置特效存在时间
                uiEffectAI.showTime = showTime;
            }

            uiEffectAI.depth = depth;

            //初始化特效的初始状态
            uiEffectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, uiEffectAI);
        }

        return selfData.id;
    }

    /// <summary>
    /// Same as PlaySingleUIEffect, but the instance is parented under parentTrans.
    /// </summary>
    public int PlaySingleUIEffect(Transform parentTrans, string effectName, EffectSelfData selfData, float showTime, int depth)
    {
        if (effectName == string.Empty)
        {
            return 0;
        }

        GameObject effectObject = ResourcesManager.Instance.ResourcesLoadInstance(effectName);
        if (effectObject != null)
        {
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }

            UIEffectAI uiEffectAI = effectObject.GetComponent<UIEffectAI>();
            if (uiEffectAI == null)
            {
                uiEffectAI = effectObject.AddComponent<UIEffectAI>();
            }

            uiEffectAI.effectSelfData = new EffectSelfData(selfData);

            if (showTime != -1)
            {
                //设置特效存在时间
                uiEffectAI.showTime = showTime;
            }

            // Assigning transform.parent keeps the world transform, which changes localScale under
            // a scaled parent; the prefab's local scale is saved first and restored afterwards.
            Vector3 pos = effectObject.transform.localScale;
            effectObject.transform.parent = parentTrans;
            effectObject.transform.localScale = pos;

            uiEffectAI.depth = depth;

            //初始化特效的初始状态
            uiEffectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, uiEffectAI);
        }

        return selfData.id;
    }

    /// <summary>
    /// Like PlaySingleUIEffect but with UIParticleMoveEffect, whose targetPos is set before Enter
    /// runs.
    /// </summary>
    public int PlaySingleUIMoveEffect(string effectName, EffectSelfData selfData, float showTime,int depth,Vector3 targetPos)
    {
        if (effectName == string.Empty)
        {
            return 0;
        }

        GameObject effectObject = ResourcesManager.Instance.ResourcesLoadInstance(effectName);
        if (effectObject != null)
        {
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }
            
            UIParticleMoveEffect UIMoveEffectAI = effectObject.GetComponent<UIParticleMoveEffect>();
            if (UIMoveEffectAI == null)
            {
                UIMoveEffectAI = effectObject.AddComponent<UIParticleMoveEffect>();
            }
            UIMoveEffectAI.targetPos = targetPos;
            UIMoveEffectAI.effectSelfData = new EffectSelfData(selfData);

            if (showTime != -1)
            {
                //设置特效存在时间
                UIMoveEffectAI.showTime = showTime;
            }

            UIMoveEffectAI.depth = depth;

            //初始化特效的初始状态
            UIMoveEffectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, UIMoveEffectAI);
        }

        return selfData.id;
    }

    /// <summary>
    /// Returns the GameObject rather than the id, and null for an empty name.
    /// </summary>
    public GameObject PlayUIMouseKlickEffect(string effectName, EffectSelfData selfData, float showTime, int depth)
    {
        if (effectName == string.Empty)
        {
            return null;
        }

        GameObject effectObject = ResourcesManager.Instance.ResourcesLoadInstance(effectName);
        if (effectObject != null)
        {
            if (selfData.id == -1)
            {
                selfData.id = ++globalID;
            }

            UIMouseClickEffect uiEffectAI = effectObject.GetComponent<UIMouseClickEffect>();
            if (uiEffectAI == null)
            {
                uiEffectAI = effectObject.AddComponent<UIMouseClickEffect>();
            }

            uiEffectAI.effectSelfData = new EffectSelfData(selfData);

            if (showTime != -1)
            {
                //设置特效存在时间
                uiEffectAI.showTime = showTime;
            }

            uiEffectAI.depth = depth;

            //初始化特效的初始状态
            uiEffectAI.Enter();

            //将创建的特效插入容器管理类
            effectList.Add(selfData.id, uiEffectAI);
        }

        return effectObject;
    }

    /// <summary>
    /// Short form: no random jitter, projected from the world camera, no extra offset.
    /// </summary>
    public GameObject ShowDamageNumber(int num,GameObject gameObject,bool isRandPosition = false)
    {
        return ShowDamageNumber(num, gameObject, isRandPosition, true, Vector3.zero);
    }

    /// <summary>
    /// Loads a new ShowNum instance on each call. EffectNumber.Enter places it on the battle UI and
    /// destroys it after two seconds, so it is not added to effectList. If the prefab lacks
    /// EffectNumber, the object is still returned without setup.
    /// </summary>
    public GameObject ShowDamageNumber(int num, GameObject gameObject, bool isRandPosition, bool isProjection, Vector3 offset)
    {
        GameObject effectObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Effect/ShowNum");
        if (effectObject != null)
        {
            EffectNumber EffectNumber = effectObject.GetComponent<EffectNumber>();
            if (EffectNumber != null)
            {
                EffectNumber.ShowNum = num;
                EffectNumber.m_rFollowOBj = gameObject;
                EffectNumber.isRandPosition = isRandPosition;
                EffectNumber.isProjection = isProjection;
                EffectNumber.offset = offset;
                EffectNumber.Enter();
            }

            //如果处于QTE模式修改飘字模式
            if (isQTEMode)
            {
                ChangeToQTEMode(effectObject);
            }
        }

        return effectObject;
    }

    /// <summary>
    /// Short form: sprite text, projected from the world camera, no offset.
    /// </summary>
    public GameObject ShowEffectText(string text,GameObject gameObject)
    {
        return ShowEffectText(text, gameObject, false, true, Vector3.zero);
    }

    /// <summary>
    /// Same flow as ShowDamageNumber with the EffectText prefab; isDynamic selects a label instead
    /// of a sprite.
    /// </summary>
    public GameObject ShowEffectText(string text, GameObject gameObject, bool isDynamic, bool isProjection, Vector3 offset)
    {
        GameObject effectObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Effect/EffectText");
        if (effectObject != null)
        {
            EffectText EffectText = effectObject.GetComponent<EffectText>();
            if (EffectText != null)
            {
                EffectText.m_rFollowOBj = gameObject;
                EffectText.textName = text;
                EffectText.isDynamic = isDynamic;
                EffectText.isProjection = isProjection;
                EffectText.offset = offset;
                EffectText.Enter();
            }

            //如果处于QTE模式修改飘字模式
            if (isQTEMode)
            {
                ChangeToQTEMode(effectObject);
            }
        }

        return effectObject;
    }

    /// <summary>
    /// Destroys the effect's GameObject outright rather than despawning it to the pool. An unknown
    /// id, or an entry whose AI is already null, leaves effectList unchanged.
    /// </summary>
    public void DeleteEffect(int id)
    {
        if (effectList.ContainsKey(id))
        {
            EffectAI effectAI = effectList[id];
            if (effectAI != null)
            {
                GameObject.Destroy(effectAI.gameObject);

                //从列表中移除effect
                effectList.Remove(id);
            }
        }       
    }

    /// <summary>
    /// Moves the object and its models onto the QTESprite layer; callers run it after the Default
    /// layer has been set.
    /// </summary>
    private void ChangeToQTEMode(GameObject effectObject)
    {
        Utilities.SetModelsInLayer(effectObject, LayerMask.NameToLayer("QTESprite"));
    }

    //加载装备属性变化特效
    public void PlayEquipPropertyChangeEffect(UIEffectNumModel model, BaseUI showUI)
    {
        // Instantiates the equipment number prefab and passes the model and the owning UI to
        // UIEffectNum; nothing is registered or returned.
        GameObject obj = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Effect/ShowEquipNum");

        UIEffectNum num = obj.GetComponent<UIEffectNum>();

        num.InitData(model, showUI);
    }
}
