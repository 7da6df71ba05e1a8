/*
 * Switches the battle into a QTE view when executed. Init parses semicolon-separated lists of
 * x,y,z triples for positions and rotations. Execute places each QTE sprite at its matching entry,
 * aligns the main camera with the reset QTE camera, and limits that camera to the QTE sprite
 * layer. It then loads a sky object and hides the regular scene objects, and the base OnExecute
 * runs after this setup.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// 开始QTE效果单元
/// </summary>
public class BeginQTEEffectUnit : EffectUnit
{
    List<Vector3> positionList = new List<Vector3>();

    List<Vector3> rotationList = new List<Vector3>();

    public BeginQTEEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);//基类初始化
        //从配置文件中获取参数
        if (data.Attributes["position"] != null)
        {
            // For example, "1,0,2;-1,0,2" gives the two vectors (1,0,2) and (-1,0,2). Each entry
            // needs at least three comma-separated floats, or parsing throws.
            List<string> tempList = Utilities.SplitString(data.Attributes["position"].Value, ';');
            for (int i = 0; i < tempList.Count; i++)
            {
                string[] values = tempList[i].Split(',');
                Vector3 tempVector = new Vector3();
                tempVector.x = float.Parse(values[0]);
                tempVector.y = float.Parse(values[1]);
                tempVector.z = float.Parse(values[2]);
                positionList.Add(tempVector);
            }
        }
        if (data.Attributes["rotation"] != null)
        {
            // Rotations are parsed the same way and are later read as Euler angles in degrees.
            List<string> tempList = Utilities.SplitString(data.Attributes["rotation"].Value, ';');
            for (int i = 0; i < tempList.Count; i++)
            {
                string[] values = tempList[i].Split(',');
                Vector3 tempVector = new Vector3();
                tempVector.x = float.Parse(values[0]);
                tempVector.y = float.Parse(values[1]);
                tempVector.z = float.Parse(values[2]);
                rotationList.Add(tempVector);
            }
        }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        Execute();
        base.OnExecute();
    }

    private void Execute()
    {
        //移动位置

        BattleScene battleScene = scene as BattleScene;
        // Sprite i takes entry i of both lists, so each list needs at least as many entries as
        // QTESpriteList or the indexing throws.
        for (int i = 0; i < battleScene.QTESpriteList.Count; i++)
        {
            battleScene.QTESpriteList[i].gameObject.transform.position = positionList[i];
            battleScene.QTESpriteList[i].gameObject.transform.rotation = Quaternion.Euler(rotationList[i]);
        }

        CameraManager.Instance.ResetCameraData(CameraType.QTECamera);
        Camera tempCamera1 = CameraManager.Instance.GetCamera(CameraType.QTECamera);
        // The main camera copies the QTE camera's pose after the reset, so the reset has to come
        // first.
        CameraManager.Instance.mainCamera.transform.position = tempCamera1.transform.position;
        CameraManager.Instance.mainCamera.transform.rotation = tempCamera1.transform.rotation;
        // Clearing only depth and culling every layer except QTESprite lets this camera draw the
        // QTE sprites over what is already rendered.
        CameraManager.Instance.SetCameraClearFlags(CameraType.QTECamera, CameraClearFlags.Depth);
        CameraManager.Instance.SetCameraCullingMask(CameraType.QTECamera, new string[] { "QTESprite" });
        CameraManager.Instance.SetCameraDepth(CameraType.QTECamera, 0);
        CameraManager.Instance.SetCameraFarClippingPlanes(CameraType.QTECamera, 200);
        CameraManager.Instance.SetCameraFarClippingPlanes(200);

        battleScene.sceneRender.qteSceneObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/SceneObj/JiBanSky");
        // With the scene root and every non-null extra object hidden, the loaded sky instance
        // becomes the backdrop.
        battleScene.sceneRender.sceneRoot.SetActive(false);

        for (int i = 0; i < battleScene.sceneRender.otherGameObject.Length; i++)
        {
            if (battleScene.sceneRender.otherGameObject[i] != null)
                battleScene.sceneRender.otherGameObject[i].SetActive(false);
        }

    }
}
