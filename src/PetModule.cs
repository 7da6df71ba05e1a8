/*
 * Keeps the client's copy of the player's pets and pet fragments, filled from the "petEntity"
 * block of the server's login data and then patched by server replies. OnLoad subscribes one
 * handler per message name, and OnRelease removes the same pairs. Each handler parses the reply
 * content and merges it into PetList through ChangePet, which replaces by PetItemID or appends.
 * Fragments merge into PetFragmentList through ChangePetShard, which matches by TemplateId and
 * drops an entry when its count is zero. For a pet marked Worked, setPetProperties turns the stats
 * of its skills into the major hero's pet-system bonuses. The Send methods build Notifications
 * flagged "notification_connect_ui", and the handlers end by broadcasting UI refresh messages such
 * as "ui_Pet_Fresh" or "ui_PetInfo_Fresh".
 */
using System.Collections.Generic;
using System;
public class PetModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// Stays 0 until ResponseExpandPetBag stores the server's "maxSellNum" here.
    /// </summary>
    public int petBagMaxSpace = 0;

    public int petFileCurMaxNum = 5;

    /// <summary>
    /// ChangePet keeps one entry per PetItemID when merging replies, but a load copies "petMap" in
    /// as it is.
    /// </summary>
    public List<PetItemData> PetList;
    /// <summary>
    /// ChangePetShard keys entries by TemplateId and removes one once the server reports its count
    /// as zero.
    /// </summary>
    public List<PetFragmentData> PetFragmentList;

    /// <summary>
    /// Both lists are created here, so the getters and handlers can iterate them before any server
    /// data has arrived.
    /// </summary>
    public PetModule()
    {
        PetList = new List<PetItemData>();
        PetFragmentList = new List<PetFragmentData>();
        this.AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// Every name and delegate added here has a matching RemoveNotification in OnRelease, and any
    /// handler added later needs the same pairing.
    /// </summary>
    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("CompoundPet", ResponseCompoundPet);
        MessageController.Instance.AddNotification("trainPet", ResponseTrainPet);
        MessageController.Instance.AddNotification("petWork", ResponsePetWork);
        MessageController.Instance.AddNotification("LearnPetSkill", ResponseLearnPetSkill);
        MessageController.Instance.AddNotification("ResetPetSkill", ResponseResetPetSkill);
        MessageController.Instance.AddNotification("ExpandPetBag", ResponseExpandPetBag);

        /**技能洗练 */
        MessageController.Instance.AddNotification("lockSkill", ResponseLockSkill);
        /**特殊技能 */
        MessageController.Instance.AddNotification("GetSpecialSkillItem", ResponseSpecialSkill);
        /**继承 */
        MessageController.Instance.AddNotification("eatPet", ResponseInherit);
        /**晋阶进化 */
        MessageController.Instance.AddNotification("petAdvanced", ResponsePetRank);

        base.OnLoad();
    }

    /// <summary>
    /// Mirrors OnLoad with the same names and delegates, so a released module no longer reacts to
    /// pet replies.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("CompoundPet", ResponseCompoundPet);
        MessageController.Instance.RemoveNotification("trainPet", ResponseTrainPet);
        MessageController.Instance.RemoveNotification("petWork", ResponsePetWork);
        MessageController.Instance.RemoveNotification("LearnPetSkill", ResponseLearnPetSkill);
        MessageController.Instance.RemoveNotification("ResetPetSkill", ResponseResetPetSkill);
        MessageController.Instance.RemoveNotification("ExpandPetBag", ResponseExpandPetBag);
        MessageController.Instance.RemoveNotification("lockSkill", ResponseLockSkill);
        MessageController.Instance.RemoveNotification("GetSpecialSkillItem", ResponseSpecialSkill);
        MessageController.Instance.RemoveNotification("eatPet", ResponseInherit);
        MessageController.Instance.RemoveNotification("petAdvanced", ResponsePetRank);

        base.OnRelease();
    }

    /// <summary>
    /// Entry point for the login payload. Only the "petEntity" block is read.
    /// </summary>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        LoadBagData(jsonData);
    }

    /// <summary>
    /// Does nothing, so PetList and PetFragmentList keep their contents until a load that carries
    /// "petMap" or "shardMap" replaces them.
    /// </summary>
    public void ResetServerSource()
    {
    }

    /// <summary>
    /// A payload without "petEntity" leaves both lists untouched.
    /// </summary>
    private void LoadBagData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("petEntity"))
        {
            Dictionary<string, object> petData = jd["petEntity"] as Dictionary<string, object>;
            LoadPetBagData(petData);
        }
    }

    /// <summary>
    /// Each key is handled on its own. A list is cleared only when its key is present, so a payload
    /// with "petMap" but no "shardMap" replaces the pets and keeps the old fragments.
    /// </summary>
    private void LoadPetBagData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("petMap"))
        {
            PetList.Clear();
            List<object> petList = jd["petMap"] as List<object>;
            for (int i = 0; i < petList.Count; i++)
            {
                Dictionary<string, object> petData = petList[i] as Dictionary<string, object>;
                PetItemData pet = PetItemData.GetPetItemData(petData);
                PetList.Add(pet);
                // setPetProperties clears the hero's pet bonuses before adding new ones. If
                // several loaded pets are Worked, the last one in "petMap" decides the bonuses.
                if (pet.Worked)
                {
                    setPetProperties(pet);
                }
            }
        }
        if (jd.ContainsKey("shardMap"))
        {
            PetFragmentList.Clear();
            List<object> shardMap = jd["shardMap"] as List<object>;
            for (int i = 0; i < shardMap.Count; i++)
            {
                Dictionary<string, object> shardData = shardMap[i] as Dictionary<string, object>;
                PetFragmentData petFragment = PetFragmentData.GetPetFragmentItemData(shardData);
                PetFragmentList.Add(petFragment);
            }
        }
    }
    /// <summary>
    /// Returns the module's own list instance, so changes a caller makes through it change the
    /// module's state.
    /// </summary>
    public List<PetItemData> GetPetList()
    {
        return PetList;
    }

    /// <summary>
    /// Linear search by PetItemID. Returns null when no pet has that id.
    /// </summary>
    public PetItemData GetPetItemData(long petId)
    {
        return PetList.Find(p => p.PetItemID == petId);
    }

    /**出战列表 */
    public List<PetItemData> GetPetBattleList()
    {
        // Builds a new list on each call, with the Trained pets in PetList order. GetPetFreeList
        // returns the complement.
        PetItemData pet = null;
        List<PetItemData> list = new List<PetItemData>();
        for (int i = 0; i < PetList.Count; i++)
        {
            pet = PetList[i];
            if (pet.Trained)
            {
                list.Add(pet);
            }
        }
        return list;
    }
    /**未出战列表 */
    public List<PetItemData> GetPetFreeList()
    {
        // Builds a new list of the pets whose Trained flag is false, in PetList order.
        PetItemData pet = null;
        List<PetItemData> list = new List<PetItemData>();
        for (int i = 0; i < PetList.Count; i++)
        {
            pet = PetList[i];
            if (!pet.Trained)
            {
                list.Add(pet);
            }
        }
        return list;
    }

    /**赛宠背包,扩容容量上限 返回信息*/
    private void ResponseExpandPetBag(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // The key is read without a ContainsKey check, so this reply must carry "maxSellNum" as an
        // integer.
        petBagMaxSpace = int.Parse(jsonData["maxSellNum"].ToString());
    }

    /**召唤**/
    private void ResponseCompoundPet(Notification notify)
    {
        GameDebug.Log("碎片合成成功！！！！");
        // Either part may be missing. The new pet is appended, or replaced if its id already
        // exists, and the fragment count is updated or the fragment removed.
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        if (jsonData.ContainsKey("pet"))
        {
            Dictionary<string, object> petData = jsonData["pet"] as Dictionary<string, object>;
            PetItemData pet = PetItemData.GetPetItemData(petData);
            ChangePet(pet);
        }

        if (jsonData.ContainsKey("petShard"))
        {
            Dictionary<string, object> petFragment = jsonData["petShard"] as Dictionary<string, object>;
            PetFragmentData fragment = PetFragmentData.GetPetFragmentItemData(petFragment);
            ChangePetShard(fragment);
        }

        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000832));
        // Two broadcasts follow the tip: a list refresh and a completion effect, both with this
        // module as content.
        MessageController.Instance.SendNotification("ui_Pet_Fresh", this);
        MessageController.Instance.SendNotification("playComplateEffect", this);
    }

    /**培养 */
    private void ResponseTrainPet(Notification notify)
    {

        // Both the pet and "oldPet" go through ChangePet, so the two entries in PetList are
        // replaced by the server's versions before the UI is reopened.
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        if (jsonData.ContainsKey("pet"))
        {
            Dictionary<string, object> petData = jsonData["pet"] as Dictionary<string, object>;
            PetItemData pet = PetItemData.GetPetItemData(petData);
            ChangePet(pet);
        }
        if (jsonData.ContainsKey("oldPet"))
        {
            Dictionary<string, object> beCorePet = jsonData["oldPet"] as Dictionary<string, object>;
            PetItemData oldPet = PetItemData.GetPetItemData(beCorePet);
            ChangePet(oldPet);
        }

        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetUI);
    }

    /**出战太空 */
    private void ResponsePetWork(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // SpecialSkillTime defaults to 0 when the reply does not carry it, and the deployed pet
        // gets that value either way.
        long SpecialSkillTime = 0;
        if (jsonData.ContainsKey("SpecialSkillTime"))
        {
            SpecialSkillTime = long.Parse(jsonData["SpecialSkillTime"].ToString());
        }
        // "workPet" is handled before "unWorkPet", which lets a swap keep the bonuses. With
        // workPet=7 and unWorkPet=3, pet 7 is marked Worked and its bonuses applied, pet 3 is
        // unmarked, and the later Find still sees pet 7, so nothing is cleared.
        if (jsonData.ContainsKey("workPet"))
        {
            long workPet = long.Parse(jsonData["workPet"].ToString());
            PetItemData data = PetList.Find(p => p.PetItemID == workPet);
            // An id of 0, or an id missing from PetList, leaves the list unchanged.
            if (workPet != 0 && data != null)
            {
                data.SetSpecialSkillTime(SpecialSkillTime);
                data.SetWorked(true);
                ChangePet(data);
                // Bonuses are recomputed only for the pet being deployed; unWorkPet below clears the
                // hero's pet bonuses only when no pet is left deployed.
                setPetProperties(data);
            }
        }
        if (jsonData.ContainsKey("unWorkPet"))
        {
            long unworkPet = long.Parse(jsonData["unWorkPet"].ToString());
            PetItemData data = PetList.Find(p => p.PetItemID == unworkPet);
            if (unworkPet != 0 && data != null)
            {
                data.SetWorked(false);
                ChangePet(data);
                // Another deployed pet keeps the bonuses already applied, so clearing happens only
                // when none is left.
                if (PetList.Find(p => p.Worked) == null)
                {
                    ModuleManager.Instance.GetModule<HeroModule>().GetMajorHeroItemData().ClearPropertiesBySystem(PropertiesRelationSystem.pet);
                }
            }
        }

        // The list refresh is sent even when neither key was present.
        MessageController.Instance.SendNotification("ui_Pet_Fresh", this);
    }

    /**学习战斗技能 */
    private void ResponseLearnPetSkill(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // petId stays 0 without "petID", and then the skill-point and skill-list parts below are
        // skipped.
        long petId = 0;
        if (jsonData.ContainsKey("petID"))
        {
            petId = long.Parse(jsonData["petID"].ToString());
        }

        if (jsonData.ContainsKey("skillPoint") && petId != 0)
        {
            int skillPoint = int.Parse(jsonData["skillPoint"].ToString());
            PetItemData pet = GetPetItemData(petId);
            pet.SetSkillPoints(skillPoint);
            ChangePet(pet);
        }
        if (jsonData.ContainsKey("state"))
        {
            // The variable holds the learn-result state code. Each of the four listed
            // EnumLearnResult values shows its own tip, and any other value shows none.
            int skillPoint = int.Parse(jsonData["state"].ToString());
            switch (skillPoint)
            {
                case (int)EnumLearnResult.Success: UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000816)); break;
                case (int)EnumLearnResult.Replace: UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000817)); break;
                case (int)EnumLearnResult.Forget: UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000818)); break;
                case (int)EnumLearnResult.FallOff: UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000819)); break;
            }
        }

        // Each returned skill is merged by SkillGrid into the pet with this id, replacing the
        // skill in that slot or adding a new one.
        if (jsonData.ContainsKey("petSkillList") && petId != 0)
        {
            List<object> petSkill = jsonData["petSkillList"] as List<object>;
            foreach (object skillData in petSkill)
            {
                Dictionary<string, object> skillMes = skillData as Dictionary<string, object>;
                PetSkillData petSkillData = PetSkillData.GetPetSkillData(skillMes, petId);
                ChangePetSkill(petSkillData);
            }
        }

        // Runs after the skills are merged, so the recomputed bonuses include the skills just
        // learned.
        if (petId != 0)
        {
            PetItemData pet = GetPetItemData(petId);

            // Recomputed only when that pet is deployed, because setPetProperties does not check
            // Worked.
            if (pet.Worked)
            {
                setPetProperties(pet);
            }
        }

        // Sent even when petId is 0, so the pet info view refreshes on every reply.
        MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
    }

    /**遗忘 */
    private void ResponseResetPetSkill(Notification notify)
    {
        // The whole pet object from the reply replaces the stored one by PetItemID.
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        if (jsonData.ContainsKey("pet"))
        {
            Dictionary<string, object> petData = jsonData["pet"] as Dictionary<string, object>;
            PetItemData pet = PetItemData.GetPetItemData(petData);
            ChangePet(pet);

            // A reset changes the skill stats, so the hero bonus is rebuilt from the returned pet
            // when it is deployed.
            if (pet.Worked)
            {
                setPetProperties(pet);
            }
        }
        MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
    }

    /**改变赛宠技能 */
    private void ChangePetSkill(PetSkillData skillData)
    {
        // The skill is matched to its pet by MasterID and to its slot by SkillGrid. If the slot is
        // found, the skill is replaced there; otherwise it is appended. A MasterID with no pet in
        // PetList is ignored.
        bool hasSkill = false;
        PetItemData petItem = PetList.Find(p => p.PetItemID == skillData.MasterID);
        if (petItem != null)
        {
            List<PetSkillData> skills = petItem.PetSkill;
            for (int i = 0; i < petItem.PetSkill.Count; i++)
            {
                if (petItem.PetSkill[i].SkillGrid == skillData.SkillGrid)
                {
                    hasSkill = true;
                    skills[i] = skillData;
                    break;
                }
            }
            if (hasSkill == false)
            {
                skills.Add(skillData);
            }
        }
    }
    /**改变赛宠实体 */
    public void ChangePet(PetItemData petData)
    {
        // A null argument is ignored. A match is replaced at the same index, so list order is
        // kept, and any reference held elsewhere to the old instance does not see the new data.
        if (petData != null)
        {
            PetItemData data = PetList.Find(p => p.PetItemID == petData.PetItemID);
            if (data != null)
            {
                int index = PetList.IndexOf(data);
                PetList[index] = petData;
            }
            else
            {
                PetList.Add(petData);
            }
        }
    }

    /**改变或新增赛宠碎片*/
    public void ChangePetShard(PetFragmentData fragment)
    {
        // Sets the count on the stored object rather than replacing it. A count of zero removes an
        // existing entry, while a fragment not yet listed is appended whatever its count.
        if (fragment != null)
        {
            PetFragmentData shardData = PetFragmentList.Find(p => p.TemplateId == fragment.TemplateId);
            if (shardData != null)
            {
                if (fragment.FragmentNum == 0)
                {
                    PetFragmentList.Remove(shardData);
                }
                else
                {
                    shardData.SetFragmentNum(fragment.FragmentNum);
                }
            }
            else
            {
                PetFragmentList.Add(fragment);
            }
        }
    }

    /**喂养赛宠返回 */
    public void ResponseGetPetFeed(Dictionary<string, object> jsonData)
    {
        // Called with a reply's raw dictionary, not through a subscription. Without "petInfo"
        // nothing changes and no refresh is sent.
        if (jsonData.ContainsKey("petInfo"))
        {
            Dictionary<string, object> petInfo = jsonData["petInfo"] as Dictionary<string, object>;
            PetItemData pet = PetItemData.GetPetItemData(petInfo);
            ChangePet(pet);
            MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
        }
    }

    /**锁定技能返回 */
    public void ResponseGetPetSkill(Dictionary<string, object> jsonData)
    {
        // Reads the pet stored under the "lockSkill" key and merges it. No refresh is broadcast
        // here.
        if (jsonData.ContainsKey("lockSkill"))
        {
            Dictionary<string, object> petInfo = jsonData["lockSkill"] as Dictionary<string, object>;
            PetItemData pet = PetItemData.GetPetItemData(petInfo);
            ChangePet(pet);
        }
    }

    /**发送锁定技能 */
    public void SendLockSkill(long petId, int skillId)
    {
        // Uses the same message name that OnLoad subscribes ResponseLockSkill to.
        Notification notify = new Notification("lockSkill", this);
        notify["petID"] = petId;
        notify["skillID"] = skillId;
        notify["notification_connect_ui"] = true;
        notify.Send(true);
    }

    private void ResponseLockSkill(Notification notify)
    {
        // Only the one returned skill is merged. petId 0 or a missing "petSkill" skips it, but the
        // refresh is still sent.
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        long petId = 0;
        if (jsonData.ContainsKey("petID"))
        {
            petId = long.Parse(jsonData["petID"].ToString());
        }
        if (jsonData.ContainsKey("petSkill") && petId != 0)
        {
            Dictionary<string, object> leanSkill = jsonData["petSkill"] as Dictionary<string, object>;
            PetSkillData petSkill = PetSkillData.GetPetSkillData(leanSkill, petId);
            ChangePetSkill(petSkill);
        }

        MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
    }

    /**获得赛宠当前等级经验 */
    public int GetPetCurrentLevelExp(PetItemData pet)
    {
        // PetExp is treated as a running total. Subtracting the total needed to reach the current
        // level leaves the progress within it. With a level-1 step of 100, a level-2 step of 150,
        // PetLevel 3 and PetExp 300, the result is 300 - 250 = 50.
        int allLevelExp = getPetExp(pet.PetLevel, 0);
        return pet.PetExp - allLevelExp;
    }

    /// <summary>
    /// Walks down from level-1 to 1, adding each PetLevelupPrototype.Exp whose Level matches, and
    /// returns the sum when the level reaches 0. A pet at level 1 or below gives 0, so its
    /// current-level exp equals PetExp.
    /// </summary>
    private int getPetExp(int level, int exp)
    {
        level--;
        if (level <= 0)
        {
            return exp;
        }

        List<PetLevelupPrototype> levelUp = PrototypeManager.Instance.GetPrototypeList<PetLevelupPrototype>((int)EnumPrototype.PetLevelupPrototype);
        PetLevelupPrototype levelData = levelUp.Find(p => p.Level == level);
        exp += levelData.Exp;
        return getPetExp(level, exp);
    }

    /**获得洗练技能金额消耗 */
    public int GetLockSkillCost(PetItemData pet)
    {
        // Prices the next lock, so the lookup uses the locked count plus one. With 2 skills
        // locked, the prototype with LockNum 3 gives the cost.
        int num = GetLockSkillsNum(pet);
        num++;
        List<PetLockSkillPrototype> skill = PrototypeManager.Instance.GetPrototypeList<PetLockSkillPrototype>((int)EnumPrototype.PetLockSkillPrototype);
        PetLockSkillPrototype skillData = skill.Find(p => p.LockNum == num);
        return skillData.Cost;
    }

    /**获得已经锁定的技能个数 */
    public int GetLockSkillsNum(PetItemData pet)
    {
        // Counts the pet's skills whose SkillLock is true.
        int num = 0;
        for (int i = 0; i < pet.PetSkill.Count; i++)
        {
            if (pet.PetSkill[i].SkillLock == true)
            {
                num++;
            }
        }
        return num;
    }

    /**查看特殊信息 */
    public void SendGetSpecialSkillItem(long petId)
    {
        // The pet id is the only payload besides the UI-connect flag.
        Notification notiy = new Notification("GetSpecialSkillItem", this);
        notiy["notification_connect_ui"] = true;
        notiy["petID"] = petId;
        notiy.Send(true);
    }

    private void ResponseSpecialSkill(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        // time defaults to 0 and petId to 0 when their keys are missing. The pet with that id gets
        // the new special-skill time.
        long time = 0;
        if (jsonData.ContainsKey("SpecialSkillTime"))
        {
            time = long.Parse(jsonData["SpecialSkillTime"].ToString());
        }
        long petId = 0;
        if (jsonData.ContainsKey("petID"))
        {
            petId = long.Parse(jsonData["petID"].ToString());
        }
        PetList.Find(p => p.PetItemID == petId).SetSpecialSkillTime(time);
        List<GoodsBean> list = Utilities.DecodeShowItemList(jsonData);
        // When DecodeShowItemList returns null, no item window opens, but the refresh is still
        // sent.
        if (list != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, list);
        }

        MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
    }

    /**继承 */
    public void SendPetInherit(long leftPet, long rightPet)
    {
        // The second argument goes out as "petID" and the first as "eatID", so callers must pass
        // them in that order.
        Notification notify = new Notification("eatPet", this);
        notify["notification_connect_ui"] = true;
        notify["petID"] = rightPet;
        notify["eatID"] = leftPet;
        notify.Send(true);
    }

    private void ResponseInherit(Notification notify)
    {
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

        // Here "petMap" is a dictionary whose keys are ignored, unlike the list read at load. Each
        // value is merged through ChangePet.
        if (jsonData.ContainsKey("petMap"))
        {
            Dictionary<string, object> petMap = jsonData["petMap"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> p in petMap)
            {
                Dictionary<string, object> pData = p.Value as Dictionary<string, object>;
                PetItemData pet = PetItemData.GetPetItemData(pData);
                ChangePet(pet);
            }
        }
        // The tip is shown even when the reply has no "petMap".
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000831));

        MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
    }


    /**晋阶进化 */
    public void SendPetRank(long petId, int shardId)
    {
        // Sends the pet id and shard id under "petID" and "shardID".
        Notification notify = new Notification("petAdvanced", this);
        notify["notification_connect_ui"] = true;
        notify["petID"] = petId;
        notify["shardID"] = shardId;
        notify.Send(true);
    }

    private void ResponsePetRank(Notification notify)
    {
        // Same merge order as ResponseCompoundPet: pet first, then its fragment entry.
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;
        if (jsonData.ContainsKey("pet"))
        {
            Dictionary<string, object> petData = jsonData["pet"] as Dictionary<string, object>;
            PetItemData pet = PetItemData.GetPetItemData(petData);
            ChangePet(pet);
        }

        if (jsonData.ContainsKey("petShard"))
        {
            Dictionary<string, object> petFragment = jsonData["petShard"] as Dictionary<string, object>;
            PetFragmentData fragment = PetFragmentData.GetPetFragmentItemData(petFragment);
            ChangePetShard(fragment);
        }

        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000833));
        MessageController.Instance.SendNotification("ui_PetInfo_Fresh", this);
        MessageController.Instance.SendNotification("playComplateEffect", this);
    }

    /**赛宠属性加成 */
    private void setPetProperties(PetItemData pet)
    {
        // Clears every pet-system bonus on the major hero first, so only this pet's totals remain
        // afterwards.
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        HeroItemData majorHero = heroModule.GetMajorHeroItemData();
        majorHero.ClearPropertiesBySystem(PropertiesRelationSystem.pet);
        int attack = 0, hp = 0, physicsDefense = 0, magicDefense = 0;
        // Sums the four stats across all the pet's skills. With two skills of Attack 10 and 5, the
        // hero gets +15 attack, and all four stats are added even when a total is 0.
        foreach (PetSkillData p in pet.PetSkill)
        {
            attack += p.Attack;
            hp += p.HP;
            physicsDefense += p.PhysicsDefense;
            magicDefense += p.MagicDefense;
        }
        majorHero.AddPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.Attack, attack);
        majorHero.AddPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.HP, hp);
        majorHero.AddPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.PhysicalDefense, physicsDefense);
        majorHero.AddPropertiesBySystem(PropertiesRelationSystem.pet, EnumSpriteProperties.MagicDefense, magicDefense);
    }
}
