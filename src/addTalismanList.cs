/*
 * Handler whose payload is a list of maps; each becomes treasure item data, set in the bag
 * module's talisman store by its item id.
 */
using System.Collections.Generic;

    public class addTalismanList : BaseFiltration
    {
        private BagModule bagModule;
        public override void Execute(object jd)
        {
            bagModule = ModuleManager.Instance.GetModule<BagModule>();
            // An empty list leaves the bag module untouched.
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                TreasureItemData tItemData = TreasureItemData.GetTreasureItemData(dicValue);
                bagModule.SetTalismanData(tItemData.ItemId, tItemData);
            }
        }
    }
