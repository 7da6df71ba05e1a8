/*
 * Completes when a SpriteDead notification carries the sprite whose ID matches the spriteID
 * attribute, and at that moment fades the camera through iTween if a camera fade exists.
 */
using UnityEngine;
using System.Xml;

public class SpriteDeadConditionUnit : ConditionUnit
{
    public SpriteDeadConditionUnit() : base()
    {
        m_bIsComplete = false;
    }

    public override void Init(XmlNode data)
    {
        /// 指定精灵ID
        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }
        base.Init(data);
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    public override void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
    {
        if (type == EnumSceneNotifyType.SpriteDead)
        {
            /// 根据条件判断
            BaseSprite deadSprite = content as BaseSprite;
            if (deadSprite.ID == spriteID)
            {
                if(iTween.cameraFade != null)
                {
                    iTween.CameraFadeTo(0, 0.1f);
                }                
                m_bIsComplete = true;
            }
        }
    }

    /// <summary>
    /// Zero when the attribute is absent, because int fields default to zero.
    /// </summary>
    private int spriteID;
}
