/*
 * Destroys one entry of the scene render's otherGameObject array when executed, chosen by
 * deleteIndex with a default of 1. It then unloads unused assets and forces a garbage collection.
 * OnExecute does not call the base execute.
 */
using UnityEngine;
using System;
using System.Xml;

public class NewLevelRemoveSceneEffectUnit : EffectUnit
{
    private int deleteIndex = 1;
    public NewLevelRemoveSceneEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["deleteIndex"] != null)
        {
            deleteIndex = int.Parse(data.Attributes["deleteIndex"].Value);
        }
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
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
        //删除指定物体
        if (deleteIndex < scene.sceneRender.otherGameObject.Length && scene.sceneRender.otherGameObject[deleteIndex] != null)
        {
            GameObject.DestroyImmediate(scene.sceneRender.otherGameObject[deleteIndex]);
            scene.sceneRender.otherGameObject[deleteIndex] = null;
            // Unloading and collection happen only when something was destroyed.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
