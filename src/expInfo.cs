/*
 * Applies a player experience update: stores exp and level as player properties, updates the major
 * hero, sets level-up flags on two modules, forwards the raw map to the player module, and
 * notifies on level-up.
 */
using System.Collections.Generic;

    public class expInfo : BaseFiltration
    {
        private HeroModule heroModule;
        private OfficialWelfareModule officialWelfareModule;
        public override void Execute(object jd)
        {
            heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
            Dictionary<string, object> result = jd as Dictionary<string, object>;
            int exp = int.Parse(result["exp"].ToString());
            int level = int.Parse(result["level"].ToString());
            bool levelUp = bool.Parse(result["levelUp"].ToString());
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.MajorExp, exp);
            int beforeLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel).ToString());
            // The level is stored only when it is less than two above the stored one, or below 1.
            // For example, with 5 stored, an incoming 6 is written, while an incoming 7 logs an
            // error and keeps 5; exp and the hero info still take the new values.
            if (level - beforeLevel < 2 || level < 1)
            {
                PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.MajorLevel, level);
            }
            else
            {
                GameDebug.LogError("玩家升级超过两级.....");
            }
            heroModule.GetMajorHeroItemData().SetMajorHeroExpInfo(level, exp);
            heroModule.isMajorHeroUpLevel = levelUp;
            officialWelfareModule.isMajorHeroUpLevel = levelUp;
            PlayerModule mm = ModuleManager.Instance.GetModule<PlayerModule>();
            mm.ResponseHeroUpLevel(result);

            if (heroModule.isMajorHeroUpLevel)
            {
                MessageController.Instance.SendNotification("refresh_Player_LevelUP", this, null, false);
            }
        }
    }
