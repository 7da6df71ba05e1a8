/*
 * Records a turn-based battle as nested lists, converts it to a delimited text string and back,
 * and replays it one action at a time. BattleDataManager is driven in order: InitBattleData, then
 * NewTurn for each turn, and for each action NewAction, its Add* calls and SaveAction, then
 * SaveTurn. ToString flattens the turns, per-camp skill lists, property snapshots, player names
 * and a scene ID into '$'-separated sections. ToBattleData rebuilds the same structures from such
 * a string. Playback then calls GetNextActionData followed by the Get* readers, which share
 * per-list cursors that reset at each new action. Static speed and name-display settings load from
 * PlayerPrefs in OnLoad and are written back by SaveBattleConfigData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

//前驱请求动作种类
public enum EnumUnderAttackReaction {
    /// <summary>
    /// Stored in the battle string as its integer value, so member order is part of the format:
    /// BeAttack is 0 and Normal is 7. Reordering or inserting members changes how earlier strings
    /// replay.
    /// </summary>
    BeAttack,//fightAuto
    BlkNormal,//fightAuto
    Block,//blk
    Miss,//miss
    Dodge,//dodge
    Blk,//blocked hit
    Crit,//crit
    Normal,//normal hit
}

/// <summary>
/// ToString does not write this flag, and ToBattleData leaves it at None. Only GetNextActionData
/// sets timeOut, on a fresh empty action it returns once playback has passed every recorded turn
/// and their count has reached maxTurn.
/// </summary>
public enum SingleActionDataFlag {
    None,
    timeOut,
}

/// <summary>
/// One recorded turn: its actions in the order they were saved, which is the order
/// GetNextActionData hands them out.
/// </summary>
[Serializable]
public class SingleTurnData {
    public List<SingleActionData> actionDataList;

    public SingleTurnData() {
        actionDataList = new List<SingleActionData>();
    }

    /// <summary>
    /// Releases each action, then clears and nulls the list, so the turn cannot be read or appended
    /// to afterwards.
    /// </summary>
    public void Release() {
        for (int i = 0; i < actionDataList.Count; i++) {
            SingleActionData actionData = actionDataList[i];
            actionData.Release();
            actionData = null;
        }
        actionDataList.Clear();
        actionDataList = null;
    }
}

/// <summary>
/// One attacker's action. Each list acts as a queue: recording appends one entry per Add* call in
/// event order, and playback reads it back through its own cursor in BattleDataManager. Entries in
/// different lists therefore relate only through the order in which they were recorded.
/// </summary>
[Serializable]
public class SingleActionData {
    public List<int> useBodySkillIDList;
    public EnumCampType attackerCamp;
    public int attackerPositionIndex;
    /// <summary>
    /// Each inner list holds the position indexes of one group added by
    /// AddBlkPositionIndexListInfos.
    /// </summary>
    public List<List<int>> blkPositionIndexLists;
    public List<List<int>> talentPositionIndexLists;
    /// <summary>
    /// One value per AddDamageRange call. It is serialized with the invariant culture, so the
    /// decimal point survives any device locale.
    /// </summary>
    public List<float> damageRanges;
    public List<bool> angerChangeRatios;
    /// <summary>
    /// One camp per AddUnderAttackerInfos call, taken from that call's first target, so entry k
    /// belongs to underAttackerPositionIndexsList[k].
    /// </summary>
    public List<EnumCampType> underAttackerCampList;
    public List<List<EnumCampType>> talentCampLists;
    public List<bool> buffRatios;
    //必须是有序，这里返回的都是本次动作的受击同伴列表
    public List<List<int>> underAttackerPositionIndexsList;
    //根据指向顺序，返回的都是本次动作的受击同伴表现类型
    public List<List<EnumUnderAttackReaction>> underAttackReactionLists;
    /// <summary>
    /// Only feeds the debug log built in ToString. It is not part of the serialized string, so
    /// ToBattleData leaves it empty.
    /// </summary>
    public List<List<string>> underAttackReactionRadioLists;
    public SingleActionDataFlag singleActionDataFlag;
    /// <summary>
    /// Every list starts empty and the flag starts at None; GetNextActionData relies on this when
    /// it builds a timeOut action with no data.
    /// </summary>
    public SingleActionData() {
        useBodySkillIDList = new List<int>();
        underAttackerPositionIndexsList = new List<List<int>>();
        blkPositionIndexLists = new List<List<int>>();
        damageRanges = new List<float>();
        angerChangeRatios = new List<bool>();
        underAttackReactionLists = new List<List<EnumUnderAttackReaction>>();
        underAttackerCampList = new List<EnumCampType>();
        talentCampLists = new List<List<EnumCampType>>();
        talentPositionIndexLists = new List<List<int>>();
        buffRatios = new List<bool>();
        underAttackReactionRadioLists = new List<List<string>>();
        singleActionDataFlag = SingleActionDataFlag.None;
    }
    /// <summary>
    /// Clears and nulls every list, so any later Add or Get on this action throws. Reached through
    /// SingleTurnData.Release during ReleaseBattleData.
    /// </summary>
    public void Release() {
        useBodySkillIDList.Clear();
        useBodySkillIDList = null;
        underAttackerPositionIndexsList.Clear();
        underAttackerPositionIndexsList = null;
        for (int i = 0; i < blkPositionIndexLists.Count; i++) {
            List<int> blkPositionIndexs = blkPositionIndexLists[i];
            blkPositionIndexs.Clear();
        }
        blkPositionIndexLists.Clear();
        blkPositionIndexLists = null;
        damageRanges.Clear();
        damageRanges = null;
        angerChangeRatios.Clear();
        angerChangeRatios = null;
        for (int i = 0; i < underAttackReactionLists.Count; i++) {
            List<EnumUnderAttackReaction> underAttackReactionList = underAttackReactionLists[i];
            underAttackReactionList.Clear();
        }
        underAttackReactionLists.Clear();
        underAttackReactionLists = null;
        underAttackerCampList.Clear();
        underAttackerCampList = null;
        talentCampLists.Clear();
        talentCampLists = null;
        talentPositionIndexLists.Clear();
        talentPositionIndexLists = null;
        buffRatios.Clear();
        buffRatios = null;
        underAttackReactionRadioLists.Clear();
        underAttackReactionRadioLists = null;
    }
}

/// <summary>
/// Owns one battle's recording: it fills it through the Add* methods, converts it to and from the
/// '$'-delimited string, and serves it back action by action for playback. Recording and playback
/// share turnDataList, so a manager holds one battle at a time between InitBattleData and
/// ReleaseBattleData.
/// </summary>
public class BattleDataManager : BaseObject {
    /// <summary>
    /// Static, so these settings outlive any single battle. OnLoad rebuilds the map from
    /// PlayerPrefs, and SaveBattleConfigData writes it back as key:value pairs joined by commas.
    /// </summary>
    public static Dictionary<string, int> accelerateSpeedIndexs = null;
    public static float[] accelerateSpeed = new float[3];
    public static bool isTrusteeship = true;
    public static bool isShowName = true;
    public static float bodySkillHP = 0;
    /// <summary>
    /// InitBattleData and ReleaseBattleData both set this back to the same initial value; nothing
    /// else in this class changes it.
    /// </summary>
    public int enemyLastDeadSpriteID = -5;
    //战斗数据版本(通过战斗判断是否失效)
    public const int version = 1;
    /// <summary>
    /// While recording, NewAction sets this to the number of actions already saved in the current
    /// turn. ToBattleData instead counts every parsed action across all turns, so its meaning
    /// depends on which path filled it.
    /// </summary>
    public int AllActionCount { get; private set; }
    /// <summary>
    /// NewTurn sets this to the number of turns saved before the new one. ToBattleData increments
    /// it once per parsed turn, ending at the total.
    /// </summary>
    public int AllTurnCount { get; private set; }
    /// <summary>
    /// Playback cursors used by GetNextActionData: CurrentTurnIndex picks the turn and
    /// CurrentActionIndex picks the next action within it.
    /// </summary>
    public int CurrentActionIndex { get; private set; }
    public int CurrentTurnIndex { get; private set; }
    //战斗数据
    List<SingleTurnData> turnDataList;
    //同伴相关
    public List<int>[] bodySkillIDLists;

    /// <summary>
    /// Property snapshots, one per combatant, in the order AddPropertyData or ToBattleData added
    /// them. Heroes go here and monsters go into enemyPropertiesLists.
    /// </summary>
    public List<PropertyData> selfPropertiesLists;
    public List<PropertyData> enemyPropertiesLists;
    //战斗统计相关
    public string[] playerNames;
    public int selfDeadCount;
    public float totalLossHP;
    public float totalHP;
    /// <summary>
    /// Per-camp totals and per-hit lists of damage dealt, indexed by (int)camp and updated by
    /// AddDamgeData.
    /// </summary>
    public float[] allDamages;
    public List<float>[] damageLists;
    /// <summary>
    /// Indexed [camp][positionIndex] with six slots per camp, so positionIndex must be 0 to 5.
    /// selfDamageLists sums damage dealt per position, and selfBeDamageLists sums damage taken.
    /// </summary>
    public float[][] selfDamageLists;
    public float[][] selfBeDamageLists;

    //临时引用变量(为提高效率,直接by index引用,可能有bug,但基本不影响)
    int currentUnderAttackReactionIndex;
    int currentBlkIndex;
    int currentDamageRangeIndex;
    int currentAngerChangeRatioIndex;
    int currentUsetBodySkillIDIndex;
    int currentTalentIndex;
    int currentTalentCampIndex;
    int currentBuffRatioIndex;

    //录制临时变量
    SingleActionData singleActionDataTmp;
    /// <summary>
    /// Recording builders: NewTurn and NewAction replace them, the Add* methods write into
    /// singleActionDataTmp, and SaveAction and SaveTurn append them by reference. NewAction reads
    /// singleTurnDataTmp, so NewTurn must run first in each turn.
    /// </summary>
    SingleTurnData singleTurnDataTmp;

    //播放的临时变量
    SingleActionData currentSingleActionData;

    public string LastBattleData;
    public bool LastBattleIsWin;
    public EnumBattleType LastBattleType;

    public BattleDataManager() {
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// Resets the static settings to their defaults, then overrides them from PlayerPrefs where
    /// saved values exist.
    /// </summary>
    protected override void OnLoad() {
        accelerateSpeed[0] = 1.2f;
        accelerateSpeed[1] = 1.8f;
        accelerateSpeed[2] = 2.4f;
        accelerateSpeedIndexs = new Dictionary<string, int>();
        isTrusteeship = true;
        isShowName = true;
        if (PlayerPrefs.HasKey(PlayerPrefsKeyManager.Instance.SaveBattleAccelerateSpeed)) {
            string speedTypes = PlayerPrefs.GetString(PlayerPrefsKeyManager.Instance.SaveBattleAccelerateSpeed);
            // The stored string has the form key:value,key:value, as SaveBattleConfigData writes
            // it. For example, 'a:1,b:2' yields entries a=1 and b=2.
            List<string> dic = Utilities.SplitString(speedTypes, ',');
            for (int i = 0; i < dic.Count; i++) {
                string value = dic[i];
                List<string> sd = Utilities.SplitString(value, ':');
                // int.Parse throws on a non-numeric value and Dictionary.Add throws on a repeated
                // key, so a malformed saved string aborts OnLoad before base.OnLoad runs.
                accelerateSpeedIndexs.Add(sd[0], int.Parse(sd[1]));
            }
        }
        //判断是否显示名称
        if (PlayerPrefs.HasKey(PlayerPrefsKeyManager.Instance.SaveBattleShowName)) {
            // SaveBattleConfigData stores 1 for shown and 0 for hidden; here any value other than
            // 1 reads as hidden.
            isShowName = PlayerPrefs.GetInt(PlayerPrefsKeyManager.Instance.SaveBattleShowName) == 1 ? true : false;
        }
        base.OnLoad();
    }

    protected override void OnRelease() {
        base.OnRelease();
    }

    //保存战斗配置
    public static void SaveBattleConfigData() {
        // Builds the key:value list in dictionary enumeration order and omits the comma after the
        // last pair. With entries a=1 and b=2 the result is 'a:1,b:2'.
        string str = string.Empty;
        int index = 0;
        foreach (KeyValuePair<string, int> item in accelerateSpeedIndexs) {
            str = str + item.Key + ":" + item.Value;
            if (index != accelerateSpeedIndexs.Count - 1) {
                str = str + ",";
            }
            index++;
        }
        // SetString and SetInt keep the values in PlayerPrefs memory; Unity writes them to storage
        // on PlayerPrefs.Save or on application quit.
        PlayerPrefs.SetString(PlayerPrefsKeyManager.Instance.SaveBattleAccelerateSpeed, str);
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveBattleShowName, isShowName ? 1 : 0);
    }

    /// <summary>
    /// Must run before any recording, ToBattleData or ReleaseBattleData. It zeroes every counter
    /// and cursor and allocates fresh containers, dropping references to any previous battle
    /// without releasing them.
    /// </summary>
    public void InitBattleData() {
        AllActionCount = 0;
        AllTurnCount = 0;
        CurrentActionIndex = 0;
        CurrentTurnIndex = 0;
        currentUnderAttackReactionIndex = 0;
        currentBlkIndex = 0;
        currentDamageRangeIndex = 0;
        currentAngerChangeRatioIndex = 0;
        currentUsetBodySkillIDIndex = 0;
        currentTalentIndex = 0;
        currentTalentCampIndex = 0;
        currentBuffRatioIndex = 0;

        turnDataList = new List<SingleTurnData>();
        // Each per-camp array gets two slots, indexed by (int)camp.
        bodySkillIDLists = new List<int>[2];
        for (int i = 0; i < bodySkillIDLists.Length; i++) {
            bodySkillIDLists[i] = new List<int>();
        }
        playerNames = new String[2];
        damageLists = new List<float>[2];
        for (int i = 0; i < damageLists.Length; i++) {
            damageLists[i] = new List<float>();
        }
        selfDamageLists = new float[2][];
        for (int i = 0; i < 2; i++) {
            // Six positions per camp; AddDamgeData and AddBeDamgeData index these by
            // positionIndex.
            selfDamageLists[i] = new float[6];
        }
        selfBeDamageLists = new float[2][];
        for (int i = 0; i < 2; i++) {
            selfBeDamageLists[i] = new float[6];
        }
        allDamages = new float[2];
        selfPropertiesLists = new List<PropertyData>();
        enemyPropertiesLists = new List<PropertyData>();
        enemyLastDeadSpriteID = -5;
    }

    /// <summary>
    /// Requires a prior InitBattleData, because it walks turnDataList and the other containers
    /// without null checks. Afterwards those containers are null, so recording, playback and
    /// ToString need InitBattleData again. selfDamageLists, selfBeDamageLists and allDamages keep
    /// their values until then.
    /// </summary>
    public void ReleaseBattleData() {
        AllActionCount = 0;
        AllTurnCount = 0;
        CurrentActionIndex = 0;
        CurrentTurnIndex = 0;
        currentUnderAttackReactionIndex = 0;
        currentBlkIndex = 0;
        currentDamageRangeIndex = 0;
        currentAngerChangeRatioIndex = 0;
        currentUsetBodySkillIDIndex = 0;
        currentTalentIndex = 0;
        currentTalentCampIndex = 0;
        currentBuffRatioIndex = 0;

        // Releasing each turn also releases its actions, including the ones
        // currentSingleActionData and the recording temporaries point at.
        for (int i = 0; i < turnDataList.Count; i++) {
            SingleTurnData singleTurn = turnDataList[i];
            singleTurn.Release();
            singleTurn = null;
        }
        turnDataList.Clear();
        turnDataList = null;

        // The temporaries are the last turn and action of turnDataList, released above with it.
        singleActionDataTmp = null;
        singleTurnDataTmp = null;

        currentSingleActionData = null;

        for (int i = 0; i < bodySkillIDLists.Length; i++) {
            bodySkillIDLists[i].Clear();
            bodySkillIDLists[i] = null;
        }

        playerNames = null;

        for (int i = 0; i < damageLists.Length; i++) {
            damageLists[i].Clear();
            damageLists[i] = null;
        }

        for (int i = 0; i < selfPropertiesLists.Count; i++) {
            PropertyData property = selfPropertiesLists[i];
            property.Release();
            property = null;
        }
        selfPropertiesLists.Clear();
        selfPropertiesLists = null;

        for (int i = 0; i < enemyPropertiesLists.Count; i++) {
            PropertyData property = enemyPropertiesLists[i];
            property.Release();
            property = null;
        }
        enemyPropertiesLists.Clear();
        enemyPropertiesLists = null;

        enemyLastDeadSpriteID = -5;
    }

    public object[] UIParams;
    /// <summary>
    /// Keeps the params array as passed, so a caller that passes an array shares it with this
    /// field.
    /// </summary>
    public void SetBattleUIData(params object[] UIParams) {
        this.UIParams = UIParams;
    }

    /// <summary>
    /// AllTurnCount becomes the number of turns already saved, which is the zero-based index of the
    /// turn starting now. After two SaveTurn calls it is 2.
    /// </summary>
    public void NewTurn() {
        AllTurnCount = turnDataList.Count;
        singleTurnDataTmp = new SingleTurnData();
    }

    /// <summary>
    /// Appends by reference, so actions saved after this call still land in the same turn until
    /// NewTurn replaces singleTurnDataTmp. Calling it twice for one turn adds that turn twice.
    /// </summary>
    public void SaveTurn() {
        turnDataList.Add(singleTurnDataTmp);
    }

    /// <summary>
    /// AllActionCount becomes the number of actions already saved in this turn, which is the
    /// zero-based index of the new action.
    /// </summary>
    public void NewAction() {
        AllActionCount = singleTurnDataTmp.actionDataList.Count;
        singleActionDataTmp = new SingleActionData();
    }

    /// <summary>
    /// Appends by reference, so Add* calls made after this still change the saved action until the
    /// next NewAction.
    /// </summary>
    public void SaveAction() {
        singleTurnDataTmp.actionDataList.Add(singleActionDataTmp);
    }

    /// <summary>
    /// Overwrites any attacker set earlier for the same action.
    /// </summary>
    public void AddAttackerInfo(SpriteBattleData spriteBattleData) {
        singleActionDataTmp.attackerCamp = spriteBattleData.camp;
        singleActionDataTmp.attackerPositionIndex = spriteBattleData.positionIndex;
    }

    /// <summary>
    /// The camp is read from the first target only, so the list must not be empty and all its
    /// targets are recorded under that one camp. The matching position list is appended in the same
    /// call, which keeps both lists aligned.
    /// </summary>
    public void AddUnderAttackerInfos(List<SpriteBattleData> underAttackerInfos) {
        singleActionDataTmp.underAttackerCampList.Add(underAttackerInfos[0].camp);

        List<int> positionIndexs = new List<int>();
        for (int i = 0; i < underAttackerInfos.Count; i++) {
            positionIndexs.Add(underAttackerInfos[i].positionIndex);
        }
        singleActionDataTmp.underAttackerPositionIndexsList.Add(positionIndexs);
    }

    /// <summary>
    /// An empty list is only logged; it is still appended, and ToString writes it as an empty
    /// group.
    /// </summary>
    public void AddUnderAttackReactionInfos(List<EnumUnderAttackReaction> underAttackReactionInfos) {
        if (underAttackReactionInfos.Count == 0) {
            GameDebug.LogError("underAttackReactionInfos.Count == 0");
        }
        // Stores the caller's list itself, so later changes the caller makes to it show up in the
        // recording.
        singleActionDataTmp.underAttackReactionLists.Add(underAttackReactionInfos);
    }

    /// <summary>
    /// One group per call; GetBlkPositionIndexList hands the groups back in the same order during
    /// playback.
    /// </summary>
    public void AddBlkPositionIndexListInfos(List<SpriteBattleData> blkSpriteList) {
        List<int> blkPositionIndexs = new List<int>();
        for (int i = 0; i < blkSpriteList.Count; i++) {
            blkPositionIndexs.Add(blkSpriteList[i].positionIndex);
        }
        singleActionDataTmp.blkPositionIndexLists.Add(blkPositionIndexs);
    }


    /// <summary>
    /// Pairs with AddTalentCampListInfos. Playback reads positions and camps through separate
    /// cursors, so the two line up only when both are called for the same sprite lists in the same
    /// order.
    /// </summary>
    public void AddTalentPositionIndexListInfos(List<SpriteBattleData> talentSpriteList) {
        List<int> talentPositionIndexs = new List<int>();
        for (int i = 0; i < talentSpriteList.Count; i++) {
            talentPositionIndexs.Add(talentSpriteList[i].positionIndex);
        }
        singleActionDataTmp.talentPositionIndexLists.Add(talentPositionIndexs);
    }

    public void AddTalentCampListInfos(List<SpriteBattleData> talentSpriteList) {
        List<EnumCampType> talentCamps = new List<EnumCampType>();
        for (int i = 0; i < talentSpriteList.Count; i++) {
            talentCamps.Add(talentSpriteList[i].camp);
        }
        singleActionDataTmp.talentCampLists.Add(talentCamps);
    }

    /// <summary>
    /// One value per call, read back in order by GetDamageRange.
    /// </summary>
    public void AddDamageRange(float damageRange) {
        singleActionDataTmp.damageRanges.Add(damageRange);
    }

    public void AddAngerChangeRatio(bool isChange) {
        singleActionDataTmp.angerChangeRatios.Add(isChange);
    }

    /// <summary>
    /// Appends to the camp's list for the whole battle, not to the current action. Repeated calls
    /// accumulate until the next InitBattleData.
    /// </summary>
    public void AddBodySkillIDList(EnumCampType camp, List<int> skillIDList) {
        for (int i = 0; i < skillIDList.Count; i++) {
            bodySkillIDLists[(int)camp].Add(skillIDList[i]);
        }
    }

    /// <summary>
    /// GetUseBodySkillID reads these back in the same order during playback.
    /// </summary>
    public void AddUseBodySkillID(int bodySkillID) {
        singleActionDataTmp.useBodySkillIDList.Add(bodySkillID);
    }

    /// <summary>
    /// Only SpriteBattleData sprites count; other IDynamicProperty types are ignored. For a camp-0
    /// sprite at position 2 dealing 30, damageLists[0] gains an entry of 30, and allDamages[0] and
    /// selfDamageLists[0][2] each grow by 30.
    /// </summary>
    public void AddDamgeData(IDynamicProperty sprite, float damage) {
        if (sprite is SpriteBattleData) {
            SpriteBattleData spriteBattleData = sprite as SpriteBattleData;
            EnumCampType camp = spriteBattleData.camp;
            damageLists[(int)camp].Add(damage);
            allDamages[(int)camp] += damage;
            selfDamageLists[(int)camp][spriteBattleData.positionIndex] += damage;
        }
    }
    
    /// <summary>
    /// Filters sprites the same way as AddDamgeData, but changes only the per-position damage-taken
    /// total.
    /// </summary>
    public void AddBeDamgeData(IDynamicProperty sprite, float damage) {
        if (sprite is SpriteBattleData) {
            SpriteBattleData spriteBattleData = sprite as SpriteBattleData;
            EnumCampType camp = spriteBattleData.camp;
            selfBeDamageLists[(int)camp][spriteBattleData.positionIndex] += damage;
        }
    }

    /// <summary>
    /// Snapshots one combatant's properties, first five skills and talent effects into a new
    /// PropertyData with new PropertyItem objects. Changes made later to the live property items
    /// therefore do not reach the recording.
    /// </summary>
    public void AddPropertyData(Dictionary<int, PropertyItem> propertyList,
                            List<SkillPrototype> skillList, List<SpriteEffect> effects,
                            EnumCampType camp) {
        PropertyData propertyData = new PropertyData();

        // The values are copied into a list only so they can be iterated. Each entry goes into
        // intPropertyList or floatPropertyList according to the runtime type of Content, and also
        // into propertyList.
        List<PropertyItem> pItems = new List<PropertyItem>(propertyList.Values);
        for (int i = 0; i < pItems.Count; i++) {
            PropertyItem item = null;
            if (pItems[i].Content.GetType() == typeof(int)) {
                // ID 100108 is stored as a float even when its content is an int, so it is
                // serialized in the float section.
                if (pItems[i].ID == 100108) {
                    item = new PropertyItem(pItems[i].ID, float.Parse(pItems[i].Content.ToString()));
                    propertyData.floatPropertyList.Add(item.ID, item);
                } else {
                    item = new PropertyItem(pItems[i].ID, (int)pItems[i].Content);
                    propertyData.intPropertyList.Add(item.ID, item);
                }
            } else if (pItems[i].Content.GetType() == typeof(float)) {
                item = new PropertyItem(pItems[i].ID, (float)pItems[i].Content);
                propertyData.floatPropertyList.Add(item.ID, item);
            }
            propertyData.propertyList.Add(item.ID, item);
        }

        // Exactly five slots are recorded, so skillList must have at least five entries. An empty
        // slot is stored as -1.
        for (int i = 0; i < 5; i++) {
            if (skillList[i] == null) {
                propertyData.skillIDList.Add(-1);
            }
            else {
                propertyData.skillIDList.Add(skillList[i].PrototypeId);
            }
        }

        // A null effects list records no talent buffs.
        if (effects != null) {
            for (int i = 0; i < effects.Count; i++) {
                propertyData.talentBuffIDList.Add(effects[i].PrototypeID);
            }
        }

        // Only hero and monster camps are kept; a snapshot for any other camp is discarded.
        if (camp == EnumCampType.EnumHeroCamp) {
            selfPropertiesLists.Add(propertyData);
        }
        else if (camp == EnumCampType.EnumMonsterCamp) {
            enemyPropertiesLists.Add(propertyData);
        }
    }


    /// <summary>
    /// These strings reach only the debug log in ToString. An empty list is logged and still
    /// appended.
    /// </summary>
    public void AddUnderAttackReactionRadioInfos(List<string> underAttackReactionInfos) {
        if (underAttackReactionInfos.Count == 0) {
            GameDebug.LogError("underAttackReactionInfos.Count == 0");
        }
        singleActionDataTmp.underAttackReactionRadioLists.Add(underAttackReactionInfos);
    }

    public void AddBuffRatio(bool isChange) {
        singleActionDataTmp.buffRatios.Add(isChange);
    }

    /// <summary>
    /// campType is used as an index and must be 0 or 1. A second call for the same camp replaces
    /// the name.
    /// </summary>
    public void AddPlayerName(string name, EnumCampType campType) {
        playerNames[(int)campType] = name;
    }

    //---------------播放阶段---------------
    public SingleActionData GetNextActionData(int maxTurn) {
        SingleActionData singleActionData = null;
        if (turnDataList.Count <= CurrentTurnIndex) {
            // With 10 recorded turns all consumed, maxTurn 10 yields the timeOut action and
            // maxTurn 12 yields null.
            if (turnDataList.Count >= maxTurn) {
                singleActionData = new SingleActionData();
                singleActionData.singleActionDataFlag = SingleActionDataFlag.timeOut;
                return singleActionData;
            }
            return null;
        }
        if (turnDataList[CurrentTurnIndex].actionDataList.Count <= CurrentActionIndex) {
            return null;
        }
        singleActionData = turnDataList[CurrentTurnIndex].actionDataList[CurrentActionIndex];
        // Remembered so the Get* readers below read from this action.
        currentSingleActionData = singleActionData;
        CurrentActionIndex++;
        // Finishing a turn rolls over to the first action of the next turn. In a turn of two
        // actions, the first call returns action 0 and leaves CurrentActionIndex at 1. The second
        // returns action 1, sees 2 == Count and moves to the next turn at index 0.
        if (turnDataList[CurrentTurnIndex].actionDataList.Count == CurrentActionIndex) {
            CurrentTurnIndex++;
            CurrentActionIndex = 0;
        }
        //前驱请求数据下标在读下一个singleActionData数据时进行初始化
        currentBlkIndex = 0;
        currentUnderAttackReactionIndex = 0;
        currentDamageRangeIndex = 0;
        currentAngerChangeRatioIndex = 0;
        currentUsetBodySkillIDIndex = 0;
        currentTalentIndex = 0;
        currentTalentCampIndex = 0;
        currentBuffRatioIndex = 0;
        return singleActionData;
    }

    /// <summary>
    /// Returns the current action's next reaction group and advances, or returns null once all
    /// groups have been read. It requires GetNextActionData to have returned a recorded action
    /// first.
    /// </summary>
    public List<EnumUnderAttackReaction> GetUnderAttackReactionList() {
        if (currentSingleActionData.underAttackReactionLists.Count <= currentUnderAttackReactionIndex) {
            return null;
        }
        List<EnumUnderAttackReaction> underAttackReaction = currentSingleActionData.underAttackReactionLists[currentUnderAttackReactionIndex];
        currentUnderAttackReactionIndex++;
        return underAttackReaction;
    }

    /// <summary>
    /// Returns the same group GetUnderAttackReactionList would return, without moving the cursor.
    /// </summary>
    public List<EnumUnderAttackReaction> GetUnderAttackReactionListNotNext() {
        if (currentSingleActionData.underAttackReactionLists.Count <= currentUnderAttackReactionIndex) {
            return null;
        }
        return currentSingleActionData.underAttackReactionLists[currentUnderAttackReactionIndex];
    }

    /// <summary>
    /// Returns groups in recording order and null once they run out; the cursor resets at the next
    /// action.
    /// </summary>
    public List<int> GetBlkPositionIndexList() {
        if (currentSingleActionData.blkPositionIndexLists.Count <= currentBlkIndex) {
            return null;
        }
        List<int> blkPositionIndexs = currentSingleActionData.blkPositionIndexLists[currentBlkIndex];
        currentBlkIndex++;
        return blkPositionIndexs;
    }

    /// <summary>
    /// Has its own cursor, separate from GetTalentCampList, so both must be called the same number
    /// of times to stay paired.
    /// </summary>
    public List<int> GetTalentPositionIndexList() {
        if (currentSingleActionData.talentPositionIndexLists.Count <= currentTalentIndex) {
            return null;
        }
        List<int> talentPositionIndexs = currentSingleActionData.talentPositionIndexLists[currentTalentIndex];
        currentTalentIndex++;
        return talentPositionIndexs;
    }

    public List<EnumCampType> GetTalentCampList() {
        if (currentSingleActionData.talentCampLists.Count <= currentTalentCampIndex) {
            return null;
        }
        List<EnumCampType> talentCamps = currentSingleActionData.talentCampLists[currentTalentCampIndex];
        currentTalentCampIndex++;
        return talentCamps;
    }

    /// <summary>
    /// Returns 0 when the action has no more values, which cannot be told apart from a recorded 0.
    /// </summary>
    public float GetDamageRange() {
        if (currentSingleActionData.damageRanges.Count <= currentDamageRangeIndex) {
            return 0;
        }
        float  damageRange = currentSingleActionData.damageRanges[currentDamageRangeIndex];
        currentDamageRangeIndex++;
        return damageRange;
    }

    /// <summary>
    /// Returns the same value GetDamageRange would, but leaves the cursor where it is.
    /// </summary>
    public float GetDamageRangeNotNext() {
        if (currentSingleActionData.damageRanges.Count <= currentDamageRangeIndex) {
            return 0;
        }
        return currentSingleActionData.damageRanges[currentDamageRangeIndex];
    }

    /// <summary>
    /// Returns false once the values run out, which reads the same as a recorded false.
    /// </summary>
    public bool GetAngerChangeRatio() {
        if (currentSingleActionData.angerChangeRatios.Count <= currentAngerChangeRatioIndex) {
            return false;
        }
        bool isChange = currentSingleActionData.angerChangeRatios[currentAngerChangeRatioIndex];
        currentAngerChangeRatioIndex++;
        return isChange;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller alter the recording and its
    /// serialized form.
    /// </summary>
    public List<int> GetBodySkillIDList(EnumCampType camp) {
        return bodySkillIDLists[(int)camp];
    }

    /// <summary>
    /// Returns 0 when the action has no more recorded IDs; a recorded ID of 0 reads the same.
    /// </summary>
    public int GetUseBodySkillID() {
        if (currentSingleActionData.useBodySkillIDList.Count <= currentUsetBodySkillIDIndex) {
            return 0;
        }
        int useBodySkillID = currentSingleActionData.useBodySkillIDList[currentUsetBodySkillIDIndex];
        currentUsetBodySkillIDIndex++;
        return useBodySkillID;
    }

    /// <summary>
    /// Any camp other than hero or monster gets null.
    /// </summary>
    public List<PropertyData> GetPropertyDataList(EnumCampType camp) {
        if (camp == EnumCampType.EnumHeroCamp) {
            return selfPropertiesLists;
        } else if (camp == EnumCampType.EnumMonsterCamp) {
            return enemyPropertiesLists;
        }
        return null;
    }

    /// <summary>
    /// Valid only while CurrentTurnIndex is below the number of recorded turns. That stops holding
    /// once GetNextActionData moves past the last turn.
    /// </summary>
    public int GetCurrentTurnActionCount() {
        return turnDataList[CurrentTurnIndex].actionDataList.Count;
    }

    /// <summary>
    /// Counts recorded or parsed turns, regardless of playback position.
    /// </summary>
    public int GetCurrentRoundTurnCount() {
        return turnDataList.Count;
    }

    /// <summary>
    /// Returns false once the values run out.
    /// </summary>
    public bool GetBuffRatio() {
        if (currentSingleActionData.buffRatios.Count <= currentBuffRatioIndex) {
            return false;
        }
        bool ratio = currentSingleActionData.buffRatios[currentBuffRatioIndex];
        currentBuffRatioIndex++;
        return ratio;
    }

    /// <summary>
    /// Returns the name set by AddPlayerName or ToBattleData, or null if none was set for that
    /// camp.
    /// </summary>
    public string GetPlayerName(EnumCampType camp) {
        return playerNames[(int)camp];
    }

    /// <summary>
    /// Serializes the recording as seven '$'-separated sections: version, turns, camp skill lists,
    /// hero properties, enemy properties, player names and scene ID. Within the turn section,
    /// '&gt;' separates turns, ',' separates actions, ';' separates the twelve fields of an action,
    /// ':' separates entries within a field and '|' separates items within a nested entry. It also
    /// logs the reaction-ratio strings, which are not part of the result.
    /// </summary>
    public string ToString() {
        string singleStr = string.Empty;
        string debugStr = string.Empty;
        //获得战斗数据
        //版本号                     $
        singleStr = singleStr + version;
        singleStr = singleStr + "$";
        //单回合                      > 
        for (int i = 0; i < turnDataList.Count; i++) {
            List<SingleActionData> singleActionDataList = turnDataList[i].actionDataList;
            //动作之间用                        ,
            for (int j = 0; j < singleActionDataList.Count; j++) {
                // Fields 0 and 1 are the attacker's camp and position. With camp 1, position 2,
                // and one target group of camp 0 at positions 0 and 3 reacting Crit and Normal,
                // the action starts '1;2;0;0|3;6|7;'.
                singleStr = singleStr + ((int)singleActionDataList[j].attackerCamp).ToString() + ";";
                singleStr = singleStr + singleActionDataList[j].attackerPositionIndex.ToString() + ";";
                //受击阵型之间用 :
                for (int k = 0; k < singleActionDataList[j].underAttackerCampList.Count; k++) {
                    singleStr = singleStr + ((int)singleActionDataList[j].underAttackerCampList[k]).ToString() + (singleActionDataList[j].underAttackerCampList.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                //受击位置和动作之间用 :，每个受击者之间用 |
                for (int k = 0; k < singleActionDataList[j].underAttackerPositionIndexsList.Count; k++) {
                    List<int> underAttackerPositionIndexs = singleActionDataList[j].underAttackerPositionIndexsList[k];
                    for (int l = 0; l < underAttackerPositionIndexs.Count; l++) {
                        singleStr = singleStr + (underAttackerPositionIndexs[l].ToString()) + (underAttackerPositionIndexs.Count == l + 1 ? string.Empty : "|");
                    }
                    singleStr = singleStr + (singleActionDataList[j].underAttackerPositionIndexsList.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                // Field 4 holds reaction codes, grouped like the positions in field 3 so that
                // group k and item l line up.
                for (int k = 0; k < singleActionDataList[j].underAttackReactionLists.Count; k++) {
                    List<EnumUnderAttackReaction> underAttackReactionList = singleActionDataList[j].underAttackReactionLists[k];
                    for (int l = 0; l < underAttackReactionList.Count; l++) {
                        singleStr = singleStr + ((int)underAttackReactionList[l]).ToString() + (underAttackReactionList.Count == l + 1 ? string.Empty : "|");
                    }
                    singleStr = singleStr + (singleActionDataList[j].underAttackReactionLists.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                //格斗家之间用 :, 进行分割
                for (int k = 0; k < singleActionDataList[j].blkPositionIndexLists.Count; k++) {
                    List<int> blkPositionIndexList = singleActionDataList[j].blkPositionIndexLists[k];
                    for (int l = 0; l < blkPositionIndexList.Count; l++) {
                        singleStr = singleStr + (blkPositionIndexList[l].ToString()) + (blkPositionIndexList.Count == l + 1 ? string.Empty : "|");
                    }
                    singleStr = singleStr + (singleActionDataList[j].blkPositionIndexLists.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";

                // Field 6 uses the invariant culture, so 0.5 is written as '0.5' under any device
                // locale; ToBattleData parses it back the same way.
                for (int k = 0; k < singleActionDataList[j].damageRanges.Count; k++) {
                    singleStr = singleStr + (singleActionDataList[j].damageRanges[k].ToString(CultureInfo.InvariantCulture)) + (singleActionDataList[j].damageRanges.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                // Booleans are written as 1 or 0, and ToBattleData reads only 1 back as true.
                for (int k = 0; k < singleActionDataList[j].angerChangeRatios.Count; k++) {
                    singleStr = singleStr + (singleActionDataList[j].angerChangeRatios[k] ? 1 : 0).ToString() + (singleActionDataList[j].angerChangeRatios.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                for (int k = 0; k < singleActionDataList[j].useBodySkillIDList.Count; k++) {
                    singleStr = singleStr + (singleActionDataList[j].useBodySkillIDList[k].ToString()) + (singleActionDataList[j].useBodySkillIDList.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                for (int k = 0; k < singleActionDataList[j].talentPositionIndexLists.Count; k++) {
                    List<int> talentPositionIndexList = singleActionDataList[j].talentPositionIndexLists[k];
                    for (int l = 0; l < talentPositionIndexList.Count; l++) {
                        singleStr = singleStr + (talentPositionIndexList[l].ToString()) + (talentPositionIndexList.Count == l + 1 ? string.Empty : "|");
                    }
                    singleStr = singleStr + (singleActionDataList[j].talentPositionIndexLists.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                for (int k = 0; k < singleActionDataList[j].talentCampLists.Count; k++) {
                    List<EnumCampType> talentCampList = singleActionDataList[j].talentCampLists[k];
                    for (int l = 0; l < talentCampList.Count; l++) {
                        singleStr = singleStr + ((int)talentCampList[l]).ToString() + (talentCampList.Count == l + 1 ? string.Empty : "|");
                    }
                    singleStr = singleStr + (singleActionDataList[j].talentCampLists.Count == k + 1 ? string.Empty : ":");
                }
                singleStr = singleStr + ";";
                // Field 11 is the last field, so no ';' follows it before the action separator.
                for (int k = 0; k < singleActionDataList[j].buffRatios.Count; k++) {
                    singleStr = singleStr + (singleActionDataList[j].buffRatios[k] ? 1 : 0).ToString() + (singleActionDataList[j].buffRatios.Count == k + 1 ? string.Empty : ":");
                }
                //DebugLog
                for (int k = 0; k < singleActionDataList[j].underAttackReactionRadioLists.Count; k++) {
                    List<string> underAttackReactionList = singleActionDataList[j].underAttackReactionRadioLists[k];
                    for (int l = 0; l < underAttackReactionList.Count; l++) {
                        debugStr = debugStr + (underAttackReactionList[l]) + (underAttackReactionList.Count == l + 1 ? string.Empty : "|");
                    }
                    debugStr = debugStr + (singleActionDataList[j].underAttackReactionRadioLists.Count == k + 1 ? string.Empty : ":");
                }

                singleStr = singleStr + (j + 1 == singleActionDataList.Count ? string.Empty : ",");
                debugStr = debugStr + (j + 1 == singleActionDataList.Count ? string.Empty : ",");
            }
            singleStr = singleStr + (i + 1 == turnDataList.Count ? string.Empty : ">");
            debugStr = debugStr + (i + 1 == turnDataList.Count ? string.Empty : ">");
        }
        singleStr = singleStr + "$";
        //用                          ,
        for (int i = 0; i < bodySkillIDLists.Length; i++) {
            List<int> skillIDList = bodySkillIDLists[i];
            for (int j = 0; j < skillIDList.Count; j++) {
                singleStr = singleStr + skillIDList[j].ToString();
                singleStr = singleStr + (j + 1 == skillIDList.Count ? string.Empty : ",");
            }
            singleStr = singleStr + (i + 1 == bodySkillIDLists.Length ? string.Empty : ";");
        }
        singleStr = singleStr + "$";

        //英雄
        for (int i = 0; i < selfPropertiesLists.Count; i++) {
            PropertyData property = selfPropertiesLists[i];
            foreach (KeyValuePair<int, PropertyItem> pair in property.floatPropertyList) {
                string temp = pair.Key.ToString();
                // Drops the first three digits of the key, and ToBattleData prepends '100' when
                // parsing. Key 100108 is written as '108' and restored to 100108, so only keys
                // that begin with 100 come back unchanged.
                temp = temp.Remove(0, 3);
                // Floats use the invariant culture to match float.Parse in ToBattleData.
                singleStr = singleStr + temp + ":" + Convert.ToString(pair.Value.Content, CultureInfo.InvariantCulture);
                singleStr = singleStr + ",";
            }
            //去除最后的逗号
            singleStr = singleStr.Remove(singleStr.Length - 1, 1);
            singleStr = singleStr + ";";
            foreach (KeyValuePair<int, PropertyItem> pair in property.intPropertyList) {
                string temp = pair.Key.ToString();
                temp = temp.Remove(0, 3);
                singleStr = singleStr + temp + ":" + pair.Value.Content.ToString();
                singleStr = singleStr + ",";
            }
            //去除最后的逗号
            singleStr = singleStr.Remove(singleStr.Length - 1, 1);
            singleStr = singleStr + ";";
            //分隔
            for (int k = 0; k < property.skillIDList.Count; k++) {
                string temp = property.skillIDList[k].ToString();
                singleStr = singleStr + temp;
                singleStr = singleStr + (k + 1 == property.skillIDList.Count ? string.Empty : ",");
            }
            singleStr = singleStr + ";";
            //分隔
            for (int k = 0; k < property.talentBuffIDList.Count; k++) {
                string temp = property.talentBuffIDList[k].ToString();
                singleStr = singleStr + temp;
                singleStr = singleStr + (k + 1 == property.talentBuffIDList.Count ? string.Empty : ",");
            }
            singleStr = singleStr + (i + 1 == selfPropertiesLists.Count ? string.Empty : ">");
        }
        singleStr = singleStr + "$";

        //敌人
        for (int i = 0; i < enemyPropertiesLists.Count; i++) {
            PropertyData property = enemyPropertiesLists[i];
            foreach (KeyValuePair<int, PropertyItem> pair in property.floatPropertyList) {
                string temp = pair.Key.ToString();
                temp = temp.Remove(0, 3);
                singleStr = singleStr + temp + ":" + Convert.ToString(pair.Value.Content, CultureInfo.InvariantCulture);
                singleStr = singleStr + ",";
            }
            //去除最后的逗号
            singleStr = singleStr.Remove(singleStr.Length - 1, 1);
            singleStr = singleStr + ";";
            foreach (KeyValuePair<int, PropertyItem> pair in property.intPropertyList) {
                string temp = pair.Key.ToString();
                temp = temp.Remove(0, 3);
                singleStr = singleStr + temp + ":" + pair.Value.Content.ToString();
                singleStr = singleStr + ",";
            }
            //去除最后的逗号
            singleStr = singleStr.Remove(singleStr.Length - 1, 1);
            singleStr = singleStr + ";";
            //分隔
            for (int k = 0; k < property.skillIDList.Count; k++) {
                string temp = property.skillIDList[k].ToString();
                singleStr = singleStr + temp;
                singleStr = singleStr + (k + 1 == property.skillIDList.Count ? string.Empty : ",");
            }
            singleStr = singleStr + ";";
            //分隔
            for (int k = 0; k < property.talentBuffIDList.Count; k++) {
                string temp = property.talentBuffIDList[k].ToString();
                singleStr = singleStr + temp;
                singleStr = singleStr + (k + 1 == property.talentBuffIDList.Count ? string.Empty : ",");
            }
            singleStr = singleStr + (i + 1 == enemyPropertiesLists.Count ? string.Empty : ">");
        }

        singleStr = singleStr + "$";
        // Sixth section: the two player names joined by ';'.
        for (int i = 0; i < playerNames.Length; i++) {
            singleStr = singleStr + playerNames[i];
            singleStr = singleStr + (i + 1 == playerNames.Length ? string.Empty : ";");
        }
        //添加sceneID
        singleStr = singleStr + "$";
        // The scene ID is the last section; GetBattleDataSceneID reads it back after the final
        // '$'.
        singleStr = singleStr + Game.Instance.ChangeSceneId;
        //调试
        GameDebug.LogWarning("battleDebugLog " + debugStr);
        return singleStr;
    }

    /// <summary>
    /// Resets everything with InitBattleData, then rebuilds the structures from a string produced
    /// by ToString. Section 1 is required; sections 2 to 5 are parsed when present, and the
    /// trailing scene ID is left to GetBattleDataSceneID. A malformed number makes int.Parse or
    /// float.Parse throw partway through.
    /// </summary>
    public void ToBattleData(string battleDatas) {
        InitBattleData();
        List<string> seqStrings = Utilities.SplitString(battleDatas, '$');
        //战斗请求动作信息
        List<string> singleTurnDataStrs = Utilities.SplitString(seqStrings[1], '>');
        for (int i = 0; i < singleTurnDataStrs.Count; i++) {
            AllTurnCount++;
            SingleTurnData singleTurnData = new SingleTurnData();
            List<string> singleActionDataStrs = Utilities.SplitString(singleTurnDataStrs[i], ',');
            for (int j = 0; j < singleActionDataStrs.Count; j++) {
                AllActionCount++;
                SingleActionData singleActionData = new SingleActionData();
                // Each action must supply all twelve ';' fields, indexes 0 to 11, in the order
                // ToString writes them.
                List<string> tempStr = Utilities.SplitString(singleActionDataStrs[j], ';');
                singleActionData.attackerCamp = (EnumCampType)int.Parse(tempStr[0]);
                singleActionData.attackerPositionIndex = int.Parse(tempStr[1]);

                string underAttackerCamps = tempStr[2];
                List<string> underAttackerCampList = Utilities.SplitString(underAttackerCamps, ':');
                for (int k = 0; k < underAttackerCampList.Count; k++) {
                    singleActionData.underAttackerCampList.Add((EnumCampType)(int.Parse(underAttackerCampList[k])));
                }

                string underAttackerPositionIndexs = tempStr[3];
                List<string> underAttackerPositionIndexList = Utilities.SplitString(underAttackerPositionIndexs, ':');
                for (int k = 0; k < underAttackerPositionIndexList.Count; k++) {
                    List<string> underAttackerPositionIndex = Utilities.SplitString(underAttackerPositionIndexList[k], '|');
                    List<int> tempPositionIndex = new List<int>();
                    for (int l = 0; l < underAttackerPositionIndex.Count; l++) {
                        tempPositionIndex.Add(int.Parse(underAttackerPositionIndex[l]));
                    }
                    singleActionData.underAttackerPositionIndexsList.Add(tempPositionIndex);
                }

                string underAttackReactions = tempStr[4];
                List<string> underAttackReactionList = Utilities.SplitString(underAttackReactions, ':');
                for (int k = 0; k < underAttackReactionList.Count; k++) {
                    List<string> underAttackReaction = Utilities.SplitString(underAttackReactionList[k], '|');
                    List<EnumUnderAttackReaction> tempReaction = new List<EnumUnderAttackReaction>();
                    for (int l = 0; l < underAttackReaction.Count; l++) {
                        tempReaction.Add((EnumUnderAttackReaction)int.Parse(underAttackReaction[l]));
                    }
                    singleActionData.underAttackReactionLists.Add(tempReaction);
                }

                string blkPositionIndexs = tempStr[5];
                List<string> blkPositionIndexList = Utilities.SplitString(blkPositionIndexs, ':');
                for (int k = 0; k < blkPositionIndexList.Count; k++) {
                    List<string> blkPositionIndex = Utilities.SplitString(blkPositionIndexList[k], '|');
                    List<int> tempPositionIndex = new List<int>();
                    for (int l = 0; l < blkPositionIndex.Count; l++) {
                        tempPositionIndex.Add(int.Parse(blkPositionIndex[l]));
                    }
                    singleActionData.blkPositionIndexLists.Add(tempPositionIndex);
                }

                string damageRanges = tempStr[6];
                List<string> damageRangeStrs = Utilities.SplitString(damageRanges, ':');
                for (int k = 0; k < damageRangeStrs.Count; k++) {
                    // Uses the invariant culture to match how ToString wrote the value.
                    singleActionData.damageRanges.Add(float.Parse(damageRangeStrs[k], CultureInfo.InvariantCulture));
                }

                string angerChangeRatios = tempStr[7];
                List<string> angerChangeRatioStrs = Utilities.SplitString(angerChangeRatios, ':');
                for (int k = 0; k < angerChangeRatioStrs.Count; k++) {
                    // Any value other than 1 reads as false.
                    singleActionData.angerChangeRatios.Add((int.Parse(angerChangeRatioStrs[k])) == 1 ? true : false);
                }

                string useBodySkillIDs = tempStr[8];
                List<string> useBodySkillIDStrs = Utilities.SplitString(useBodySkillIDs, ':');
                for (int k = 0; k < useBodySkillIDStrs.Count; k++) {
                    singleActionData.useBodySkillIDList.Add(int.Parse(useBodySkillIDStrs[k]));
                }

                string talentPositionIndexs = tempStr[9];
                List<string> talentPositionIndexList = Utilities.SplitString(talentPositionIndexs, ':');
                for (int k = 0; k < talentPositionIndexList.Count; k++) {
                    List<string> talentPositionIndex = Utilities.SplitString(talentPositionIndexList[k], '|');
                    List<int> tempPositionIndex = new List<int>();
                    for (int l = 0; l < talentPositionIndex.Count; l++) {
                        tempPositionIndex.Add(int.Parse(talentPositionIndex[l]));
                    }
                    singleActionData.talentPositionIndexLists.Add(tempPositionIndex);
                }

                string talentCamps = tempStr[10];
                List<string> talentCampList = Utilities.SplitString(talentCamps, ':');
                for (int k = 0; k < talentCampList.Count; k++) {
                    List<string> talentCamp = Utilities.SplitString(talentCampList[k], '|');
                    List<EnumCampType> tempCamp = new List<EnumCampType>();
                    for (int l = 0; l < talentCamp.Count; l++) {
                        tempCamp.Add((EnumCampType)int.Parse(talentCamp[l]));
                    }
                    singleActionData.talentCampLists.Add(tempCamp);
                }

                string buffRatios = tempStr[11];
                List<string> buffRatioStrs = Utilities.SplitString(buffRatios, ':');
                for (int k = 0; k < buffRatioStrs.Count; k++) {
                    singleActionData.buffRatios.Add(int.Parse(buffRatioStrs[k]) == 1 ? true : false);
                }
                singleTurnData.actionDataList.Add(singleActionData);
            }
            turnDataList.Add(singleTurnData);
        }
        //上阵伙伴
        if (seqStrings.Count > 2) {
            List<string> bodySkillIDs = Utilities.SplitString(seqStrings[2], ';');
            for (int i = 0; i < 2; i++) {
                string temp = bodySkillIDs[i];
                List<string> bodySkillIDList = Utilities.SplitString(temp, ',');
                for (int j = 0; j < bodySkillIDList.Count; j++) {
                    string bodySkillID = bodySkillIDList[j];
                    bodySkillIDLists[i].Add(int.Parse(bodySkillID));
                }
            }
        }
        //属性数据
        if (seqStrings.Count > 3) {
            List<string> propertyStrs = Utilities.SplitString(seqStrings[3], '>');
            for (int i = 0; i < propertyStrs.Count; i++) {
                PropertyData propertyData = new PropertyData();
                List<string> propertyDataStrs = Utilities.SplitString(propertyStrs[i], ';');
                List<string> floatPropertyStrs = Utilities.SplitString(propertyDataStrs[0], ',');
                for (int j = 0; j < floatPropertyStrs.Count; j++) {
                    string[] dataByte = floatPropertyStrs[j].Split(':');
                    // Restores the '100' prefix that ToString stripped, so '108' becomes key
                    // 100108.
                    int key = int.Parse("100" + dataByte[0]);
                    float value = float.Parse(dataByte[1], CultureInfo.InvariantCulture);
                    PropertyItem pItem = new PropertyItem(key, value);
                    // Each item goes into both the typed map and propertyList, as in
                    // AddPropertyData; a repeated key makes Add throw.
                    propertyData.floatPropertyList.Add(key, pItem);
                    propertyData.propertyList.Add(key, pItem);
                }
                List<string> intPropertyStrs = Utilities.SplitString(propertyDataStrs[1], ',');
                for (int j = 0; j < intPropertyStrs.Count; j++) {
                    string[] dataByte = intPropertyStrs[j].Split(':');
                    int key = int.Parse("100" + dataByte[0]);
                    int value = int.Parse(dataByte[1]);
                    PropertyItem pItem = new PropertyItem(key, value);
                    propertyData.intPropertyList.Add(key, pItem);
                    propertyData.propertyList.Add(key, pItem);
                }
                List<string> skillIDs = Utilities.SplitString(propertyDataStrs[2], ',');
                for (int j = 0; j < skillIDs.Count; j++) {
                    int skillID = int.Parse(skillIDs[j]);
                    propertyData.skillIDList.Add(skillID);
                }
                List<string> talentBuffIDs = Utilities.SplitString(propertyDataStrs[3], ',');
                for (int j = 0; j < talentBuffIDs.Count; j++) {
                    int effectID = int.Parse(talentBuffIDs[j]);
                    propertyData.talentBuffIDList.Add(effectID);
                }
                // Section 3 always fills the hero list.
                selfPropertiesLists.Add(propertyData);
            }
        }
        if (seqStrings.Count > 4) {
            List<string> propertyStrs = Utilities.SplitString(seqStrings[4], '>');
            for (int i = 0; i < propertyStrs.Count; i++) {
                PropertyData propertyData = new PropertyData();
                List<string> propertyDataStrs = Utilities.SplitString(propertyStrs[i], ';');
                List<string> floatPropertyStrs = Utilities.SplitString(propertyDataStrs[0], ',');
                for (int j = 0; j < floatPropertyStrs.Count; j++) {
                    string[] dataByte = floatPropertyStrs[j].Split(':');
                    int key = int.Parse("100" + dataByte[0]);
                    float value = float.Parse(dataByte[1], CultureInfo.InvariantCulture);
                    PropertyItem pItem = new PropertyItem(key, value);
                    propertyData.floatPropertyList.Add(key, pItem);
                    propertyData.propertyList.Add(key, pItem);
                }
                List<string> intPropertyStrs = Utilities.SplitString(propertyDataStrs[1], ',');
                for (int j = 0; j < intPropertyStrs.Count; j++) {
                    string[] dataByte = intPropertyStrs[j].Split(':');
                    int key = int.Parse("100" + dataByte[0]);
                    int value = int.Parse(dataByte[1]);
                    PropertyItem pItem = new PropertyItem(key, value);
                    propertyData.intPropertyList.Add(key, pItem);
                    propertyData.propertyList.Add(key, pItem);
                }
                List<string> skillIDs = Utilities.SplitString(propertyDataStrs[2], ',');
                for (int j = 0; j < skillIDs.Count; j++) {
                    int skillID = int.Parse(skillIDs[j]);
                    propertyData.skillIDList.Add(skillID);
                }
                List<string> talentBuffIDs = Utilities.SplitString(propertyDataStrs[3], ',');
                for (int j = 0; j < talentBuffIDs.Count; j++) {
                    int effectID = int.Parse(talentBuffIDs[j]);
                    propertyData.talentBuffIDList.Add(effectID);
                }
                // Section 4 always fills the enemy list.
                enemyPropertiesLists.Add(propertyData);
            }
        }
        //玩家名字
        if (seqStrings.Count > 5) {
            List<string> names = Utilities.SplitString(seqStrings[5], ';');
            for (int i = 0; i < 2; i++) {
                playerNames[i] = names[i];
            }
        }
    }

    /// <summary>
    /// Parses the text before the first '$' as the version. A string without '$' makes IndexOf
    /// return -1, and Substring then throws.
    /// </summary>
    public bool CheckBattleDataVersion(string battleData) {
        int index = battleData.IndexOf("$");
        string verS = battleData.Substring(0, index);
        int ver = int.Parse(verS);
        if (ver == version) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Parses everything after the last '$' as the scene ID, the section ToString appends last. A
    /// string without '$' gives index -1, so the whole string is parsed.
    /// </summary>
    public int GetBattleDataSceneID(string battleData) {
        int index = battleData.LastIndexOf("$");
        string verS = battleData.Substring(index + 1, battleData.Length - (index + 1));
        return int.Parse(verS);
    }
}
