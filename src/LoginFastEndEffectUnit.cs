/*
 * Replaces login scene sprites with final-state versions, all inside OnExecute. It removes sprites
 * 3, 4 and 2 if present. It adds fight sprite 5 with each listed child animation jumped to its
 * last frame, and adds sprite 6 with a fixed position, rotation and scale.
 */
using UnityEngine;
using System.Xml;

public class LoginFastEndEffectUnit : EffectUnit
{
    private BaseSprite logoGrp;
    private BaseSprite plane;
    public LoginFastEndEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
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
        //删除寺庙和logo
        logoGrp = scene.GetSpriteByID(3);
        if (logoGrp != null)
        {
            scene.RemoveSprite(logoGrp);
        }
        // Uses the monster camp and positionIndex -1, with a MonsterItemData built from the same
        // sprite and prototype ids.
        SpriteSelfData data = new SpriteSelfData();
        data.camp = EnumCampType.EnumMonsterCamp;
        data.positionIndex = -1;
        data.spriteID = 5;
        data.SpritePrototypeID = 10575;
        data.position = new Vector3(0.002111584F, 0.7102468F, 1.318005F);
        data.rotation = new Vector3(0f, 180f, 0f);
        data.data = new MonsterItemData(5, 10575);
        FightSprite pSprite = new FightSprite();
        pSprite.selfData = data;
        // The child lookups below come after AddSprite. Each named child and clip must exist, or
        // the access throws NullReferenceException.
        scene.AddSprite(pSprite);
        logoGrp = pSprite;
        Transform tempTransform = logoGrp.transform.FindChild("Logo_hou");
        GameObject temp = tempTransform.gameObject;
        // The same pattern repeats for all seven children: ClampForever wrap, time set to the clip
        // length, then Play. The clip therefore holds its final pose instead of playing from the
        // start.
        temp.animation["Hou_animation"].wrapMode = WrapMode.ClampForever;
        temp.animation["Hou_animation"].time = temp.animation["Hou_animation"].length;
        temp.animation.Play("Hou_animation");

        Transform tempTransform2 = logoGrp.transform.FindChild("Logo_ge");
        GameObject temp2 = tempTransform2.gameObject;
        temp2.animation["ge2_Animation"].wrapMode = WrapMode.ClampForever;
        temp2.animation["ge2_Animation"].time = temp2.animation["ge2_Animation"].length;
        temp2.animation.Play("ge2_Animation");

        Transform tempTransform3 = logoGrp.transform.FindChild("Logo_lai");
        GameObject temp3 = tempTransform3.gameObject;
        temp3.animation["LaiLe_animation"].wrapMode = WrapMode.ClampForever;
        temp3.animation["LaiLe_animation"].time = temp3.animation["LaiLe_animation"].length;
        temp3.animation.Play("LaiLe_animation");

        Transform tempTransform4 = logoGrp.transform.FindChild("Logo_Jinguzhou");
        GameObject temp4 = tempTransform4.gameObject;
        temp4.animation["jinguzhou_Animation"].wrapMode = WrapMode.ClampForever;
        temp4.animation["jinguzhou_Animation"].time = temp4.animation["jinguzhou_Animation"].length;
        temp4.animation.Play("jinguzhou_Animation");

        Transform tempTransform5 = logoGrp.transform.FindChild("Logo_fozhu");
        GameObject temp5 = tempTransform5.gameObject;
        temp5.animation["fozhu_Animation"].wrapMode = WrapMode.ClampForever;
        temp5.animation["fozhu_Animation"].time = temp5.animation["fozhu_Animation"].length;
        temp5.animation.Play("fozhu_Animation");

        Transform tempTransform6 = logoGrp.transform.FindChild("Logo_jingubang");
        GameObject temp6 = tempTransform6.gameObject;
        temp6.animation["jingubang_Animation"].wrapMode = WrapMode.ClampForever;
        temp6.animation["jingubang_Animation"].time = temp6.animation["jingubang_Animation"].length;
        temp6.animation.Play("jingubang_Animation");

        Transform tempTransform7 = logoGrp.transform.FindChild("Logo_Plan_di");
        GameObject temp7 = tempTransform7.gameObject;
        temp7.animation["di_Animation"].wrapMode = WrapMode.ClampForever;
        temp7.animation["di_Animation"].time = temp7.animation["di_Animation"].length;
        temp7.animation.Play("di_Animation");

        // Sprite 4 is replaced by sprite 6 in the same way.
        plane = scene.GetSpriteByID(4);
        if (plane != null)
        {
            scene.RemoveSprite(plane);
        }
        data = new SpriteSelfData();
        data.camp = EnumCampType.EnumMonsterCamp;
        data.positionIndex = -1;
        data.spriteID = 6;
        data.SpritePrototypeID = 10576;
        data.position = new Vector3(0f, 6.081999F, 2.404898F);
        data.rotation = new Vector3(90f, 180f, 0f);
        data.data = new MonsterItemData(6, 10576);
        pSprite = new FightSprite();
        pSprite.selfData = data;
        scene.AddSprite(pSprite);
        // The scale is applied after AddSprite, to the new GameObject.
        pSprite.gameObject.transform.localScale = new Vector3(0.2804193F, 0.9734315F, 0.4901042F);
        plane = pSprite;

        //删除背景图
        BaseSprite dieisSprite = scene.GetSpriteByID(2);
        if (dieisSprite != null)
        {
            scene.RemoveSprite(dieisSprite);
        }
        base.OnExecute();
    }
}
