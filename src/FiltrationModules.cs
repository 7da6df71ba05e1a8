/*
 * Dispatches a map of named payload entries to handlers: each key is taken as a type name,
 * resolved, instantiated, and handed its value through Execute, in the dictionary's enumeration
 * order.
 */
using System;
using System.Collections.Generic;

    public class FiltrationModules : BaseObject
    {
        public FiltrationModules()
        {
            AutoRegisterToModuleManager = true;
        }
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        protected override void OnRelease()
        {
            base.OnRelease();
        }

        public void DecodeItemMap(Dictionary<string, object> jsonData)
        {
            foreach (KeyValuePair<string, object> kv in jsonData)
            {
                // A key with no matching type opens a message box showing localized text plus the
                // key, and the loop moves on to the next entry.
                Type t = Utilities.CreateTypeByName(kv.Key);
                if (t == null)
                {
                    UIManager.Instance.OpenMessageBox((LanguageManager.Instance.GetText(1000774) + kv.Key));
                }
                else
                {
                    GameDebug.Log("消息过滤处理 = " + kv.Key);
                    // The resolved type needs a parameterless constructor and must derive from
                    // BaseFiltration.
                    BaseFiltration bf = Activator.CreateInstance(t) as BaseFiltration;
                    bf.Execute(kv.Value);
                }
            }
        }
    }
