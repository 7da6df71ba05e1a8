/*
 * Plays a summoning effect in which up to five team members appear in a ring around the attacker
 * and run into it. OnExecute takes the attacker from the trigger's first parameter, builds the
 * member list from its camp's team module and computes five ring points. Each OnUpdate then spawns
 * portal effects and models on timers through ModelUpdate and moves every model toward the
 * attacker. Once all models have arrived, it calls Destroy and Finish.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class BodySkillEffectUnit : EffectUnit
{
    /// <summary>
    /// Indexed by member count minus one, each entry lists the ring slots in use; for example,
    /// three members take slots 0, 2 and 4.
    /// </summary>
    List<int[]> positionList = new List<int[]>();

    private int currentCount;//当前次数

    private int[] currentPositionGroup;//当前位置组

    private int personCount;//人数

    private List<int> personList;//由几个人组成

    private Vector3[] positionPointList = new Vector3[5];//位置点列表

    private float delayTime = 0.1f;//延时时间

    private float createModelDelayTime = 0.1f;//生成模型的延时时间

    private FightSprite attackSprite;//攻击者

    /// <summary>
    /// Fallback prototype IDs, used when the team has no members.
    /// </summary>
    private List<int> defualtList = new List<int>();

    private List<GameObject> objectList = new List<GameObject>();

    private List<float> distanceList = new List<float>();

    private List<bool> moveFinishList = new List<bool>();//移动完成

    private int currentProcessCount;//当前过程次数

    /// <summary>
    /// time paces the portal effects: the first appears after 0.1 s and the rest every 0.1 s. time2
    /// starts at 0, so the first model spawns on the first update and later ones every 0.2 s.
    /// </summary>
    private float time = 0.1f;

    private float time2;

    private int currentModelCount;

    public BodySkillEffectUnit()
    {
        int[] temp1 = new int[] { 2 };
        positionList.Add(temp1);

        temp1 = new int[] { 1, 3 };
        positionList.Add(temp1);

        temp1 = new int[] { 0, 2, 4 };
        positionList.Add(temp1);

        temp1 = new int[] { 0, 1, 3, 4 };
        positionList.Add(temp1);

        temp1 = new int[] { 0, 1, 2, 3, 4 };
        positionList.Add(temp1);
    }

    public override void Init(XmlNode data)
    {
        defualtList.Add(10021);
        defualtList.Add(10023);
        defualtList.Add(10025);
        defualtList.Add(10027);
        defualtList.Add(10029);
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        ModelUpdate(ElapsedSeconds);//更新模型位置
        if (objectList.Count != 0)
        {
            for (int i = 0; i < objectList.Count; i++)
            {
                if (moveFinishList[i])
                {
                    continue;
                }

                // CreateModel turns each model to face the attacker, so moving along its forward
                // axis at 3 units per second heads straight in.
                objectList[i].transform.position += objectList[i].transform.forward * ElapsedSeconds * 3;//移动

                float distance = Vector3.Distance(objectList[i].transform.position, attackSprite.transform.position);
                if (distance < 0.05f)
                {
                    objectList[i].SetActive(false);
                    moveFinishList[i] = true;
                }

                // A model counts as arrived when it is within 0.05 units or, after a step
                // overshoots, when its distance exceeds the previous frame's. At 60 fps each step
                // is 0.05, so a model starting 1.2 units away stops after about 24 frames.
                if (distanceList[i] < distance)//两帧的距离，如果递增多半是反向移动了。，
                {
                    objectList[i].SetActive(false);
                    moveFinishList[i] = true;
                }

                distanceList[i] = distance;
            }
            // moveFinishList holds one flag per member from the start, so this check cannot pass
            // until every model has been created and has arrived.
            for (int i = 0; i < moveFinishList.Count; i++)
            {
                if (moveFinishList[i] == false)
                {
                    return;
                }
            }
            Destroy();
            Finish();
        }
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        attackSprite = fatherTrigger.TriggerParams[0] as FightSprite;
        EnumCampType campType = (EnumCampType)(int)attackSprite.GetProperty(EnumSpriteProperties.Camp).Content;
        BaseTeamModule module = null;
        if (campType == EnumCampType.EnumHeroCamp)
        {
            module = ModuleManager.Instance.GetModule<BattleTeamModule>();
        }
        else if (campType == EnumCampType.EnumEnemyCamp)
        {
            module = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        }
        // A camp other than hero or enemy gives an empty list, which leads to the default members.
        List<int> tem = module != null ? module.GetTeamHeroPrototypeIDList() : new List<int>();
        personList = new List<int>();
        for (int i = 0; i < tem.Count; i++)
        {
            if (tem[i] != -1)//-1是空
            {
                personList.Add(tem[i]);
            }
        }
        personCount = personList.Count;
        // At most five members fit the five ring slots, and an empty team falls back to the five
        // default IDs.
        if (personCount > 5)
        {
            personCount = 5;
        }

        if (personCount == 0)
        {
            personList = defualtList;
            personCount = 5;
        }

        Quaternion qua = Quaternion.Euler(new Vector3(0, 72, 0));//5个角，360/5
        Vector3 vec = attackSprite.transform.forward * -1;//自己的正后面
        // Slot 2 sits 1.2 units straight behind the attacker. Each further 72° turn about the y
        // axis fills slots 1, 0, 4 and 3 in that order, so slots 1 and 3, and slots 0 and 4, form
        // mirror pairs around it.
        positionPointList[2] = vec * 1.2f + attackSprite.transform.position;
        vec = qua * vec;
        positionPointList[1] = vec * 1.2f + attackSprite.transform.position;
        vec = qua * vec;
        positionPointList[0] = vec * 1.2f + attackSprite.transform.position;
        vec = qua * vec;
        positionPointList[4] = vec * 1.2f + attackSprite.transform.position;
        vec = qua * vec;
        positionPointList[3] = vec * 1.2f + attackSprite.transform.position;

        // personCount is between 1 and 5 here, so this index is always valid.
        currentPositionGroup = positionList[personCount - 1];
        currentCount = 0;

        for (int i = 0; i < personCount; i++)
        {
            moveFinishList.Add(false);
        }
        base.OnExecute();
    }

    private void ModelUpdate(float ElapsedSeconds)
    {
        // This counts down with Time.deltaTime, not the ElapsedSeconds argument. personCount is 0
        // until OnExecute sets it, so nothing spawns before that.
        time -= Time.deltaTime;
        time2 -= Time.deltaTime;
        if (time <= 0 && currentProcessCount < personCount)
        {
            BeginProcess(currentProcessCount);
            currentProcessCount++;
            time = 0.1f;
        }

        if (time2 <= 0 && currentModelCount < personCount)
        {
            CreateModel(currentModelCount);
            currentModelCount++;
            time2 = 0.2f;
        }
    }

    private void BeginProcess(int index)
    {
        // The portal appears at the ring slot assigned to the member with this index.
        EffectManager.Instance.PlaySingleEffect("Temp/Effect/trans_door", positionPointList[currentPositionGroup[index]], Vector3.zero, new EffectSelfData(), 10000f);
    }

    private void CreateModel(int index)
    {
        HeroPrototype heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(personList[index]);

        GameObject obj = Utilities.CreateSceneModel(heroPrototype.PrefabPath, positionPointList[currentPositionGroup[index]], Vector3.zero);
        // Models are scaled to 0.8 and moved to the QTESprite layer, the layer the QTE camera
        // renders.
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        Utilities.SetModelsInLayer(obj, LayerMask.NameToLayer("QTESprite"));

        AnimationControl end = obj.AddComponent<AnimationControl>();
        end.PlayAnimation("Run", 0, 0.4f, WrapMode.Loop, false);

        obj.transform.LookAt(attackSprite.transform);
        SkinnedMeshRenderer[] renderList = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < renderList.Length; i++)
        {
            if (renderList[i] != null)
            {
                // Each skinned mesh gets its own instance of the body-skill material, loaded again
                // from Resources for every renderer.
                renderList[i].material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Battle/bodySkillMaterials")) as Material;
            }
        }

        objectList.Add(obj);
        // This starting distance seeds the overshoot test in OnUpdate.
        distanceList.Add(Vector3.Distance(obj.transform.position, attackSprite.transform.position));
    }
}
