/*
 * Handler that parses its map payload into manual add-exp data and hands it to the great soldier
 * module's AddManualExp.
 */
using System.Collections.Generic;

    public class manualAddExpInfo : BaseFiltration
    {
        private GreatSoldierModule greatSoldierModule;
        public override void Execute(object jd)
        {
            greatSoldierModule = ModuleManager.Instance.GetModule<GreatSoldierModule>();
            Dictionary<string, object> dicData = jd as Dictionary<string, object>;
            ManualAddExpInfoData mInfoData = ManualAddExpInfoData.GetManualAddExpInfoData(dicData);
            greatSoldierModule.AddManualExp(mInfoData);
        }
    }
