/*
 * Handler whose payload is a list of maps, each giving a templateID and num that go to the bag
 * through ChangePropItem.
 */
using System.Collections.Generic;

    public class bagItem : BaseFiltration
    {
        private BagModule bagModule;
        public override void Execute(object jd)
        {
            bagModule = ModuleManager.Instance.GetModule<BagModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                // A missing key or non-integer text throws here and stops the remaining entries.
                int templateId = int.Parse(dicValue["templateID"].ToString());
                int num = int.Parse(dicValue["num"].ToString());
                bagModule.ChangePropItem(templateId, num);
            }
        }
    }
