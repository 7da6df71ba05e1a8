/*
 * Handler whose payload is a list of maps; each becomes pet fragment data, passed to the pet
 * module's ChangePetShard.
 */
using System.Collections.Generic;

    public class petShardList : BaseFiltration
    {
        private PetModule petModule;
        public override void Execute(object jd)
        {
            petModule = ModuleManager.Instance.GetModule<PetModule>();
            List<object> dicList = jd as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                Dictionary<string, object> dicValue = dicList[i] as Dictionary<string, object>;
                // Each fragment is applied separately, in list order.
                PetFragmentData pItemData = PetFragmentData.GetPetFragmentItemData(dicValue);
                petModule.ChangePetShard(pItemData);
            }
        }
    }
