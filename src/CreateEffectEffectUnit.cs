/*
 * Plays a named visual effect through EffectManager at a fixed spot, along a straight line to a
 * target, or attached to a sprite's mount point, or removes a played effect by id, all configured
 * from XML attributes. Init reads the attributes and, for mounted effects, tries to resolve the
 * mount point early. OnExecute plays the effect at once when no delay is set; otherwise OnUpdate
 * counts the delay down and plays it when the delay expires. After the start, OnUpdate drives the
 * lifetime: a showTime countdown in milliseconds for fixed and mounted effects, or per-frame
 * motion until arrival for moving ones. Each path that ends the unit calls Destroy and then
 * Finish.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class CreateEffectEffectUnit : EffectUnit
{
    /// <summary>
    /// Cast from the integer targetType attribute; it stays at the enum's default value when the
    /// attribute is missing.
    /// </summary>
    private EffectShowType effectShowType;
    private Vector3 rotation = Vector3.zero;
    private Vector3 position = Vector3.zero;
    private Vector3 targetPosition = Vector3.zero;
    private string effectName;
    /// <summary>
    /// Effect id passed to EffectManager with each play; the Stop mode deletes the effect held
    /// under this same id. Stays -1 when effectID is not given.
    /// </summary>
    private int id = -1;
    /// <summary>
    /// Current movement speed in units per second; OnUpdate adds acc times the frame time to it
    /// before each step, so it changes while the effect moves.
    /// </summary>
    private float speed;//只针对move类型
    /// <summary>
    /// Change in speed per second; a negative value slows the effect down.
    /// </summary>
    private float acc;
    /// <summary>
    /// Unit direction from position to targetPosition, computed when the moving effect starts.
    /// </summary>
    private Vector3 forward;
    /// <summary>
    /// Distance to the target after the previous step, used to detect that the effect is no longer
    /// approaching it.
    /// </summary>
    private float lastDis;
    /// <summary>
    /// Remaining wait in seconds before the effect starts; the attribute itself is given in
    /// milliseconds.
    /// </summary>
    private float delay;
    private int spriteID;//只针对mount类型
    private string pointName;//只针对mount类型
    /// <summary>
    /// Resolved attach point; once set it is not looked up again.
    /// </summary>
    private GameObject mountPoint;//只针对mount类型
    /// <summary>
    /// Instance returned by EffectManager; this unit destroys it when the lifetime ends.
    /// </summary>
    private GameObject effectObj;

    public CreateEffectEffectUnit()
    {
    }

    /// <summary>
    /// Reads the unit's settings; any absent attribute leaves its field at the default.
    /// </summary>
    public override void Init(XmlNode data)
    {
        // base.Init must run first because it assigns scene, which the Mount branch below uses.
        base.Init(data);
        if (data.Attributes["targetType"] != null)
        {
            int temp = int.Parse(data.Attributes["targetType"].Value);
            effectShowType = (EffectShowType)temp;
        }
        if (data.Attributes["effectID"] != null)
        {
            id = int.Parse(data.Attributes["effectID"].Value);
        }
        if (data.Attributes["effectName"] != null)
        {
            effectName = data.Attributes["effectName"].Value;
        }
        if (data.Attributes["rotation"] != null)
        {
            string rot = data.Attributes["rotation"].Value;
            // Vectors are written as x,y,z and parsed with the invariant culture, so a dot is the
            // decimal separator; for example 0,90,0 gives the rotation (0, 90, 0).
            string[] temprot = rot.Split(new char[] { ',' });
            rotation.x = float.Parse(temprot[0], CultureInfo.InvariantCulture);
            rotation.y = float.Parse(temprot[1], CultureInfo.InvariantCulture);
            rotation.z = float.Parse(temprot[2], CultureInfo.InvariantCulture);
        }
        if (data.Attributes["position"] != null)
        {
            string pos = data.Attributes["position"].Value;
            string[] temppos = pos.Split(new char[] { ',' });
            position.x = float.Parse(temppos[0], CultureInfo.InvariantCulture);
            position.y = float.Parse(temppos[1], CultureInfo.InvariantCulture);
            position.z = float.Parse(temppos[2], CultureInfo.InvariantCulture);
        }
        if (data.Attributes["delay"] != null)
        {
            delay = float.Parse(data.Attributes["delay"].Value);
            // Milliseconds become seconds, e.g. 500 becomes 0.5, to match the ElapsedSeconds that
            // OnUpdate subtracts.
            delay = delay * 0.001f;
        }
        // Only Move reads a target, speed and acceleration, and only Mount reads a sprite id and
        // point name.
        if (effectShowType == EffectShowType.Move)
        {
            if (data.Attributes["targetPosition"] != null)
            {
                string pos = data.Attributes["targetPosition"].Value;
                string[] temppos = pos.Split(new char[] { ',' });
                targetPosition.x = float.Parse(temppos[0], CultureInfo.InvariantCulture);
                targetPosition.y = float.Parse(temppos[1], CultureInfo.InvariantCulture);
                targetPosition.z = float.Parse(temppos[2], CultureInfo.InvariantCulture);
            }
            if (data.Attributes["speed"] != null)
            {
                speed = float.Parse(data.Attributes["speed"].Value);
            }
            if (data.Attributes["acc"] != null)
            {
                acc = float.Parse(data.Attributes["acc"].Value);
            }
        }
        else if (effectShowType == EffectShowType.Mount)
        {
            if (data.Attributes["spriteID"] != null)
            {
                spriteID = int.Parse(data.Attributes["spriteID"].Value);
            }
            if (data.Attributes["pointName"] != null)
            {
                pointName = data.Attributes["pointName"].Value;
            }
            // Resolves the mount point here if the sprite already exists; when it does not,
            // OnExecute or OnUpdate repeat the lookup later.
            BaseSprite sprite = scene.GetSpriteByID(spriteID);
            if (sprite != null)
            {
                BaseRenderComponent baseRender = sprite.gameObject.GetComponent<BaseRenderComponent>();
                // Exact-name search through the sprite's effect mount points; the loop does not
                // stop early, so if several share the name the last match is kept.
                for (int i = 0; i < baseRender.effectMountPoint.Length;i++ )
                {
                    if (baseRender.effectMountPoint[i].name.Equals(pointName))
                    {
                        mountPoint = baseRender.effectMountPoint[i];
                    }
                }
                // Names not found in the array fall back to the three standard points; any other
                // name leaves mountPoint null.
                if (mountPoint == null)
                {
                    switch (pointName)
                    {
                        case "chest":
                            mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Chest);
                            break;
                        case "foot":
                            mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Foot);
                            break;
                        case "head":
                            mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Head);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works in two phases. While delay is positive it only counts down, and it starts the effect
    /// on the frame the delay runs out. After that it runs the per-mode lifetime logic. The frame
    /// that starts the effect does not also run the lifetime logic.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (delay > 0)
        {
            delay -= ElapsedSeconds;
            if (delay <= 0)
            {
                // Mirrors the switch in OnExecute, so a delayed start behaves the same as an
                // immediate one.
                switch (effectShowType)
                {
                    case EffectShowType.Position:
                        EffectSelfData data = new EffectSelfData();
                        data.id = id;
                        effectObj = EffectManager.Instance.PlaySingleEffect(effectName, position, rotation, data);
                        break;
                    case EffectShowType.Move:
                        EffectSelfData data2 = new EffectSelfData();
                        data2.id = id;
                        effectObj = EffectManager.Instance.PlaySingleEffect(effectName, position, rotation, data2);
                        // forward is normalized so that speed alone sets how far the effect moves
                        // per second.
                        forward = targetPosition - position;
                        forward.Normalize();
                        // Starting distance for the approach check in the lifetime phase.
                        lastDis = Vector3.Distance(position, targetPosition);
                        break;
                    case EffectShowType.Mount:
                        // If Init could not resolve the point, the lookup is repeated now; if it
                        // still fails nothing is played, and the lifetime phase keeps retrying.
                        if (mountPoint == null)
                        {
                            BaseSprite sprite = scene.GetSpriteByID(spriteID);
                            if (sprite != null)
                            {
                                BaseRenderComponent baseRender = sprite.gameObject.GetComponent<BaseRenderComponent>();
                                for (int i = 0; i < baseRender.effectMountPoint.Length; i++)
                                {
                                    if (baseRender.effectMountPoint[i].name.Equals(pointName))
                                    {
                                        mountPoint = baseRender.effectMountPoint[i];
                                    }
                                }
                                if (mountPoint == null)
                                {
                                    switch (pointName)
                                    {
                                        case "chest":
                                            mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Chest);
                                            break;
                                        case "foot":
                                            mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Foot);
                                            break;
                                        case "head":
                                            mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Head);
                                            break;
                                    }
                                }
                                if (mountPoint != null)
                                {
                                    EffectSelfData data3 = new EffectSelfData();
                                    data3.id = id;
                                    data3.followOBj = mountPoint;
                                    data3.isFollow = true;
                                    effectObj = EffectManager.Instance.PlaySingleEffect(effectName, data3);
                                }
                                
                            }
                        }
                        else
                        {
                            EffectSelfData data4 = new EffectSelfData();
                            data4.id = id;
                            data4.followOBj = mountPoint;
                            data4.isFollow = true;
                            effectObj = EffectManager.Instance.PlaySingleEffect(effectName, data4);
                        }
                        break;
                    // Removes the effect that EffectManager holds under id and ends this unit
                    // right away.
                    case EffectShowType.Stop:
                        EffectManager.Instance.DeleteEffect(id);
                        Destroy();
                        Finish();
                        break;
                }
            }
            

        }
        else
        {
            // Lifetime phase; Stop has no case here, so an update in Stop mode does nothing.
            switch (effectShowType)
            {
                case EffectShowType.Position:
                    // A missing or destroyed effect object (Unity's overloaded null check) ends
                    // the unit at once.
                    if (effectObj == null)
                    {
                        Destroy();
                        Finish();
                        return;
                    }
                    // showTime is checked before it is reduced. Example: 100 ms with 0.05 s frames
                    // goes 100, 50, 0, and the third update destroys the effect.
                    if (m_nShowTime <= 0)
                    {
                        GameObject.Destroy(effectObj);
                        Destroy();
                        Finish();
                        return;
                    }
                    m_nShowTime -= (ElapsedSeconds * 1000);
                    break;
                case EffectShowType.Move:
                    if (effectObj == null)
                    {
                        Destroy();
                        Finish();
                        return;
                    }
                    // Speed changes first and the step uses the new value; for example speed 3,
                    // acc 0 and a 0.1 s frame move the effect 0.3 units.
                    speed = speed + acc * ElapsedSeconds;
                    effectObj.transform.position += forward * speed * ElapsedSeconds;
                    // Arrival means being within 0.05 units, or not being closer than after the
                    // last update. Example: with the target 10 units away and a step of 0.3, at
                    // 9.9 the distance is 0.1; the next step lands at 10.2 with distance 0.2 >=
                    // 0.1, so the effect is snapped to the target and removed. With speed and acc
                    // both zero the distance never shrinks, so the first update ends it.
                    float curDis = Vector3.Distance(effectObj.transform.position, targetPosition);
                    if (curDis < 0.05f)
                    {
                        effectObj.transform.position = targetPosition;//近距离自动靠拢
                        GameObject.Destroy(effectObj);
                        Destroy();
                        Finish();
                        return;
                    }
                    else if (curDis >= lastDis)//防止拉扯动作
                    {
                        effectObj.transform.position = targetPosition;
                        GameObject.Destroy(effectObj);
                        Destroy();
                        Finish();
                        return;
                    }
                    // Stored only while the effect is still approaching.
                    lastDis = curDis;
                    break;
                case EffectShowType.Mount:
                    // While the point is unresolved the lookup repeats every update; showTime only
                    // starts counting down in the update where the effect is finally played.
                    if (mountPoint == null)
                    {
                        BaseSprite sprite = scene.GetSpriteByID(spriteID);
                        if (sprite != null)
                        {
                            BaseRenderComponent baseRender = sprite.gameObject.GetComponent<BaseRenderComponent>();
                            for (int i = 0; i < baseRender.effectMountPoint.Length; i++)
                            {
                                if (baseRender.effectMountPoint[i].name.Equals(pointName))
                                {
                                    mountPoint = baseRender.effectMountPoint[i];
                                }
                            }
                            if (mountPoint == null)
                            {
                                switch (pointName)
                                {
                                    case "chest":
                                        mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Chest);
                                        break;
                                    case "foot":
                                        mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Foot);
                                        break;
                                    case "head":
                                        mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Head);
                                        break;
                                }
                            }
                            if (mountPoint != null)
                            {
                                EffectSelfData data = new EffectSelfData();
                                data.id = id;
                                data.followOBj = mountPoint;
                                data.isFollow = true;
                                effectObj = EffectManager.Instance.PlaySingleEffect(effectName, data);
                                if (m_nShowTime <= 0)
                                {
                                    GameObject.Destroy(effectObj);
                                    Destroy();
                                    Finish();
                                    return;
                                }
                                m_nShowTime -= (ElapsedSeconds * 1000);
                            }
                        }
                    }
                    else
                    {
                        // Countdown for a mount effect started in OnExecute or when the delay
                        // expired, with the same millisecond rule as the Position case.
                        if (m_nShowTime <= 0)
                        {
                            GameObject.Destroy(effectObj);
                            Destroy();
                            Finish();
                            return;
                        }
                        m_nShowTime -= (ElapsedSeconds * 1000);
                    }
                break;
            }
        }
    }

    /// <summary>
    /// Reports First, the same value as EffectUnit.Order.
    /// </summary>
    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    /// <summary>
    /// Starts the effect here only when no delay is set; otherwise OnUpdate starts it later.
    /// base.OnExecute runs in every case and registers the unit for updates, which the delay and
    /// lifetime logic need.
    /// </summary>
    protected override void OnExecute()
    {
        if (delay <= 0)
        {
            switch (effectShowType)
            {
                case EffectShowType.Position:
                    EffectSelfData data = new EffectSelfData();
                    data.id = id;
                    effectObj = EffectManager.Instance.PlaySingleEffect(effectName, position, rotation, data);
                    break;
                case EffectShowType.Move:
                    EffectSelfData data2 = new EffectSelfData();
                    data2.id = id;
                    effectObj = EffectManager.Instance.PlaySingleEffect(effectName, position, rotation, data2);
                    forward = targetPosition - position;
                    forward.Normalize();
                    lastDis = Vector3.Distance(position, targetPosition);
                    break;
                case EffectShowType.Mount:
                    if (mountPoint == null)
                    {
                        BaseSprite sprite = scene.GetSpriteByID(spriteID);
                        if (sprite != null)
                        {
                            BaseRenderComponent baseRender = sprite.gameObject.GetComponent<BaseRenderComponent>();
                            for (int i = 0; i < baseRender.effectMountPoint.Length; i++)
                            {
                                if (baseRender.effectMountPoint[i].name.Equals(pointName))
                                {
                                    mountPoint = baseRender.effectMountPoint[i];
                                }
                            }
                            if (mountPoint == null)
                            {
                                switch (pointName)
                                {
                                    case "chest":
                                        mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Chest);
                                        break;
                                    case "foot":
                                        mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Foot);
                                        break;
                                    case "head":
                                        mountPoint = baseRender.GetMountPoint(SpriteMountPoint.Head);
                                        break;
                                }
                            }
                            // Nothing is played when the sprite or the point is missing; the
                            // update phase then retries the lookup each frame.
                            if (mountPoint != null)
                            {
                                EffectSelfData data3 = new EffectSelfData();
                                data3.id = id;
                                data3.followOBj = mountPoint;
                                data3.isFollow = true;
                                effectObj = EffectManager.Instance.PlaySingleEffect(effectName, data3);
                            }
                        }
                    }
                    else
                    {
                        EffectSelfData data4 = new EffectSelfData();
                        data4.id = id;
                        data4.followOBj = mountPoint;
                        data4.isFollow = true;
                        effectObj = EffectManager.Instance.PlaySingleEffect(effectName, data4);
                    }
                    break;
                case EffectShowType.Stop:
                    EffectManager.Instance.DeleteEffect(id);
                    Destroy();
                    Finish();
                    break;
            }
        }
        base.OnExecute();
    }
}
