/*
 * Handler whose payload is a list of ids; each is parsed from its text as a long and removed from
 * the equips module's equipment data.
 */
using System.Collections.Generic;

    public class removeEquipmentList : BaseFiltration
    {
        private EquipsModule equipsModule;
        public override void Execute(object jd)
        {
            equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                long id = long.Parse(dicList[i].ToString());
                equipsModule.RemoveEquipItemData(id);
            }
        }
    }
