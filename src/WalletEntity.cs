/*
 * Handler that passes its payload, taken as a key-value map, to the player module to load wallet
 * values.
 */
using System.Collections.Generic;

    public class WalletEntity : BaseFiltration
    {
        public override void Execute(object jd)
        {
            Dictionary<string, object> dict = jd as Dictionary<string, object>;
            PlayerModule player = ModuleManager.Instance.GetModule<PlayerModule>();
            player.LoadPlayerWalletEntity(dict);
        }
    }
