/*
 * Handler whose payload is a list of ids; each is parsed as a long and removed from the bag
 * through RemoveTreasure.
 */
using System.Collections.Generic;

    public class removeTalismanList : BaseFiltration
    {
        private BagModule bagModule;
        public override void Execute(object jd)
        {
            bagModule = ModuleManager.Instance.GetModule<BagModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                long id = long.Parse(dicList[i].ToString());
                bagModule.RemoveTreasure(id);
            }
        }
    }
