/*
 * Runs one camera step of a skill. Load turns each of the 23 camera parameter names into a stored
 * string. Init reads the parameters that the chosen target type needs into typed fields and, for
 * some types, an anchor transform. OnExecute then passes those values to CameraManager.Instance.
 * When a sprite the step needs is not in the scene yet, OnUpdate looks it up again on each call
 * and starts the camera action once it is found. Actions that happen at once end the step with
 * Destroy and then Finish; timed ones pass EffectFinish as a callback, so the step ends when
 * CameraManager reports completion.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fields keep their values between Init calls. A parameter that is not configured leaves its field
/// at the value set by an earlier Init, or at the field initializer the first time.
/// </summary>
public class CameraUnit : MethodUnit
{
    /// <summary>
    /// Each value is an index into both cameraParameterName and cameraParameterKeyName. The enum,
    /// the names array and the 23-element key array must therefore keep the same order and count.
    /// For example, targetType is 1, which selects the name "targetType" and its resolved string.
    /// </summary>
    private enum EnumCameraParameterName
    { 
        spriteID = 0,		// 镜头挂点id
        targetType,			// 镜头移动类型
        moveType,			// 移动或飞行（时间or速度）
        time,				// 飞行时间
        offset,				// 镜头高度的偏移
        position,			// 镜头设定位置
        rotateType,			// 镜头围绕目标点旋转类型
        rotateAngle,		// 镜头旋转角度
        rotation,			// 镜头设定角度
        speed,				// 飞行速度
        acc,				// 飞行加速度
        numberOfShakes,		// 震动次数
        shakePositionAmount,// 震动幅度
        shakeRotationAmount,// 震动幅度
        shakeDistance,		// 震动傾斜距離
        shakeSpeed,			// 震动频率
        shakeDecay,			// 震动衰减
        Yoffset,			// 震动偏移
        distance,			// 拉进距离
        amount,				// FadeTo amount
        cameraName,			// 直接使用的镜头配置
        animationName,		// Animation的动画名
        delay,				// 摇镜头的首次发生时间
    } 

    /// <summary>
    /// Load fills this with one resolved string per parameter, at the same index as
    /// cameraParameterName. Init uses each entry in one of two ways. If methodParametersFlagList
    /// contains the parameter's name, the entry is the key looked up in the current skill step's
    /// parameters. Otherwise, if the entry is non-null, it is parsed directly as the value. A null
    /// entry leaves the field unchanged.
    /// </summary>
    private string[] cameraParameterKeyName = new string[23]; 
	/// <summary>
	/// Parameter names in enum order. Load passes them to ParserStringValue, and Init tests them
	/// against methodParametersFlagList, so renaming one changes both lookups.
	/// </summary>
	private string[]  cameraParameterName =new string[] {"spriteID", "targetType", "moveType", "time", "offset", "position", "rotateType", "rotateAngle", "rotation", 
		                "speed", "acc", "numberOfShakes", "shakePositionAmount", "shakeRotationAmount", "shakeDistance", "shakeSpeed", "shakeDecay", "Yoffset",
		                "distance", "amount","cameraName", "animationName", "delay"};	

    private Transform m_TargetTransform = null;	// 发生位置
    /// <summary>
    /// Scene sprite id used by the target types that aim at a sprite. FollowTarget and Focus treat
    /// -1 as no sprite and then pass null to CameraManager.
    /// </summary>
    private int spriteID;
    /// <summary>
    /// Selects which branch runs in Init, OnExecute, OnUpdate and Destroy. It is parsed as an
    /// integer and cast without a range check, so a number with no matching member selects none of
    /// the branches.
    /// </summary>
    private CameraMoveEffectTargetType m_nTargetType;
    /// <summary>
    /// For the two move types, chooses between MoveToTarget's speed-and-acceleration overload and
    /// its duration overload.
    /// </summary>
    private CameraMoveType moveType;
    /// <summary>
    /// Duration in seconds. Init reads milliseconds and multiplies by 0.001, so 1500 becomes 1.5.
    /// </summary>
    private float time;
    private Vector3 position;
    private CameraMoveEffectRotateType rotateType;
    /// <summary>
    /// Rotation amount for RotateAroundTarget, passed exactly as configured, with no unit
    /// conversion.
    /// </summary>
    private float angle;
    private Vector3 rotation;
    private float speed;
    private float acc;
    /// <summary>
    /// The shake settings below are filled by Init for EnumShake; m_ShakePositionAmount is also
    /// filled for EnumShake2. The three float settings are read with TryParse, so text that is not
    /// a number sets them to 0 instead of throwing.
    /// </summary>
    public int m_NumberOfShakes;
    public Vector3 m_ShakePositionAmount;
    public Vector3 m_ShakeRotationAmount;
    public float m_ShakeDistance;
    public float m_ShakeSpeed;
    public float m_ShakeDecay;
    /// <summary>
    /// Passed to ShakeCamera unchanged. None of Init's branches assign it.
    /// </summary>
    public float m_Yoffset;

    /// <summary>
    /// Zoom distance, read with TryParse, so unreadable text gives 0.
    /// </summary>
    public float distance;
    /// <summary>
    /// Target value for FadeTo. It is read with float.Parse, so unreadable text throws inside Init.
    /// </summary>
    public float amount;

    /// <summary>
    /// Shared by the MoveToTarget, MoveToPosition and Focus branches. It starts at zero and is
    /// overwritten only when an offset parameter is present, so a step with no offset reuses the
    /// last one read.
    /// </summary>
    private Vector3 offset = Vector3.zero;
    /// <summary>
    /// Read for every target type before the branch. Only Shake, Shake2 and Animation pass it to
    /// CameraManager.
    /// </summary>
    public string cameraName;
    public string animationName;
    /// <summary>
    /// Start delay for Shake2. It is passed on as read, without the millisecond-to-second
    /// conversion applied to time.
    /// </summary>
    public float delay;

    /// <summary>
    /// First reads targetType, moveType and cameraName for every step, then only the parameters the
    /// chosen target type uses. base.Init is called last. Vector parameters must be three
    /// comma-separated numbers such as "0,1.5,-2". Fewer parts throw IndexOutOfRangeException,
    /// extra parts are ignored, and int.Parse or float.Parse throw on text that is not a number.
    /// </summary>
    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
        // 镜头目标类型
        if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.targetType]))
        {
            // The value comes from the skill's parameter row chosen by item.currentIndex, looked
            // up by the key Load resolved for targetType.
            string sTargetType = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.targetType]);
            int nTargetType = int.Parse(sTargetType);
            // Cast without a range check. For example, "3" becomes enum member 3, while a number
            // with no member matches none of the branches below, so that step reads nothing else.
            m_nTargetType = (CameraMoveEffectTargetType)nTargetType;
        }
        else if (cameraParameterKeyName[(int)EnumCameraParameterName.targetType] != null)
        {
            // Fallback: the resolved string holds the number itself rather than a key, and is
            // parsed directly.
            string sTargetType = cameraParameterKeyName[(int)EnumCameraParameterName.targetType];
            int nTargetType = int.Parse(sTargetType);
            m_nTargetType = (CameraMoveEffectTargetType)nTargetType;
        }

        // 镜头运动类型
        if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.moveType]))
        {
            // moveType is read for every type, but only the MoveToTarget and MoveToPosition calls
            // in OnExecute and OnUpdate look at it.
            string type = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.moveType]);
            int nType = int.Parse(type);
            moveType = (CameraMoveType)nType;
        }
        else if (cameraParameterKeyName[(int)EnumCameraParameterName.moveType] != null)
        {
            string type = cameraParameterKeyName[(int)EnumCameraParameterName.moveType];
            int nType = int.Parse(type);
            moveType = (CameraMoveType)nType;
        }

        // 使用此配置镜头
        if(methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.cameraName]))
        {
            // Stored as text with no parsing, so any string is accepted.
            cameraName = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.cameraName]);
        }
        else if(cameraParameterKeyName[(int)EnumCameraParameterName.cameraName] != null)
        {
            cameraName = cameraParameterKeyName[(int)EnumCameraParameterName.cameraName];
        }


        // Each branch reads only its own parameters. Parameters configured for other types are
        // ignored, and their fields keep earlier values.
        if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveToTarget_ByXXTimeOrXXSpeed)
        {
            // XXTimeOrXXSpeed挂点

            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.spriteID]))
            {
                // spriteID has to be read before GetSpriteByID below. If no spriteID is
                // configured, the lookup uses the id from an earlier Init.
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.spriteID]);
                spriteID = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.spriteID] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.spriteID];
                spriteID = int.Parse(targetID);
            }

            // 偏移
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.offset]))
            {
                string sOffset = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.offset]);
                // Example: "0,2,0" splits into three parts and sets offset to (0,2,0), placing the
                // anchor two units above the sprite's position.
                string[] offsets = sOffset.Split(',');
                offset.x = float.Parse(offsets[0]);
                offset.y = float.Parse(offsets[1]);
                offset.z = float.Parse(offsets[2]);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.offset] != null)
            {
                string sOffset = cameraParameterKeyName[(int)EnumCameraParameterName.offset];
                string[] offsets = sOffset.Split(',');
                offset.x = float.Parse(offsets[0]);
                offset.y = float.Parse(offsets[1]);
                offset.z = float.Parse(offsets[2]);
            }

            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }

            // 飞行加速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.acc]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.acc]);
                acc = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.acc] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.acc];
                acc = float.Parse(targetID);
            }

            // 配置时间 ms
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.time]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.time]);
                time = float.Parse(targetID);
                // Milliseconds to seconds: 800 becomes 0.8. This is the value the duration
                // overload of MoveToTarget receives.
                time *= 0.001f;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.time] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.time];
                time = float.Parse(targetID);
                time *= 0.001f;
            }

            // The sprite is looked up once here; if it is missing, OnUpdate retries. The anchor below copies the
            // sprite's position at Init time plus the offset, so it does not follow the sprite if
            // the sprite moves afterwards.
            BaseSprite sp = scene.GetSpriteByID(spriteID);
            // If the sprite is missing, m_TargetTransform stays null. That makes OnExecute skip
            // the move, and the OnUpdate branch for this type takes over.
            if(sp != null)
            {
                // The anchor is a new unparented GameObject. With the sprite at (4,0,2) and offset
                // (0,2,0), it is placed at (4,2,2). For this target type, Destroy deletes the
                // object behind m_TargetTransform.
                GameObject obj = new GameObject();
                obj.transform.position = sp.transform.position + offset;

                m_TargetTransform = obj.transform;
            }
        }
        else if (m_nTargetType == CameraMoveEffectTargetType.EnumMoveToPosition)
        {
            // 目标位置
            Vector3 destination = Vector3.zero;
            // destination starts at zero, so with no position parameter the anchor sits at the
            // world origin plus offset.
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.position]))
            {
                string destPos = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.position]);
                string[] destPoss = destPos.Split(',');
                destination.x = float.Parse(destPoss[0]);
                destination.y = float.Parse(destPoss[1]);
                destination.z = float.Parse(destPoss[2]);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.position] != null)
            {
                string destPos = cameraParameterKeyName[(int)EnumCameraParameterName.position];
                string[] destPoss = destPos.Split(',');
                destination.x = float.Parse(destPoss[0]);
                destination.y = float.Parse(destPoss[1]);
                destination.z = float.Parse(destPoss[2]);
            }

            // 偏移
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.offset]))
            {
                string sOffset = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.offset]);
                string[] offsets = sOffset.Split(',');
                offset.x = float.Parse(offsets[0]);
                offset.y = float.Parse(offsets[1]);
                offset.z = float.Parse(offsets[2]);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.offset] != null)
            {
                string sOffset = cameraParameterKeyName[(int)EnumCameraParameterName.offset];
                string[] offsets = sOffset.Split(',');
                offset.x = float.Parse(offsets[0]);
                offset.y = float.Parse(offsets[1]);
                offset.z = float.Parse(offsets[2]);
            }

            // Unlike the sprite-based branch, this anchor is created on every Init, so OnExecute
            // always has a target for this type. With position "1,2,3" and offset "0,1,0" it lands
            // at (1,3,3).
            GameObject obj = new GameObject();
            obj.transform.position = destination + offset;

            m_TargetTransform = obj.transform;

            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }

            // 飞行加速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.acc]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.acc]);
                acc = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.acc] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.acc];
                acc = float.Parse(targetID);
            }

            // 配置时间 ms
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.time]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.time]);
                time = float.Parse(targetID);
                time *= 0.001f;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.time] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.time];
                time = float.Parse(targetID);
                time *= 0.001f;
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveRestore)
        {
            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                // Restore reads only speed. ResetToOriginal in OnExecute receives it, and no
                // anchor or target is needed.
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundTarget)
        {
            // 旋转方向
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.rotateType]))
            {
                string type = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.rotateType]);
                // Cast without a range check, like targetType. The value goes straight to
                // RotateAroundTarget.
                rotateType  = (CameraMoveEffectRotateType)int.Parse(type);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.rotateType] != null)
            {
                string type = cameraParameterKeyName[(int)EnumCameraParameterName.rotateType];
                rotateType  = (CameraMoveEffectRotateType)int.Parse(type);
            }

            // 围绕挂点
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.spriteID]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.spriteID]);
                // The sprite to orbit. GetSpriteByID below needs this id to be set first.
                spriteID = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.spriteID] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.spriteID];
                spriteID = int.Parse(targetID);
            }

            // Uses the sprite's own transform, not a copy, so the centre of rotation moves with
            // the sprite. No object is created, and Destroy does not touch this transform for this
            // type.
            BaseSprite sp = scene.GetSpriteByID(spriteID);
            if(sp != null)
            {
                m_TargetTransform = sp.transform;
            }

            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }

            // 旋转角度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.rotateAngle]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.rotateAngle]);
                // Angle for RotateAroundTarget, used exactly as configured.
                angle = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.rotateAngle] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.rotateAngle];
                angle = float.Parse(targetID);
            }

            // 飞行加速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.acc]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.acc]);
                acc = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.acc] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.acc];
                acc = float.Parse(targetID);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumShake)
        {
            // 震动次数
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.numberOfShakes]))
            {
                // Parsed with int.Parse, so a decimal such as "2.5" throws instead of rounding.
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.numberOfShakes]);
                m_NumberOfShakes = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.numberOfShakes] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.numberOfShakes];
                m_NumberOfShakes = int.Parse(targetID);
            }

            // 震动位移幅度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.shakePositionAmount]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.shakePositionAmount]);
                // Three comma-separated amounts, one per axis. For example, "0.1,0.2,0" gives x
                // 0.1, y 0.2, z 0.
                string[] targetIDs = targetID.Split(',');

                // p is built one component at a time; C# treats the struct as assigned only after
                // all three fields are set.
                Vector3 p;
                p.x = float.Parse(targetIDs[0]);
                p.y = float.Parse(targetIDs[1]);
                p.z = float.Parse(targetIDs[2]);

                m_ShakePositionAmount = p;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.shakePositionAmount] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.shakePositionAmount];
                string[] targetIDs = targetID.Split(',');

                Vector3 p;
                p.x = float.Parse(targetIDs[0]);
                p.y = float.Parse(targetIDs[1]);
                p.z = float.Parse(targetIDs[2]);

                m_ShakePositionAmount = p;
            }

            // 震动旋转幅度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.shakeRotationAmount]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.shakeRotationAmount]);
                string[] targetIDs = targetID.Split(',');

                Vector3 p;
                p.x = float.Parse(targetIDs[0]);
                p.y = float.Parse(targetIDs[1]);
                p.z = float.Parse(targetIDs[2]);

                m_ShakeRotationAmount = p;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.shakeRotationAmount] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.shakeRotationAmount];
                string[] targetIDs = targetID.Split(',');

                Vector3 p;
                p.x = float.Parse(targetIDs[0]);
                p.y = float.Parse(targetIDs[1]);
                p.z = float.Parse(targetIDs[2]);

                m_ShakeRotationAmount = p;
            }

            // 震动傾斜距離を加える
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.shakeDistance]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.shakeDistance]);
                // TryParse writes straight into the field and sets it to 0 when the text is not a
                // number, so a bad value yields 0 rather than an exception.
                float.TryParse(targetID, out m_ShakeDistance);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.shakeDistance] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.shakeDistance];
                float.TryParse(targetID, out m_ShakeDistance);
            }
			
            // 震动频率
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.shakeSpeed]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.shakeSpeed]);
                float.TryParse(targetID, out m_ShakeSpeed);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.shakeSpeed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.shakeSpeed];
                float.TryParse(targetID, out m_ShakeSpeed);
            }

            // 震动衰减
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.shakeDecay]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.shakeDecay]);
                float.TryParse(targetID, out m_ShakeDecay);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.shakeDecay] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.shakeDecay];
                float.TryParse(targetID, out m_ShakeDecay);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumZoom)
        {
            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                // Zoom uses speed, acc and distance. Only distance is read with TryParse; speed
                // and acc throw on bad text.
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }

            // 飞行加速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.acc]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.acc]);
                acc = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.acc] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.acc];
                acc = float.Parse(targetID);
            }

            // 拉近距离
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.distance]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.distance]);
                // Same TryParse rule: unreadable text leaves distance at 0.
                float.TryParse(targetID, out distance);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.distance] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.distance];
                float.TryParse(targetID, out distance);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumLookAtTarget)
        {
            // 镜头朝向目标
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.spriteID]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.spriteID]);
                spriteID = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.spriteID] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.spriteID];
                spriteID = int.Parse(targetID);
            }

            // If the sprite exists, OnExecute can look at it at once. Otherwise m_TargetTransform
            // stays null and OnUpdate retries.
            BaseSprite sp = scene.GetSpriteByID(spriteID);
            if(sp != null)
            {
                m_TargetTransform = sp.transform;
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumSetToPosition)
        {
            // 镜头摆正
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.position]))
            {
                // SetToPosition takes an absolute position. No offset is applied, and OnExecute
                // sets it at once without a callback.
                string tmpPosition = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.position]);
                string[] positions = tmpPosition.Split(',');

                Vector3 v;
                v.x = float.Parse(positions[0]);
                v.y = float.Parse(positions[1]);
                v.z = float.Parse(positions[2]);

                position = v;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.position] != null)
            {
                string tmpPosition = cameraParameterKeyName[(int)EnumCameraParameterName.position];
                string[] positions = tmpPosition.Split(',');

                Vector3 v;
                v.x = float.Parse(positions[0]);
                v.y = float.Parse(positions[1]);
                v.z = float.Parse(positions[2]);

                position = v;
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumRotateTo)
        {
            // 镜头设定角度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.rotation]))
            {
                string tmpRotation = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.rotation]);
                string[] rotations = tmpRotation.Split(',');

                // rotation is reset to zero and then overwritten on all three axes. The vector is
                // passed to RotateTo exactly as configured.
                rotation = Vector3.zero;
                rotation.x = float.Parse(rotations[0]);
                rotation.y = float.Parse(rotations[1]);
                rotation.z = float.Parse(rotations[2]);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.rotation] != null)
            {
                string tmpRotation = cameraParameterKeyName[(int)EnumCameraParameterName.rotation];
                string[] rotations = tmpRotation.Split(',');

                rotation = Vector3.zero;
                rotation.x = float.Parse(rotations[0]);
                rotation.y = float.Parse(rotations[1]);
                rotation.z = float.Parse(rotations[2]);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveRotateTo)
        {
            // 镜头设定角度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.rotation]))
            {
                // MoveRotateTo reads the same rotation as RotateTo, plus speed and acc, because
                // OnExecute runs it as a timed move with a completion callback.
                string tmpRotation = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.rotation]);
                string[] rotations = tmpRotation.Split(',');

                rotation = Vector3.zero;
                rotation.x = float.Parse(rotations[0]);
                rotation.y = float.Parse(rotations[1]);
                rotation.z = float.Parse(rotations[2]);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.rotation] != null)
            {
                string tmpRotation = cameraParameterKeyName[(int)EnumCameraParameterName.rotation];
                string[] rotations = tmpRotation.Split(',');

                rotation = Vector3.zero;
                rotation.x = float.Parse(rotations[0]);
                rotation.y = float.Parse(rotations[1]);
                rotation.z = float.Parse(rotations[2]);
            }

            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }

            // 飞行加速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.acc]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.acc]);
                acc = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.acc] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.acc];
                acc = float.Parse(targetID);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFadeTo)
        {
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.amount]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.amount]);
                // Only amount is read for FadeTo. Its duration comes from the base class's
                // m_fShowTime in OnExecute.
                amount = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.amount] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.amount];
                amount = float.Parse(targetID);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveLookAtTarget)
        {
            // 飞行速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.speed]))
            {
                // MoveLookAt needs speed, acc and a sprite. The sprite is looked up last, and a
                // missing one is retried in OnUpdate.
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.speed]);
                speed = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.speed] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.speed];
                speed = float.Parse(targetID);
            }

            // 飞行加速度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.acc]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.acc]);
                acc = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.acc] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.acc];
                acc = float.Parse(targetID);
            }

            // 镜头朝向目标
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.spriteID]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.spriteID]);
                spriteID = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.spriteID] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.spriteID];
                spriteID = int.Parse(targetID);
            }

            // The sprite's own transform is the target, so the camera tracks wherever the sprite
            // moves.
            BaseSprite sp = scene.GetSpriteByID(spriteID);
            if(sp != null)
            {
                m_TargetTransform = sp.transform;
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFollowTarget)
        {
            // 跟随镜头目标
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.spriteID]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.spriteID]);
                spriteID = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.spriteID] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.spriteID];
                spriteID = int.Parse(targetID);
            }

            // The sprite's own transform is handed to FollowTarget. A missing sprite is either
            // retried in OnUpdate or, with id -1, cleared in OnExecute.
            BaseSprite sp = scene.GetSpriteByID(spriteID);
            if(sp != null)
            {
                m_TargetTransform = sp.transform;
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFocus)
        {
            // 聚焦摄像头目标
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.spriteID]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.spriteID]);
                spriteID = int.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.spriteID] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.spriteID];
                spriteID = int.Parse(targetID);
            }

            // Focus also reads offset. It is applied through FollowPoint instead of being added to
            // a position here.
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.offset]))
            {
                string sOffset = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.offset]);
                string[] offsets = sOffset.Split(',');
                offset.x = float.Parse(offsets[0]);
                offset.y = float.Parse(offsets[1]);
                offset.z = float.Parse(offsets[2]);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.offset] != null)
            {
                string sOffset = cameraParameterKeyName[(int)EnumCameraParameterName.offset];
                string[] offsets = sOffset.Split(',');
                offset.x = float.Parse(offsets[0]);
                offset.y = float.Parse(offsets[1]);
                offset.z = float.Parse(offsets[2]);
            }

            BaseSprite sp = scene.GetSpriteByID(spriteID);
            if(sp != null)
            {
                // The focus point is a new GameObject with a FollowPoint whose parent is the
                // sprite's chestPoint and whose offset is this step's offset. The camera is given
                // this object, not the sprite itself.
                BaseRenderComponent ase = sp.gameObject.GetComponent<BaseRenderComponent>();

                GameObject obj = new GameObject();
                m_TargetTransform = obj.transform;
                FollowPoint fp = m_TargetTransform.gameObject.AddComponent<FollowPoint>();
                fp.parent = ase.chestPoint;
                fp.offset = offset;
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumAnimation)
        {
            // 动画正在播放中的动画名
            if(methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.animationName]))
            {
                // Stored as text and passed to PlayAnimation together with cameraName.
                animationName = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.animationName]);
            }
            else if(cameraParameterKeyName[(int)EnumCameraParameterName.animationName] != null)
            {
                animationName = cameraParameterKeyName[(int)EnumCameraParameterName.animationName];
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumShake2)
        {
            // 初始播放延迟
            if(methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.delay]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.delay]);
                // Parsed as is. Unlike time, it is not multiplied by 0.001.
                delay = float.Parse(targetID);
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.delay] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.delay];
                delay = float.Parse(targetID);
            }

            // 配置时间 ms
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.time]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.time]);
                time = float.Parse(targetID);
                // Shake2's duration, converted from milliseconds: 300 becomes 0.3 seconds.
                time *= 0.001f;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.time] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.time];
                time = float.Parse(targetID);
                time *= 0.001f;
            }

            // 震动位移幅度
            if (methodParametersFlagList.ContainsKey(cameraParameterName[(int)EnumCameraParameterName.shakePositionAmount]))
            {
                string targetID = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(cameraParameterKeyName[(int)EnumCameraParameterName.shakePositionAmount]);
                string[] targetIDs = targetID.Split(',');

                Vector3 p;
                p.x = float.Parse(targetIDs[0]);
                p.y = float.Parse(targetIDs[1]);
                p.z = float.Parse(targetIDs[2]);

                m_ShakePositionAmount = p;
            }
            else if (cameraParameterKeyName[(int)EnumCameraParameterName.shakePositionAmount] != null)
            {
                string targetID = cameraParameterKeyName[(int)EnumCameraParameterName.shakePositionAmount];
                string[] targetIDs = targetID.Split(',');

                Vector3 p;
                p.x = float.Parse(targetIDs[0]);
                p.y = float.Parse(targetIDs[1]);
                p.z = float.Parse(targetIDs[2]);

                m_ShakePositionAmount = p;
            }
        }
 
        // base.Init runs only after all the camera fields are parsed, so an exception from any
        // Parse call above stops it from running.
        base.Init(attackSprite, underAttackSprites, item);
    }
    /// <summary>
    /// Must run before Init, because every parameter read in Init depends on
    /// cameraParameterKeyName. base.Load runs first, ahead of the ParserStringValue calls that fill
    /// that array.
    /// </summary>
    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
        // Loops over all names and writes into a fixed array of 23. Adding a name without
        // enlarging cameraParameterKeyName would go past the array's end.
        for (int i = 0; i < cameraParameterName.Length; i++)
        {
            cameraParameterKeyName[i] = ParserStringValue(cameraParameterName[i], prototype);
        }
    }
    /// <summary>
    /// Retry path for the sprite-based types. Each branch acts only while m_TargetTransform is
    /// null: it looks the sprite up again and, if found, starts the same camera call OnExecute
    /// would have made. While the transform stays set, later calls skip the branch. Types not
    /// listed here do nothing in this method.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveToTarget_ByXXTimeOrXXSpeed)
        {
            if(m_TargetTransform == null)
            {
                // For this type the retry uses the sprite's own transform, not an offset anchor as
                // Init does, so the configured offset is not applied on this path.
                BaseSprite sp = scene.GetSpriteByID(spriteID);
                if(sp != null)
                {
                    m_TargetTransform = sp.transform;
                }

                if(m_TargetTransform != null)
                {
                    // Same overload choice as in OnExecute: speed and acc for EnumSpeed, the
                    // duration in seconds for any other move type.
                    if(moveType == CameraMoveType.EnumSpeed)
                    {
                        CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, speed, acc, EffectFinish);
                    }
                    else
                    {
                        CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, time, EffectFinish);
                    }
                }
            }
        }
        else if(this.m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundTarget)
        {
            if(m_TargetTransform == null)
            {
                BaseSprite sp = scene.GetSpriteByID(spriteID);
                if(sp != null)
                {
                    m_TargetTransform = sp.transform;
                }

                if(m_TargetTransform != null)
                {
                    // Passes true and EffectFinish, as OnExecute does, so the step ends when the
                    // rotation completes.
                    CameraManager.Instance.RotateAroundTarget(this.rotateType, m_TargetTransform.gameObject, this.speed, this.angle, this.acc, true, EffectFinish);
                }
            }
        }
        else if(this.m_nTargetType == CameraMoveEffectTargetType.EnumLookAtTarget)
        {
            if(m_TargetTransform == null)
            {
                BaseSprite sp = scene.GetSpriteByID(spriteID);
                if(sp != null)
                {
                    m_TargetTransform = sp.transform;
                }

                if(m_TargetTransform != null)
                {
                    // LookAt happens at once, so the step ends right after with Destroy and then
                    // Finish, without waiting for a callback.
                    CameraManager.Instance.LookAtTarget(m_TargetTransform.gameObject);

                    Destroy();
                    Finish();
                }
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveLookAtTarget)
        {
            if(m_TargetTransform == null)
            {
                BaseSprite sp = scene.GetSpriteByID(spriteID);
                if(sp != null)
                {
                    m_TargetTransform = sp.transform;
                }

                if(m_TargetTransform != null)
                {
                    // Timed like the OnExecute branch: the step ends when CameraManager calls
                    // EffectFinish.
                    CameraManager.Instance.MoveLookAtTarget(m_TargetTransform.gameObject, speed, acc, EffectFinish);
                }
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFollowTarget)
        {
            if(m_TargetTransform == null)
            {
                BaseSprite sp = scene.GetSpriteByID(spriteID);
                if(sp != null)
                {
                    m_TargetTransform = sp.transform;
                }

                if(m_TargetTransform != null)
                {
                    // Follow takes effect at once, so the step ends right after.
                    CameraManager.Instance.FollowTarget(m_TargetTransform.gameObject);

                    Destroy();
                    Finish();
                }
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFocus)
        {
            if(m_TargetTransform == null)
            {
                BaseSprite sp = scene.GetSpriteByID(spriteID);
                if(sp != null)
                {
                    // Builds the same FollowPoint object as Init, attached to the sprite's
                    // chestPoint with the stored offset.
                    BaseRenderComponent ase = sp.gameObject.GetComponent<BaseRenderComponent>();

                    GameObject obj = new GameObject();
                    m_TargetTransform = obj.transform;
                    FollowPoint fp = m_TargetTransform.gameObject.AddComponent<FollowPoint>();
                    fp.parent = ase.chestPoint;
                    fp.offset = offset;
                }

                if(m_TargetTransform != null)
                {
                    CameraManager.Instance.Focus(m_TargetTransform.gameObject);

                    Destroy();
                    Finish();
                }
            }
        }
    }
    /// <summary>
    /// Resets CameraManager's camera data before the base cancel logic runs. This class's Destroy
    /// is not called here.
    /// </summary>
    protected override void OnCancel()
    {
        CameraManager.Instance.ResetCameraData();
        base.OnCancel();
    }
	
    /// <summary>
    /// Starts the configured camera action. Timed actions pass EffectFinish, call base.OnExecute,
    /// and leave ending the step to the callback. Actions that happen at once call Destroy and
    /// Finish directly. When a sprite-based target is still missing, base.OnExecute is called
    /// without starting anything, and the OnUpdate branch starts the action later.
    /// </summary>
    protected override void OnExecute()
    {
        if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveRestore)
        {
            CameraManager.Instance.ResetToOriginal(speed, speed, EffectFinish);
            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveToTarget_ByXXTimeOrXXSpeed)
        {
            // If there is no anchor because the sprite was missing at Init, the move is skipped
            // here, and OnUpdate starts it once the sprite is found.
            if (m_TargetTransform != null && m_TargetTransform != null)
            {
                if(moveType == CameraMoveType.EnumSpeed)
                {
                    CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, speed, acc, EffectFinish);
                }
                else
                {
                    CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, time, EffectFinish);
                }
            }

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveToPosition)
        {
            // Init always creates an anchor for this type, so the move starts here unless Init
            // threw before assigning it.
            if (m_TargetTransform != null && m_TargetTransform != null)
            {
                if(moveType == CameraMoveType.EnumSpeed)
                {
                    CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, speed, acc, EffectFinish);
                }
                else
                {
                    CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, time, EffectFinish);
                }
            }

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundTarget)
        {
            // If the sprite was missing at Init, nothing starts here, and OnUpdate starts the
            // rotation when the sprite appears.
            if (m_TargetTransform != null)
            {
                CameraManager.Instance.RotateAroundTarget(rotateType, m_TargetTransform.gameObject, speed, angle, acc, true, EffectFinish);
            }

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumShake)
        {
            // Shake uses every m_Shake field plus cameraName. The step ends when CameraManager
            // calls EffectFinish.
            CameraManager.Instance.ShakeCamera(cameraName, m_NumberOfShakes,
			                                   m_ShakePositionAmount,
			                                   m_ShakeRotationAmount,
			                                   m_ShakeDistance,
			                                   m_ShakeSpeed,
			                                   m_ShakeDecay, 
			                                   m_Yoffset,
			                                   EffectFinish);

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumZoom)
        {
            // The zoom is timed, and its completion arrives through EffectFinish.
            CameraManager.Instance.Zoom(speed, acc, distance, EffectFinish);

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumLookAtTarget)
        {
            if (m_TargetTransform != null)
            {
                CameraManager.Instance.LookAtTarget(m_TargetTransform.gameObject);

                Destroy();
                Finish();
            }
            else
            {
                // No target yet: defer to base.OnExecute so the OnUpdate branch can end the step
                // once the sprite exists.
                base.OnExecute();
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumSetToPosition)
        {
            // Sets the position at once, so the step ends immediately; no CameraManager callback
            // is involved.
            CameraManager.Instance.SetToPosition(position);

            Destroy();
            Finish();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumRotateTo)
        {
            // Sets the rotation at once and ends the step immediately, unlike MoveRotateTo below,
            // which is timed.
            CameraManager.Instance.RotateTo(rotation);

            Destroy();
            Finish();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveRotateTo)
        {
            CameraManager.Instance.MoveRotateTo(rotation, speed, acc, EffectFinish);

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFadeTo)
        {
            // The fade duration comes from the base class's m_fShowTime, converted from
            // milliseconds: 400 gives 0.4 seconds. The time parameter is not used here.
            CameraManager.Instance.FadeTo(amount, this.m_fShowTime * 0.001f, EffectFinish);

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveLookAtTarget)
        {
            if (m_TargetTransform != null)
            {
                // With no sprite yet, nothing starts here, and the OnUpdate branch starts the move
                // later.
                CameraManager.Instance.MoveLookAtTarget(m_TargetTransform.gameObject, speed, acc, EffectFinish);
            }

            base.OnExecute();
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFollowTarget)
        {
            if (m_TargetTransform != null)
            {
                CameraManager.Instance.FollowTarget(m_TargetTransform.gameObject);

                Destroy();
                Finish();
            }
            else
            {
                // An id of -1 means no sprite. FollowTarget(null) is called and the step ends,
                // instead of deferring to OnUpdate.
                if(spriteID == -1)
                {
                    CameraManager.Instance.FollowTarget(null);

                    Destroy();
                    Finish();
                }
                else
                {
                    base.OnExecute();
                }
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumFocus)
        {
            if (m_TargetTransform != null)
            {
                CameraManager.Instance.Focus(m_TargetTransform.gameObject);

                Destroy();
                Finish();
            }
            else
            {
                // Same -1 rule as FollowTarget, applied to Focus.
                if(spriteID == -1)
                {
                    CameraManager.Instance.Focus(null);

                    Destroy();
                    Finish();
                }
                else
                {
                    base.OnExecute();
                }
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumAnimation)
        {
            // Animation and Shake2 do not call base.OnExecute. The step ends only when
            // CameraManager calls EffectFinish.
            CameraManager.Instance.PlayAnimation(cameraName, animationName, EffectFinish);
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumShake2)
        {
            // Passes the time, shake amount and delay that Init read for this step.
            CameraManager.Instance.ShakeCamera2(cameraName, 
		                                        m_ShakePositionAmount,
		                                        time,
		                                        delay,
		                                        EffectFinish);
        }
    }

    /// <summary>
    /// Completion callback given to CameraManager. It ends the step with the same
    /// Destroy-then-Finish order used by the branches that end at once.
    /// </summary>
    void EffectFinish()
    {
        Destroy();
        Finish();
    }

    /// <summary>
    /// Public, and called before every Finish in this class. It first removes this unit from
    /// Game.Instance's update objects. Then, for the two move types only, it destroys the
    /// GameObject behind m_TargetTransform. For RotateAroundTarget, LookAt, MoveLookAt and Follow,
    /// m_TargetTransform is the sprite's own transform, and nothing is destroyed.
    /// </summary>
    public void Destroy()
    {
        Game.Instance.UnRegisterUpdateObject(this);

        if (m_nTargetType == CameraMoveEffectTargetType.EnumMoveToTarget_ByXXTimeOrXXSpeed)
        {
            if (m_TargetTransform != null)
            {
                // Unity defers GameObject.Destroy until the end of the current frame, so the
                // object still exists for the rest of this call.
                GameObject.Destroy(m_TargetTransform.gameObject);
            }
        }
        else if(m_nTargetType == CameraMoveEffectTargetType.EnumMoveToPosition)
        {
            if (m_TargetTransform != null)
            {
                GameObject.Destroy(m_TargetTransform.gameObject);
            }
        }
    }
}
