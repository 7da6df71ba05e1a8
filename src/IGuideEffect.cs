/// <summary>
/// 新手引导的界面效果。
/// </summary>
public interface IGuideEffect
{
}
