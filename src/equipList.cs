/*
 * Handler whose payload is a list of maps; each becomes equipment item data, set in the equips
 * module under its equip id.
 */
using System.Collections.Generic;

    public class equipList : BaseFiltration
    {
        private EquipsModule equipsModule;
        public override void Execute(object jd)
        {
            equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
            List<object> dicList = jd as List<object>;
            // Elements are applied one at a time in list order.
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                EquipItemData eItemData = EquipItemData.GetEquipItemData(dicValue);
                equipsModule.SetEquipItemData(eItemData.EquipId, eItemData);
            }
        }
    }
