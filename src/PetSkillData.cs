/*
 * Holds one pet skill slot: the skill id and level, the slot position, two lock flags, the owning
 * pet's id and four stat values, all parsed from a dictionary by GetPetSkillData. The skill
 * prototype is looked up only for a nonzero skill id, so a slot with id 0 carries a null
 * PetSkillPrototype.
 */
using System.Collections.Generic;

public class PetSkillData
{
    public int SkillID { get; private set; }
    public int SkillLevel { get; private set; }
    public int SkillGrid { get; private set; }
    public bool SkillGridLock { get; private set; }
    public bool SkillLock { get; private set; }
    public long MasterID { get; private set; }

    public PetSkillBase PetSkillPrototype { get; private set; }

    public int Attack { get; private set; }
    public int HP { get; private set; }
    public int PhysicsDefense { get; private set; }
    public int MagicDefense { get; private set; }

    public PetSkillData(int skillid, int skilllevel, int skillpostion, bool skillgridlock, bool skilllock, long masterId, int atk, int hp, int pdef, int mdef)
    {
        this.SkillID = skillid;
        this.SkillLevel = skilllevel;
        this.SkillGrid = skillpostion;
        this.SkillGridLock = skillgridlock;
        this.SkillLock = skilllock;
        this.MasterID = masterId;
        this.Attack = atk;
        this.HP = hp;
        this.PhysicsDefense = pdef;
        this.MagicDefense = mdef;
        // A zero SkillID skips the lookup and leaves PetSkillPrototype null, so callers must check
        // it before reading it.
        if (SkillID != 0)
        {
            PetSkillPrototype = PrototypeManager.Instance.GetPrototype<PetSkillBase>(this.SkillID);
        }
    }

    /// <summary>
    /// masterId is not read from the dictionary but supplied by the caller, for example the pet id
    /// in PetItemData.GetPetItemData.
    /// </summary>
    public static PetSkillData GetPetSkillData(Dictionary<string, object> dicData,long masterId)
    {
        int skillid = int.Parse(dicData["skillID"].ToString());
        int skilllevel = int.Parse(dicData["level"].ToString());
        // Keys must match exactly as written: "postion" fills SkillGrid and "sellLock" fills
        // SkillGridLock. Any missing key throws KeyNotFoundException.
        int skillpostion = int.Parse(dicData["postion"].ToString());
        bool skillgridlock = bool.Parse(dicData["sellLock"].ToString());
        bool skilllock = bool.Parse(dicData["skillLock"].ToString());

        int atk = int.Parse(dicData["attack"].ToString());
        int hp = int.Parse(dicData["hp"].ToString());
        int pdef = int.Parse(dicData["pdef"].ToString());
        int mdef = int.Parse(dicData["mdef"].ToString());

        PetSkillData data = new PetSkillData(skillid, skilllevel, skillpostion, skillgridlock, skilllock, masterId,atk,hp,pdef,mdef);
        return data;
    }
}
