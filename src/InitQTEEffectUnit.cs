/*
 * Moves a set of sprites into the QTESprite layer and sets up a QTE camera that draws only that
 * layer from the main camera's pose. The sprite ids come from a semicolon-separated list. Init
 * resolves the sprites and leaves canExecute false if any is missing. OnUpdate and OnExecute retry
 * the missing lookups before calling Execute, which acts only once every sprite has been found.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class InitQTEEffectUnit : EffectUnit
{
    /// <summary>
    /// The two lists run in parallel, so index i refers to the same sprite in both. Sprites not
    /// found are kept as null entries.
    /// </summary>
    private List<int> spriteIDList  = new List<int>();
    private List<BaseSprite> spriteList = new List<BaseSprite>();
    private bool canExecute = true;
    public InitQTEEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);

        if (data.Attributes["spriteID"] != null)
        {
            string strTemp = data.Attributes["spriteID"].Value;
            // For example, "11;12;13" gives [11,12,13].
            List<string> spriteIDStrList = Utilities.SplitString(strTemp, ';');
            for (int i = 0; i < spriteIDStrList.Count; i++)
            {
                spriteIDList.Add(int.Parse(spriteIDStrList[i]));
            }
        }

        for(int i=0;i<spriteIDList.Count;i++)
        {
            BaseSprite temp = scene.GetSpriteByID(spriteIDList[i]);
            if (temp == null)
            {
                canExecute = false;
            }
            spriteList.Add(temp);
        }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Assumes the sprites are ready, and any id still missing sets the flag back to false.
        // Execute is called after each retry and guards itself. Once the flag is true, updates go
        // to the base instead.
        if (canExecute == false)
        {
            canExecute = true;
            for (int i = 0; i < spriteList.Count; i++)
            {
                if (spriteList[i] == null)
                {
                    BaseSprite temp = scene.GetSpriteByID(spriteIDList[i]);
                    if (temp == null)
                    {
                        canExecute = false;
                    }
                    spriteList[i] = temp;
                }
            }
            Execute();
        }
        else
        {
            base.OnUpdate(ElapsedSeconds);
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        if (canExecute == false)
        {
            canExecute = true;
            for (int i = 0; i < spriteList.Count; i++)
            {
                if (spriteList[i] == null)
                {
                    BaseSprite temp = scene.GetSpriteByID(spriteIDList[i]);
                    if (temp == null)
                    {
                        canExecute = false;
                    }
                    spriteList[i] = temp;
                }
            }
        }
        // Called whether or not the retry succeeded; Execute checks canExecute itself.
        Execute();
        base.OnExecute();
    }

    private void Execute()
    {
        if (canExecute)
        {
            //QTE镜头
            BattleScene bts = scene as BattleScene;
            for (int i = 0; i < spriteList.Count; i++)
            {
                Utilities.SetModelsInLayer(spriteList[i].gameObject, LayerMask.NameToLayer("QTESprite"));
                spriteList[i].gameObject.tag = "QTESprite";
                bts.QTESpriteList.Add(spriteList[i]);
            }
            CameraManager.Instance.InitQTECamera();
            // The camera clears only depth, so it draws on top of what is already rendered. It
            // uses depth 0 and a far plane of 200.
            CameraManager.Instance.SetCameraClearFlags(CameraType.QTECamera, CameraClearFlags.Depth);
            CameraManager.Instance.SetCameraCullingMask(CameraType.QTECamera, new string[] { "QTESprite" });
            CameraManager.Instance.SetCameraDepth(CameraType.QTECamera, 0f);
            CameraManager.Instance.SetCameraFarClippingPlanes(CameraType.QTECamera, 200f);
            Camera qteCamera = CameraManager.Instance.GetCamera(CameraType.QTECamera);
            // Copies the main camera's pose so the QTE layer lines up with the main view. Fog is
            // then turned off globally.
            qteCamera.transform.position = CameraManager.Instance.mainCamera.transform.position;
            qteCamera.transform.rotation = CameraManager.Instance.mainCamera.transform.rotation;
            RenderSettings.fog = false;
        }
    }
}
