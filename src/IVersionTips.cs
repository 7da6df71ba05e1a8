/// <summary>
/// 提供资源下载提示文字（登录界面显示更新进度）。
/// </summary>
public interface IVersionTips
{
    string GetDownLoadTips();
}
