/*
 * Shows a skill banner with a posed hero model beside it during battle. Init replays the panel's
 * tweens and then runs OnLoad, SetUI and OnStart in that order. SetUI spawns the hero model from
 * the pool under point, lines it up and switches its materials to an unlit cutout shader. OnStart
 * then sets the skill-name sprite from the name SetUI stored. The model stays spawned until Close
 * returns it to the pool.
 */
using System;
using UnityEngine;
public class BattleEffectUI : BaseUI
{
    public UILabel label_skillName;
    public GameObject point;
    public UISprite sprite_Back;
    public UISprite sprite_skillName;
    public UISprite sprite_BG;

    /// <summary>
    /// Sprite name of the skill; the value "0" means OnStart leaves the sprite as it is.
    /// </summary>
    private string skillName;
    private BattleScene currentScene;
    /// <summary>
    /// Pooled model spawned in SetUI and handed back to the pool by Close.
    /// </summary>
    private GameObject heroObject;

    public GameObject spriteObject;



    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleEffectUI;
    }

    protected override void SetUI(params System.Object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
            return;

        // Callers must pass at least two entries: the first is parsed from its string form and the
        // second must be a string.
        int heroId = int.Parse(uiParams[0].ToString());
        skillName = (string)uiParams[1];

        HeroPrototype hp = PrototypeManager.Instance.GetPrototype<HeroPrototype>(heroId);

        heroObject = ObjectPoolManager.Instance.Spawn(hp.PrefabPath,Vector3.zero,Quaternion.identity);
        heroObject.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
        heroObject.transform.parent = point.transform;
        heroObject.transform.localPosition = Vector3.zero;
        heroObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 154, 0));
        // Shifts the model by the world-space gap between its CHSkillPerfomancePoint child and
        // point, so that child lands on point, then applies the per-model offset below.
        Transform kk = heroObject.transform.FindChild("CHSkillPerfomancePoint");
        GameObject temp = kk.gameObject;
        Vector3 distance = temp.transform.position - point.transform.position;
        heroObject.transform.localPosition = heroObject.transform.localPosition - distance;

        BaseRenderComponent brc = heroObject.GetComponent<BaseRenderComponent>();
        heroObject.transform.localPosition = heroObject.transform.localPosition + brc.skillEffectUIOffset;

        if(heroObject != null)
        { 
            SkinnedMeshRenderer[] meshArray = heroObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < meshArray.Length; i++)
            {
                if(meshArray[i].material != null)
                {
                    for (int j = 0; j < meshArray[i].materials.Length; j++)
                    {
                        // Every material of every skinned mesh gets the same shader.
                        meshArray[i].materials[j].shader = Shader.Find("Unlit/Transparent Cutout");
                    }
                }

            }
        }
        Utilities.SetModelsInLayer(heroObject,LayerMask.NameToLayer("UI_3D"));
        base.SetUI(uiParams);
    }



    protected override void OnLoad()
    {
        currentScene = Game.Instance.CurrentScene as BattleScene;
        if(MainPanel != null)
        {
            HeroModule hm = ModuleManager.Instance.GetModule<HeroModule>();
            // Only the method editor battle type moves the panel, to x = -268; other types keep
            // the prefab position.
            if(hm.currentBattleType == EnumBattleType.MethodEditor)
            {
                Vector3 pos = MainPanel.gameObject.transform.localPosition;
                pos.x = -268;
                MainPanel.gameObject.transform.localPosition = pos;
            }
        }

        base.OnLoad();
    }


    protected override void OnStart()
    {
        if (skillName != "0")
        {
            AtlasManager.SetSpriteName(this.sprite_skillName, skillName);
        }
    }


    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// Tweens are reset before being enabled, so each call plays them from the start. OnStart reads
    /// skillName, which SetUI sets, so the three calls at the end must keep their order.
    /// </summary>
    public void Init(params System.Object[] uiParams)
    {

        // The name sprite sits under spriteObject while it animates; SkillNameFinish moves it back
        // under MainPanel.
        sprite_skillName.transform.parent = spriteObject.transform;


        // Start point of the panel's position tween: y = 123.73114 - 52 = 71.73114.
        MainPanel.transform.localPosition = new Vector3(0, 123.73114f - 52, 0);
        TweenPosition tp = MainPanel.GetComponent<TweenPosition>();
        tp.Reset();
        tp.enabled = true;

        TweenScale ks = sprite_skillName.GetComponent<TweenScale>();
        ks.Reset();
        // Scale starts at 0 on x and y, so the scale tween grows the name from nothing.
        sprite_skillName.transform.localScale = new Vector3(0, 0, 1);
        ks.enabled = true;

        tp = sprite_skillName.GetComponent<TweenPosition>();
        tp.Reset();
        tp.enabled = true;

        tp = sprite_BG.GetComponent<TweenPosition>();
        tp.Reset();
        tp.enabled = true;



        tp = sprite_Back.GetComponent<TweenPosition>();
        tp.Reset();
        tp.enabled = true;


        TweenRotation tr = sprite_Back.GetComponent<TweenRotation>();
        tr.Reset();
        tr.enabled = true;

        OnLoad();
        SetUI(uiParams);
        OnStart();
    }

    public void Close()
    {
        ObjectPoolManager.Instance.Despawn(heroObject);
    }

    public void SkillNameFinish(UITweener tween)
    {
        sprite_skillName.gameObject.transform.parent = MainPanel.transform;
    }
}
