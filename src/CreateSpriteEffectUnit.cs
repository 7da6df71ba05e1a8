/*
 * Spawns a monster-camp FightSprite into the current scene from XML settings: sprite and prototype
 * ids, placement, scale, render layer and an optional elite material. Init reads the settings only
 * when a spriteID attribute exists. OnExecute builds the SpriteSelfData, picks either a fixed
 * position or one anchored to the scene's position group, adds the sprite, and then adjusts its
 * scale, materials and layer. The unit ends on its first update.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class CreateSpriteEffectUnit : EffectUnit
{
    private int spriteID;
    private int prototypeID;
    /// <summary>
    /// Default means the configured position and rotation are used as given; any other value
    /// anchors the sprite to the scene's position group plus offset.
    /// </summary>
    private CreatePointType m_nTargetType;
    private Vector3 position = Vector3.zero;
    private Vector3 rotation = Vector3.zero;
    private Vector3 scale = Vector3.one;
    private Vector3 offset = Vector3.zero;
    private string layer = "Sprite";
    private int battleFlag;
    private int eliteFlag;
    private bool isMainScene;

    public CreateSpriteEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        // Without spriteID nothing is read at all; with it, prototypeID must also be present,
        // because it is parsed without a check.
        if (data.Attributes["spriteID"] != null)
        {
            if (data.Attributes["targetType"] != null)
            {
                int temp = int.Parse(data.Attributes["targetType"].Value);
                m_nTargetType = (CreatePointType)temp;
            }
            if (data.Attributes["position"] != null)
            {
                string pos = data.Attributes["position"].Value;
                string[] temppos = pos.Split(new char[] { ',' });
                position.x = float.Parse(temppos[0], CultureInfo.InvariantCulture);
                position.y = float.Parse(temppos[1], CultureInfo.InvariantCulture);
                position.z = float.Parse(temppos[2], CultureInfo.InvariantCulture);
            }
            if (data.Attributes["rotation"] != null)
            {
                string rot = data.Attributes["rotation"].Value;
                string[] temprot = rot.Split(new char[] { ',' });
                rotation.x = float.Parse(temprot[0], CultureInfo.InvariantCulture);
                rotation.y = float.Parse(temprot[1], CultureInfo.InvariantCulture);
                rotation.z = float.Parse(temprot[2], CultureInfo.InvariantCulture);
            }
            if (data.Attributes["scale"] != null)
            {
                string sca = data.Attributes["scale"].Value;
                string[] tempsca = sca.Split(new char[] { ',' });
                scale.x = float.Parse(tempsca[0], CultureInfo.InvariantCulture);
                scale.y = float.Parse(tempsca[1], CultureInfo.InvariantCulture);
                scale.z = float.Parse(tempsca[2], CultureInfo.InvariantCulture);
            }
            if (data.Attributes["offset"] != null)// 创建角色时，其有的光效面片会有偏移，给出修改空间，根据模型原点做偏移
            {
                string offs = data.Attributes["offset"].Value;
                string[] tempoffs = offs.Split(new char[] { ',' });
                offset.x = float.Parse(tempoffs[0], CultureInfo.InvariantCulture);
                offset.y = float.Parse(tempoffs[1], CultureInfo.InvariantCulture);
                offset.z = float.Parse(tempoffs[2], CultureInfo.InvariantCulture);
            }
            if (data.Attributes["layer"] != null)
            {
                layer = data.Attributes["layer"].Value;
            }
            if (data.Attributes["battleFlag"] != null)//是否是战斗场景开始时的演出
            {
                battleFlag = int.Parse(data.Attributes["battleFlag"].Value);
            }
            if (data.Attributes["eliteFlag"] != null)//是否是精英怪
            {
                eliteFlag = int.Parse(data.Attributes["eliteFlag"].Value);
            }
            if (data.Attributes["isMainScene"] != null)//是否是混沌城演出
            {
                isMainScene = int.Parse(data.Attributes["isMainScene"].Value)==1?true:false;
            }
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
            prototypeID = int.Parse(data.Attributes["prototypeID"].Value);
        }
        // base.Init runs last here; none of the reads above depend on scene.
        base.Init(data);
    }

    /// <summary>
    /// Ends on the first update, so the unit lives for only one frame after it is executed.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        Finish();
        Destroy();
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        SpriteSelfData selfData = new SpriteSelfData();
        selfData.camp = EnumCampType.EnumMonsterCamp;
        selfData.positionIndex = -1;
        selfData.spriteID = spriteID;
        selfData.SpritePrototypeID = prototypeID;
        if (m_nTargetType == CreatePointType.Default)
        {
            selfData.position = position;
            selfData.rotation = rotation;
        }
        else
        {
            if (battleFlag == 1)//战斗前传送门特效位置
            {
                // Treats the first trigger parameter as a FightSprite and reads its camp. For the
                // hero camp the offset is added as it is; for any other camp its x and z are
                // negated, e.g. (2, 0, 1) becomes (-2, 0, -1), which mirrors it around the anchor.
                FightSprite sp = fatherTrigger.TriggerParams[0] as FightSprite;
                PropertyItem proItem = sp.GetProperty(EnumSpriteProperties.Camp);
                EnumCampType campType = (EnumCampType)(int)proItem.Content;
                if (campType == EnumCampType.EnumHeroCamp)
                {
                    selfData.position = scene.sceneRender.positionGroupObj.transform.position + offset;
                }
                else
                {
                    offset.x *= -1;
                    offset.z *= -1;
                    selfData.position = scene.sceneRender.positionGroupObj.transform.position + offset;
                }
                // The configured rotation is added to the trigger sprite's Euler angles.
                selfData.rotation = rotation + sp.transform.rotation.eulerAngles;
            }
            else
            {
                //出战场景传送门特效位置
                selfData.position =  scene.sceneRender.positionGroupObj.transform.position+ offset;
                selfData.rotation = rotation;
            }
        }
        // isMainScene only chooses the item data type; both types get the same ids.
        if (isMainScene)
        {
            selfData.data = new MainUIItemData(spriteID, prototypeID);
        }
        else
        {
            selfData.data = new MonsterItemData(spriteID, prototypeID);
        }
        
        FightSprite resSpirte = new FightSprite();
        resSpirte.selfData = selfData;
        scene.AddSprite(resSpirte);
        // Scale, materials and layer are applied after AddSprite and act on the sprite's game
        // object.
        resSpirte.gameObject.transform.localScale = scale;
        if (eliteFlag == 1)//精英怪
        {
            // Each skinned mesh renderer gets its own instance of the material loaded from
            // Resources.
            SkinnedMeshRenderer[] skin = resSpirte.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < skin.Length; i++)
            {
                if (skin[i] != null)
                {
                    skin[i].material = GameObject.Instantiate(Resources.Load("Materials/Battle/bodySkillMaterials"))as Material;
                }
            }
        }
        // Moves the sprite's models into the layer named by the layer attribute, which defaults to
        // Sprite.
        Utilities.SetModelsInLayer(resSpirte.gameObject, LayerMask.NameToLayer(layer));//layer
        base.OnExecute();
    }
}
