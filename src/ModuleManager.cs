/*
 * Holds one instance per module in a dictionary keyed by a string, by default the module's runtime
 * type name, and is reached through a lazily created shared instance. Registering also hands
 * modules that implement IUpdate to the game's update loop. Unregistering releases the module,
 * removes it from that loop and drops its key.
 */
using System.Collections.Generic;

public class ModuleManager
{
    /// <summary>
    /// Keys are Type.ToString() values, which are namespace-qualified type names, unless a caller
    /// passes its own key.
    /// </summary>
    private Dictionary<string, BaseObject> dicModulesData;

    private static ModuleManager instance;

    public ModuleManager()
    {
        dicModulesData = new Dictionary<string, BaseObject>();
    }

    public static ModuleManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ModuleManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 根据类型来查找
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public T GetModule<T>() where T : BaseObject
    {
        var type = typeof(T);
        // The lookup uses T's own name, so asking for a base type does not find a module stored
        // under its derived type's name. The "as" cast yields null if the stored object is not a
        // T.
        if (dicModulesData.ContainsKey(type.ToString()))
        {
            return dicModulesData[type.ToString()] as T;
        }
        return null;
    }
    /// <summary>
    /// 根据key来查找
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BaseObject GetModule(string key)
    {
        if (dicModulesData.ContainsKey(key))
        {
            return dicModulesData[key];
        }
        return null;
    }

    public void RegisterModule(BaseObject obj)
    {
        var type = obj.GetType();
        string key = type.ToString();
        RegisterModule(key, obj);
    }

    /// <summary>
    /// 注册模块
    /// </summary>
    /// <param name="key">Module的唯一ID</param>
    /// <param name="obj">Module对象</param>
    public void RegisterModule(string key, BaseObject obj)
    {
        // A duplicate key keeps the first module, but the IUpdate registration below runs in
        // either case.
        if (!dicModulesData.ContainsKey(key))
        {
            dicModulesData.Add(key, obj);
        }
        if (obj is IUpdate)
        {
            Game.Instance.RegisterUpdateObject(obj as IUpdate);
        }
    }

    /// <summary>
    /// 解除注册
    /// </summary>
    /// <param name="key"></param>
    public void UnRegisterModule(string key)
    {
        if (dicModulesData.ContainsKey(key))
        {
            BaseObject obj = dicModulesData[key];
            // Release runs while the module is still registered with the update loop and the
            // dictionary.
            obj.Release();

            if (obj is IUpdate)
            {
                Game.Instance.UnRegisterUpdateObject(obj as IUpdate);
            }

            dicModulesData.Remove(key);
            obj = null;
        }
    }

    /// <summary>
    /// This overload only finds modules registered under their type name. Modules added with a
    /// custom key need the string overload.
    /// </summary>
    public void UnRegisterModule(BaseObject obj)
    {
        var type = obj.GetType();
        string key = type.ToString();

        UnRegisterModule(key);
    }

    /// <summary>
    /// 解除全部注册
    /// </summary>
    public void UnRegisterAllModule()
    {
        // The keys are copied first because UnRegisterModule removes entries, and removing from a
        // Dictionary while enumerating its Keys throws.
        List<string> lKey = new List<string>(dicModulesData.Keys);
        for (int i = 0; i < lKey.Count; i++)
        {
            UnRegisterModule(lKey[i]);
        }
        dicModulesData.Clear();
    }
}
