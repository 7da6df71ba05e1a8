using System.Collections.Generic;

/// <summary>
/// 模块的服务器初始数据：登录后 LoginModule 把玩家数据交给各模块。
/// </summary>
public interface ILoadServerSourceData
{
    /// <summary>
    /// 加载服务器数据
    /// </summary>
    void LoadServerSource(Dictionary<string, object> jsonData);

    /// <summary>
    /// 重置为服务器数据
    /// </summary>
    void ResetServerSource();
}
