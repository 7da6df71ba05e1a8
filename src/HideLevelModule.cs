/*
 * Decides at random whether to offer the player one of three special hidden levels (normal,
 * developers, member), and on confirmation sends them there. OnLoad reads a per-type chance table
 * for each kind from three property prototypes, parsing their key=value text into enum-keyed
 * dictionaries. Each Trigger method returns false until the newbie guide module reports
 * isFinality. Otherwise it looks up the chance for the given type and rolls it out of 100; on
 * success it opens a two-button dialog whose callback passes a fixed level id to PVEModule and
 * changes scene to that id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HideLevelModule : BaseObject
{
    /// <summary>
    /// Fixed hidden-level ids; each is both passed to PVEModule.SetSpecialHideLevelData and used as
    /// the scene to change to.
    /// </summary>
    public static int specialHideNormalLevelSmallId = 10109999;
    public static int specialHideDevelopersLevelSmallId = 10106666;
    public static int specialHideMemberLevelSmallId = 10108888;
    public static int normalLevelSkinProbability = 200000;
    public static int developersLeveSkinProbability = 100000;
    /// <summary>
    /// Fetched once in the constructor and read by every Trigger method.
    /// </summary>
    private NewbieGuideModule newbieGuideModule;

    private Dictionary<EnumSpecialHideNormalLevelType, int> specialHideNormalLevelProbability = new Dictionary<EnumSpecialHideNormalLevelType, int>();
    private Dictionary<EnumSpecialHideDevelopersLevelType, int> specialHideDevelopersLevelProbability = new Dictionary<EnumSpecialHideDevelopersLevelType, int>();
    private Dictionary<EnumSpecialHideMemberLevelType, int> specialHideMemberLevelProbability = new Dictionary<EnumSpecialHideMemberLevelType, int>();

    public HideLevelModule()
    {
        base.AutoRegisterToModuleManager = true;
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
    }

    /// <summary>
    /// Each prototype Param is text such as "1=20,2=5", which maps to {1: 20, 2: 5} with keys cast
    /// to the matching enum. A missing prototype leaves its table empty, so every trigger of that
    /// kind fails its roll. The dictionaries are never cleared and Add throws on a repeated key, so
    /// this expects to run once per instance, with each type listed at most once per Param.
    /// </summary>
    protected override void OnLoad()
    {
        BasePropertyPrototype normalProto = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(1000501);
        if (normalProto != null)
        {
            Dictionary<string, string> probabilityDic = this.ParseProbabilityDictionary(normalProto.Param);
            foreach (KeyValuePair<string, string> item in probabilityDic)
            {
                int key = int.Parse(item.Key);
                int value = int.Parse(item.Value);
                this.specialHideNormalLevelProbability.Add((EnumSpecialHideNormalLevelType)key, value);
            }
        }
        BasePropertyPrototype developersProto = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(1000502);
        if (developersProto != null)
        {
            Dictionary<string, string> probabilityDic = this.ParseProbabilityDictionary(developersProto.Param);
            foreach (KeyValuePair<string, string> item in probabilityDic)
            {
                int key = int.Parse(item.Key);
                int value = int.Parse(item.Value);
                this.specialHideDevelopersLevelProbability.Add((EnumSpecialHideDevelopersLevelType)key, value);
            }
        }
        BasePropertyPrototype memberProto = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>(1000503);
        if (memberProto != null)
        {
            Dictionary<string, string> probabilityDic = this.ParseProbabilityDictionary(memberProto.Param);
            foreach (KeyValuePair<string, string> item in probabilityDic)
            {
                int key = int.Parse(item.Key);
                int value = int.Parse(item.Value);
                this.specialHideMemberLevelProbability.Add((EnumSpecialHideMemberLevelType)key, value);
            }
        }
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// Returns true as soon as the dialog opens, not when the player confirms. A type absent from
    /// the table gets probability 0 and always returns false.
    /// </summary>
    public bool TriggerSpecialHideNormalLevel(EnumSpecialHideNormalLevelType type)
    {
        if (!newbieGuideModule.isFinality)
        {
            return false;
        }
        int probability = 0;
        if (this.specialHideNormalLevelProbability.ContainsKey(type))
        {
            probability = this.specialHideNormalLevelProbability[type];
            GameDebug.Log("普通隐藏关触发机率 = " + probability);
        }
        if (IsRandomProcRate(probability))
        {
            UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(30152), new OnTouchButtonHandler(this.ButtonOnClieck_SpecialNormalLevel), null);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Sets the PVE hidden-level data before changing scene, the same order used in all three
    /// callbacks.
    /// </summary>
    private void ButtonOnClieck_SpecialNormalLevel(ButtonScript obj, object args, object param1, object param2)
    {
        PVEModule pveModel = ModuleManager.Instance.GetModule<PVEModule>();
        pveModel.SetSpecialHideLevelData(specialHideNormalLevelSmallId);
        Game.Instance.ChangeScene(specialHideNormalLevelSmallId);
    }

    /// <summary>
    /// Same flow as TriggerSpecialHideNormalLevel, but with the developers table, dialog text
    /// 1000754 and its own callback.
    /// </summary>
    public bool TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType type)
    {
        if (!newbieGuideModule.isFinality)
        {
            return false;
        }
        int probability = 0;
        if (this.specialHideDevelopersLevelProbability.ContainsKey(type))
        {
            probability = this.specialHideDevelopersLevelProbability[type];
            GameDebug.Log("开发人员隐藏关触发机率 = " + probability);
        }
        if (IsRandomProcRate(probability))
        {
            UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(1000754), new OnTouchButtonHandler(this.ButtonOnClieck_SpecialDevelopersLevel), null);
            return true;
        }
        else
            return false;
    }

    private void ButtonOnClieck_SpecialDevelopersLevel(ButtonScript obj, object args, object param1, object param2)
    {
        PVEModule pveModel = ModuleManager.Instance.GetModule<PVEModule>();
        pveModel.SetSpecialHideLevelData(specialHideDevelopersLevelSmallId);
        Game.Instance.ChangeScene(specialHideDevelopersLevelSmallId);
    }

    /// <summary>
    /// Same flow again, with the member table, dialog text 1000753 and its own callback.
    /// </summary>
    public bool TriggerSpecialHideMemberLevel(EnumSpecialHideMemberLevelType type)
    {
        if (!newbieGuideModule.isFinality)
        {
            return false;
        }
        int probability = 0;
        if (this.specialHideMemberLevelProbability.ContainsKey(type))
        {
            probability = this.specialHideMemberLevelProbability[type];
            GameDebug.Log("外员隐藏关触发机率 = " + probability);
        }
        if (IsRandomProcRate(probability))
        {
            UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(1000753), new OnTouchButtonHandler(this.ButtonOnClieck_SpecialMemberLevel), null);
            return true;
        }
        else
            return false;
    }

    private void ButtonOnClieck_SpecialMemberLevel(ButtonScript obj, object args, object param1, object param2)
    {
        PVEModule pveModel = ModuleManager.Instance.GetModule<PVEModule>();
        pveModel.SetSpecialHideLevelData(specialHideMemberLevelSmallId);
        Game.Instance.ChangeScene(specialHideMemberLevelSmallId);
    }

    /// <summary>
    /// Splits on ',' into entries, then splits each entry on '='; empty entries and entries with
    /// fewer than two parts are skipped. Text with no comma is treated as a single entry, and empty
    /// text gives an empty dictionary. Parts after the second are ignored, and a key seen twice
    /// makes Add throw.
    /// </summary>
    private Dictionary<string, string> ParseProbabilityDictionary(string parseStr)
    {
        Dictionary<string, string> reDic = new Dictionary<string, string>();
        if (parseStr.Contains(","))
        {
            List<string> splitList = Utilities.SplitString(parseStr, ',');
            for (int i = 0; i < splitList.Count; i++)
            {
                if (splitList[i] != null && !string.Empty.Equals(splitList[i]))
                {
                    List<string> splitList2 = Utilities.SplitString(splitList[i], '=');
                    if (splitList2 == null || splitList2.Count < 2)
                    {
                        continue;
                    }
                    reDic.Add(splitList2[0], splitList2[1]);
                }
            }
        }
        else if (!parseStr.Equals(string.Empty))
        {
            List<string> splitList2 = Utilities.SplitString(parseStr, '=');
            if (splitList2 != null && splitList2.Count >= 2)
            {
                reDic.Add(splitList2[0], splitList2[1]);
            }
        }
        return reDic;
    }

    /// <summary>
    /// Chances from the prototype tables are read as parts of 100.
    /// </summary>
    private bool IsRandomProcRate(int probability)
    {
        return IsRandomProcRate(probability, 100);
    }

    /// <summary>
    /// UnityEngine.Random.Range with ints excludes max, so randomint runs from 0 to max-1, and the
    /// test passes for the top probability values. Example: probability 20 with max 100 passes for
    /// 80 to 99, which is 20 of 100 outcomes. A probability of max or more always passes, and zero
    /// or below returns false without rolling.
    /// </summary>
    public bool IsRandomProcRate(int probability, int max)
    {
        if (probability <= 0)
        {
            return false;
        }
        int randomint = UnityEngine.Random.Range(0, max);
        if (randomint >= max - probability)
        {
            GameDebug.Log("触发了几率 = " + probability);
            return true;
        }
        else
        {
            return false;
        }
    }
}
