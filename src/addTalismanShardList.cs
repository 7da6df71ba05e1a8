/*
 * Handler whose payload is a list of maps; each becomes treasure debris data, passed to the snatch
 * module's AddTestDebris one element at a time.
 */
using System.Collections.Generic;

    public class addTalismanShardList : BaseFiltration
    {
        private SnatchModule snatchModule;
        public override void Execute(object jd)
        {
            snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                // No id is pulled out here; the whole data object is handed over.
                TreasureDebrisItemData tdItemData = TreasureDebrisItemData.GetDebrisItemData(dicValue);

                snatchModule.AddTestDebris(tdItemData);
            }
        }
    }
