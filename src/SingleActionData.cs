/*
 * Records one action: the attacker's camp and position index, plus lists that describe the
 * attacked camps and their position indexes, reactions, damage ranges, anger and buff flags, body
 * skills and talents. Release empties every list, including each inner list of the nested ones, so
 * the record can be reused. The flag and attacker fields are not reset by Release.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleActionData
{
    public SingleActionDataFlag singleActionDataFlag;
    public EnumCampType attackerCamp;
    public int attackerPositionIndex;
    public List<EnumCampType> underAttackerCampList = new List<EnumCampType>();
    /// <summary>
    /// Each inner list holds the position indexes for one entry; Release empties the inner lists
    /// before removing them.
    /// </summary>
    public List<List<int>> underAttackerPositionIndexsList = new List<List<int>>();
    public List<List<EnumUnderAttackReaction>> underAttackReactionLists = new List<List<EnumUnderAttackReaction>>();
    public List<List<int>> blkPositionIndexLists = new List<List<int>>();
    public List<float> damageRanges = new List<float>();
    public List<bool> angerChangeRatios = new List<bool>();
    public List<int> useBodySkillIDList = new List<int>();
    public List<List<int>> talentPositionIndexLists = new List<List<int>>();
    public List<List<EnumCampType>> talentCampLists = new List<List<EnumCampType>>();
    public List<bool> buffRatios = new List<bool>();
    public List<List<string>> underAttackReactionRadioLists = new List<List<string>>();

    /// <summary>
    /// 释放所有的列表
    /// </summary>
    public void Release()
    {
        this.underAttackerCampList.Clear();
        // Inner lists are cleared before the outer list. Any other reference to an inner list
        // therefore sees it emptied, not just detached.
        for (int i = 0; i < this.underAttackerPositionIndexsList.Count; i++)
        {
            this.underAttackerPositionIndexsList[i].Clear();
        }
        this.underAttackerPositionIndexsList.Clear();

        for (int i = 0; i < this.underAttackReactionLists.Count; i++)
        {
            this.underAttackReactionLists[i].Clear();
        }
        this.underAttackReactionLists.Clear();

        for (int i = 0; i < this.blkPositionIndexLists.Count; i++)
        {
            this.blkPositionIndexLists[i].Clear();
        }
        this.blkPositionIndexLists.Clear();

        for (int i = 0; i < this.talentPositionIndexLists.Count; i++)
        {
            this.talentPositionIndexLists[i].Clear();
        }
        this.talentPositionIndexLists.Clear();

        for (int i = 0; i < this.talentCampLists.Count; i++)
        {
            this.talentCampLists[i].Clear();
        }
        this.talentCampLists.Clear();

        // Flat lists of values need only a single Clear.
        this.damageRanges.Clear();
        this.angerChangeRatios.Clear();

        this.useBodySkillIDList.Clear();

        for (int i = 0; i < this.underAttackReactionRadioLists.Count; i++)
        {
            this.underAttackReactionRadioLists[i].Clear();
        }
        this.underAttackReactionRadioLists.Clear();

        // After Release every list in this class has Count zero. singleActionDataFlag,
        // attackerCamp and attackerPositionIndex keep their values.
        this.buffRatios.Clear();
    }
}
