/*
 * Stores one achievement's id and current value, and looks up its prototype from PrototypeManager
 * by Pid only when first asked, caching the result until updateAchievementInfo changes the data.
 */
using System.Collections.Generic;
namespace DataCenter
{
    public class AchievementInfo
    {
        public AchievementInfo()
        {
        }
        public AchievementInfo(Dictionary<string, object> dicData)
        {
            setData(dicData);
        }
        public int Pid { get; set; } //成就Id
        public int Num { get; set; }//当前值

        /// <summary>
        /// Both the pid and num keys are required; a missing key or non-integer text throws.
        /// </summary>
        public void setData(Dictionary<string, object> dicData)
        {
            Pid = int.Parse(dicData["pid"].ToString());
            Num = int.Parse(dicData["num"].ToString());
        }

        public void updateAchievementInfo(AchievementInfo newAchievementInfo)
        {
            Pid = newAchievementInfo.Pid;
            Num = newAchievementInfo.Num;
            // Clearing the cache makes the next getAchievementPrototype look up the new Pid
            // instead of returning the old prototype.
            achievementPrototype = null;
        }

        private AchievementPrototype achievementPrototype;
        public AchievementPrototype getAchievementPrototype()
        {
            if (achievementPrototype == null)
            {
                achievementPrototype = PrototypeManager.Instance.GetPrototype<AchievementPrototype>(Pid);
            }
            return achievementPrototype;
        }
    }
}
