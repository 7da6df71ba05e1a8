/// <summary>
/// 语言表里有名字的文字编号
/// </summary>
public class LanguageKey
{
	/// <summary>
	/// 没有招募令（普通招募没有次数时的提示，同 ShopUIBuyHeroCell）
	/// </summary>
	public const int NotHaveGoldCard = 30080;
}
