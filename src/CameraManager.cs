/*
 * Lazily created singleton that registers itself with Game's update loop. For each CameraType it
 * keeps the registered Camera and a CameraData snapshot of its settings, plus a separate
 * mainCamera field and original pose that the main-camera helpers use. Setters change a registered
 * camera directly, and ResetCameraData copies the snapshot back. Each effect method builds a
 * BaseCameraEffect, fills its fields, usually calls Init, and appends it to cameraEffectList;
 * OnUpdate then advances every listed effect once per frame and drops finished ones after calling
 * Destory. A camera must be registered through one of the init methods or AddMainCamera before the
 * CameraType-keyed calls can find it.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Parameterless finish callback; effect methods store it on the effect, and ShakeCamera invokes it
/// directly when it skips the shake.
/// </summary>
public delegate void CameraEffectFinishHandler();

public class CameraManager : IUpdate
{
    public CameraManager()
    {
        // Constructing the manager registers it with Game.Instance as an update object, so the
        // first read of Instance is enough to hook it in.
        Game.Instance.RegisterUpdateObject(this); 
    }

    #region 单一实例
    /// <summary>
    /// Created on the first read of Instance; Release does not reset it, so the same object and its
    /// dictionaries survive a Release.
    /// </summary>
    private static CameraManager instance;
    public static CameraManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CameraManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Stops and clears every running effect and forgets the focus effect, but keeps the registered
    /// cameras and original data; it reads instance directly, so Instance must have been created
    /// first.
    /// </summary>
    public static void Release()
    {
        instance.ClearAllCameraEffect();
        instance.focusCameraEffect = null;

    }
    #endregion

    /// <summary>
    /// Registers with Game.Instance again; the constructor already makes the same call.
    /// </summary>
    public void Init()
    {
        Game.Instance.RegisterUpdateObject(this);
    }


    /// <summary>
    /// Main camera used directly by LookAtTarget, MoveLookAtTarget, RotateAroundTarget,
    /// ResetToOriginal, FadeTo, Focus and the single-argument SetToPosition and RotateTo, while
    /// other main-camera overloads read cameraList[CameraType.MainCamera]; InitCamera,
    /// InitMethodEditorCamera and AddMainCamera set both together.
    /// </summary>
    public Camera mainCamera;
    //主相机列表
    public System.Collections.Generic.Dictionary<CameraType, Camera>  cameraList= new System.Collections.Generic.Dictionary<CameraType,Camera>();
    //摄像机原始属性列表
    public System.Collections.Generic.Dictionary<CameraType, CameraData> originalDataList = new System.Collections.Generic.Dictionary<CameraType, CameraData>();

    /// <summary>
    /// Pose that ResetToOriginal moves the main camera back to; every method here that writes the
    /// MainCamera snapshot also updates these two fields.
    /// </summary>
    private Vector3 originalPosition;                  //原始的位置
    private Vector3 originalRotation;                //原始的角度

    /// <summary>
    /// Running effects in the order they were started; OnUpdate advances them in this order and
    /// removes each one in the frame it reports IsFinish.
    /// </summary>
    List<BaseCameraEffect> cameraEffectList = new List<BaseCameraEffect>();


    #region  主相机的属性获取/修改  

    //获取Camera原始属性  
    private CameraData  GetCameraOriginalData(Camera camera)
    {
        // Copies each value into a new CameraData, so later changes to the camera leave the
        // snapshot as it was; rotation is stored as Euler angles and rebuilt with Quaternion.Euler
        // on reset.
        CameraData data = new CameraData();
        data.position = camera.transform.position;
        data.rotation = camera.transform.rotation.eulerAngles;
        data.clearFlag = camera.clearFlags;
        data.cullingMask = camera.cullingMask;
        data.depth = camera.depth;
        data.fieldOfView = camera.fieldOfView;
        data.farClipPlane = camera.farClipPlane;
        data.nearClipPlane = camera.nearClipPlane;
        return data;
    }

    /// <summary>
    /// 在编辑器中对相机进行初始化。
    /// 相机的相对坐标基于编辑器中相机的位置而确定，主要是你随心所欲调整相机位置的时候使用。
    /// </summary>
    public void InitCamera()
    {
        // Camera.main returns the first enabled camera tagged MainCamera, so mainCamera is the
        // loaded prefab only if it carries that tag and no other such camera is enabled; its
        // current pose becomes the original.
        ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Scene/MainCamera");
        mainCamera = Camera.main;
        originalPosition = mainCamera.transform.position;
        originalRotation = mainCamera.transform.rotation.eulerAngles;
        //如果字典中主相机存在了就重置数据
        if (cameraList.ContainsKey(CameraType.MainCamera))
        {
            cameraList[CameraType.MainCamera] = mainCamera;
            originalDataList[CameraType.MainCamera] = GetCameraOriginalData(mainCamera);
        }
        else
        {
            // Dictionary.Add throws on a duplicate key, which is why repeat calls go through the
            // indexer branch and simply re-snapshot the camera.
            cameraList.Add(CameraType.MainCamera, mainCamera);
            originalDataList.Add(CameraType.MainCamera, GetCameraOriginalData(mainCamera));
        }
    }

    /// <summary>
    /// 通过代码加载主相机，相机的相对坐标不再是编辑器中的坐标。
    /// </summary>
    /// <param name="position">相机的绝对坐标</param>
    /// <param name="rotation">相机的绝对角度</param>
    public void InitCamera(Vector3 position, Vector3 rotation)
    {
        // Same registration as InitCamera(), except that the given pose is applied before the
        // snapshot, so the originals record these absolute values rather than the prefab's pose.
        ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Scene/MainCamera");
        mainCamera = Camera.main;
        mainCamera.transform.position = position;
        mainCamera.transform.rotation = Quaternion.Euler(rotation);
        originalPosition = position;
        originalRotation = rotation;
        //如果字典中主相机存在了就重置数据
        if (cameraList.ContainsKey(CameraType.MainCamera))
        {
            cameraList[CameraType.MainCamera] = mainCamera;
            originalDataList[CameraType.MainCamera] = GetCameraOriginalData(mainCamera);
        }
        else
        {
            cameraList.Add(CameraType.MainCamera, mainCamera);
            originalDataList.Add(CameraType.MainCamera, GetCameraOriginalData(mainCamera));
        }

    }

    /// <summary>
    /// 编辑器菜单栏直接拖入相机的设计。
    /// 以后再考虑这个，因为编辑器菜单栏拖入的相机暂时只能通过FindObjectOfType<Camera>（）获取。
    /// </summary>
    public void InitMethodEditorCamera()
    {
        // Loads nothing: whatever camera Camera.main finds at call time becomes the registered
        // main camera, with its current settings as the originals.
        mainCamera = Camera.main;
        originalPosition = mainCamera.transform.position;
        originalRotation = mainCamera.transform.rotation.eulerAngles;
        //如果字典中主相机存在了就重置数据
        if (cameraList.ContainsKey(CameraType.MainCamera))
        {
            cameraList[CameraType.MainCamera] = mainCamera;
            originalDataList[CameraType.MainCamera] = GetCameraOriginalData(mainCamera);
        }
        else
        {
            cameraList.Add(CameraType.MainCamera, mainCamera);
            originalDataList.Add(CameraType.MainCamera, GetCameraOriginalData(mainCamera));
        }
    }

    /// <summary>
    /// 将不在ManageCamera脚本中的相机拖入ManageCamera相机中作为主相机出现
    /// </summary>
    /// <param name="main">主相机</param>
    public void AddMainCamera(Camera main)
    {
        // Registers a caller-supplied camera as main camera, for example the one ManageCamera
        // passes from Awake, and snapshots its current settings.
        mainCamera = main;
        originalPosition = mainCamera.transform.position;
        originalRotation = mainCamera.transform.rotation.eulerAngles;
        //如果字典中主相机存在了就重置数据
        if (cameraList.ContainsKey(CameraType.MainCamera))
        {
            cameraList[CameraType.MainCamera] = mainCamera;
            originalDataList[CameraType.MainCamera] = GetCameraOriginalData(mainCamera);
        }
        else
        {
            cameraList.Add(CameraType.MainCamera, mainCamera);
            originalDataList.Add(CameraType.MainCamera, GetCameraOriginalData(mainCamera));
        }
    }


    /// <summary>
    /// Qte镜头
    /// </summary>
    public void InitQTECamera()
    {
        // Loads the QTE camera prefab and registers the loaded object's camera component under
        // CameraType.QTECamera with its settings at load as the snapshot; a repeat call replaces
        // the registered entry.
        GameObject qteCameraPrefab = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Scene/QTECamera");
        if (cameraList.ContainsKey(CameraType.QTECamera))
        {
            cameraList[CameraType.QTECamera] = qteCameraPrefab.camera;
            originalDataList[CameraType.QTECamera] = GetCameraOriginalData(qteCameraPrefab.camera);
        }
        else
        {
            cameraList.Add(CameraType.QTECamera, qteCameraPrefab.camera);
            originalDataList.Add(CameraType.QTECamera, GetCameraOriginalData(qteCameraPrefab.camera));
        }
    }
    //初始化其他相机
    public CameraType InitOtherCamera()
    {
        return CameraType.Max;
    }

    //删除镜头
    public void RemoveCamera(CameraType cameraType)
    {
        // Unknown types are ignored; otherwise the camera's whole GameObject is destroyed and the
        // entry leaves both dictionaries.
        if (cameraList.ContainsKey(cameraType))
        {
            Camera thisCamera = cameraList[cameraType];
            cameraList.Remove(cameraType);
            GameObject.Destroy(thisCamera.gameObject);
            originalDataList.Remove(cameraType);
        }
    }
    //通过类型得到镜头
    public Camera GetCamera(CameraType cameraType)
    {
        // Returns null, not the main camera, when the type is not registered; the name overload
        // below falls back instead.
        if (cameraList.ContainsKey(cameraType))
        {
            return cameraList[cameraType];
        }
        return null;
    }
    //通过名字取到镜头，没有的话返回主镜头
    public Camera GetCamera(string cameraName)
    {
        // Null or empty names give mainCamera. Camera.allCameras lists enabled cameras only, and
        // the loop does not stop at a match, so with two cameras named UI the later one in the
        // array is returned; no match falls back to mainCamera.
        if ( cameraName == null ||  cameraName == string.Empty)
        {
            return mainCamera;
        }
        Camera camera = null;
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            if (Camera.allCameras[i].gameObject.name.Equals(cameraName))
            {
                 camera = Camera.allCameras[i];
            }
        }
        if (camera == null)
        {
            return mainCamera;
        }
        return camera;
    }


    /// <summary>
    /// 修改主相机原始数据的相对位置和角度
    /// </summary>
    /// <param name="position">修改后的相对位置</param>
    /// <param name="rotation">修改后的相对角度</param>
    public void SetCameraOriginalWithCameraPostion(Vector3 position, Vector3 rotation)
    {
        SetCameraOriginalWithCameraPostion(CameraType.MainCamera, position, rotation);
    }
    public void SetCameraOriginalWithCameraPostion(CameraType cameraType, Vector3 position, Vector3 rotation)
    {

        // Moves the camera first and snapshots afterwards, so every other setting is re-captured
        // at its current value too; an unregistered type throws KeyNotFoundException from the
        // indexer.
        cameraList[cameraType].transform.position = position;
        cameraList[cameraType].transform.rotation = Quaternion.Euler(rotation);
        originalDataList[cameraType] = GetCameraOriginalData(cameraList[cameraType]);
        // Only the main camera mirrors the pose into originalPosition and originalRotation, which
        // ResetToOriginal reads.
        if (cameraType == CameraType.MainCamera)
        {
            originalPosition = position;
            originalRotation = rotation;
        }

    }

    /// <summary>
    /// 修改主相机原始数据的绝对位置和角度
    /// </summary>
    /// <param name="position">修改后的位置</param>
    /// <param name="rotation">修改后的角度</param>
    public void SetCameraOriginal(Vector3 position, Vector3 rotation)
    {
        SetCameraOriginal(CameraType.MainCamera, position, rotation);
    }

    public void SetCameraOriginal(CameraType  cameraType, Vector3 position, Vector3 rotation)
    {
        // Unlike the overload above, the camera is not moved: its current settings are snapshotted
        // and then only the snapshot's pose is overwritten, so a later ResetCameraData moves it
        // there. Example: a camera at (0,5,0) given (0,10,-5) stays at (0,5,0) until a reset.
        originalDataList[cameraType] = GetCameraOriginalData(cameraList[cameraType]);
        originalDataList[cameraType].position = position;
        originalDataList[cameraType].rotation = rotation;
        if (cameraType == CameraType.MainCamera)
        {
            originalPosition = position;
            originalRotation = rotation;
        }

    }

    /// <summary>
    /// 设置主相机清空标记
    /// </summary>
    /// <param name="clearFlag">标记类型CameraClearFlags</param>
    public void SetCameraClearFlags(CameraType  cameraType, CameraClearFlags clearFlag)
    {
        // This and the other CameraType setters change the live camera only and leave the snapshot
        // alone, so ResetCameraData undoes them; an unregistered type throws KeyNotFoundException.
        cameraList[cameraType].clearFlags = clearFlag;
    }

    public void SetCameraClearFlags(CameraClearFlags clearFlag)
    {
        SetCameraClearFlags(CameraType.MainCamera, clearFlag);
    }

    /// <summary>
    /// 设置主相机剔除掩码
    /// </summary>
    /// <param name="layerNames">传入该相机要渲染的图层名称</param>
    public void SetCameraCullingMask(CameraType  cameraType, params string[] layerNames)
    {
        // Starts empty, so calling with no names yields mask 0 and the camera renders no layers.
        int cullingMask = 0;
        for (int i = 0; i < layerNames.Length; ++i)
        {
            // Each name sets the bit for its layer index, so Default (0) and UI (5) give 1 | 32 =
            // 33. LayerMask.NameToLayer returns -1 for an unknown name, and -1 & 31 is 31, so such
            // a name sets bit 31.
            cullingMask |= 1 << (LayerMask.NameToLayer(layerNames[i]) & 31);
        }
        cameraList[cameraType].cullingMask = cullingMask;
    }

    public void SetCameraCullingMask( params string[] layerNames)
    {
        SetCameraCullingMask(CameraType.MainCamera, layerNames);
    }

    /// <summary>
    /// 设置远裁剪平面
    /// </summary>
    /// <param name="farClipPlane">远裁剪平面</param>
    public void SetCameraFarClippingPlanes(CameraType cameraType, float farClipPlane)
    {
        cameraList[cameraType].farClipPlane = farClipPlane;
    }

    public void SetCameraFarClippingPlanes(float farClipPlane)
    {
        SetCameraFarClippingPlanes(CameraType.MainCamera, farClipPlane);
    }

    /// <summary>
    /// 设置近裁剪平面
    /// </summary>
    /// <param name="nearClipPlane">近裁剪平面</param>
    public void SetCameraNearClippingPlanes(CameraType cameraType, float nearClipPlane)
    {
        cameraList[cameraType].nearClipPlane = nearClipPlane;
    }

    public void SetCameraNearClippingPlanes(float nearClipPlane)
    {
        SetCameraNearClippingPlanes(CameraType.MainCamera, nearClipPlane);
    }

    /// <summary>
    /// 设置主相机的视野
    /// </summary>
    /// <param name="fieldOfView">角度</param>
    public void SetCameraFieldOfView(CameraType cameraType,float fieldOfView)
    {
        cameraList[cameraType].fieldOfView = fieldOfView;
    }

    public void SetCameraFieldOfView(float fieldOfView)
    {
        SetCameraFieldOfView(CameraType.MainCamera, fieldOfView);
    }

    /// <summary>
    /// 设置主相机的深度
    /// </summary>
    /// <param name="depth">深度</param>
    public void SetCameraDepth(CameraType cameraType, float depth)
    {
        cameraList[cameraType].depth = depth;
    }

    public void SetCameraDepth(float depth)
    {
        SetCameraDepth(CameraType.MainCamera, depth);

    }
    /// <summary>
    /// 根据原始数据重置主相机的属性
    /// </summary>
    public void ResetCameraData()
    {
        ResetCameraData(CameraType.MainCamera);
    }

    public void ResetCameraData(CameraType cameraType)
    {
        // Writes every snapshot field back at once; this is an instant reset of one camera, unlike
        // ResetToOriginal, which animates only the main camera's pose toward originalPosition and
        // originalRotation.
        cameraList[cameraType].transform.position = originalDataList[cameraType].position;
       cameraList[cameraType].transform.rotation = Quaternion.Euler(originalDataList[cameraType].rotation);
       cameraList[cameraType].depth = originalDataList[cameraType].depth;
       cameraList[cameraType].fieldOfView = originalDataList[cameraType].fieldOfView;
       cameraList[cameraType].farClipPlane = originalDataList[cameraType].farClipPlane;
       cameraList[cameraType].nearClipPlane = originalDataList[cameraType].nearClipPlane;
       cameraList[cameraType].clearFlags = originalDataList[cameraType].clearFlag;
       cameraList[cameraType].cullingMask = originalDataList[cameraType].cullingMask;
    }


    #endregion


    #region 镜头特效
    /// <summary>
    /// 匀速对主相机运行到物体旁边的特效
    /// </summary>
    /// <param name="target">运行到的物体</param>
    /// <param name="speed">匀速速度</param>
    /// <param name="acc">加速度</param>
    /// <param name="callBack">回调</param>
    public void MoveToTarget(GameObject target, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        // Reads the main camera from cameraList, so this throws KeyNotFoundException until a main
        // camera is registered.
        MoveToTarget(cameraList[CameraType.MainCamera], target, speed, acc, callBack);
    }

    public void MoveToTarget(string cameraName, GameObject target, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        MoveToTarget(GetCamera(cameraName), target, speed, acc, callBack);
    }

    public void MoveToTarget(Camera camera, GameObject target, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        // Speed mode: the camera heads for the target's position as it is when Init runs below,
        // starting at speed and changing it by acc each second.
        MoveCameraEffect moveEffect = new MoveCameraEffect();
        moveEffect.camera = camera;
        moveEffect.target = target;
        moveEffect.speed = speed;
        moveEffect.acc = acc;
        moveEffect.moveType = CameraMoveType.speed;
        if (callBack != null)
        {
            moveEffect.callBack = callBack;
        }
        moveEffect.Init();
        cameraEffectList.Add(moveEffect);
    }

    /// <summary>
    /// 以时间来决定运行到目标的速度。
    /// </summary>
    /// <param name="target">目标</param>
    /// <param name="time">时间</param>
    /// <param name="callBack">回调</param>
    public void MoveToTarget(Camera camera, GameObject target, float time, CameraEffectFinishHandler callBack)
    {
        // Time mode: Init turns distance and time into a speed, and acc is left at 0, so the
        // camera covers the distance at a constant speed in about time seconds.
        MoveCameraEffect moveEffect = new MoveCameraEffect();
        moveEffect.camera = camera;
        moveEffect.target = target;
        moveEffect.time = time;
        moveEffect.moveType = CameraMoveType.time;
        if (callBack != null)
        {
            moveEffect.callBack = callBack;
        }
        moveEffect.Init();
        cameraEffectList.Add(moveEffect);
    }
    //以时间来决定运行到目标的速度。
    public void MoveToTarget(string cameraName, GameObject target, float time, CameraEffectFinishHandler callBack)
    {
        MoveToTarget(GetCamera(cameraName), target, time, callBack);
    }
    /// <summary>
    /// 以时间来决定运行到目标的速度。
    /// </summary>
    /// <param name="target">目标</param>
    /// <param name="time">时间</param>
    /// <param name="callBack">回调</param>
    public void MoveToTarget(GameObject target, float time, CameraEffectFinishHandler callBack)
    {
        MoveToTarget(cameraList[CameraType.MainCamera], target, time, callBack);
    }
    /// <summary>
    /// 直接视线看向目标
    /// </summary>
    /// <param name="target">目标</param>
    public void LookAtTarget(GameObject target)
    {
        // Turns the main camera at once; no effect is queued and nothing is restored later.
        mainCamera.transform.LookAt(target.transform);
    }

    /// <summary>
    /// 通过旋转实现相机视线看向目标的效果
    /// </summary>
    /// <param name="target">The target.</param>
    /// <param name="speed">旋转速度</param>
    /// <param name="callBack">回调</param>
    public BaseCameraEffect MoveLookAtTarget(GameObject target, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        // Returns the queued effect so the caller can keep a handle to it; the goal direction is
        // fixed when Init runs here, so a target that moves later is not followed.
        MoveLookAtTargetEffect effect = new MoveLookAtTargetEffect();
        effect.camera = mainCamera;
        effect.target = target;
        effect.speed = speed;
        effect.acc = acc;
        effect.callBack = callBack;
        effect.Init();
        cameraEffectList.Add(effect);
        return effect;
    }



    /// <summary>
    /// 以物体的透视矩阵为中心旋转。
    /// </summary>
    /// <param name="type">旋转类型（X、Y轴）。</param>
    /// <param name="target">这个游戏物体的绕转物体。</param>
    /// <param name="speed">这个游戏物体旋转速度。</param>
    /// <param name="angle">旋转角度。</param>
    /// <param name="acc">加速度。</param>
    /// <param name="callBack">转完了该做什么呢？</param>
    public void RotateAroundTarget(CameraMoveEffectRotateType type, GameObject target, float speed, float angle, float acc, bool isLookAt, CameraEffectFinishHandler callBack)
    {
        // Uses mainCamera, not the cameraList entry, and copies each argument onto the effect
        // before queueing it.
        RotateCameraEffect effect = new RotateCameraEffect();
        effect.type = type;
        effect.target = target;
        effect.speed = speed;
        effect.angle = angle;
        effect.camera = mainCamera;
        effect.acc = acc;
        effect.isLookAt = isLookAt;
        if (callBack != null)
        {
            effect.callBack = callBack;
        }
        cameraEffectList.Add(effect);
    }

    //还原到原来的摄像机位置
    /// <summary>
    /// 还原到原来摄像机参数的效果
    /// </summary>
    /// <param name="callBack">回调</param>
    public void ResetToOriginal(float moveSpeed, float rotateSpeed, CameraEffectFinishHandler callBack)
    {
        // Animates the main camera back to originalPosition and originalRotation only; depth,
        // field of view and the other snapshot values are left as they are, which ResetCameraData
        // covers instead.
        RestoreCameraEffect effect = new RestoreCameraEffect();
        effect.camera = mainCamera;
        effect.finalPosition = originalPosition;
        effect.finalRotation = originalRotation;
        effect.moveSpeed = moveSpeed;
        effect.rotateSpeed = rotateSpeed;
        mainCamera.transform.parent = null;  //考虑到可能主相机曾经跟随到了其他物体，这个语句可以让摄像机脱离这个物体。
        if (callBack != null)
        {
            effect.callBack = callBack;
        }
        effect.Init();
        cameraEffectList.Add(effect);

    }

    //设置相机到指定位置（相对坐标）
    public void SetToPosition(Vector3 position)
    {
        // Sets the world position instantly; no effect is queued.
        mainCamera.transform.position = position;
    }

    public void SetToPosition(CameraType cameraType, Vector3 position)
    {
        cameraList[cameraType].transform.position = position;
    }

    /// <summary>
    /// 跟随物体
    /// </summary>
    /// <param name="target">跟随的物体</param>
    public void FollowTarget(GameObject target)
    {
        FollowTarget(cameraList[CameraType.MainCamera], target);
    }
    public void FollowTarget(string cameraName, GameObject target)
    {
        FollowTarget(GetCamera(cameraName), target);
    }

    public void FollowTarget(Camera camera, GameObject target)
    {
        // Assigning Transform.parent keeps the camera's world pose, so it then moves with the
        // target at its current offset; a null target detaches it in place.
        if (target != null)
            camera.transform.parent = target.transform;
        else
            camera.transform.parent = null;
    }

    /// <summary>
    /// 直接将相机旋转角度设置到指定角度
    /// </summary>
    /// <param name="angle">角度</param>
    public void RotateTo(Vector3 angle)
    {
        // Applies the Euler angles at once, without an effect.
        mainCamera.transform.rotation = Quaternion.Euler(angle);
    }
    public void RotateTo(CameraType cameraType, Vector3 angle)
    {
        cameraList[cameraType].transform.rotation = Quaternion.Euler(angle);
    }

    /// <summary>
    /// 将相机匀速转为指定的角度
    /// </summary>
    /// <param name="angle">角度</param>
    /// <param name="speed">速度</param>
    /// <param name="acc">加速度</param>
    /// <param name="callBack">回调</param>
    public BaseCameraEffect MoveRotateTo(Camera camera, Vector3 angle, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        // Returns the queued effect; its Init works out a time limit from the current angle and
        // speed, after which the effect ends even if the rotation has not been reached.
        MoveRotateToEffect effect = new MoveRotateToEffect();
        effect.camera = camera;
        effect.speed = speed;
        effect.acc = acc;
        effect.rotation = angle;
        effect.callBack = callBack;
        effect.Init();
        cameraEffectList.Add(effect);
        return effect;
    }

    public BaseCameraEffect MoveRotateTo(Vector3 angle, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        return MoveRotateTo(cameraList[CameraType.MainCamera], angle, speed, acc, callBack);
    }

    public BaseCameraEffect MoveRotateTo(string cameraName, Vector3 angle, float speed, float acc, CameraEffectFinishHandler callBack)
    {
        return MoveRotateTo(GetCamera(cameraName), angle, speed, acc, callBack);
    }

    /// <summary>
    /// 震动镜头
    /// </summary>
    /// <param name="cameraName">相机名字.</param>
    /// <param name="numberOfShakes">Number of shakes.</param>
    /// <param name="shakePositionAmount">位置震动量.</param>
    /// <param name="shakeRotationAmount">Shake bending amount.</param>
    /// <param name="shakeDistance">Shake distance.</param>
    /// <param name="shakeSpeed">速度.</param>
    /// <param name="shakeDecay">衰变.</param>
    /// <param name="Yoffset">Y轴偏移.</param>
    /// <param name="callBack">回调.</param>
    public void ShakeCamera(string cameraName, int numberOfShakes, Vector3 shakePositionAmount, Vector3 shakeRotationAmount, float shakeDistance, float shakeSpeed, float shakeDecay, float Yoffset, CameraEffectFinishHandler callBack)
    {
        // When the game runs faster than double speed the shake is skipped and the callback, if
        // any, is called at once.
        if (Time.timeScale > 2.0f)
        {
            if (callBack != null)
            {
                callBack();
            }
            return;
        }
        // Only null selects mainCamera here; an empty string is matched against camera names like
        // any other.
        if (cameraName == null)
        {
            ShakeCamera(mainCamera, numberOfShakes, shakePositionAmount, shakeRotationAmount, shakeDistance, shakeSpeed, shakeDecay, Yoffset, callBack);
            return;
        }
        // Every enabled camera with that name gets a shake with the same callback; with no match
        // nothing starts and the callback is not passed anywhere.
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            if (Camera.allCameras[i].gameObject.name.Equals(cameraName))
            {
               ShakeCamera(Camera.allCameras[i], numberOfShakes, shakePositionAmount, shakeRotationAmount, shakeDistance, shakeSpeed, shakeDecay, Yoffset,  callBack);
            }
        }
    }
    public void ShakeCamera(Camera camera, int numberOfShakes, Vector3 shakePositionAmount, Vector3 shakeRotationAmount, float shakeDistance, float shakeSpeed, float shakeDecay, float Yoffset, CameraEffectFinishHandler callBack)
    {
        // Configures the single CameraShake.instance rather than a new object, so a second shake
        // overwrites the first one's settings; it is not in cameraEffectList, so
        // ClearAllCameraEffect does not reach it.
        CameraShake shakeEffect = CameraShake.instance;
        shakeEffect.currentCamera = camera;
        shakeEffect.numberOfShakes = numberOfShakes;
        shakeEffect.shakeAmount = shakePositionAmount;
        shakeEffect.rotationAmount = shakeRotationAmount;
        shakeEffect.distance = shakeDistance;
        shakeEffect.speed = shakeSpeed;
        shakeEffect.decay = shakeDecay;
        shakeEffect.Yoffset = Yoffset;
        CameraShake.Shake(callBack);
    }

    public void ShakeCamera2(string cameraName, Vector3 shakePositionAmount, float time, float delay, CameraEffectFinishHandler callBack)
    {
        // Null selects mainCamera; otherwise each enabled camera with that name gets its own
        // queued effect, and no match starts nothing.
        if (cameraName == null)
        {
            ShakeCamera2(mainCamera, shakePositionAmount,  time, delay, callBack);
            return;
        }
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            if (Camera.allCameras[i].gameObject.name.Equals(cameraName))
            {
                ShakeCamera2(Camera.allCameras[i], shakePositionAmount, time, delay, callBack);
            }
        }

      
    }

    public void ShakeCamera2(Camera camera, Vector3 shakePositionAmount, float time, float delay, CameraEffectFinishHandler callBack)
    {
        // Unlike ShakeCamera, this queues a list effect, so it is updated, finished and cleared
        // together with the others.
        CameraShakeITweenCameraEffect effect = new CameraShakeITweenCameraEffect();
        effect.camera = camera;
        effect.time = time;
        effect.delay = delay;
        effect.shakePositionAmount = shakePositionAmount;
        effect.callBack = callBack;
        effect.Init();
        cameraEffectList.Add(effect);

    }

    /// <summary>
    /// 匀速加速拉伸/压缩镜头
    /// </summary>
    /// <param name="speed">速度.</param>
    /// <param name="acc">加速度.</param>
    /// <param name="distance">距离.</param>
    /// <param name="callBack">回调.</param>
    public void Zoom(float speed, float acc, float distance, CameraEffectFinishHandler callBack)
    {
        Zoom(cameraList[CameraType.MainCamera], speed, acc, distance, callBack);
    }



    public void Zoom(string cameraName, float speed, float acc, float distance, CameraEffectFinishHandler callBack)
    {
        Zoom(GetCamera(cameraName), speed, acc, distance, callBack);
    }

    public void Zoom(Camera camera, float speed, float acc, float distance, CameraEffectFinishHandler callBack)
    {
        ZoomCameraEffect effect = new ZoomCameraEffect();
        effect.camera = camera;
        effect.acc = acc;
        effect.speed = speed;
        effect.distance = distance;
        effect.Init();
        if (callBack != null)
        {
            effect.callBack = callBack;
        }
        cameraEffectList.Add(effect);
    }

    /// <summary>
    /// 整体镜头变清晰/变模糊
    /// </summary>
    /// <param name="amount">目标清晰量（0-1越大越清晰，只有0-1范围有效果）</param>
    /// <param name="time">时间</param>
    /// <param name="callBack">回调</param>
    public void FadeTo(float amount, float time, CameraEffectFinishHandler callBack)
    {
        // Queued like the other effects, so OnUpdate removes it once FadeToCameraEffect has
        // counted its time down.
        FadeToCameraEffect fadeToEffect = new FadeToCameraEffect();
        fadeToEffect.camera = mainCamera;
        fadeToEffect.amount = amount;
        fadeToEffect.time = time;
        fadeToEffect.Init();
        if (callBack != null)
        {
            fadeToEffect.callBack = callBack;
        }
        cameraEffectList.Add(fadeToEffect);
    }

    /// <summary>
    /// The single focus effect, or null when none is active; Focus and Release are the only places
    /// that change it.
    /// </summary>
    FocusCameraEffect focusCameraEffect;

    /// <summary>
    /// 对焦目标
    /// </summary>
    /// <param name="target">目标，如果传入null就说明不对焦其他目标了</param>
    public void Focus(GameObject target)
    {
        // The first non-null target creates and queues the effect, and later calls just retarget
        // it. FocusCameraEffect's Update never sets IsFinish, so passing null is how it stops: it
        // leaves the list directly, without the Destory call OnUpdate makes. Focus(null) with
        // nothing active creates an effect and removes it again.
        if (focusCameraEffect == null)
        {
            focusCameraEffect = new FocusCameraEffect();
            focusCameraEffect.camera = mainCamera;
            cameraEffectList.Add(focusCameraEffect);
        }
        focusCameraEffect.target = target;
        if (target == null)
        {
            cameraEffectList.Remove(focusCameraEffect);
            focusCameraEffect = null;
        }
    }

    public void PlayAnimation(string cameraName, string animationName, CameraEffectFinishHandler callBack)
    {
        CameraAnimationEffect cameraAnimationEffect = new CameraAnimationEffect();

        // The loop keeps the last enabled camera whose name matches; Init then plays the clip on
        // that camera's Animation component right away.
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            if (Camera.allCameras[i].gameObject.name.Equals(cameraName))
            {
                cameraAnimationEffect.camera = Camera.allCameras[i];
            }
        }

        cameraAnimationEffect.animationName = animationName;
        cameraAnimationEffect.Init();
        if (callBack != null)
        {
            cameraAnimationEffect.callBack = callBack;
        }
        cameraEffectList.Add(cameraAnimationEffect);

    }
    #endregion


    #region 相机特效管理
    public void OnUpdate(float ElapsedSeconds)
    {

        // Walks by index because finished effects are removed while the loop runs.
        for (int i = 0; i < cameraEffectList.Count; i++)
        {
            // Guards against the list having been shortened by code that ran during an effect's
            // Update.
            if (i >= cameraEffectList.Count || i < 0)
            {
                break;
            }
            BaseCameraEffect effect = cameraEffectList[i];
            effect.Update(ElapsedSeconds);
            if (effect.IsFinish)
            {
                // Destory runs before removal and the callback reference is dropped, so a removed
                // effect holds no callback.
                effect.Destory();
                if (effect.callBack != null)
                {
                    effect.callBack = null;
                }
                cameraEffectList.Remove(effect);
                // Removal shifts the next effect into slot i, so i steps back to update it in this
                // same frame. Example: with [A, B, C] and A finished at i = 0, i becomes -1, the
                // loop increments it to 0 and B is updated.
                i--;
            }
        }

    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {

    }

    public void OnLateUpdate(float ElapsedSeconds)
    {

    }
    public void ClearAllCameraEffect()
    {

        // Destroys and unhooks every effect without updating it again, then empties the list; the
        // CameraShake shake and the cameras themselves are not affected.
        for (int i = 0; i < cameraEffectList.Count; i++)
        {
            cameraEffectList[i].Destory();
            if (cameraEffectList[i].callBack != null)
            {
                cameraEffectList[i].callBack = null;
            }
        }
        cameraEffectList.Clear();
    }
    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }
    #endregion
}
