/*
 * Builds pet and pet-fragment records from string-keyed dictionaries, converting every value
 * through ToString and a Parse call, and attaches the pet prototype through
 * PetBaseData.InitBaseData. For a pet, the prototype is looked up by the pet's own template id.
 * For a fragment, it is looked up by the TargetId of the fragment's compose prototype, so
 * PetProData describes the pet the fragments form rather than the fragment itself. Skill entries
 * nested in a pet dictionary are built by PetSkillData.GetPetSkillData and tagged with the pet's
 * id.
 */
using System.Collections.Generic;

public class PetBaseData
{
    public int TemplateId { get; protected set; }
    public PetPrototype PetProData { get; protected set; }

    public PetBaseData()
    {
    }

    /// <summary>
    /// Sets TemplateId first because the prototype lookup reads it, so subclasses only need to call
    /// this once with the id they want resolved.
    /// </summary>
    protected void InitBaseData(int templateId)
    {
        TemplateId = templateId;
        PetProData = PrototypeManager.Instance.GetPrototype<PetPrototype>(TemplateId);
    }
}
public class PetItemData : PetBaseData
{
    public long PetItemID { get; private set; }
    public int PetLevel { get; private set; }
    public int PetExp { get; private set; }
    public int SkillPoint { get; private set; }
    public int SpecialSkillID { get; private set; }
    public long SpecialSkillTime { get; private set; }
    public void SetSpecialSkillTime(long time)
    {
        SpecialSkillTime = time;
    }
    public int PetTemplateID { get; private set; }
    public int FieldID { get; private set; }
    public bool Trained { get; private set; }
    public bool Worked { get; private set; }
    public List<PetSkillData> PetSkill { get; private set; }

    public void SetSkillPoints(int skillPoints)
    {
        SkillPoint = skillPoints;
    }

    public void SetWorked(bool isWork)
    {
        Worked = isWork;
    }

    public int Rank { get; private set; }

    public int FightValue { get; private set; }

    /// <summary>
    /// Private, so GetPetItemData is the only way to create a PetItemData.
    /// </summary>
    private PetItemData(long id, int level, int exp, int skillPoints, int specialskill, long specialSkillTime, int templateid, int fieldid, bool trained,
        bool worked, List<PetSkillData> petSkillList, int rank, int fight)
    {
        PetItemID = id;
        PetLevel = level;
        PetExp = exp;
        SkillPoint = skillPoints;
        SpecialSkillID = specialskill;
        SpecialSkillTime = specialSkillTime;
        PetTemplateID = templateid;
        FieldID = fieldid;
        Trained = trained;
        Worked = worked;
        Rank = rank;
        FightValue = fight;
        // Copies the entries into a new list, so later changes to the caller's list do not reach
        // PetSkill, and a null list yields an empty PetSkill rather than null.
        PetSkill = new List<PetSkillData>();
        if (petSkillList != null)
        {
            PetSkill.AddRange(petSkillList);
        }
        // Runs last with PetTemplateID, so TemplateId and PetTemplateID always hold the same value
        // on a pet.
        InitBaseData(PetTemplateID);
    }

    public static PetItemData GetPetItemData(Dictionary<string, object> dicData)
    {
        // Every required key must be present, or the indexer throws KeyNotFoundException. Values
        // may be boxed numbers or strings, since both go through ToString; non-numeric text throws
        // FormatException. bool.Parse accepts "True" or "true" but not "1".
        long pid = long.Parse(dicData["petID"].ToString());
        int plv = int.Parse(dicData["level"].ToString());
        int pexp = int.Parse(dicData["exp"].ToString());
        int skillPoint = int.Parse(dicData["skillPoint"].ToString());
        int specialSkillId = int.Parse(dicData["specialSkillID"].ToString());
        long specialSkillTime = long.Parse(dicData["specialSkillTime"].ToString());
        int templateid = int.Parse(dicData["templateID"].ToString());
        bool trained = bool.Parse(dicData["trained"].ToString());
        bool worked = bool.Parse(dicData["worked"].ToString());
        //宠物所在的场景id
        int fieldid = int.Parse(dicData["fieldID"].ToString());
        //宠物品阶
        int rank = int.Parse(dicData["rank"].ToString());

        List<PetSkillData> petSkillList = null;
        // skillList is optional; when it is absent, petSkillList stays null and the constructor
        // turns that into an empty list. When it is present, it must be a List<object> of
        // string-keyed dictionaries.
        if (dicData.ContainsKey("skillList"))
        {
            petSkillList = new List<PetSkillData>();
            List<object> list = dicData["skillList"] as List<object>;
            for (int i = 0; i < list.Count; i++)
            {
                Dictionary<string, object> dic = list[i] as Dictionary<string, object>;
                PetSkillData data = PetSkillData.GetPetSkillData(dic, pid);
                petSkillList.Add(data);
            }
        }

        // The fight value is passed as 0 here, so a pet built from a dictionary always starts with
        // FightValue 0.
        PetItemData itemData = new PetItemData(pid, plv, pexp, skillPoint, specialSkillId, specialSkillTime,
            templateid, fieldid, trained, worked, petSkillList, rank, 0);
        return itemData;
    }
}

public class PetFragmentData : PetBaseData
{
    public int FragmentTemplateId { get; private set; }
    public int FragmentNum { get; private set; }
    public PetComposePrototype PetFragmentInfo { get; private set; }

    public PetFragmentData(int templateid, int num)
    {
        FragmentTemplateId = templateid;
        FragmentNum = num;
        PetFragmentInfo = PrototypeManager.Instance.GetPrototype<PetComposePrototype>(FragmentTemplateId);
        // Resolves the base data through the compose prototype's TargetId, so this needs a
        // PetComposePrototype to exist for the shard id before InitBaseData runs.
        InitBaseData(PetFragmentInfo.TargetId);
    }

    public static PetFragmentData GetPetFragmentItemData(Dictionary<string, object> dicData)
    {
        int templateId = int.Parse(dicData["shardID"].ToString());
        int num = int.Parse(dicData["num"].ToString());
        PetFragmentData itemData = new PetFragmentData(templateId, num);
        return itemData;
    }

    /// <summary>
    /// Replaces the count outright rather than adding to it.
    /// </summary>
    public void SetFragmentNum(int num)
    {
        FragmentNum = num;
    }
}
