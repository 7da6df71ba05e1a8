/*
 * Handler whose payload is a list of maps; each becomes great soldier item data, set in the great
 * soldier module under its template id.
 */
using System.Collections.Generic;

    public class addManualList : BaseFiltration
    {
        private GreatSoldierModule greatSoldierModule;
        public override void Execute(object jd)
        {
            greatSoldierModule = ModuleManager.Instance.GetModule<GreatSoldierModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                // A non-map element reaches GetItemGreatSoldierData as null.
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                GreatSoldierItemData itemData = GreatSoldierItemData.GetItemGreatSoldierData(dicValue);
                greatSoldierModule.SetGreatSoldierData(itemData.TemplateID, itemData);
            }
        }
    }
