/*
 * Holds a player's achievement entries and four per-category finish counters, all parsed from a
 * string-keyed dictionary. setData fills AchievementInfoList, then setFenLeiAchievementInfoList
 * splits it into four private category lists by each entry's prototype Type. updateAchievement
 * edits or removes one entry and splits the list again. The category lists are rebuilt only on
 * those two paths, so code that changes the public AchievementInfoList directly leaves them out of
 * step. The finish counters come straight from their own dictionary keys and are never derived
 * from the entries.
 */
using System;
using System.Collections.Generic;

namespace DataCenter
{
    public class AchievementEntity
    {
        /// <summary>
        /// Master list of parsed entries; the category lists hold references to these same objects,
        /// so an in-place update through updateAchievement shows up in both.
        /// </summary>
        public List<AchievementInfo> AchievementInfoList;
        private List<AchievementInfo> FuBenAchievementInfoList;
        private List<AchievementInfo> RenWuAchievementInfoList;
        private List<AchievementInfo> WuJiangAchievementInfoList;
        private List<AchievementInfo> ZhuangBeiAchievementInfoList;

        /// <summary>
        /// Each counter keeps its last value (0 at start) when setData's dictionary lacks its key.
        /// </summary>
        public int FuBenFinishNum = 0;
        public int RenWuFinishNum = 0;
        public int WuJiangFinishNum = 0;
        public int ZhuangBeiFinishNum = 0;

        public AchievementEntity()
        {
            AchievementInfoList = new List<AchievementInfo>();
            FuBenAchievementInfoList = new List<AchievementInfo>();
            RenWuAchievementInfoList = new List<AchievementInfo>();
            WuJiangAchievementInfoList = new List<AchievementInfo>();
            ZhuangBeiAchievementInfoList = new List<AchievementInfo>();
        }
        public AchievementEntity(Dictionary<string, object> dicData)
        {
            AchievementInfoList = new List<AchievementInfo>();
            FuBenAchievementInfoList = new List<AchievementInfo>();
            RenWuAchievementInfoList = new List<AchievementInfo>();
            WuJiangAchievementInfoList = new List<AchievementInfo>();
            ZhuangBeiAchievementInfoList = new List<AchievementInfo>();
            setData(dicData);
        }

        /// <summary>
        /// Every key is optional, and an absent key leaves the existing state untouched. A present
        /// achievementList replaces the whole list rather than merging into it. Count values are
        /// parsed from their ToString text, so a value that is not an integer makes int.Parse
        /// throw.
        /// </summary>
        public void setData(Dictionary<string, object> dicData)
        {
            if (dicData.ContainsKey("achievementList"))
            {
                AchievementInfoList.Clear();
                List<object> achievementList = dicData["achievementList"] as List<object>;
                for (int i = 0; i < achievementList.Count; i++)
                {
                    Dictionary<string, object> acInfo = achievementList[i] as Dictionary<string, object>;
                    AchievementInfoList.Add(new AchievementInfo(acInfo));
                }
                // The categories are rebuilt only when a new list arrived; an update that carries
                // only counts leaves them as they were.
                setFenLeiAchievementInfoList();
            }

            if (dicData.ContainsKey("heroCount"))
            {
                // heroCount feeds WuJiangFinishNum; the other keys map the same way: dungeonCount
                // to FuBen, equipCount to ZhuangBei and leadCount to RenWu.
                WuJiangFinishNum = int.Parse(dicData["heroCount"].ToString());
            }

            if (dicData.ContainsKey("dungeonCount"))
            {
                FuBenFinishNum = int.Parse(dicData["dungeonCount"].ToString());
            }

            if (dicData.ContainsKey("equipCount"))
            {
                ZhuangBeiFinishNum = int.Parse(dicData["equipCount"].ToString());
            }
            if (dicData.ContainsKey("leadCount"))
            {
                RenWuFinishNum = int.Parse(dicData["leadCount"].ToString());
            }
            
        }

        /// <summary>
        /// Rebuilds the four lists from scratch, in master-list order. An entry whose prototype
        /// Type matches none of the four cases stays in AchievementInfoList but lands in no
        /// category list. Each call fetches the entry's prototype, which is loaded and cached on
        /// first use.
        /// </summary>
        private void setFenLeiAchievementInfoList()
        {
            FuBenAchievementInfoList.Clear();
            RenWuAchievementInfoList.Clear();
            WuJiangAchievementInfoList.Clear();
            ZhuangBeiAchievementInfoList.Clear();
            foreach (AchievementInfo acInfo in AchievementInfoList)
            {
                switch ((AchievementType)acInfo.getAchievementPrototype().Type)
                {
                    case AchievementType.FuBen:
                        FuBenAchievementInfoList.Add(acInfo);
                        break;
                    case AchievementType.RenWu:
                        RenWuAchievementInfoList.Add(acInfo);
                        break;
                    case AchievementType.WuJiang:
                        WuJiangAchievementInfoList.Add(acInfo);
                        break;
                    case AchievementType.ZhuangBei:
                        ZhuangBeiAchievementInfoList.Add(acInfo);
                        break;
                }
            }
        }

        /// <summary>
        /// Integer overload for callers that hold a raw type code; it casts and delegates, so an
        /// unknown code gives null.
        /// </summary>
        public List<AchievementInfo> getAchievementInfoList(int type)
        {
            return getAchievementInfoList((AchievementType)type);
        }

        /// <summary>
        /// Unknown type codes return 0 rather than failing.
        /// </summary>
        public int getFinishNum(int type)
        {
            switch ((AchievementType)type)
            {
                case AchievementType.FuBen:
                    return FuBenFinishNum;
                case AchievementType.RenWu:
                    return RenWuFinishNum;
                case AchievementType.WuJiang:
                    return WuJiangFinishNum;
                case AchievementType.ZhuangBei:
                    return ZhuangBeiFinishNum;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Returns the live internal list, not a copy, so a later setData or updateAchievement
        /// clears and refills that same list object under the caller. Types outside the four cases
        /// return null.
        /// </summary>
        public List<AchievementInfo> getAchievementInfoList(AchievementType type)
        {
            switch (type)
            {
                case AchievementType.FuBen:
                    return FuBenAchievementInfoList;
                case AchievementType.RenWu:
                    return RenWuAchievementInfoList;
                case AchievementType.WuJiang:
                    return WuJiangAchievementInfoList;
                case AchievementType.ZhuangBei:
                    return ZhuangBeiAchievementInfoList;
                default:
                    return null;
            }
           
        }

        /// <summary>
        /// Only the first entry whose Pid equals AchievementId is touched. A non-null
        /// newAchievementInfo is copied into that entry in place, while null removes it. With no
        /// match nothing changes, but the categories are still rebuilt.
        /// </summary>
        public void updateAchievement(int AchievementId,AchievementInfo newAchievementInfo)
        {
            for (int i = 0; i < AchievementInfoList.Count; i++)
            {
                AchievementInfo info = AchievementInfoList[i];
                if (info.Pid == AchievementId)
                {
                    if (newAchievementInfo != null)
                    {
                        info.updateAchievementInfo(newAchievementInfo);
                    }
                    else
                    {
                        AchievementInfoList.RemoveAt(i);
                    }
                    break;
                }
            }
            // The split is redone because a copied Pid can point at a prototype of a different
            // Type, and a removed entry must also leave its category list.
            setFenLeiAchievementInfoList();
        }
    }
}
