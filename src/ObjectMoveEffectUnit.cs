/*
 * Moves a sprite in a straight line toward a target point, changing its speed by a constant
 * acceleration, and snaps it to the target when it arrives or overshoots. Init computes the target
 * either from an explicit position or as an offset from the scene's position group. OnExecute, or
 * the first update that finds the sprite, fixes the direction and the starting distance. OnUpdate
 * then steps the sprite each frame until it is done.
 */
using UnityEngine;
using System.Xml;

public class ObjectMoveEffectUnit : EffectUnit
{
    private BaseSprite objectSprite;
    private int spriteID;
    private Vector3 position = Vector3.zero;
    private float speed;
    private float acc;
    /// <summary>
    /// forward is a unit direction fixed once at the start and never recomputed. lastDis is the
    /// previous frame's distance to the target, used to detect overshoot.
    /// </summary>
    private Vector3 forward;
    private float lastDis;

    // 物体移动的目标类型
    private CreatePointType m_nTargetType;
    // 目标点
    private Vector3 offset;

    public ObjectMoveEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
        if (data.Attributes["targetType"] != null)
        {
            int targetType = int.Parse(data.Attributes["targetType"].Value);
            m_nTargetType = (CreatePointType)targetType;
        }
        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }
        // With POINT_TYPE_NONE the position attribute is used as given. Any other type builds the
        // position from offset.
        if (m_nTargetType == CreatePointType.POINT_TYPE_NONE)
        {
            if (data.Attributes["position"] != null)
            {
                string[] temp = data.Attributes["position"].Value.Split(',');
                position.x = float.Parse(temp[0]);
                position.y = float.Parse(temp[1]);
                position.z = float.Parse(temp[2]);
            }
        }
        else
        {
            if (data.Attributes["offset"] != null)
            {
                string[] temp = data.Attributes["offset"].Value.Split(',');
                offset.x = float.Parse(temp[0]);
                offset.y = float.Parse(temp[1]);
                offset.z = float.Parse(temp[2]);
            }

            //如果是点是我方位置,变动offset
            if (data.Attributes["battleFlag"] != null)
            {
                int battleFlag = int.Parse(data.Attributes["battleFlag"].Value);
                if (battleFlag == 1)
                {
                    FightSprite sprite = fatherTrigger.TriggerParams[0] as FightSprite;
                    PropertyItem item = sprite.GetProperty(EnumSpriteProperties.Camp);
                    EnumCampType campType = (EnumCampType)((int)item.Content);
                    if (campType == EnumCampType.EnumHeroCamp)
                    {
                        position = scene.sceneRender.positionGroupObj.transform.position + offset;
                    }
                    else
                    {
                        offset.x *= -1;
                        offset.z *= -1;

                        position = scene.sceneRender.positionGroupObj.transform.position + offset;
                    }
                }
                else
                {
                    position = scene.sceneRender.positionGroupObj.transform.position + offset;
                }
            }
            else
            { 
                position = scene.sceneRender.positionGroupObj.transform.position + offset;
            }
        }
        if (data.Attributes["speed"] != null)
        {
            speed = float.Parse(data.Attributes["speed"].Value);
        }
        if (data.Attributes["acc"] != null)
        {
            acc = float.Parse(data.Attributes["acc"].Value);
        }
        // The sprite may not exist yet, in which case OnUpdate retries.
        objectSprite = scene.GetSpriteByID(spriteID);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // The direction is set when the sprite is first found, the same way OnExecute does it.
        if (objectSprite == null)
        {
            objectSprite = scene.GetSpriteByID(spriteID);
            if (objectSprite != null)
            {
                forward = position - objectSprite.transform.position;
                forward.Normalize();
                lastDis = Vector3.Distance(objectSprite.transform.position, position);
            }
            else
            {
                return;
            }
        }
        // Speed grows by acc·dt, then the sprite steps speed·dt along forward. For example, speed
        // 2, acc 1 and dt 0.1 give speed 2.1 and a step of 0.21.
        speed = speed + acc * ElapsedSeconds;
        objectSprite.transform.position = objectSprite.transform.position + forward * speed*ElapsedSeconds;
        float tempDis = Vector3.Distance(objectSprite.transform.position, position);
        // Within 0.05 of the target, the sprite snaps to it and the unit finishes.
        if (tempDis < 0.05f)
        {
            objectSprite.transform.position = position;
            Finish();
            Destroy();
            return;
        }
        // A distance that did not shrink means the sprite passed the target or stalled (for
        // example, zero speed), so it snaps and finishes.
        if (tempDis >= lastDis)
        {
            objectSprite.transform.position = position;
            Finish();
            Destroy();
            return;
        }
        lastDis = tempDis;
    }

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

    protected override void OnExecute()
    {
        // If the sprite is not known yet, OnUpdate sets the direction once the sprite is found.
        if (objectSprite != null)
        {
            forward = position - objectSprite.transform.position;
            forward.Normalize();
            lastDis = Vector3.Distance(objectSprite.transform.position, position);
        }
        base.OnExecute();
    }
}
