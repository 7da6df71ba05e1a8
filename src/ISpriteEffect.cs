/// <summary>
/// 作用在精灵上的效果（buff、伤害等）。
/// </summary>
public interface ISpriteEffect
{
}
